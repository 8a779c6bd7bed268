/// <summary>
/// One shared instance of T, made on first use.
/// </summary>
public class Singleton<T> where T : class, new()
{
    public static T Instance
    {
        get { throw new System.NotImplementedException(); }
    }
}
