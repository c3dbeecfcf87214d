// Part of the stand-in engine for running the game's scripts headless (not Unity).
namespace UnityEngine
{
    /// <summary>Plain state; nothing is drawn.</summary>
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public float scaleFactor = 1f;
        public float referencePixelsPerUnit = 100f;
        public bool overrideSorting;
        public bool pixelPerfect;
        public int sortingOrder;
        public int sortingLayerID;
        public string sortingLayerName = "Default";

        public bool isRootCanvas
        {
            get
            {
                Transform p = transform.parent;
                while (p != null) { if (p.GetComponent<Canvas>() != null) return false; p = p.parent; }
                return true;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                Transform p = transform.parent;
                while (p != null) { Canvas c = p.GetComponent<Canvas>(); if (c != null) root = c; p = p.parent; }
                return root;
            }
        }

        public static void ForceUpdateCanvases() { }
    }

    /// <summary>Plain state (alpha, interactable, blocksRaycasts).</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Maps a screen point to the local space of rect: the screen centre is the rect's centre and
        /// the full screen spans the rect's size (Screen size if the rect has none). Always succeeds.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            float sw = Screen.width > 0 ? Screen.width : 1f;
            float sh = Screen.height > 0 ? Screen.height : 1f;
            Vector2 size = rect != null ? rect.rect.size : Vector2.zero;
            float w = size.x > 0f ? size.x : sw;
            float h = size.y > 0f ? size.y : sh;
            localPoint = new Vector2((screenPoint.x / sw - 0.5f) * w, (screenPoint.y / sh - 0.5f) * h);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
            worldPoint = rect != null ? rect.position + new Vector3(local.x, local.y, 0f) : new Vector3(local.x, local.y, 0f);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam != null) return cam.WorldToScreenPoint(worldPoint);
            return new Vector2(worldPoint.x, worldPoint.y);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
            Vector2 size = rect != null ? rect.rect.size : Vector2.zero;
            return System.Math.Abs(local.x) <= size.x / 2f && System.Math.Abs(local.y) <= size.y / 2f;
        }
    }
}
