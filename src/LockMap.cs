/*
 * Sizes the camera bound boxes and places the mask by saved map progress. It counts the assets
 * under two Resources folders and unlocks one section. It unlocks a second once the current map
 * index passes the first count, and a third once the index passes both counts. Each later call
 * overwrites the earlier one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LockMap : MonoBehaviour
{
    [SerializeField] private BoxCollider2D boxMin, boxMax;
    [SerializeField] private GameObject maskMap;

    private int countMapLand;
    private int countMapSnow;

    private void Start()
    {
        CaculatorMap();
        Setup();
    }

    /// <summary>
    /// Caculator count map
    /// </summary>
    private void CaculatorMap()
    {
        countMapLand = Resources.LoadAll("Map/MapLand").Length;
        countMapSnow = Resources.LoadAll("Map/MapSnow").Length;
    }

    private void Setup()
    {
        int indexMap = DataGame.GetMapCurrent();
        SetUnlock(1, false);
        if (indexMap > countMapLand)
            SetUnlock(2, false);

        if (indexMap > countMapLand + countMapSnow)
            SetUnlock(3, true);
    }
    
    private void SetUnlock(int countMapUnlock, bool end)
    {
        Debug.Log("Unlock count map " + countMapUnlock);

        // Set box
        boxMin.size = new Vector2(20.48f * countMapUnlock, 10.24f);
        // Example: for 2 sections, boxMin becomes 40.96 by 10.24 with offset 10.24.
        boxMin.offset = new Vector2(10.24f * (countMapUnlock-1), 0);

        float differenceCenter = 5;
        float modified = end ? 0 : differenceCenter;
        // boxMax is 5 wider and shifted 2.5 right, except for the last section.
        boxMax.size = boxMin.size + new Vector2(modified, 0);
        boxMax.offset = boxMin.offset + new Vector2(modified / 2, 0);

        // Fix position
        modified = differenceCenter;
        maskMap.transform.localPosition = new Vector3(countMapUnlock * 20.48f - 10.24f + modified, 0, -15);

        
    }
}
