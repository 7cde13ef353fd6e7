/*
 * Looks up display texts for the chosen language through one lazily created shared instance. The
 * first lookup in a language parses its text resource and caches it, so later lookups in that
 * language read memory only. An unset language reads English, and a key with no text returns the
 * key itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts in the language the menu chose, read from Resources/Localization/LANGUAGE.txt (key=value lines).
/// </summary>
public class LocalizationManager
{
    private static LocalizationManager instance;
    private Dictionary<string, Dictionary<string, string>> languages = new Dictionary<string, Dictionary<string, string>>();

    public static LocalizationManager GetInstance
    {
        get
        {
            if (instance == null)
                instance = new LocalizationManager();
            return instance;
        }
    }

    public string GetValue(string key)
    {
        // A scene opened without the menu has no language chosen yet.
        string language = string.IsNullOrEmpty(Macros.GetInstance().systemLanguage) ? "English" : Macros.GetInstance().systemLanguage;
        Dictionary<string, string> texts;
        if (!languages.TryGetValue(language, out texts))
        {
            texts = new Dictionary<string, string>();
            foreach (string line in Resources.Load<TextAsset>("Localization/" + language).text.Split('\n'))
            {
                // A line counts only when some text comes before its first '=', so lines without
                // '=' or starting with it are skipped. For "title = Jump" the key is "title" and
                // the value "Jump". Trim also drops a trailing '\r', and a repeated key keeps its
                // last value.
                int split = line.IndexOf('=');
                if (split > 0)
                    texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
            languages[language] = texts;
        }
        string value;
        return texts.TryGetValue(key, out value) ? value : key;
    }
}
