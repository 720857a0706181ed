/// <summary>
/// The one shared instance of a plain class, made on first use.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _singleInstance;

    public static T SingleInstance
    {
        get
        {
            if (_singleInstance == null)
            {
                _singleInstance = new T();
            }
            return _singleInstance;
        }
    }
}
