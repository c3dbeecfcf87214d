/// <summary>
/// Plain singleton. The instance is created on first use and Init runs once right after; the
/// instance is stored before Init, so Init may reach Instance again without making a second one.
/// </summary>
public class Singlton<T> where T : Singlton<T>, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
                instance.Init();
            }
            return instance;
        }
    }

    protected virtual void Init()
    {
    }
}
