/*
 * Turns localized strings containing <$t> placeholders into String.Format patterns and fills them.
 * GetFormat reads the text from Localization; if Localization already holds a replacement for the
 * key, that text is returned as is, otherwise it is converted and stored with ReplaceKey. The
 * Format overloads pass their arguments through to String.Format on that pattern.
 */
using System;
using UnityEngine;

public class LocalizationUtils
{
    private static readonly string[] PLACEHOLDERS = new string[] { "<$t>" };

    private static readonly string NEWLINE_TOKEN = "<br>";

    public string[] GetPlaceHolders()
    {
        // Returns a copy, so callers cannot alter the shared array.
        return (string[])PLACEHOLDERS.Clone();
    }

    public static string GetFormat(string key)
    {
        String value = Localization.Get(key, true);
        if (Localization.ContainsReplaceKey(key))
        {
            return value;
        }
        String format = GetFormatInternal(value);
        Localization.ReplaceKey(key, format);
        return format;
    }

    private static string GetFormatInternal(string text)
    {
        // Example: "Hit <$t> for <$t><br>" splits into "Hit ", " for ", "<br>" and becomes "Hit
        // {0} for {1}" followed by a newline.
        string[] strArr = text.Split(PLACEHOLDERS, StringSplitOptions.None);
        // The input length is the capacity hint; the thread's cached builder is reused only if it
        // is at least that large.
        var stringBuilder = StringBuilderCache.Acquire(text.Length);
        stringBuilder.Append(strArr[0]);
        for (int i = 1; i < strArr.Length; i++)
        {
            stringBuilder.Append('{').Append(i - 1).Append('}').Append(strArr[i]);
        }
        stringBuilder.Replace(NEWLINE_TOKEN, "\n");
        return StringBuilderCache.GetStringAndRelease(stringBuilder);
    }

    public static string Format(string key, params object[] replacements)
    {
        return String.Format(LocalizationUtils.GetFormat(key), replacements);
    }

    public static string Format(string key, object param)
    {
        return String.Format(LocalizationUtils.GetFormat(key), param);
    }

    public static string Format(string key, object param1, object param2)
    {
        return String.Format(LocalizationUtils.GetFormat(key), param1, param2);
    }

    public static string Format(string key, object param1, object param2, object param3)
    {
        return String.Format(LocalizationUtils.GetFormat(key), param1, param2, param3);
    }

    public static string Format(string key, object param1, object param2, object param3, object param4)
    {
        return String.Format(LocalizationUtils.GetFormat(key), param1, param2, param3, param4);
    }
}
