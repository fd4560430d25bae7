/*
 * Holds loading-screen phrases in a static table that maps a key to a list of lines, filled once
 * from either CSV text or an XML table asset. A person value is mapped to a key prefix, and the
 * first table key whose trimmed, lowercased form starts with that prefix is chosen. A random line
 * from that key's list is then returned. The table must be loaded before any lookup, and Unload
 * sets it to null so the next load call rebuilds it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LoadingDialogsController
{
    public const string FILE_NAME = "LoadingScreenDialogsTable";


    /// <summary>
    /// Null until a load call runs; shared by every caller because the class is static.
    /// </summary>
    static Dictionary<string, List<string>> dialogs { get; set; }


    /// <summary>
    /// person = LevelData.Comics.PersonList.FettyWap; -> "fetty", "fatty"
    /// person = LevelData.Comics.PersonList.Monty; -> "monty"
    /// person = LevelData.Comics.PersonList.UNDERGROUND; -> "underground"
    /// person = LevelData.Comics.PersonList.Bully; -> no dialogs for this person yet
    /// </summary>
    static string GetPersonNameFromDictionary(LevelData.Comics.PersonList person)
    {
        string result = string.Empty;

        System.Func<string, bool> startsWithEqualsThisString = null;

        switch (person)
        {
            case LevelData.Comics.PersonList.FettyWap:
                startsWithEqualsThisString = (key) => { return key.StartsWith("fetty") || key.StartsWith("fatty"); };
                break;
            case LevelData.Comics.PersonList.Monty:
                startsWithEqualsThisString = (key) => { return key.StartsWith("monty"); };
                break;
            case LevelData.Comics.PersonList.UNDERGROUND:
                startsWithEqualsThisString = (key) => { return key.StartsWith("underground"); };
                break;
            default:
                // if you want create separate loading screen phrases list for another character
                // just add a check in here
                break;
        }

        // Persons with no case above get an empty key, so GetDialogList returns an empty list for
        // them.
        if (startsWithEqualsThisString == null)
            return result;

        // The match uses the trimmed, lowercased key but returns the key as stored, so the indexer
        // in GetDialogList still finds it; when several keys match, the first in enumeration order
        // wins.
        foreach (string key in dialogs.Keys)
        {
            string compareKey = key.Trim().ToLower();

            if (startsWithEqualsThisString(compareKey))
            {
                result = key;
                break;
            }
        }

        return result;
    }

    public static void LoadDialogFile()
    {
        TextAsset asset = ResourcesLoader.Load<TextAsset>(FILE_NAME, false);
        LoadCSVDialogs(asset.text);
    }

    public static void LoadFromXml(TextAsset asset)
    {
        // A table that already holds entries is kept, so repeated calls from each loading screen
        // skip parsing.
        if (dialogs != null && dialogs.Count > 0) return;

        dialogs = new Dictionary<string, List<string>>();

        Xml2Table.XmlData data = Xml2Table.LoadXmlFromAsset(asset);
        // Row 0 is the header, so a table of 4 rows gives cc = 3 and reads rows 1 to 3.
        int cc = data.data.Count - 1;
        List<string> header = data.data[0];
        for (int i = 0; i < cc; ++i)
        {
            string key = data.data[i + 1][0];
            string text = data.data[i + 1][1];

            // Rows that share a key append to one list, in file order.
            if (dialogs.ContainsKey(key))
                dialogs[key].Add(text);
            else
                dialogs.Add(key, new List<string>() { text });
        }
    }

    public static void LoadCSVDialogs(string text)
    {
        if (dialogs != null && dialogs.Count > 0) return;

        string[] lines = text.Split(new[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        dialogs = new Dictionary<string, List<string>>();
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i];
            string[] split = line.Split(';');

            string key = split[0];
            string text1 = split[1];

            if (dialogs.ContainsKey(key))
                dialogs[key].Add(text1);
            else
                dialogs.Add(key, new List<string>() { text1 });
        }
    }

    public static List<string> GetDialogList(LevelData.Comics.PersonList person)
    {
        List<string> result = new List<string>();

        string key = GetPersonNameFromDictionary(person);
        if (!string.IsNullOrEmpty(key))
        {
            // The stored list itself is returned, not a copy.
            result = dialogs[key];
        }

        return result;
    }

    public static string GetRandomDialog(LevelData.Comics.PersonList person)
    {
        string result = string.Empty;

        List<string> listOfDialogs = GetDialogList(person);
        if (listOfDialogs.Count > 0)
        {
            // The integer overload excludes the maximum: with 3 lines, i is 0, 1 or 2.
            int i = Random.Range(0, listOfDialogs.Count);
            result = listOfDialogs[i];
        }

        return result;
    }

    public static void Unload()
    {
        // delete memory used by the table
        if (dialogs != null)
        {
            dialogs.Clear();
            // Setting the table to null, not just clearing it, lets the guards in the load methods
            // rebuild it next time.
            dialogs = null;
        }
    }
}
