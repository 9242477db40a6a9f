using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The call-next-wave button at the start of a road: kept on the UI over the road's start
/// (positionTarget, in the map's world), inside the screen. Fill runs its ring while the wave
/// waits; calling the wave early pays the seconds left as a bonus.
/// </summary>
public class ButtonNextWave : MonoBehaviour
{
    [HideInInspector]
    public Vector3 positionTarget;
    [SerializeField]
    private Image fill;
    [SerializeField]
    private GameObject waveSelect;

    private float timeLeft;
    private Coroutine fillControl;

    public int bonus
    {
        get
        {
            return Mathf.CeilToInt(timeLeft);
        }
    }

    private void OnEnable()
    {
        timeLeft = 0;
        fill.fillAmount = 0;
        waveSelect.SetActive(false);
    }

    private void Update()
    {
        SetPos();
    }

    public void SetPos()
    {
        Camera cameraUI = ObjectManager.instance.cameraUI;
        Vector3 position = MyLib.ChangePosition(positionTarget, ObjectManager.instance.cameraView, cameraUI);
        // Half a unit in from each edge, so a road that starts off screen keeps its button in view.
        float height = cameraUI.orthographicSize - 0.5f;
        float width = cameraUI.orthographicSize * cameraUI.aspect - 0.5f;
        position.x = Mathf.Clamp(position.x, cameraUI.transform.position.x - width, cameraUI.transform.position.x + width);
        position.y = Mathf.Clamp(position.y, cameraUI.transform.position.y - height, cameraUI.transform.position.y + height);
        position.z = transform.position.z;
        transform.position = position;
    }

    /// <summary>
    /// Turns off the other buttons that stand on the same road start, so one button calls them.
    /// </summary>
    public void DisActiveNextWave(List<GameObject> listNextWave)
    {
        for (int i = 0; i < listNextWave.Count; i++)
        {
            if (listNextWave[i] != gameObject && listNextWave[i].activeSelf && Vector3.Distance(listNextWave[i].GetComponent<ButtonNextWave>().positionTarget, positionTarget) < 0.5f)
            {
                listNextWave[i].SetActive(false);
            }
        }
    }

    public void Fill(float timeFill)
    {
        if (fillControl != null)
        {
            StopCoroutine(fillControl);
        }
        fillControl = StartCoroutine(FillControl(timeFill));
    }

    private IEnumerator FillControl(float timeFill)
    {
        timeLeft = timeFill;
        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            fill.fillAmount = 1 - Mathf.Max(timeLeft, 0) / timeFill;
            yield return null;
        }
        timeLeft = 0;
    }

    public void ShowWave()
    {
        waveSelect.SetActive(true);
    }

    public void OffWave()
    {
        waveSelect.SetActive(false);
    }
}
