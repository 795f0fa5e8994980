// Stands in for the game's server: the tables it answers from are the game's own .dk tables, read by the
// game's own config classes. Each table named in ConfFiles is handed, as the file's text, to the OnLoaded
// parser that its class gives ConfFact.ReqConf (the client's loader fetches the file through UFResource,
// which needs the engine's frame loop; the stand-in reads the file itself).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal static class Configs
{
    // The tables the client ships: <repo>/001_Assets/res/android/conf (see ResPathManager).
    public static string DefaultFolder
    {
        get { return Path.GetFullPath(Path.Combine(UnityEngine.Application.dataPath, "../../res/android/conf")); }
    }

    // Loads every table of ConfFiles found in `folder`; returns the names of those that are missing or
    // that failed to parse.
    public static List<string> Load(string folder)
    {
        var notLoaded = new List<string>();
        for (int i = 0; i < ConfFiles.Loads.Length; i++)
        {
            Type table = ConfFiles.Loads[i].Method.DeclaringType;
            string file = Path.Combine(folder, ConfFiles.Names[i]);
            ((IDictionary)table.GetField("dic").GetValue(null)).Clear();
            ((IList)table.GetField("arr").GetValue(null)).Clear();
            if (!File.Exists(file))
            {
                notLoaded.Add(ConfFiles.Names[i]);
                continue;
            }
            MethodInfo parse = table.GetMethod("OnLoaded", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            int before = ConfFact.LoadedCount;
            parse.Invoke(null, new object[] { File.ReadAllText(file) });
            // The parsers count a table as loaded only when every row parsed (else they log the exception).
            if (ConfFact.LoadedCount == before) notLoaded.Add(ConfFiles.Names[i] + " (failed)");
        }
        return notLoaded;
    }
}
