// Stand-in for NGUI's Localization and UILocalize: language tables given by the host, the
// current language, and keys looked up (a missing key comes back as itself).
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
    private static Localization mInstance;
    private static readonly Dictionary<string, Dictionary<string, string>> s_languages = new Dictionary<string, Dictionary<string, string>>();
    private static readonly List<string> s_order = new List<string>();
    public string startingLanguage = "English";
    private string mLanguage;
    private Dictionary<string, string> mDictionary = new Dictionary<string, string>();

    static Localization() { Host.Cleared += () => { s_languages.Clear(); s_order.Clear(); }; }

    public static Localization instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(Localization)) as Localization;
                if (mInstance == null)
                {
                    GameObject go = new GameObject("_Localization");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<Localization>();
                }
            }
            return mInstance;
        }
    }

    /// <summary>Gives a language's table (the host's part: NGUI reads them from text assets).</summary>
    public static void Set(string language, Dictionary<string, string> table)
    {
        if (!s_languages.ContainsKey(language)) s_order.Add(language);
        s_languages[language] = table;
    }

    public string currentLanguage
    {
        get
        {
            if (mLanguage == null) currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
            return mLanguage;
        }
        set
        {
            if (mLanguage == value) return;
            mLanguage = value;
            mDictionary = s_languages.TryGetValue(value, out var table) ? table : new Dictionary<string, string>();
            PlayerPrefs.SetString("Language", value);
            foreach (UILocalize l in FindObjectsOfType(typeof(UILocalize))) l.Localize();
        }
    }

    public BetterList<string> GetSupportedLanguages()
    {
        var list = new BetterList<string>();
        foreach (string language in s_order) list.Add(language);
        return list;
    }

    public string Get(string key)
    {
        if (mLanguage == null) { string unused = currentLanguage; }
        return key != null && mDictionary.TryGetValue(key, out string value) ? value : key;
    }

    public static string Localize(string key) { return instance.Get(key); }
}

/// <summary>Puts the localized text of key on the label of its object.</summary>
public class UILocalize : MonoBehaviour
{
    public string key;
    private bool m_started;

    // As NGUI's: the first localization waits for Start, so the game can set the label's text before.
    private void OnEnable() { if (m_started) Localize(); }

    private void Start() { m_started = true; Localize(); }

    public void Localize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null) return;
        if (string.IsNullOrEmpty(key)) key = label.text;
        label.text = Localization.Localize(key);
    }
}
