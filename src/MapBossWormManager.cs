/*
 * Plays the boss worm's entrance through one timed coroutine: it shakes the camera, starts the
 * land animation, then shows the explosion and the worm, and finally turns on the bubbling water.
 * Awake stores the manager in a static Instance so other code can start it.
 */
using UnityEngine;

/// <summary>
/// This script is to manage the appearance of the boss worm on the map
/// </summary>
public class MapBossWormManager : MonoBehaviour
{
    public WormBoss wormBoss;
    public static MapBossWormManager Instance = null;

    [SerializeField]private Animator landAnimator;
    [SerializeField]private GameObject bubbleWater;
    [SerializeField]private GameObject explosion;

    private void Awake()
    {
        // Each Awake overwrites Instance, so the last manager to wake is the one reached.
        Instance = this;
    }

    public void WormAppear()
    {
        StartCoroutine(WormAppearControl());
    }

    System.Collections.IEnumerator WormAppearControl()
    {
        // The worm appears 12.4 seconds after WormAppear is called, and the water 13.4 seconds
        // after.
        yield return new WaitForSeconds(10f);

        ObjectManager.instance.cameraView.GetComponent<G_Camera>().Vibrate(7f, 0.5f);

        landAnimator.enabled = true;

        yield return new WaitForSeconds(2.4f);

        explosion.SetActive(true);
        wormBoss.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        ActiveBubbleWater(true);
    }

    public void ActiveBubbleWater(bool active)
    {
        bubbleWater.SetActive(active);
    }
}
