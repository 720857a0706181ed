using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Texts by key, read from Localization.txt beside the program: one "key=text" a line.
/// </summary>
public class LocalizationService : MonoSingleton<LocalizationService>
{
    private Dictionary<string, string> _texts;

    /// <summary>
    /// A key that the table lacks is returned as it is.
    /// </summary>
    public string GetTextByKey(string key)
    {
        if (_texts == null)
        {
            _texts = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.txt")))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    _texts[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
        }
        string text;
        return _texts.TryGetValue(key, out text) ? text : key;
    }
}
