/*
 * Loads a CSV text table of translations once, when the lazily created singleton is first used,
 * and returns a key's cell from the current language's column. The first row names the columns,
 * one of them KEY; each later row becomes a dictionary from column name to text. Changing the
 * language raises onUpdateLanguage so listeners can refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class Localization
{
    public delegate void updateLanguage();

    private static Localization _instance;

    private List<Dictionary<string, string>> data;
    private string _language;

    /// <summary>
    /// Splits on commas outside double quotes, since a comma matches only when an even number of
    /// quotes follows it. Example: a,"b,c",d gives a, "b,c" and d.
    /// </summary>
    private string SPLIT_RE = ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))";
    private string LINE_SPLIT_RE = @"\r\n|\n\r|\n|\r";
    private char[] TRIM_CHARS = @"""".ToCharArray();
    public event updateLanguage onUpdateLanguage;

    private Localization()
    {
        data = Read();

        language = "English";
    }

    /// <summary>
    /// Linear scan over the rows; an unknown key returns itself and a null key returns an empty
    /// string.
    /// </summary>
    public string Get(string key)
    {
        if (key != null)
        {
            foreach (Dictionary<string, string> dictionary in data)
            {
                if (key == dictionary["KEY"])
                {
                    return dictionary[_language];
                }
            }
            return key;
        }
        else
        {
            return string.Empty;
        }
    }

    //%1 - variable1, %2 - variable2
    public string Get(string key, System.Object var1 = null, System.Object var2 = null, System.Object var3 = null)
    {
        // A marker is replaced only when its argument is non-null, so a null leaves its marker in
        // the text.
        string text = Get(key);

        if (var1 != null)
        {
            text = text.Replace("%1", var1.ToString());
        }

        if (var2 != null)
            text = text.Replace("%2", var2.ToString());

        if (var3 != null)
            text = text.Replace("%3", var3.ToString());

        return text;
    }

    private List<Dictionary<string, string>> Read()
    {
        var list = new List<Dictionary<string, string>>();
        TextAsset localization = Resources.Load("Localization") as TextAsset;

        string[] lines = Regex.Split(localization.text, LINE_SPLIT_RE);

        if (lines.Length <= 1)
        {
            return list;
        }

        string[] keys = Regex.Split(lines[0], SPLIT_RE);

        for (int i = 1; i < lines.Length; i++)
        {
            string[] values = Regex.Split(lines[i], SPLIT_RE);
            // Rows with an empty first cell, such as a trailing blank line, are skipped.
            if (values.Length == 0 || values[0] == "")
            {
                continue;
            }

            var dictionary = new Dictionary<string, string>();

            // Short rows fill only the columns they have; surrounding quotes are trimmed, and a
            // literal \n becomes a newline.
            for (int j = 0; j < keys.Length && j < values.Length; j++)
            {
                dictionary[keys[j]] = values[j].TrimStart(TRIM_CHARS).TrimEnd(TRIM_CHARS).Replace("\\n", "\n");
            }
            list.Add(dictionary);
        }
        return list;
    }

    public static Localization instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Localization();
            }
            return _instance;
        }
    }

    public string language
    {
        get { return _language; }
        set {
            _language = value;
            if(onUpdateLanguage != null)
            {
                onUpdateLanguage();
            }
        }
    }
}
