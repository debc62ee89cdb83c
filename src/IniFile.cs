using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CydaZo
{
    /// <summary>
    /// A plain INI file read and written as the Windows profile functions do: sections and keys
    /// match without regard to case, a missing file, section or key gives the default, and a
    /// write creates what is missing and keeps the rest of the file.
    /// </summary>
    public class IniFile
    {
        public string Path;

        public IniFile(string path)
        {
            Path = path;
        }

        List<string> ReadLines()
        {
            return File.Exists(Path) ? File.ReadAllLines(Path).ToList() : new List<string>();
        }

        static bool IsSection(string line, string section)
        {
            var t = line.Trim();
            return t.StartsWith("[") && t.EndsWith("]") &&
                string.Equals(t.Substring(1, t.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The index of the key's line in the section, or -1; end is where the section ends.
        /// </summary>
        static int FindKey(List<string> lines, string section, string key, out int end)
        {
            end = -1;
            int i = lines.FindIndex(l => IsSection(l, section));
            if (i < 0)
                return -1;
            for (end = i + 1; end < lines.Count && !lines[end].Trim().StartsWith("["); end++)
            {
                int eq = lines[end].IndexOf('=');
                if (eq > 0 && string.Equals(lines[end].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return end;
            }
            return -1;
        }

        public string IniReadValue(string section, string key, string defaultValue)
        {
            var lines = ReadLines();
            int end;
            int i = FindKey(lines, section, key, out end);
            return i < 0 ? defaultValue : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        public void IniWriteValue(string section, string key, string value)
        {
            var lines = ReadLines();
            int end;
            int i = FindKey(lines, section, key, out end);
            if (i >= 0)
                lines[i] = key + "=" + value;
            else if (end >= 0)
                lines.Insert(end, key + "=" + value);
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            File.WriteAllLines(Path, lines);
        }
    }
}
