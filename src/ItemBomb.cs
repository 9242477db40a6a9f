/*
 * Plays a pooled blast at the item's screen spot, converted to the view camera. It deals damage
 * once to each active rival found in the circle, then plays the attack sound and disables the
 * item.
 */
using UnityEngine;

public class ItemBomb : Item {
    [SerializeField] private GameObject effectSource;
    [SerializeField] private float damage = 50;
    [SerializeField] private LayerMask layerRival;

    private System.Collections.Generic.List<GameObject> listEffect = new System.Collections.Generic.List<GameObject>();

    public override void Action() {
        base.Action();
        Vector3 position = MyLib.ChangePosition(transform.position,
            ObjectManager.instance.cameraUI, ObjectManager.instance.cameraView);
        // Depth follows height so the blast sorts with characters.
        position.z = position.y;
        GameObject effect = MyLib.PullingObject(listEffect, effectSource, true);
        effect.transform.position = position;
        effect.GetComponent<EffectManager>().Off(2);
        // The hit circle has radius 1 and is centred half a unit above the blast point.
        Collider2D[] cols = Physics2D.OverlapCircleAll(position + new Vector3(0, 0.5f, 0), 1, layerRival);
        if (cols != null && cols.Length > 0) {
            for (int i = 0; i < cols.Length; i++) {
                if (cols[i].GetComponent<CharacterBase>().active) {
                    cols[i].GetComponent<CharacterBase>().Hit(damage, gameObject);
                }
            }
        }
        AudioManager.PlayStatic(soundAttack);
        gameObject.SetActive(false);
    }
}
