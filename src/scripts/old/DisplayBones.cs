/*
 * Draws editor gizmos for each child transform that has a parent: a wire sphere at the child, a
 * line to its parent, and for leaves a tail five bone sizes long along the negative right axis.
 */
using UnityEngine;

/// <summary>
/// Utility script for debuging skeleton animations, displays gizmos in editor for skeleton bones
/// </summary>
public class DisplayBones : MonoBehaviour
{
    public Color _Color = Color.red;
    public float _BoneSize = 1.0F;

    #region Unity Events
    private void OnDrawGizmos()
    {
        Gizmos.color = _Color;

        Transform[] arcoTransforms = GetComponentsInChildren<Transform>();

        for(int i=0; i<arcoTransforms.Length; ++i)
        {
            Transform coTransform = arcoTransforms[i];

            // Skips the object's own transform, so no sphere or parent line is drawn for the root.
            if( coTransform != transform && coTransform.parent )
            {
                Gizmos.DrawWireSphere( coTransform.position, _BoneSize );
                Gizmos.DrawLine( coTransform.position, coTransform.parent.position );
                if( coTransform.childCount == 0 )
                {
                    Gizmos.DrawLine( coTransform.position, coTransform.position-coTransform.right * _BoneSize * 5.0F );
                }
            }
        }
    }
    #endregion
}
