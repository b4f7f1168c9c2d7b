/*
 * Reads the whole text table once, on the first use of Instance, into one key-to-text dictionary
 * per language code, then answers lookups in the current language only. Apply sets a UI text to
 * the found text as stored, or formatted with string.Format when arguments are given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's texts by key and language, read from the table shipped with the game
/// (Resources/Localization.csv: a header "key,code1,code2,…", then one row a key). The chosen
/// language is kept in PlayerPrefs; a key without a text shows as the key.
/// </summary>
public class LocalizationManager
{
    private const string LanguagePrefKey = "Language";
    private const string DefaultLanguageCode = "en";

    private static LocalizationManager _instance;
    public static LocalizationManager Instance => _instance ??= new LocalizationManager();

    /// <summary>
    /// The character picked by RlSetKjkChar for the current language.
    /// </summary>
    public static char KjkChar { get; set; }

    private readonly List<string> _codes = new List<string>();
    private readonly Dictionary<string, Dictionary<string, string>> _texts = new Dictionary<string, Dictionary<string, string>>();
    private string _current;

    private LocalizationManager()
    {
        // Read as an embedded resource of this assembly; if it is missing, the stream is null and
        // the StreamReader constructor throws, so the first use of Instance fails.
        using var stream = typeof(LocalizationManager).Assembly.GetManifestResourceStream("Localization.csv");
        var rows = new CSVReader().ParseCSV(new StreamReader(stream).ReadToEnd());
        // Row 0 is the header, and its first cell heads the key column, so _codes[i - 1] is the
        // language of column i.
        _codes.AddRange(rows[0].Skip(1));
        foreach (var code in _codes)
        {
            _texts[code] = new Dictionary<string, string>();
        }
        // Rows holding only a key are skipped, cells past the last header code are ignored, and
        // empty cells are not stored. With header "key,en,fr" and row "hi,Hello,", the en table
        // gets hi and the fr table does not, so Get("hi") in fr gives "hi". A repeated key keeps
        // the later row's text.
        foreach (var row in rows.Skip(1).Where(r => r.Count > 1))
        {
            for (int i = 1; i < row.Count && i <= _codes.Count; i++)
            {
                if (row[i].Length > 0)
                {
                    _texts[_codes[i - 1]][row[0]] = row[i];
                }
            }
        }
        _current = PlayerPrefs.GetString(LanguagePrefKey, DefaultLanguageCode);
        // A saved code that the table does not list is replaced by the default.
        if (!_codes.Contains(_current))
        {
            _current = DefaultLanguageCode;
        }
    }

    public static string CurrentLanguageCode => Instance._current;

    public IEnumerable<string> AllLanguageCode => _codes;

    public bool CurrentLanguageIs(string code) => _current == code;

    public void SetCurrentLanguage(string code)
    {
        _current = code;
        PlayerPrefs.SetString(LanguagePrefKey, code);
        PlayerPrefs.Save();
    }

    public static bool TryGet(string key, out string value)
    {
        value = null;
        // A null key gives false, so Get returns null for it.
        return key != null && Instance._texts[Instance._current].TryGetValue(key, out value);
    }

    public static string Get(string key)
    {
        return TryGet(key, out var value) ? value : key;
    }

    public static void Apply(TMP_Text target, string key, params object[] args)
    {
        target.text = Format(key, args);
    }

    public static void Apply(Text target, string key, params object[] args)
    {
        target.text = Format(key, args);
    }

    private static string Format(string key, object[] args)
    {
        var text = Get(key);
        // Without arguments the text is returned as is, braces included; with arguments, a text
        // "Lv {0}" and argument 3 give "Lv 3".
        return args == null || args.Length == 0 ? text : string.Format(text, args);
    }
}

public static class LocalizationExtensions
{
    /// <summary>
    /// Passes no arguments, so the text is set without formatting.
    /// </summary>
    public static void Apply(this TMP_Text target, string key)
    {
        LocalizationManager.Apply(target, key);
    }
}
