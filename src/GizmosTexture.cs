/*
 * Outlines the sprite's bounds as a gizmo rectangle at the object's position, with the corners
 * scaled by local scale and kept at the position's z.
 */
using UnityEngine;

public class GizmosTexture : MonoBehaviour
{
    [SerializeField] private Color color = Color.white;
    
    void OnDrawGizmos()
    {
        Gizmos.color = color;
        // This needs a SpriteRenderer with a sprite assigned. Rotation is not applied, so the
        // outline matches the sprite only while it is unrotated.
        Bounds bound = GetComponent<SpriteRenderer>().sprite.bounds;
        Vector3 scale = transform.localScale;
        Vector3 bottomLeft = transform.position + new Vector3(bound.min.x * scale.x, bound.min.y * scale.y, 0);
        Vector3 topLeft = transform.position + new Vector3(bound.min.x * scale.x , bound.max.y * scale.y, 0);
        Vector3 topRight = transform.position + new Vector3(bound.max.x * scale.x , bound.max.y * scale.y , 0);
        Vector3 bottomRight = transform.position + new Vector3(bound.max.x * scale.x , bound.min.y * scale.y , 0);
        Gizmos.DrawLine(bottomLeft, topLeft);
        Gizmos.DrawLine(topLeft, topRight);
        Gizmos.DrawLine(topRight, bottomRight);
        Gizmos.DrawLine(bottomRight, bottomLeft);
    }
}
