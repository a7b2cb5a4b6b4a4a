using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using Microsoft.VisualBasic.FileIO;
using UnityEngine;

/// <summary>
/// Cloud balance: reads a sheet of a book as CSV and maps its header row onto the public fields of a row class.
/// </summary>
public static class LANRIDORCloud
{
    /// <summary>
    /// Book id the cloud gives; null until set.
    /// </summary>
    public static string currentBookId;
    /// <summary>
    /// Address of a sheet as CSV: {0} is the book id, {1} the sheet name. Null: nothing is read.
    /// </summary>
    public static string sheetUrlFormat;

    /// <summary>
    /// Rows of the sheet, or null when it cannot be read.
    /// </summary>
    public static List<T> ReadSheet<T>(string bookId, string sheetName) where T : new()
    {
        if (sheetUrlFormat == null)
        {
            Debug.LogError("LANRIDORCloud: no sheet address set, sheet " + sheetName + " is not read");
            return null;
        }
        try
        {
            var address = new Uri(string.Format(sheetUrlFormat, bookId, sheetName));
            string text;
            if (address.IsFile)
            {
                text = File.ReadAllText(address.LocalPath);
            }
            else
            {
                using (var client = new HttpClient())
                {
                    text = client.GetStringAsync(address).GetAwaiter().GetResult();
                }
            }
            var rows = ParseCsv(text);
            var fields = new FieldInfo[rows[0].Length];
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i] = typeof(T).GetField(rows[0][i].Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            }
            var list = new List<T>();
            for (int r = 1; r < rows.Count; r++)
            {
                // Boxed, so that fields of a struct row are set too.
                object item = new T();
                for (int i = 0; i < fields.Length && i < rows[r].Length; i++)
                {
                    // Unknown columns are skipped; an empty cell keeps the field's default.
                    if (fields[i] != null && rows[r][i].Length > 0)
                    {
                        fields[i].SetValue(item, ParseValue(rows[r][i].Trim(), fields[i].FieldType));
                    }
                }
                list.Add((T)item);
            }
            return list;
        }
        catch (Exception e)
        {
            Debug.LogError("LANRIDORCloud: sheet " + sheetName + " of book " + bookId + " is not read: " + e.Message);
            return null;
        }
    }

    static object ParseValue(string text, Type type)
    {
        if (type == typeof(bool))
        {
            return text.Equals("true", StringComparison.OrdinalIgnoreCase) || text == "1";
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Comma separated rows; a field in double quotes may hold commas and "" for a quote. Blank lines are skipped.
    /// </summary>
    static List<string[]> ParseCsv(string text)
    {
        var rows = new List<string[]>();
        using (var parser = new TextFieldParser(new StringReader(text)))
        {
            parser.SetDelimiters(",");
            parser.HasFieldsEnclosedInQuotes = true;
            while (!parser.EndOfData)
            {
                rows.Add(parser.ReadFields());
            }
        }
        return rows;
    }
}
