/*
 * Gives a fortress stacked tiers that each absorb five hits. When a tier's hp reaches zero, the
 * bottom tier is hidden and removed, and countLevel drops. The remaining tiers bounce down to slot
 * i at height 0.4 × i × the parent's x scale, so two left land at 0 and 0.4 × scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerLife : MonoBehaviour {
    private FortressManager fortressManager;
    private float hp = 5;

    private float Hp {
        get {
            return hp;
        }set {
            hp = value;
            hp = Mathf.Max(hp, 0);
            if (hp == 0) {
                DestroyTower();
            }
        }
    }

    void Start() {
        fortressManager = GetComponent<FortressManager>();
    }

    public void Hit(float loss, GameObject attacker) {
        // Every hit costs exactly one point, whatever the loss or attacker.
        Hp -= 1;
    }

    void DestroyTower() {
        List<FortressItem> listTower = fortressManager.listFortressItem;
        fortressManager.countLevel--;
        // The next tier starts with its five hit points again.
        hp = 5;
        // At least one tier must be listed here.
        listTower[0].gameObject.SetActive(false);
        listTower.RemoveAt(0);
        for (int i = 0; i < listTower.Count; i++) {
            Vector3 endPosition = new Vector3(0, 0.4f * i * fortressManager.parent.transform.lossyScale.x, -0.1f * i);
            listTower[i].GetComponent<FortressBouncing>().Bouncing(endPosition, i);
        }
    }
}
