/*
 * Shows a star rating. SetStar activates the first countStar entries of stars, and Setup toggles
 * the red star for Hard levels and then centres whichever children are active.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowStar : MonoBehaviour
{
    [SerializeField]
    private GameObject[] stars;

    [SerializeField]
    GameObject redStar;

    private List<GameObject> listStar = new List<GameObject>();
    public void SetStar(int countStar)
    {
        for (var i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < countStar);
        }
    }

    public void Setup(LevelMapManager.TypeLevel typeLevel)
    {
        redStar.SetActive(typeLevel == LevelMapManager.TypeLevel.Hard);

        // The layout reads activeSelf, so SetStar must already have been applied for the spacing
        // to match the visible stars.
        listStar.Clear();
        for (var i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
                listStar.Add(transform.GetChild(i).gameObject);
        }

        for (var i = 0; i < listStar.Count; i++)
        {
            // Active children are placed one unit apart around zero, so three stars sit at x = -1,
            // 0 and 1.
            var position = new Vector3(i - (listStar.Count - 1) / (float)2, 0, 0);
            listStar[i].transform.localPosition = position;
        }
    }

}
