// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Plain camera. Nothing is rendered; WorldToScreenPoint/ScreenToWorldPoint use a simple mapping
    /// from the camera's position (rotation ignored): orthographic cameras map orthographicSize world
    /// units to half the screen height, perspective cameras use fieldOfView and the depth in front.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The enabled camera on an active object tagged "MainCamera" (first found), else null.</summary>
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>();
                foreach (Camera c in all)
                    if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public static Camera current => main;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        private float PixelsPerUnit(float depthInFront)
        {
            float h = Screen.height > 0 ? Screen.height : 1f;
            if (orthographic) return h / (2f * (orthographicSize != 0f ? orthographicSize : 1f));
            float d = depthInFront > 1e-4f ? depthInFront : 1f;
            return h / (2f * d * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float depthInFront = position.z - cam.z;
            float ppu = PixelsPerUnit(depthInFront);
            return new Vector3(Screen.width / 2f + (position.x - cam.x) * ppu, Screen.height / 2f + (position.y - cam.y) * ppu, depthInFront);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float ppu = PixelsPerUnit(position.z);
            return new Vector3(cam.x + (position.x - Screen.width / 2f) / ppu, cam.y + (position.y - Screen.height / 2f) / ppu, cam.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / Math.Max(1, Screen.width), s.y / Math.Max(1, Screen.height), s.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
            => ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));

        public Vector3 ScreenToViewportPoint(Vector3 position)
            => new Vector3(position.x / Math.Max(1, Screen.width), position.y / Math.Max(1, Screen.height), position.z);

        public Vector3 ViewportToScreenPoint(Vector3 position)
            => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);

        public void Render() { }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }
}
