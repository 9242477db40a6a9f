/*
 * Shows a looping tutorial hand that presses at one point, drags to another and comes back. Hint
 * stores the two points and starts one Control coroutine, HintAgain replays the last pair, and Off
 * hides the hand, which also stops its coroutine.
 */
using System.Collections;
using UnityEngine;

public class HandTutorial : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer avatar;
    [SerializeField]
    private Sprite[] sprites;
    private Vector3 start;
    private Vector3 end;
    private Coroutine control;
    public void Off()
    {
        gameObject.SetActive(false);
    }
    public void HintAgain()
    {
        Hint(start, end);
    }
    public void Hint(Vector3 start, Vector3 end)
    {
        this.start = start;
        this.end = end;
        gameObject.SetActive(true);
        // Stopping the previous loop first keeps two coroutines from moving the hand at once.
        if (control != null)
        {
            StopCoroutine(control);
        }
        control = StartCoroutine(Control(start, end));
    }
    IEnumerator Control(Vector3 start, Vector3 end)
    {
        while (true)
        {
            avatar.sprite = sprites[0];
            transform.position = start;
            yield return new WaitForSecondsRealtime(0.2f);
            avatar.sprite = sprites[1];
            yield return new WaitForSecondsRealtime(0.5f);
            // MoveTowards lands exactly on the target, so these loops end. Waits and the return
            // speed use real time, so the hand also moves while the game is paused.
            while (transform.position != end)
            {
                // This step is 0.1 units per frame, so its speed follows the frame rate: at 60 fps
                // it is 6 units per second, against 10 on the way back.
                transform.position = Vector3.MoveTowards(transform.position, end, 0.1f);
                yield return null;
            }
            yield return new WaitForSecondsRealtime(0.2f);
            avatar.sprite = sprites[0];
            yield return new WaitForSecondsRealtime(0.5f);
            while (transform.position != start)
            {
                transform.position = Vector3.MoveTowards(transform.position, start, Time.unscaledDeltaTime * 10);
                yield return null;
            }
        }
    }
}
