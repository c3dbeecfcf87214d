/// <summary>
/// Base of the save files. GetFileName is the file under Application.persistentDataPath and
/// GetDefault builds the save a new player starts with.
/// </summary>
public abstract class SaveJsonData
{
    public abstract string GetFileName { get; }

    public abstract T GetDefault<T>() where T : class;
}
