using System.Xml;
using UnityEngine;

/// <summary>
/// Settings read from config.xml at start-up: where the game's files are and the profile service.
/// </summary>
public class GameConfiguration : Singleton<GameConfiguration>
{
    /// <summary>
    /// Where config.xml is read from: by default the folder the game runs from, as a file URL.
    /// </summary>
    public string GamePath = new System.Uri(System.IO.Path.GetFullPath(Application.dataPath).TrimEnd('/', '\\') + "/").AbsoluteUri;
    public string ServiceUrl;

    /// <summary>
    /// Reads the values of a &lt;config&gt; document; false when the text is not such XML.
    /// </summary>
    public bool LoadFromXml(string p_xml)
    {
        XmlDocument l_document = new XmlDocument();
        try
        {
            l_document.LoadXml(p_xml);
        }
        catch (XmlException l_exception)
        {
            Debug.LogWarning("config.xml does not parse: " + l_exception.Message);
            return false;
        }

        XmlElement l_root = l_document.DocumentElement;
        if (l_root.Name != "config")
        {
            return false;
        }

        XmlNode l_serviceUrl = l_root.SelectSingleNode("ServiceUrl");
        ServiceUrl = l_serviceUrl == null ? null : l_serviceUrl.InnerText.Trim();
        return true;
    }
}
