/*
 * Transform helpers: a search for a descendant by name, and a readable path from the scene root
 * down to a transform.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TransformExtension
{

    /// <summary>
    /// Each level checks its direct children before descending into each child in index order, so a
    /// shallower match under the current node wins. Returns null when nothing matches.
    /// </summary>
    public static Transform FindChildRecursively(this Transform coTransform, string strChildName)
    {

        Transform coTransformChild = coTransform.FindChild(strChildName);
        if (coTransformChild)
        {
            return coTransformChild;
        }

        for (int i = 0; i < coTransform.childCount; i++)
        {

            coTransformChild = FindChildRecursively(coTransform.GetChild(i), strChildName);
            if (coTransformChild)
            {
                return coTransformChild;
            }
        }

        return null;
    }


    public static string GetHierarhyPath(this Transform coTransform)
    {

        List<string> listElement = new List<string>();
        listElement.Add(coTransform.name);

        // Each parent is inserted at the front, so the root ends up first.
        for (Transform coTransformParent = coTransform.parent; coTransformParent != null; coTransformParent = coTransformParent.parent)
        {
            listElement.Insert(0, coTransformParent.name);
        }
        return string.Join("->", listElement.ToArray());
    }

}
