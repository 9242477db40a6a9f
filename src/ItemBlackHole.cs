/*
 * Places a black hole at the item's screen spot. The spot is converted from the UI camera to the
 * view camera, with depth set to height. The hole is a pooled effect faded over timeHole, and its
 * sprite is scaled to cover ranger. Every half second, rivals inside the range that are active,
 * affected and not freeze-moved are drawn to the centre and shrunk. They are then dropped at (0,
 * 0, -100) with their road index reset to 0 and their speed and scale restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemBlackHole : Item {
    [SerializeField] private GameObject holeSource;
    [SerializeField] private LayerMask layerRival;

    [SerializeField] private float timeHole = 10;
    [SerializeField] private float ranger = 1;

    private List<GameObject> listHole = new List<GameObject>();

    public override void Action() {
        base.Action();
        Vector3 position = MyLib.ChangePosition(transform.position,
            ObjectManager.instance.cameraUI, ObjectManager.instance.cameraView);
        position.z = position.y;
        GameObject hole = MyLib.PullingObject(listHole, holeSource, true);
        hole.transform.position = position;
        hole.GetComponent<EffectManager>().Fade(1, timeHole);
        GameObject holeObject = hole.GetComponent<BlackHole>().holeObject;
        Sprite holeSprite = holeObject.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
        // Multiplying by pixelsPerUnit over texture height makes the sprite one unit tall, then 2
        // × ranger sets its diameter, squashed to 0.7 vertically. For example, ranger 1 with a 256
        // px texture at 100 ppu gives about 0.78, so 2 units tall before the squash.
        holeObject.transform.localScale = new Vector3(1f, 0.7f, 1) * ranger * 2 * holeSprite.pixelsPerUnit / holeSprite.texture.height;
        StartCoroutine(TelepotAction(position));
    }

    IEnumerator TelepotAction(Vector3 position) {
        float t = 0;
        while (t < timeHole) {
            // The wide circle only gathers candidates. MyLib.InRanger with 0.7 narrows them to the
            // hole's range.
            Collider2D[] cols = Physics2D.OverlapCircleAll(position, ranger * 2, layerRival);
            if (cols != null && cols.Length > 0) {
                for (int i = 0; i < cols.Length; i++) {
                    if (cols[i].GetComponent<CharacterBase>().active && MyLib.InRanger(position, cols[i].transform.position, ranger, 0.7f)
                    && !cols[i].GetComponent<CharacterBase>().isFreezeMove && cols[i].GetComponent<CharacterBase>().affected) {
                        Telepot(cols[i].gameObject, position);
                    }
                }
            }
            // t advances by the same half second as the wait, so a timeHole of 10 gives 20 passes
            // before the item turns itself off.
            t += 0.5f;
            yield return new WaitForSeconds(0.5f);
        }
        gameObject.SetActive(false);
    }

    void Telepot(GameObject enemy, Vector3 position) {
        // Zero road speed stops route movement during the pull. The arrival callback restores the
        // default speed.
        enemy.GetComponent<CharacterMove>().speedMoveFollowRoad = 0;
        enemy.GetComponent<Enemy>().StopCheckAttack();
        enemy.GetComponent<CharacterMove>().Move(position, 1, () => {
            enemy.transform.position = new Vector3(0, 0, -100);
            enemy.GetComponent<CharacterMove>().OnMove();
            enemy.GetComponent<Enemy>().StartCheckAttack();
            enemy.GetComponent<CharacterMove>().SetIndexMove(0);
            enemy.GetComponent<SmoothScaleObject>().StopScale();
            enemy.GetComponent<CharacterBase>().SetScale(1);
            enemy.GetComponent<CharacterMove>().speedMoveFollowRoad = enemy.GetComponent<CharacterMove>().speedMoveFollowRoadDefault;
        });
        SmoothScaleObject.Attack(enemy, Vector3.one * 0.4f, 5);
    }
}
