/// <summary>
/// Base of the CSV-backed tables. CSVTableManager hands over the lines of the text, one row a
/// line with row 0 the header; each table parses them in its LoadTable override after calling
/// this one.
/// </summary>
public class CSVTable
{
    public virtual void LoadTable(string[] tableLines)
    {
    }
}
