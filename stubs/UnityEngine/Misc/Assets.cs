// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine
{
    // Art assets: blank placeholders (no pixels, sound or meshes). Resources names them after their path.

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };

        public void Apply() { }
        public Color GetPixel(int x, int y) => Color.white;
        public void SetPixel(int x, int y, Color color) { }
    }

    public sealed class Sprite : Object
    {
        private Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
        private Texture2D m_Texture;

        public Rect rect => m_Rect;
        public Rect textureRect => m_Rect;
        public Vector2 pivot => new Vector2(m_Rect.width / 2f, m_Rect.height / 2f);
        public float pixelsPerUnit { get; private set; } = 100f;
        public Texture2D texture => m_Texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { m_Texture = texture, m_Rect = rect, name = texture != null ? texture.name : "Sprite" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { m_Texture = texture, m_Rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "Sprite" };
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples => 0;
        public int channels => 1;
        public int frequency => 44100;
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source != null) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
        }
        public Material() { }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        private readonly System.Collections.Generic.Dictionary<string, object> properties = new System.Collections.Generic.Dictionary<string, object>();

        public void SetColor(string propertyName, Color value) { properties[propertyName] = value; if (propertyName == "_Color") color = value; }
        public Color GetColor(string propertyName) => properties.TryGetValue(propertyName, out object v) && v is Color c ? c : (propertyName == "_Color" ? color : Color.black);
        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
        public float GetFloat(string propertyName) => properties.TryGetValue(propertyName, out object v) && v is float f ? f : 0f;
        public void SetInt(string propertyName, int value) { properties[propertyName] = value; }
        public int GetInt(string propertyName) => properties.TryGetValue(propertyName, out object v) && v is int i ? i : 0;
        public void SetTexture(string propertyName, Texture value) { properties[propertyName] = value; }
        public bool HasProperty(string propertyName) => properties.ContainsKey(propertyName) || propertyName == "_Color";
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Mesh : Object
    {
    }
}
