/*
 * Applies an instant blast with no flight. Fire stores the damage and rival layer, then
 * OnCollisionTarget shows the impact effect one unit in front of the target, damages each
 * CharacterBase within 0.5 units and disables the object in the same call.
 */
using UnityEngine;

public class FireBallHeroNecromancer : MonoBehaviour
{
    [HideInInspector]
    public float damage;

    [SerializeField]
    private GameObject effectSource = null;

    private GameObject effect = null;

    [HideInInspector]
    public LayerMask layerRival = 0;

    public void Fire(Vector3 position, float damage, LayerMask layerRival)
    {

        this.damage = damage;
        this.layerRival = layerRival;
        OnCollisionTarget(position);

    }
    
    private void OnCollisionTarget(Vector3 positionTarget)
    {
        // The previous effect is passed back in, and the returned object is kept for the next
        // blast.
        effect = MyLib.CreateObject(effectSource, effect);
        effect.transform.position = positionTarget + new Vector3(0,0,-1);
        effect.GetComponent<EffectManager>().Off(2);

        Collider2D[] cols = Physics2D.OverlapCircleAll(positionTarget, 0.5f, layerRival);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].GetComponent<CharacterBase>() != null)
            {
                cols[i].GetComponent<CharacterBase>().Hit(damage);
            }
        }

        gameObject.SetActive(false);
    }
}
