using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Texts by key in the chosen language, read from Resources/localization.xml. A plain class that
/// creates itself on first use, so it is ready before X.Awake; it starts in English.
/// </summary>
public class LocalizationManager
{
    static LocalizationManager instance;
    public static LocalizationManager i
    {
        get
        {
            if (instance == null) { instance = new LocalizationManager(); instance.init("English"); }
            return instance;
        }
    }

    List<XMLLocalizedStringNode> nodes;
    Dictionary<string, string> texts = new Dictionary<string, string>();

    /// <summary>
    /// Switches to a language named as in X.languages; any other name gives English.
    /// </summary>
    public void init(string languageName)
    {
        if (nodes == null)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(XMLLocalizedStringContainer));
            TextReader reader = new StringReader(Resources.Load<TextAsset>("localization").text);
            nodes = ((XMLLocalizedStringContainer)deserializer.Deserialize(reader)).xmlLocalizedStringNodes;
            reader.Close();
        }
        texts.Clear();
        foreach (XMLLocalizedStringNode node in nodes)
        {
            switch (languageName)
            {
                case "German": texts[node.id] = node.de; break;
                case "Spanish": texts[node.id] = node.es; break;
                case "French": texts[node.id] = node.fr; break;
                case "Italian": texts[node.id] = node.it; break;
                case "Portuguese": texts[node.id] = node.pt; break;
                case "Russian": texts[node.id] = node.ru; break;
                default: texts[node.id] = node.en; break;
            }
        }
    }

    /// <summary>
    /// A missing key returns the key itself.
    /// </summary>
    public string GetText(string key)
    {
        string text;
        return key != null && texts.TryGetValue(key, out text) ? text : key;
    }

    /// <summary>
    /// ISO 639-1 codes in SystemLanguage order, Afrikaans to Vietnamese.
    /// </summary>
    static readonly string[] languageCodes =
    {
        "af", "ar", "eu", "be", "bg", "ca", "zh", "cs", "da", "nl", "en", "et", "fo", "fi", "fr", "de",
        "el", "he", "hu", "is", "id", "it", "ja", "ko", "lv", "lt", "nb", "pl", "pt", "ro", "ru", "sr",
        "sk", "sl", "es", "sv", "th", "tr", "uk", "vi"
    };

    /// <summary>
    /// The machine's UI language; Unknown when it is none of Unity's languages.
    /// </summary>
    public static SystemLanguage GetApplicationSystemLanguage()
    {
        int index = System.Array.IndexOf(languageCodes, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        return index < 0 ? SystemLanguage.Unknown : (SystemLanguage)index;
    }
}
