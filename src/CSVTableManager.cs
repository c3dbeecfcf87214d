using System;
using UnityEngine;

/// <summary>
/// Splits CSV text into lines and hands them to a table. Line breaks may be "\n" or "\r\n";
/// blank lines (such as the one after a final line break) are left out, so every line a table
/// gets is a row.
/// </summary>
public class CSVTableManager : Singlton<CSVTableManager>
{
    /// <summary>
    /// Loads the TextAsset at the Resources path (for example "Config/Table/BuyConfig"). A missing
    /// asset is logged and leaves the table empty.
    /// </summary>
    public void LoadTable(string resourcesPath, CSVTable table)
    {
        TextAsset asset = Resources.Load<TextAsset>(resourcesPath);
        if (asset == null)
        {
            Debug.LogError("Can't Load Table By Path = " + resourcesPath);
            return;
        }
        LoadTableDirectly(asset.text, table);
    }

    public void LoadTableDirectly(string csvText, CSVTable table)
    {
        string text = csvText ?? "";
        // A UTF-8 byte order mark would otherwise stick to the first header cell.
        text = text.TrimStart('\uFEFF');
        string[] lines = text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);
        table.LoadTable(lines);
    }
}
