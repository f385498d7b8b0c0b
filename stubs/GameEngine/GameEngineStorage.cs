// Replacement for the maker's framework (not the real one): key-value stores kept in text files
// under Application.persistentDataPath, loaded at first use and written back at every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameEnginePlist
{
    private readonly string path;
    private readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public GameEnginePlist(string fileName)
    {
        path = Path.Combine(Application.persistentDataPath, fileName);
        if (File.Exists(path))
            foreach (string line in File.ReadAllLines(path))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                    values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
    }

    public int getInt(string key, int defaultValue)
    {
        string value;
        return values.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
    }

    public void setInt(string key, int value)
    {
        Set(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public void addInt(string key, int amount)
    {
        setInt(key, getInt(key, 0) + amount);
    }

    public bool getBool(string key, bool defaultValue)
    {
        string value;
        return values.TryGetValue(key, out value) ? bool.Parse(value) : defaultValue;
    }

    public void setBool(string key, bool value)
    {
        Set(key, value.ToString());
    }

    public double getDouble(string key, double defaultValue)
    {
        string value;
        return values.TryGetValue(key, out value) ? double.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
    }

    public void setDouble(string key, double value)
    {
        Set(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    private void Set(string key, string value)
    {
        values[key] = value;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllLines(path, values.Select(pair => pair.Key + "\t" + pair.Value));
    }
}

public class GameEngineStorage
{
    public enum InstallType
    {
        FREE,
        PAID
    }

    public InstallType appFirstInstallType = InstallType.FREE;
    public GameEnginePlist plist = new GameEnginePlist("storage.txt");
}

public class PlayerProfile
{
    public GameEnginePlist plist = new GameEnginePlist("profile.txt");
}
