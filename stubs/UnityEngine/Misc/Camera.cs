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
    }
}
