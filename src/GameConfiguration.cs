/// <summary>
/// Settings read from config.xml at start-up.
/// </summary>
public class GameConfiguration : Singleton<GameConfiguration>
{
    public string GamePath;
    public string ServiceUrl;

    public bool LoadFromXml(string p_xml)
    {
        throw new System.NotImplementedException();
    }
}
