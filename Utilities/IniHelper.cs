/*
 * Reads and writes "key=value" lines under "[section]" headers of an INI file, in managed code so
 * it also runs under Mono. Section and key names match without regard to case. Reading a missing
 * file, section or key gives "". Writing replaces the key's line, or adds the key at the end of its
 * section, or adds the section at the end of the file (creating the file); other lines are kept.
 * The file is read and written in the system code page (Encoding.Default), as the Windows profile
 * API does; LoginViewModel re-decodes the LoginTitle it reads on that basis.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Utilities
{
    public static class IniHelper
    {
        public static readonly string configpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");

        public static string ProfileReadValue(string section, string key, string path)
        {
            if (!File.Exists(path))
                return "";
            string[] lines = File.ReadAllLines(path, Encoding.Default);
            int start = FindSection(lines, section);
            if (start < 0)
                return "";
            for (int i = start + 1; i < lines.Length && !IsSection(lines[i]); i++)
            {
                string value;
                if (ReadKey(lines[i], key, out value))
                    return value;
            }
            return "";
        }

        public static void ProfileWriteValue(string section, string key, string value, string path)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.Default)) : new List<string>();
            string line = key + "=" + value;
            int start = FindSection(lines, section);
            if (start < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(line);
            }
            else
            {
                // The key's line is replaced, or the key goes after the section's last non-blank line.
                int insertAt = start + 1;
                for (int i = start + 1; i < lines.Count && !IsSection(lines[i]); i++)
                {
                    string old;
                    if (ReadKey(lines[i], key, out old))
                    {
                        lines[i] = line;
                        File.WriteAllLines(path, lines, Encoding.Default);
                        return;
                    }
                    if (lines[i].Trim().Length > 0)
                        insertAt = i + 1;
                }
                lines.Insert(insertAt, line);
            }
            File.WriteAllLines(path, lines, Encoding.Default);
        }

        private static int FindSection(IList<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                string t = lines[i].Trim();
                if (IsSection(t) && string.Equals(t.Substring(1, t.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static bool IsSection(string line)
        {
            string t = line.Trim();
            return t.StartsWith("[") && t.EndsWith("]");
        }

        private static bool ReadKey(string line, string key, out string value)
        {
            value = null;
            int eq = line.IndexOf('=');
            if (eq < 0 || line.TrimStart().StartsWith(";"))
                return false;
            if (!string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                return false;
            value = line.Substring(eq + 1).Trim();
            return true;
        }
    }
}
