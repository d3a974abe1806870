// Stand-in for Unity's PlayerPrefs: keeps its keys in a small file outside the repo, named by the
// setting MINER_PREFS (default: .miner-prefs in the home folder), so they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Only int keys here, reread from the file on every call and written out on each SetInt; Unity
    /// also stores floats and strings and keeps values in memory until saved.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string Path
        {
            get { return Environment.GetEnvironmentVariable("MINER_PREFS") ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".miner-prefs"); }
        }

        private static Dictionary<string, int> Load()
        {
            Dictionary<string, int> keys = new Dictionary<string, int>();
            if (File.Exists(Path))
            {
                foreach (string line in File.ReadAllLines(Path))
                {
                    string[] pair = line.Split('=');
                    keys[pair[0]] = int.Parse(pair[1]);
                }
            }
            return keys;
        }

        public static bool HasKey(string key)
        {
            return Load().ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Load().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> keys = Load();
            keys[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in keys)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(Path, lines);
        }
    }
}
