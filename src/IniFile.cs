/*
 * Keeps key=value pairs in named sections of a text file, holding no state but the full path:
 * every call rereads the whole file, and every change rewrites it. FindSection finds a "[name]"
 * header, SectionEnd finds the next line that starts with "[", and FindKey searches between them.
 * The public methods work only on the line indices these three return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace HRV2
{
    // A managed INI file, in place of the kernel32 profile calls that the program was written for:
    // sections and keys are matched without case, lines that are not changed stay as they were, UTF-8.
    public class IniFile
    {
        private readonly string path;

        public IniFile(string iniPath)
        {
            // The path is made absolute once, so a later change of working directory does not move
            // the file.
            path = Path.GetFullPath(iniPath);
        }

        public string Read(string key, string section)
        {
            List<string> lines = ReadLines();
            int i = FindKey(lines, key, section);
            // A missing file, section or key all read as "", like an empty value; KeyExists tells
            // them apart.
            if (i < 0) return "";
            // The value is everything after the first '=', trimmed, so "a = b=c" gives "b=c".
            return lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        public void Write(string key, string value, string section)
        {
            List<string> lines = ReadLines();
            string line = key + "=" + value;
            int i = FindKey(lines, key, section);
            int start = FindSection(lines, section);
            if (i >= 0) lines[i] = line;
            else if (start < 0)
            {
                // A new section and its key are appended at the end of the file.
                lines.Add("[" + section + "]");
                lines.Add(line);
            }
            else
            {
                // Backing up over trailing blanks puts the key before them: header at 0, key at 1,
                // blank at 2, next header at 3 gives end 3, then 2, insert at 2.
                int end = SectionEnd(lines, start);
                while (end > start + 1 && lines[end - 1].Trim() == "") end--;
                lines.Insert(end, line);
            }
            // UTF-8 is written without a byte order mark.
            File.WriteAllLines(path, lines, new UTF8Encoding(false));
        }

        public void DeleteKey(string key, string section)
        {
            List<string> lines = ReadLines();
            int i = FindKey(lines, key, section);
            if (i < 0) return;
            lines.RemoveAt(i);
            File.WriteAllLines(path, lines, new UTF8Encoding(false));
        }

        public void DeleteSection(string section)
        {
            List<string> lines = ReadLines();
            int start = FindSection(lines, section);
            if (start < 0) return;
            // Removes the header and every line up to the next header, blank and comment lines
            // included.
            lines.RemoveRange(start, SectionEnd(lines, start) - start);
            File.WriteAllLines(path, lines, new UTF8Encoding(false));
        }

        public bool KeyExists(string key, string section)
        {
            return FindKey(ReadLines(), key, section) >= 0;
        }

        private List<string> ReadLines()
        {
            // A missing file counts as empty, so the first Write creates it.
            if (!File.Exists(path)) return new List<string>();
            return new List<string>(File.ReadAllLines(path, Encoding.UTF8));
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                string t = lines[i].Trim();
                if (t.StartsWith("[") && t.EndsWith("]") &&
                    string.Equals(t.Substring(1, t.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static int SectionEnd(List<string> lines, int start)
        {
            int i = start + 1;
            while (i < lines.Count && !lines[i].TrimStart().StartsWith("[")) i++;
            return i;
        }

        private static int FindKey(List<string> lines, string key, string section)
        {
            int start = FindSection(lines, section);
            if (start < 0) return -1;
            int end = SectionEnd(lines, start);
            for (int i = start + 1; i < end; i++)
            {
                int eq = lines[i].IndexOf('=');
                // eq > 0 skips lines without '=' or starting with it; with duplicate keys the
                // first match wins.
                if (eq > 0 && !lines[i].TrimStart().StartsWith(";") &&
                    string.Equals(lines[i].Substring(0, eq).Trim(), key.Trim(), StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
