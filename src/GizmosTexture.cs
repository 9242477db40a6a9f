using UnityEngine;

public class GizmosTexture : MonoBehaviour
{
    [SerializeField] private Color color = Color.white;
    
    void OnDrawGizmos()
    {
        Gizmos.color = color;
        // Outlines the sprite bounds scaled by local scale, ignoring rotation and parent scale.
        Bounds bound = GetComponent<SpriteRenderer>().sprite.bounds;
        Vector3 scale = transform.localScale;
        Vector3 t1 = transform.position + new Vector3(bound.min.x * scale.x, bound.min.y * scale.y, 0);
        Vector3 t12 = transform.position + new Vector3(bound.min.x * scale.x , bound.max.y * scale.y, 0);
        Vector3 t23 = transform.position + new Vector3(bound.max.x * scale.x , bound.max.y * scale.y , 0);
        Vector3 t3 = transform.position + new Vector3(bound.max.x * scale.x , bound.min.y * scale.y , 0);
        Gizmos.DrawLine(t1, t12);
        Gizmos.DrawLine(t12, t23);
        Gizmos.DrawLine(t23, t3);
        Gizmos.DrawLine(t3, t1);
    }
}
