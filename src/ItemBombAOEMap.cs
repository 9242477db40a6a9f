/*
 * Drops a grid of meteors across the view when the item is used, each aimed at a jittered grid
 * point and started from an offset above and to the right of it. It then shakes the camera, fades
 * in the meteor screen overlay and hides the item. Screen scrolling stays locked from the shake's
 * start until its completion callback runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemBombAOEMap : Item
{
    [SerializeField] GameObject meteorSource;
    List<GameObject> listMeteor = new List<GameObject>();
    [SerializeField] LayerMask layerEnemy;
    [SerializeField] float damage;
    public override void Action()
    {
        base.Action();
        ActionControl();
    }

    void ActionControl()
    {
        // i takes 9 values (-6 to 6 in steps of 1.5) and j takes 7 (-5 to 4), so each use fires 63
        // meteors.
        for (float i=-6;i<7;i+=1.5f)
        {
            for (float j = -5; j< 5; j += 1.5f)
            {
                float randomX = Random.Range(-0.5f, 0.5f);
                float randomY = Random.Range(-0.5f, 0.5f);
                Vector3 position = new Vector3(i + randomX, j + randomY, j + randomY);
                Vector3 target = new Vector3(i + randomX, j + randomY, j + randomY);
                var meteor = MyLib.PullingObject(listMeteor, meteorSource);
                position += new Vector3(5, 10, 0);
                meteor.transform.position = position;
                meteor.GetComponent<Meteor>().damage = damage;
                meteor.GetComponent<Meteor>().layerEnemy = layerEnemy;
                meteor.GetComponent<Meteor>().Fire(target, Random.Range(0f, 3f));
            }
        }

        GameManager.instance.CanScrollScreen = false;
        ObjectManager.instance.cameraView.GetComponent<G_Camera>().Vibrate(2,0.5f,1f, () => 
        {
            GameManager.instance.CanScrollScreen = true;
        } );
        ObjectManager.instance.meteorScreen.SetActive(true);
        ObjectManager.instance.meteorScreen.GetComponent<EffectManager>().Fade(0.2f, 4f);
        gameObject.SetActive(false);
    }
}
