/*
 * Scrolls a viewport child along one axis by pointer drag, flings it with decaying momentum on
 * release, and can auto-scroll when idle. It keeps the viewport between edge positions computed
 * from the content and bound sprites. Update turns a press inside the bound into an armed state,
 * movement beyond 0.15 units into a drag, and release into a MoveAdd fling from the last frame's
 * pointer delta. GetLeft, GetRight, GetTop and GetBottom give world viewport positions where a
 * content edge meets the same bound edge. Drag and MoveTo set the local position, so they shift
 * these by the parent's world position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValnoTec
{
    public class ScrollView : MonoBehaviour
    {
        //===========PROPERTIES==========//
        private Bounds bound
        {
            // Recomputed from boundImage on every access, so moving or scaling it takes effect at
            // once.
            get
            {
                return GetContent(boundImage);
            }
        }



        //===========ACCEPT METHOD=========//

        [HideInInspector]
        public bool EnableScrollView
        {
            get { return enableScrollView; }
            // Turning scrolling off also ends any drag in progress.
            set
            {
                enableScrollView = value;
                if (!enableScrollView)
                {
                    push = false;
                }
            }
        }




        //========OBJECT========//
        [SerializeField]
        private Camera cameraView = default;
        /// <summary>
        /// Optional gate checked on press and hold; null lets scrolling proceed.
        /// </summary>
        [HideInInspector]
        public Func<bool> condition = default;

        [Header("Object")]
        [SerializeField]
        private GameObject viewPort = default;
        [SerializeField]
        private SpriteRenderer boundImage = default;
        [SerializeField]
        private SpriteRenderer content = default;




        //=========SETTINGS=========//
        [Header("Settings")]
        [SerializeField]
        private TypeScroll type = TypeScroll.vertical;
        [SerializeField]
        private float friction = 0.2f;
        [SerializeField]
        private float forceAmplitude = 1;

        /// <summary>
        /// Pointer minus viewport local position when the drag starts, so the viewport keeps its
        /// offset from the finger.
        /// </summary>
        private Vector3 offsetPosition;
        /// <summary>
        /// Previous frame's world pointer position; its delta to the release point becomes the
        /// fling.
        /// </summary>
        private Vector3 oldMousePosition;
        /// <summary>
        /// True while dragging.
        /// </summary>
        private bool push;

        [SerializeField]
        private bool autoScroll;
        [SerializeField]
        private float speedAutoScroll = 1f;
        [SerializeField]
        private float timeDelay;
        [SerializeField]
        private bool lockBound;

        /// <summary>
        /// Seconds since enable; auto-scroll waits until this passes timeDelay.
        /// </summary>
        float timeCount;

        /// <summary>
        /// Touch count at the last arm; any change in finger count arms the press again.
        /// </summary>
        int touchCount;
        bool enableScrollView = true;

        /// <summary>
        /// Where the pointer went down, used for the drag threshold.
        /// </summary>
        Vector3 pushPos = default;
        /// <summary>
        /// Set by a press inside the bound; cleared when the drag starts or on release.
        /// </summary>
        bool canPush;

        private void Awake()
        {
            // Needs children named View Port (with Content under it) and BoundImage.
            viewPort = transform.FindChild("View Port").gameObject;
            content = viewPort.transform.FindChild("Content").GetComponent<SpriteRenderer>();
            boundImage = transform.FindChild("BoundImage").GetComponent<SpriteRenderer>();

            // With no camera assigned, takes the first camera whose view contains this object; if
            // none does, Update does nothing.
            if(cameraView == null)
            {
                cameraView = GetCameraView();
            }
        }

        private void OnEnable()
        {
            timeCount = 0;

            // Auto-scroll starts from the top edge (vertical) or right edge (horizontal), taken
            // into the viewport's parent space.
            if (autoScroll)
            {
                Vector3 pos = viewPort.transform.localPosition;
                if (GetDirection().x == 0)
                {
                    pos.y = GetTop() - viewPort.transform.parent.position.y;
                }

                if (GetDirection().y == 0)
                {
                    pos.x = GetRight() - viewPort.transform.parent.position.x;
                }

                viewPort.transform.localPosition = pos;

            }
        }

        private Camera GetCameraView()
        {
            for (int i = 0; i < Camera.allCamerasCount; i++)
            {
                if (InCamera(Camera.allCameras[i]))
                {
                    return Camera.allCameras[i];
                }
            }
            return null;
        }

        private bool InCamera(Camera camera)
        {
            Vector3 pos1 = this.transform.position;
            Vector3 pos2 = camera.transform.position;
            // Orthographic half-height and half-width: orthographicSize 5 on a 1920×1080 screen
            // gives 5 by about 8.89.
            Vector2 size = new Vector2(camera.orthographicSize * Screen.width / Screen.height, camera.orthographicSize);

            return pos1.x < pos2.x + size.x && pos1.x > pos2.x - size.x && pos1.y < pos2.y + size.y && pos1.y > pos2.y - size.y;
        }


        private Bounds GetContent(SpriteRenderer spriteRender)
        {
            // The centre is the transform position, so it matches the sprite only when the
            // sprite's pivot is centred.
            Bounds bounds = new Bounds();

            Vector2 pos = spriteRender.transform.position;
            bounds.center = pos;

            // Extents use the sprite rect, not the texture it is cut from: a 200 px wide sprite at
            // 100 px per unit and scale 1 gives an extent of 1.
            Vector2 boundSize = new Vector2((spriteRender.sprite.rect.width / 2) * spriteRender.transform.lossyScale.x / spriteRender.sprite.pixelsPerUnit,
                    (spriteRender.sprite.rect.height / 2) * spriteRender.transform.lossyScale.y / spriteRender.sprite.pixelsPerUnit);

            bounds.extents = boundSize;

            return bounds;
        }

        /// <summary>
        /// Inclusive on every edge; only x and y are compared.
        /// </summary>
        private bool InBound(Vector3 push)
        {
            return push.x <= bound.center.x + bound.extents.x && push.x >= bound.center.x - bound.extents.x &&
                push.y <= bound.center.y + bound.extents.y && push.y >= bound.center.y - bound.extents.y;
        }

        /// <summary>
        /// vertical (0) gives (0, 1) and horizoltal (1) gives (1, 0); multiplying by it keeps only
        /// the scroll axis.
        /// </summary>
        private Vector2 GetDirection()
        {
            return new Vector2((int)type, 1 - (int)type);
        }

        void Update()
        {
            if(cameraView == null)
            {
                return;
            }
            timeCount += Time.deltaTime;

            // While no button is held and the delay has passed, moves toward +x or +y at
            // speedAutoScroll units per second, clamped each frame.
            if (autoScroll && !Input.GetMouseButton(0))
            {
                if (timeCount > timeDelay)
                {
                    Vector3 target = (viewPort.transform.position + (Vector3)GetDirection() * Time.deltaTime * speedAutoScroll);
                    viewPort.transform.position = GetPositionInBound(target);
                }
            }

            Vector3 mousePosition = cameraView.ScreenToWorldPoint(Input.mousePosition);

            // Arms on a new click or a change in touch count, if the pointer is inside the bound
            // and condition allows. Stopping coroutines ends any fling or spring-back.
            if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.touchCount != touchCount))
            {
                if (EnableScrollView)
                {
                    if (InBound(mousePosition))
                    {
                        if (condition == null || condition.Invoke())
                        {
                            touchCount = Input.touchCount;
                            push = false;
                            canPush = true;
                            pushPos = mousePosition;
                            StopAllCoroutines();
                        }
                    }
                }
            }

            if (Input.GetMouseButton(0))
            {
                if (condition == null || condition.Invoke())
                {
                    // Until the pointer moves 0.15 units the offset is taken again every frame, so
                    // the drag starts where the threshold was crossed, without a jump.
                    if (!push && canPush)
                    {
                        if (Vector3.Distance(mousePosition, pushPos) > 0.15f)
                        {
                            push = true;
                        }
                        offsetPosition = mousePosition - viewPort.transform.localPosition;
                        canPush = !push;
                    }
                }
            }

            if (Input.GetMouseButton(0) && push)
            {
                Vector3 target = mousePosition - offsetPosition;
                // The off-axis local coordinate is forced to zero.
                target.x = target.x * GetDirection().x;
                target.y = target.y * GetDirection().y;
                
                if (lockBound)
                {
                    // The edges are world positions; target is in the viewport's parent space.
                    float left = GetLeft() - viewPort.transform.parent.position.x;
                    float right = GetRight() - viewPort.transform.parent.position.x;
                    float top = GetTop() - viewPort.transform.parent.position.y;
                    float bottom = GetBottom() - viewPort.transform.parent.position.y;

                    // The range is [right, left] for x and [top, bottom] for y; GetRight ≤ GetLeft
                    // whenever the content extent is at least the bound's. Past an edge the offset
                    // is taken again, so reversing the pointer moves the content back at once
                    // instead of first winding back the overshoot.
                    if (type == TypeScroll.horizoltal)
                    {
                        if (target.x < right || target.x > left)
                        {
                            touchCount = Input.touchCount;
                            offsetPosition = (mousePosition - viewPort.transform.localPosition);
                        }
                        target.x = Mathf.Max(target.x, right);
                        target.x = Mathf.Min(target.x, left);
                    }
                    else
                    {

                        if (target.y < top || target.y > bottom)
                        {
                            touchCount = Input.touchCount;
                            offsetPosition = (mousePosition - viewPort.transform.localPosition);
                        }
                        target.y = Mathf.Max(target.y, top);
                        target.y = Mathf.Min(target.y, bottom);
                    }
                }


                viewPort.transform.localPosition = target;
            }

            if (Input.GetMouseButtonUp(0))
            {
                // A press that never became a drag ends here, so a later press must start anew.
                canPush = false;
                if (push)
                {
                    push = false;
                    // Only the last frame's pointer delta, on the scroll axis, becomes the fling.
                    Vector3 stick = mousePosition - oldMousePosition;
                    stick.x *= GetDirection().x;
                    stick.y *= GetDirection().y;
                    StartCoroutine(MoveAdd(stick));
                }
            }

            oldMousePosition = mousePosition;
        }

        /// <summary>
        /// Clamps a world position on the scroll axis into [GetRight, GetLeft] or [GetTop,
        /// GetBottom] and leaves the other axis as it is.
        /// </summary>
        public Vector3 GetPositionInBound(Vector3 position)
        {
            float left = GetLeft();
            float right = GetRight();
            float top = GetTop();
            float bottom = GetBottom();

            if (type == TypeScroll.horizoltal)
            {
                position.x = Mathf.Max(position.x, right);
                position.x = Mathf.Min(position.x, left);
            }
            else
            {
                position.y = Mathf.Max(position.y, top);
                position.y = Mathf.Min(position.y, bottom);
            }

            return position;
        }

        #region Bound
        /// <summary>
        /// Each edge puts a content edge on the matching bound edge. Example: bound centre 0 and
        /// extent 2, content extent 5 at local 0 with parent scale 1. GetLeft gives 3 (content
        /// spans -2 to 8, left edges meet) and GetRight gives -3, so the viewport x ranges from -3
        /// to 3.
        /// </summary>
        private float GetLeft()
        {

            return GetContent(content).extents.x - bound.extents.x + bound.center.x - content.transform.localPosition.x * content.transform.parent.lossyScale.x;
        }

        private float GetRight()
        {
            return -GetContent(content).extents.x + bound.extents.x + bound.center.x - content.transform.localPosition.x * content.transform.parent.lossyScale.x;
        }

        private float GetBottom()
        {

            return GetContent(content).extents.y - bound.extents.y + bound.center.y - content.transform.localPosition.y * content.transform.parent.lossyScale.y;
        }

        private float GetTop()
        {
            return -GetContent(content).extents.y + bound.extents.y + bound.center.y - content.transform.localPosition.y * content.transform.parent.lossyScale.y;
        }
        #endregion

        /// <summary>
        /// Each frame moves by direction × speed, then divides speed by 1 + friction. With friction
        /// 0.2 the steps shrink 1, 0.83, 0.69… toward a total of six times the release delta. The
        /// loop ends only when speed reaches zero, either set at a locked edge or after repeated
        /// division underflows.
        /// </summary>
        IEnumerator MoveAdd(Vector3 direction)
        {
            float speed = 1;
            bool exceeded = true;

            while (speed > 0)
            {
                Vector3 pos = viewPort.transform.position;

                pos += direction * speed;
                speed = speed / (1 + friction);

                // Unlocked, the content may overshoot. The first frame the viewport is past an
                // edge starts one spring-back through MoveTo, while the fling keeps adding its
                // shrinking steps.
                if (!lockBound)
                {
                    if (exceeded)
                    {

                        if (GetDirection().x == 1)
                        {
                            if (viewPort.transform.position.x > GetLeft())
                            {
                                exceeded = false;
                                Vector3 end = viewPort.transform.position;
                                end.x = GetLeft();
                                StartCoroutine(MoveTo(end, 10 * forceAmplitude));
                            }

                            if (viewPort.transform.position.x < GetRight())
                            {
                                exceeded = false;
                                Vector3 end = viewPort.transform.position;
                                end.x = GetRight();
                                StartCoroutine(MoveTo(end, 10 * forceAmplitude));
                            }
                        }

                        if (GetDirection().y == 1)
                        {
                            if (viewPort.transform.position.y > GetBottom())
                            {
                                exceeded = false;
                                Vector3 end = viewPort.transform.position;
                                end.y = GetBottom();
                                StartCoroutine(MoveTo(end, 10 * forceAmplitude));
                            }

                            if (viewPort.transform.position.y < GetTop())
                            {
                                exceeded = false;
                                Vector3 end = viewPort.transform.position;
                                end.y = GetTop();
                                StartCoroutine(MoveTo(end, 10 * forceAmplitude));
                            }
                        }
                    }
                }
                else
                {
                    
                    // Locked, the fling is clamped at the edge and ended.
                    if (GetDirection().x == 1)
                    {
                        if (pos.x > GetLeft())
                        {
                            pos.x = GetLeft();
                            viewPort.transform.position = pos;
                            speed = 0;
                        }

                        if (pos.x < GetRight())
                        {
                            pos.x = GetRight();
                            viewPort.transform.position = pos;
                            speed = 0;
                        }
                    }

                    if (GetDirection().y == 1)
                    {
                        if (pos.y > GetBottom())
                        {
                            pos.y = GetBottom();
                            viewPort.transform.position = pos;
                            speed = 0;
                        }

                        if (pos.y < GetTop())
                        {
                            pos.y = GetTop();
                            viewPort.transform.position = pos;
                            speed = 0;
                        }
                    }
                }
                viewPort.transform.position = pos;
                yield return null;
            }
        }

        /// <summary>
        /// Moves the viewport to a world position after a delay.
        /// </summary>
        public void MoveToPosition(Vector3 end, float speed, float timeDelay)
        {
            StartCoroutine(MoveTo(end, speed, timeDelay));
        }

        /// <summary>
        /// Converts end to parent-relative by subtracting the parent's position and keeps the
        /// current z. Each unscaled frame then closes a speed × frame-time share of the gap, about
        /// a sixth at speed 10 and 60 fps. The loop ends when Unity's approximate Vector3 equality
        /// holds.
        /// </summary>
        IEnumerator MoveTo(Vector3 end, float speed, float timeDelay = 0)
        {
            yield return new WaitForSeconds(timeDelay);
            end -= viewPort.transform.parent.position;
            end.z = viewPort.transform.localPosition.z;
            while (viewPort.transform.localPosition != end)
            {
                viewPort.transform.localPosition = Vector3.LerpUnclamped(viewPort.transform.localPosition,
                                end, speed * Time.unscaledDeltaTime);
                yield return null;
            }
        }

        public enum TypeScroll
        {
            vertical,
            horizoltal
        }
    }
}
