// Part of the stand-in engine for running the game's scripts headless (not Unity).
namespace UnityEngine
{
    /// <summary>Plain state; nothing is drawn.</summary>
    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>Plain state (alpha, interactable, blocksRaycasts).</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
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
    }
}
