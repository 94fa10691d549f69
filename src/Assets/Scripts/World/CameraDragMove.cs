/*
 * Pans and zooms the orthographic map camera. Each unpaused frame handles a two-finger pinch, a
 * one-finger drag and any pending zoom target set through the static ZoomTo. Every move goes
 * through SetCameraPosition, which clamps the camera so the view stays inside an xBounds by
 * yBounds area centred on the origin. A static instance lets other code recentre on the player,
 * start a zoom and ask whether one is running. Mouse handling lives in HandleWin, MouseZoom and
 * MouseDrag.
 */
using System;
using UnityEngine;
using Assets.Scripts.Main;

namespace Assets.Scripts.World
{
    public class CameraDragMove : MonoBehaviour
    {
        Vector3 Origin;
        Vector3 Diference;
        bool Drag = false;
        Vector3 pos;
        /// <summary>
        /// Set by the first Awake and cleared in OnDestroy; the static methods dereference it.
        /// </summary>
        private static CameraDragMove _CameraDragMove;
        private bool _OnZoom;
        private Camera _Camera;
        /// <summary>
        /// Target orthographic size of a requested zoom; while non-null, each frame steps toward it
        /// and IsOnZooming reports true.
        /// </summary>
        private float? _ZoomTo;

        float perspectiveZoomSpeed = 0.01f;        // The rate of change of the field of view in perspective mode.
        float _OrthoZoomSpeed = 0.01f;        // The rate of change of the orthographic size in orthographic mode.
        float _OrthoMouseZoomSpeed = 1f;        // The rate of change of the orthographic size in mouse mode.
        float _MoveSpeed = 0.01f;        // The rate of camera movement when dragging with a touch.

        /// <summary>
        /// These are full extents; SetCameraPosition uses half of each, so x ranges over -32.5 to
        /// 32.5 before the view size is subtracted.
        /// </summary>
        float xBounds = 65;     // Restrict the camera to not be further left/right than this.
        float yBounds = 25;     // Restrict the camera to not be further up/down than this.

        private event EventHandler ZoomFinished;

        void Awake()
        {
            if (_CameraDragMove == null)
            {
                _CameraDragMove = this;
            }
            _Camera = GetComponent<Camera>();
        }

        void Start()
        {
            // Relies on Awake having set the static instance, which MoveToPlayerPosition uses.
            MoveToPlayerPosition(false);
        }

        void LateUpdate()
        {
        }

        protected void OnDestroy()
        {
            _CameraDragMove = null;
        }

        void Update()
        {
            if (GameController.IsGamePaused()) return;
            
            HandleTouch();
        }

        private void HandleTouch()
        {
            TouchZoom();
            TouchDrag();
            if (_ZoomTo != null)
            {
                // Each frame moves 4% of the remaining gap, e.g. from size 8 toward 5 the first
                // step is -3 * 0.04 = -0.12, giving 7.88; the camera recentres on the player after
                // every step.
                ZoomTo(_ZoomTo.Value - Camera.main.orthographicSize, _OrthoZoomSpeed + 0.03f);
                MoveToPlayerPosition(false);
            }
        }

        private void HandleWin()
        {
            MouseZoom();
            MouseDrag();
            if (_ZoomTo != null)
            {
                ZoomTo(_ZoomTo.Value - Camera.main.orthographicSize, _OrthoZoomSpeed + 0.03f);
                MoveToPlayerPosition(false);
            }
        }

        void SetCameraPosition(float x, float y, float? orthographicSize = null)
        {
            // A null size keeps the camera's current size, so pans can use this without changing
            // the zoom.
            orthographicSize = (orthographicSize != null) ? orthographicSize : _Camera.orthographicSize;
            var size = orthographicSize.Value;
            _Camera.orthographicSize = size;

            // Half the view width is the orthographic size times the aspect; at size 5 on
            // 1920x1080 it is about 8.89, giving x limits of about -23.61 to 23.61 and y limits of
            // -7.5 to 7.5.
            var cameraHalfWidth = (size * Screen.width / Screen.height);
            var minX = cameraHalfWidth - xBounds / 2;
            var maxX = xBounds / 2 - cameraHalfWidth;
            var minY = size - yBounds / 2;
            var maxY = yBounds / 2 - size;
            
            var temp = new Vector3(x, y, _Camera.transform.position.z);
            temp.x = Mathf.Clamp(temp.x, minX, maxX);
            temp.y = Mathf.Clamp(temp.y, minY, maxY);

            _Camera.transform.position = temp;
            
        }

        void MouseDrag()
        {
            if (Input.GetMouseButton(0))
            {
                // Origin is the world point under the cursor at press time; placing the camera at
                // Origin minus the cursor's offset keeps that point under the cursor while
                // dragging.
                Diference = (Camera.main.ScreenToWorldPoint(Input.mousePosition)) - Camera.main.transform.position;
                if (!Drag)
                {
                    Drag = true;
                    Origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }
            }
            else
                Drag = false;
            if (Drag)
            {
                var notClampedTargetPosition = Origin - Diference;

                SetCameraPosition(notClampedTargetPosition.x, notClampedTargetPosition.y);
            }
        }

        void MouseZoom()
        {
            var delta = Input.mouseScrollDelta.y;
            if (delta == 0) return;
            float deltaMagnitudeDiff = 0;
            // A delta of at least 1 lowers the size by one unit (zoom in); a delta from -1 up to
            // just below 1 raises it by one.
            if (delta >= 1)
            {
                deltaMagnitudeDiff--;
            }
            else if (delta >= -1)
            {
                deltaMagnitudeDiff++;
            }
            ZoomTo(deltaMagnitudeDiff, _OrthoMouseZoomSpeed);
        }

        void TouchZoom()
        {
            if (Input.touchCount == 2 && Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                _OnZoom = true;

                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // Find the difference in the distances between each frame.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                ZoomTo(deltaMagnitudeDiff, _OrthoZoomSpeed);
            }
            else if (Input.touchCount == 2)
            {
                // Lifting or cancelling either finger ends the pinch state.
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled
                    || Input.GetTouch(1).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Canceled)
                {

                    var touchZero = Input.GetTouch(0);
                    var touchOne = Input.GetTouch(1);

                    touchZero.phase = TouchPhase.Canceled;
                    touchOne.phase = TouchPhase.Canceled;

                    _OnZoom = false;
                }
            }
        }

        void ZoomTo(float deltaMagnitudeDiff, float speed)
        {
            if (Camera.main.orthographic)
            {
                // The size is changed without limits here; SetCameraPosition then writes back the
                // clamped value and re-clamps the position for the new view size.
                Camera.main.orthographicSize += deltaMagnitudeDiff * speed;
                // Keep the orthographic size between 5 and 8.
                var orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, 5f, 8f);

                SetCameraPosition(Camera.main.transform.position.x, Camera.main.transform.position.y, orthographicSize);

                if (_ZoomTo != null)
                {
                    // Within 0.1 of the target counts as reached; the target is cleared before the
                    // event fires, so handlers already see IsOnZooming as false.
                    if (Math.Abs(Camera.main.orthographicSize - _ZoomTo.Value) < 0.1f)
                    {
                        _ZoomTo = null;
                        OnZoomFinished(null);
                    }
                }
            }
        }

        public void OnZoomFinished(EventArgs e)
        {
            if (ZoomFinished != null)
                ZoomFinished(this, e);
        }

        void TouchDrag()
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    var deltaPosition = Input.GetTouch(0).deltaPosition;
                    // Moves opposite to the finger at 0.01 units per pixel, e.g. a 100 px swipe
                    // right moves the camera 1 unit left so the map follows the finger.
                    SetCameraPosition(Camera.main.transform.position.x - deltaPosition.x * _MoveSpeed, Camera.main.transform.position.y - deltaPosition.y * _MoveSpeed);
                }
            }
        }

        public static void MoveToPlayerPosition(bool smooth = false)
        {
            // The non-smooth path jumps straight to the player's position, still clamped to the
            // bounds.
            var position = PlayerController.GetPosition();
            if (smooth) {
            }
            else
            {
                _CameraDragMove.SetCameraPosition(position.x, position.y);
            }
        }

        /// <summary>
        /// Passing null cancels a pending zoom; the stored callback is replaced and never fires for
        /// that cancelled zoom.
        /// </summary>
        public static void ZoomTo(float? zoomTo, Action<bool> zoomFinished)
        {
            _CameraDragMove._ZoomTo = zoomTo;
            // Assignment replaces any earlier handler, so only the latest caller's callback runs,
            // and it always receives true.
            _CameraDragMove.ZoomFinished = (sender, args) => { if (zoomFinished != null) zoomFinished(true); };
        }

        public static bool IsOnZooming()
        {
            return _CameraDragMove._ZoomTo != null;
        }
    }
}
