// Stand-in for UnityEngine's Camera (no renderer here): holds its settings and does orthographic screen/viewport/world conversions.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private Rect _rect = new Rect(0f, 0f, 1f, 1f);
        private float _fieldOfView = 60f;
        private float _orthographicSize = 5f;

        /// <summary>
        /// The first enabled camera tagged "MainCamera"; when none is tagged, the first enabled camera.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera firstEnabled = null;
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (!camera.enabled)
                    {
                        continue;
                    }
                    if (camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                    if ((object)firstEnabled == null)
                    {
                        firstEnabled = camera;
                    }
                }
                // Unity's Camera.main gives null when no enabled camera is tagged MainCamera, but
                // this stub returns the first enabled camera it found.
                return firstEnabled;
            }
        }

        /// <summary>
        /// Where on the screen the camera draws, in viewport units (0..1).
        /// </summary>
        public Rect rect
        {
            get { return _rect; }
            set { _rect = value; }
        }

        public float fieldOfView
        {
            get { return _fieldOfView; }
            set { _fieldOfView = value; }
        }

        /// <summary>
        /// Half the height of the view in world units.
        /// </summary>
        public float orthographicSize
        {
            get { return _orthographicSize; }
            set { _orthographicSize = value; }
        }

        public int pixelWidth
        {
            get { return Mathf.RoundToInt(PixelRect().width); }
        }

        public int pixelHeight
        {
            get { return Mathf.RoundToInt(PixelRect().height); }
        }

        public float aspect
        {
            get
            {
                Rect pixels = PixelRect();
                return pixels.width / pixels.height;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pixels = PixelRect();
            Vector3 viewport = new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z);
            return ViewportToWorldPoint(viewport);
        }

        /// <summary>
        /// Always an orthographic mapping around the camera's position that ignores its rotation
        /// and fieldOfView, while Unity applies the camera's rotation and, for a perspective
        /// camera, its field of view.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = _orthographicSize;
            float halfWidth = halfHeight * aspect;
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - 0.5f) * 2f * halfWidth, eye.y + (position.y - 0.5f) * 2f * halfHeight, eye.z + position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect pixels = PixelRect();
            return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
        }

        private Vector3 WorldToViewportPoint(Vector3 position)
        {
            float halfHeight = _orthographicSize;
            float halfWidth = halfHeight * aspect;
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / (2f * halfWidth) + 0.5f, (position.y - eye.y) / (2f * halfHeight) + 0.5f, position.z - eye.z);
        }

        /// <summary>
        /// The viewport rect, kept inside the screen, in screen pixels.
        /// </summary>
        private Rect PixelRect()
        {
            float xMin = Math.Max(0f, Math.Min(1f, _rect.x));
            float xMax = Math.Max(0f, Math.Min(1f, _rect.x + _rect.width));
            float yMin = Math.Max(0f, Math.Min(1f, _rect.y));
            float yMax = Math.Max(0f, Math.Min(1f, _rect.y + _rect.height));
            return new Rect(xMin * Screen.width, yMin * Screen.height, (xMax - xMin) * Screen.width, (yMax - yMin) * Screen.height);
        }
    }
}
