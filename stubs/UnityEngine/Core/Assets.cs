// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System.Text;

namespace UnityEngine
{
    /// <summary>A data asset; loaded from JSON by Resources.</summary>
    public class ScriptableObject : Object
    {
    }

    /// <summary>A text file asset (.csv/.txt under Resources).</summary>
    public class TextAsset : Object
    {
        string textValue;
        byte[] bytesValue;

        public TextAsset() : this("") { }

        public TextAsset(string text) { textValue = text ?? ""; }

        internal TextAsset(byte[] bytes)
        {
            bytesValue = bytes;
        }

        public string text
        {
            get
            {
                if (textValue == null) textValue = DecodeText(bytesValue);
                return textValue;
            }
        }

        public override string ToString() { return text; }

        static string DecodeText(byte[] data)
        {
            if (data == null) return "";
            // UTF-8 (with or without BOM) as Unity reads it; a UTF-16 BOM is honoured too.
            if (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xFE) return Encoding.Unicode.GetString(data, 2, data.Length - 2);
            if (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF) return Encoding.BigEndianUnicode.GetString(data, 2, data.Length - 2);
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF) return Encoding.UTF8.GetString(data, 3, data.Length - 3);
            return Encoding.UTF8.GetString(data);
        }
    }
}
