/*
 * Static helpers for a 2D Unity scene: factorial math, and sorting-order, shader and tint changes
 * applied recursively over a hierarchy. Others turn and stretch objects toward points, pool
 * objects, and test points, the mouse and ranges. MoveFolow attaches a MyLib component to the
 * moving object and keeps its coroutine in moveTo, so a later move or Stop can halt it. The
 * Extension class adds real-time delays, array conversions, line wrapping and PlayerPrefs date
 * storage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class MyLib : MonoBehaviour
{
    public delegate void EvenDelegate(GameObject target);
    /// <summary>
    /// Coroutine started by MoveFolow on this component, kept so the next MoveFolow or Stop on the
    /// same object can halt it; it is not cleared when the coroutine ends.
    /// </summary>
    public Coroutine moveTo;
    /// <summary>
    /// Polled by MoveToWhere before each frame's step; returning false ends the movement.
    /// </summary>
    public delegate bool Condition();
    
    /// <summary>
    /// Multiplies 1 through n in a double, so n of 0 or below returns 1 and results reach far past
    /// long range.
    /// </summary>
    public static double Factorial(int n)
    {
        double fact = 1;
        for (int i = 1; i <= n; i++)
        {
            fact *= i;
        }
        return fact;
    }
    /// <summary>
    /// n choose k from three factorials, e.g. k=2, n=4 gives 24 / (2 * 2) = 6, computed in double
    /// and cast to float at the end.
    /// </summary>
    public static float Combination(int k,int n)
    {
        return (float)(MyLib.Factorial(n)/ (MyLib.Factorial(k)*MyLib.Factorial(n-k)));
    } 
    /// <summary>
    /// SystemInfo reports memory in megabytes, so this needs over 1000 MB of system memory and over
    /// 512 MB of graphics memory.
    /// </summary>
    public  static bool CheckDevice()
    {
        return SystemInfo.supportsImageEffects && SystemInfo.systemMemorySize > 1000 && SystemInfo.graphicsMemorySize > 512;
    }
    public static void DestroyGameObject(GameObject obj)
    {
        GameObject.Destroy(obj);
    }
    /// <summary>
    /// Offsets sortingOrder from a stored base rather than the current value. The first call
    /// records the order in PropertiesGameObject.layer and adds the offset; later calls set base
    /// plus offset. Example: order 3, SetLayer(5) gives 8, then SetLayer(2) gives 5, not 10.
    /// </summary>
    public static void SetLayer(GameObject target, int layer)
    {
        if (target.GetComponent<SpriteRenderer>() != null)
        {
            if (target.GetComponent<PropertiesGameObject>() != null)
            {
                var layerGame = target.GetComponent<PropertiesGameObject>().layer + layer;
                target.GetComponent<SpriteRenderer>().sortingOrder = layerGame;
            }
            else
            {
                target.AddComponent<PropertiesGameObject>().layer = target.GetComponent<SpriteRenderer>().sortingOrder;
                target.GetComponent<SpriteRenderer>().sortingOrder += layer;
            }
        }
        // Children are visited whether or not this object had a SpriteRenderer.
        if (target.transform.childCount > 0)
        {
            for (int i = 0; i < target.transform.childCount; i++)
            {
                SetLayer(target.transform.GetChild(i).gameObject, layer);
            }
        }
    }
    public static float LookAt(GameObject current, GameObject target, float angleOffset)
    {
        return LookAt(current, target.transform.position, angleOffset);
    }
    /// <summary>
    /// Rotates current about z to face the target and returns the angle in degrees. Vector2.Angle
    /// gives only 0 to 180, so the sign comes from whether the target lies below: a target straight
    /// below yields 90, negated to -90.
    /// </summary>
    public static float LookAt(GameObject current, Vector3 targetPosition, float angleOffset = 0)
    {
        var currentPosition = current.transform.position;
        targetPosition.z = current.transform.position.z;
        Vector2 dif = targetPosition - currentPosition;
        var angle = Vector2.Angle(dif, Vector2.right);
        if (targetPosition.y < currentPosition.y)
        {
            angle = -angle;
        }
        current.transform.eulerAngles = new Vector3(0, 0, angle + angleOffset);
        return (angle + angleOffset);
    }
    /// <summary>
    /// Objects carrying PropertiesGameObject are returned as they are; others are cloned, with the
    /// name reset to drop the "(Clone)" suffix Instantiate adds.
    /// </summary>
    public static GameObject AwakeObject(GameObject source)
    {
        GameObject new_obj = null;
        if (source.GetComponent<PropertiesGameObject>() == null)
        {
            new_obj = Instantiate(source) as GameObject;
            new_obj.name = source.name;
        }
        else
        {
            new_obj = source;
        }
        return new_obj;
    }
    public static GameObject PullingObject(List<GameObject> listPulling, GameObject source)
    {
        return PullingObject(listPulling, source, true);
    }
    /// <summary>
    /// Reuses the first list entry inactive in the hierarchy, which includes objects hidden only by
    /// an inactive parent; with none free, a named clone is made and added, so the pool grows on
    /// demand.
    /// </summary>
    public static GameObject PullingObject(List<GameObject> listPulling, GameObject source, bool activeObject)
    {
        GameObject new_obj = null;
        for (int i = 0; i < listPulling.Count; i++)
        {
            if (!listPulling[i].activeInHierarchy)
            {
                new_obj = listPulling[i];
                break;
            }
        }
        if (new_obj == null)
        {
            new_obj = Instantiate(source) as GameObject;
            new_obj.name = source.name;
            listPulling.Add(new_obj);
        }
        // Applies to reused and new objects alike, so false hands back an inactive object.
        new_obj.SetActive(activeObject);
        return new_obj;
    }
    /// <summary>
    /// Clones source only when main is null; an existing main is just activated or deactivated.
    /// </summary>
    public static GameObject CreateObject(GameObject source, GameObject main,bool active = true)
    {
        if (main == null)
        {
            main = Instantiate(source) as GameObject;
            main.name = source.name;
        }
        main.SetActive(active);
        return main;
    }
    /// <summary>
    /// Places fill at the midpoint when pivot is true, otherwise at positionStart, then turns it
    /// toward positionEnd. With isScale the local x scale becomes the distance, so an object one
    /// unit wide at scale 1 spans the gap.
    /// </summary>
    public static void ConnectGameObject(GameObject fill, Vector3 positionStart, Vector3 positionEnd, float angleOffset, bool pivot, bool isScale)
    {
        float distance = Vector3.Distance(positionStart, positionEnd);
        if (pivot)
        {
            Vector3 a = (positionEnd + positionStart) / 2;
            fill.transform.position = a;
        }
        else
        {
            fill.transform.position = positionStart;
        }
        LookAt(fill, positionEnd, angleOffset);
        if(isScale)
        {
            var scale =  fill.transform.localScale;
            scale.x = distance;
            fill.transform.localScale = scale;
        }

    }
    /// <summary>
    /// Stops any earlier move first, so one object runs at most one move from this helper at a
    /// time. The coroutine lives on current's own MyLib component, so it ends if current is
    /// destroyed or disabled.
    /// </summary>
    public static void MoveFolow(GameObject current, GameObject target, float speed, bool smooth, EvenDelegate AfterMove, Condition condition)
    {
        if (current.GetComponent<MyLib>() == null)
        {
            current.AddComponent<MyLib>();
        }
        var mono = current.GetComponent<MyLib>();
        if (mono.moveTo != null)
        {
            mono.StopCoroutine(mono.moveTo);
        }
        mono.moveTo = mono.StartCoroutine(mono.MoveToWhere(current, target, speed, smooth, AfterMove, condition));
    }
    /// <summary>
    /// Halts the move without calling its AfterMove callback.
    /// </summary>
    public static void Stop(GameObject current)
    {
        if (current.GetComponent<MyLib>() == null)
        {
            current.AddComponent<MyLib>();
        }
        var mono = current.GetComponent<MyLib>();
        if (mono.moveTo != null)
        {
            mono.StopCoroutine(mono.moveTo);
        }
    }
    /// <summary>
    /// Re-reads the target position each frame, keeping current's z, so a moving target is chased.
    /// The loop ends when condition returns false, the target is destroyed, or the gap is 0.1 or
    /// less; AfterMove runs in each case.
    /// </summary>
    public IEnumerator MoveToWhere(GameObject current, GameObject target, float speed, bool smooth, EvenDelegate AfterMove, Condition condition)
    {
        var end = target.transform.position;
        end.z = current.transform.position.z;
        while (condition()&& target !=null && Vector3.Distance(current.transform.position, end) > 0.1f)
        {
            end = target.transform.position;
            end.z = current.transform.position.z;
            // Lerp covers a fraction speed * deltaTime of the remaining gap, easing out;
            // MoveTowards advances a steady speed units per second.
            if (smooth)
            {
                current.transform.position = Vector3.Lerp(current.transform.position, end, speed * Time.deltaTime);
            }
            else
            {
                current.transform.position = Vector3.MoveTowards(current.transform.position, end, speed * Time.deltaTime);
            }
            yield return null;
        }
        AfterMove(target);
    }
    /// <summary>
    /// Swaps only the shader, keeping the current material's textures and properties; reading
    /// Renderer.material gives each renderer its own material instance.
    /// </summary>
    public static void ChangeMatetiral(GameObject target,Material material)
    {
        if (target.GetComponent<Renderer>() != null)
        {
            target.GetComponent<Renderer>().material.shader = material.shader;
        }
        for (int i = 0; i < target.transform.childCount; i++)
        {
            ChangeMatetiral(target.transform.GetChild(i).gameObject,material);
        }
    }
    /// <summary>
    /// A SkeletonAnimation takes the color on its Spine skeleton, otherwise a Renderer on its
    /// material; children are visited either way.
    /// </summary>
    public static void TintColor(GameObject target, Color color)
    {
        if (target.GetComponent<SkeletonAnimation>() != null)
        {
            target.GetComponent<SkeletonAnimation>().Skeleton.A = color.a;
            target.GetComponent<SkeletonAnimation>().Skeleton.R = color.r;
            target.GetComponent<SkeletonAnimation>().Skeleton.G = color.g;
            target.GetComponent<SkeletonAnimation>().Skeleton.B = color.b;
        }else if (target.GetComponent<Renderer>() != null)
        {
            target.GetComponent<Renderer>().material.color = color;
        }
        for (int i = 0; i < target.transform.childCount; i++)
        {
            TintColor(target.transform.GetChild(i).gameObject, color);
        }
    }
    /// <summary>
    /// Returns the first T among colliders at the point, in OverlapPointAll order, or default(T),
    /// null for components, when none has one.
    /// </summary>
    public static T GetTypeOnPosition<T>(Vector3 position)
    {
        Collider2D[] colliders = Physics2D.OverlapPointAll(position);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].GetComponent<T>() != null)
            {
                return colliders[i].GetComponent<T>();
            }
        }
        return default(T);
    }
    /// <summary>
    /// Matches by GameObject name only, so any same-named collider at the point counts.
    /// </summary>
    public static bool HasCollider(string nameObject, Vector3 position)
    {
        Collider2D[] colliders = Physics2D.OverlapPointAll(position);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].name == nameObject)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Extends the line from position through positionTarget by distance beyond the target.
    /// Example: (0,0,0), (2,0,0), distance 1 gives a = 2 and (2,0,0) * 1.5 = (3,0,0). Coinciding
    /// points make a zero and the result not a number.
    /// </summary>
    public static Vector3 GetOutSide(Vector3 position,Vector3 positionTarget,float distance)
    {
        float a = Vector3.Distance(position, positionTarget);
        return (positionTarget - position) * ((a + distance) / a) + position;
    }
    /// <summary>
    /// The screen z from the first camera is reused as depth for the second, mapping a point to
    /// whatever lies under the same pixel.
    /// </summary>
    public static Vector3 ChangePosition(Vector3 positionCurrent,Camera cameraCurrent,Camera cameraTarget)
    {
        var positionCameraCurrent = cameraCurrent.WorldToScreenPoint(positionCurrent);
        return cameraTarget.ScreenToWorldPoint(positionCameraCurrent);
    }

    /// <summary>
    /// Uses the sprite's bounds moved to the transform position and scaled by local scale only;
    /// rotation and parent scale are ignored. True as soon as any camera maps the mouse strictly
    /// inside.
    /// </summary>
    public static bool InBound(SpriteRenderer spriteBound)
    {
        Bounds bound = spriteBound.sprite.bounds;
        bound.center = spriteBound.transform.position;
        Vector3 sExtents = bound.extents;
        sExtents.x *= spriteBound.transform.localScale.x;
        sExtents.y *= spriteBound.transform.localScale.y;
        bound.extents = sExtents;
        for (int i = 0; i < Camera.allCamerasCount; i++)
        {
            var mousePosition = Camera.allCameras[i].ScreenToWorldPoint(Input.mousePosition);
            if (mousePosition.x < bound.center.x + bound.extents.x)
            {
                if (mousePosition.x > bound.center.x - bound.extents.x)
                {
                    if (mousePosition.y < bound.center.y + bound.extents.y)
                    {
                        if (mousePosition.y > bound.center.y - bound.extents.y)
                        {
                            return true;
                        }
                    }
                }
            }

        }
        return false;

    }
    /// <summary>
    /// Adds Bouncy on first use and forwards to it; SmoothChangeText follows the same pattern.
    /// </summary>
    public static void Bouncing(GameObject target,float speed,System.Action onChange)
    {
        if (target.GetComponent<Bouncy>() == null)
        {
            target.AddComponent<Bouncy>();
        }
        target.GetComponent<Bouncy>().Bouncing(speed, onChange);
    }
    public static void SmoothChangeText(GameObject textObj,float speed,System.Action onChange)
    {
        if (textObj.GetComponent<SmoothFadeChangeText>() == null)
        {
            textObj.AddComponent<SmoothFadeChangeText>();
        }
        textObj.GetComponent<SmoothFadeChangeText>().SmoothChange(onChange, speed);
    }
    /// <summary>
    /// Parses the HTTP Date header as UTC and returns it in local time. The request is synchronous
    /// and blocks the caller; without reachability or on any exception the device clock is used.
    /// </summary>
    public static System.DateTime GetTimeNow()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("http://www.google.com");
                using WebResponse webResponse = httpWebRequest.GetResponse();
                string timeRep = webResponse.Headers["date"];
                return System.DateTime.ParseExact(timeRep, "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                    CultureInfo.InvariantCulture.DateTimeFormat,
                    DateTimeStyles.AssumeUniversal);
            }
            catch
            {
                return System.DateTime.Now;
            }
        }
        return System.DateTime.Now;
    }
    /// <summary>
    /// Tests an ellipse around positionRoot with half-width ranger and half-height ranger * scaleY.
    /// Example: ranger 2, scaleY 0.5 allows dy 1 at dx 0 and dy 0 at dx 2.
    /// </summary>
    public static bool InRanger(Vector3 positionRoot,Vector3 position,float ranger,float scaleY)
    {
        var a = ranger;
        var rootX = position.x;
        if (Mathf.Abs(rootX - positionRoot.x) > a)
        {
            return false;
        }
        var h = Mathf.Sqrt((a * a) - Mathf.Pow(rootX - positionRoot.x, 2)) * scaleY;
        if (Mathf.Abs(positionRoot.y - position.y) > h)
        {
            return false;
        }
        return true;
    }
    public static Sprite CreateSprite(Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
public static class Extension
{
    /// <summary>
    /// Waits in real time, so the delay runs even when Time.timeScale is 0; it also ends if mono is
    /// disabled or destroyed.
    /// </summary>
    public static Coroutine InvokeUnscale(this MonoBehaviour mono, System.Action callFuction, float timeDelay)
    {
        return mono.StartCoroutine(InvokeControl(callFuction, timeDelay));

    }
    static IEnumerator InvokeControl(System.Action callFunction,float timeDelay)
    {
        yield return new WaitForSecondsRealtime(timeDelay);
        if (callFunction != null)
        {
            callFunction();
        }
    }
    public static Vector3[] ToVector3Array(this Vector2[] vector2Array)
    {
        var v3s = new Vector3[vector2Array.Length];
        for (int i = 0; i < vector2Array.Length; i++)
        {
            v3s[i] = vector2Array[i];
        }
        return v3s;
    }
    /// <summary>
    /// Copies into a new array one longer; the source is unchanged, so callers must keep the return
    /// value.
    /// </summary>
    public static Vector3[] Add(this Vector3[] array,Vector3 item)
    {
        Vector3[] newArray = new Vector3[array.Length+1];
        for (int i = 0; i < array.Length; i++)
        {
            newArray[i] = array[i];
        }
        newArray[newArray.Length - 1] = item;
        return newArray;
    }
    public static List<T> ToList<T>(this T[] array)
    {
        List<T> newList = new List<T>();
        for (int i = 0; i < array.Length; i++)
        {
            newList.Add(array[i]);
        }
        return newList;
    }
    /// <summary>
    /// After maxChar counted characters, it steps back to the previous space within the line and
    /// inserts a break before it. The loop then resumes from that point. A line with no such space
    /// is broken after its maxChar characters.
    /// </summary>
    public static string DownLine(this string text,int maxChar)
    {
        if (text == null)
        {
            return null;
        }
        var countChar = 0;
        for (int i = 0; i < text.Length; i++)
        {
            char value = text[i];
            if (countChar < maxChar)
            {
                countChar++;
            }
            else
            {
                // Example: "ab cd" with maxChar 3 reaches 'c', steps back to the space and becomes
                // "ab\n cd"; the space opens the new line and the loop moves past the break
                // without counting it.
                var lineStart = i - maxChar;
                while(i > lineStart && text[i] != ' ')
                {
                    i--;
                }
                if (i == lineStart)
                {
                    i += maxChar;
                }
                text = text.Insert(i, "\n");
                countChar = 0;
            }
        }
        return text;
    }
    /// <summary>
    /// Each part is a separate int under "DateTime" + key plus a suffix; milliseconds are not kept.
    /// </summary>
    public static void SaveTime(this System.DateTime dateTime,string key)
    {
        PlayerPrefs.SetInt("DateTime" + key + "year", dateTime.Year);
        PlayerPrefs.SetInt("DateTime" + key + "month", dateTime.Month);
        PlayerPrefs.SetInt("DateTime" + key + "day", dateTime.Day);
        PlayerPrefs.SetInt("DateTime" + key + "hour", dateTime.Hour);
        PlayerPrefs.SetInt("DateTime" + key + "minute", dateTime.Minute);
        PlayerPrefs.SetInt("DateTime" + key + "second", dateTime.Second);
    }
    /// <summary>
    /// Any missing part falls back to that part of the current local time, so an unsaved key yields
    /// now without milliseconds.
    /// </summary>
    public static System.DateTime GetSaveTime(this System.DateTime dateTime,string key)
    {
        var dayNow = System.DateTime.Now;
        int year = PlayerPrefs.GetInt("DateTime" + key + "year", dayNow.Year);
        int month = PlayerPrefs.GetInt("DateTime" + key + "month", dayNow.Month);
        int day = PlayerPrefs.GetInt("DateTime" + key + "day", dayNow.Day);
        int hour = PlayerPrefs.GetInt("DateTime" + key + "hour", dayNow.Hour);
        int minute = PlayerPrefs.GetInt("DateTime" + key + "minute", dayNow.Minute);
        int second = PlayerPrefs.GetInt("DateTime" + key + "second", dayNow.Second);
        return new System.DateTime(year, month, day, hour, minute, second);

    }
    /// <summary>
    /// Uses the Hours part only, so days drop out: 1 day 2 h 5 min 7 s gives "02:05:07".
    /// </summary>
    public static string LogString(this System.TimeSpan timeSpan)
    {
        return string.Empty + TwoDigits(timeSpan.Hours) + ":" + TwoDigits(timeSpan.Minutes) + ":" + TwoDigits(timeSpan.Seconds);
    }
    static string TwoDigits(int t)
    {
        return t < 10 ? "0" + t.ToString() : t.ToString(); 
    }


}
