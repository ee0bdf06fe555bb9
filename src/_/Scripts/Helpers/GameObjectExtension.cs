/*
 * GameObject wrappers over the Transform helpers: a search for a descendant by name that returns
 * its GameObject or null, and a path of names down from the root.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameObjectExtension
{

    public static GameObject FindChildRecursively(this GameObject coGameObject, string strChildName)
    {

        Transform coTransform = coGameObject.transform.FindChildRecursively(strChildName);
        return coTransform != null ? coTransform.gameObject : null;
    }

    public static string GetHierarhyPath(this GameObject coGameObject)
    {

        List<string> listElement = new List<string>();
        listElement.Add(coGameObject.name);

        for (Transform coTransform = coGameObject.transform.parent; coTransform != null; coTransform = coTransform.parent)
        {
            listElement.Insert(0, coTransform.name);
        }
        // Example: Gun under Ship under Root gives Root->Ship->Gun.
        return string.Join("->", listElement.ToArray());
    }

}
