/*
 * Shows one map node on the map screen as passed, current or locked, by comparing its number with
 * the saved current map. That state picks the sprites, the label height, the glow and which
 * animations stay on. Passed maps show their earned stars. Stars earned since the last display pop
 * in one by one, and a per-map PlayerPrefs value remembers how many were shown before. The menu
 * checks canPlay before it opens a map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetChooseMap : MonoBehaviour
{
    public int countMap;
    [SerializeField]
    [Header("Object")]
    private GameObject[] allStarObj;
    [SerializeField]
    private GameObject starParent;
    [SerializeField]
    private GameObject target;
    [SerializeField]
    private Animation anim;
    [SerializeField]
    private SpriteRenderer bottomObj;
    [SerializeField]
    private SpriteRenderer bodyObj;
    [SerializeField]
    private TextMesh textMap;
    [SerializeField]
    private TextMesh textMapShadow;
    [SerializeField]
    [Header("Parameter")]
    private Sprite bottomUnlock;
    [SerializeField]
    private Sprite bottomCurrent;
    [SerializeField]
    private Sprite bottomLock;
    [SerializeField]
    private Sprite bodyUnlock1;
    [SerializeField]
    private Sprite bodyUnlock2;
    [SerializeField]
    private Sprite bodyCurrent;
    [SerializeField]
    private Sprite bodyLock;
    [SerializeField]
    private Sprite bodyUnlockQuest2;
    /// <summary>
    /// True for passed and current maps and false for later ones. It is only set in Start, so it
    /// stays false until then.
    /// </summary>
    [HideInInspector]
    public bool canPlay;
    private void Start()
    {
        SetDisplay();
    }

    /// <summary>
    /// Only toggles the target marker; canPlay is not changed. The menu uses this to highlight
    /// maps.
    /// </summary>
    public void ActiveTarget(bool active)
    {
        target.SetActive(active);
    }

    private void SetDisplay()
    {
        int mapCurrent = DataGame.GetMapCurrent();
        // Stars are shown only for passed maps. The anim, the target marker and the Animator stay
        // on only for the current map.
        starParent.SetActive(countMap < mapCurrent);
        anim.enabled = (countMap == mapCurrent);
        target.SetActive(countMap == mapCurrent);
        canPlay = countMap <= mapCurrent;
        textMap.transform.localPosition = new Vector3(0f, 0.45f, -1f);
        // Runs for every node, locked ones included, so star objects and PlayerPrefs are updated
        // even while starParent is hidden.
        int star = SetState(countMap);
        if (countMap != mapCurrent)
            GetComponent<Animator>().enabled = false;
        if (countMap > mapCurrent)
        {
            bottomObj.GetComponent<EffectGlow>().StopShine();
        }
        if(countMap < mapCurrent)
        {
            bottomObj.sprite = bottomUnlock;
            // Five stars is the cut-off between the two unlocked body sprites. A five-star map
            // whose quest at the same zero-based index is passed gets the quest sprite instead.
            if (star < 5)
            {
                bodyObj.sprite = bodyUnlock1;
            }
            else
            {
                bodyObj.sprite = bodyUnlock2;
                if (DataQuest.Quest2.GetPassQuestMap(countMap - 1))
                {
                    bodyObj.sprite = bodyUnlockQuest2;
                }
            }
        }
        else if(countMap == mapCurrent)
        {
            textMap.transform.localPosition = new Vector3(0f, 0.6f, -1f);
            bottomObj.sprite = bottomCurrent;
            bodyObj.sprite = bodyCurrent;
        }
        else
        {
            bottomObj.sprite = bottomLock;
            bodyObj.sprite = bodyLock;
        }
    }

    private int SetState(int map)
    {
        // Map numbers start at 1 while star storage is zero-based, so map 3 reads index 2.
        int count = DataGame.GetStar(map - 1);

        SetStar(count);
        textMap.text = "" + map;
        textMapShadow.text = "" + map;
        return count;
    }

    private void SetStar(int countStar)
    {
        // GetInt returns 0 for a missing key, so the first display animates every earned star.
        // Storing the new count right away means later displays animate only newly earned ones.
        int oldStar = PlayerPrefs.GetInt("CountOldStar" + countMap);
        PlayerPrefs.SetInt("CountOldStar" + countMap, countStar);
        for (int i = 0; i < allStarObj.Length; i++)
        {
            allStarObj[i].SetActive(i < countStar);
            if(i >= oldStar && i < countStar)
            {
                Debug.Log("Action");
                // Each new star waits 2 s plus 0.3 s per new star before it. With 1 old and 3
                // current stars, the stars at index 1 and 2 start after 2 s and 2.3 s.
                StartCoroutine(StarAction(allStarObj[i], 2 + 0.3f * (i - oldStar)));
            }
        }
    }

    private IEnumerator StarAction(GameObject star, float timeDelay)
    {
        Vector3 startScale = star.transform.localScale;
        SpriteRenderer spriteRenderer = star.GetComponent<SpriteRenderer>();
        // Kept transparent during the delay so the star does not show before its pop.
        spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
        yield return new WaitForSeconds(timeDelay);
        float maxSize = 3;
        float size = maxSize;
        // Scale shrinks from 3 times toward 1 by 0.15 per frame, while alpha rises from 0 at size
        // 3 toward 1; at size 2 it is 0.5. This takes about 14 frames.
        while (size > 1)
        {
            star.transform.localScale = startScale * (size);
            float alpha = 1 - (size - 1) / (maxSize - 1);
            spriteRenderer.color = new Color(1, 1, 1, alpha);
            size -= 0.05f * maxSize;
            yield return null;
        }
        // The last loop pass leaves the size near 1.05, so scale and colour are snapped to their
        // exact final values.
        spriteRenderer.color = new Color(1, 1, 1, 1);
        star.transform.localScale = startScale;
    }
}
