// Stand-in for LumiaGestureSettings_WinPRTComponent, the phone's native component: CRegConfig is the phone's
// registry, kept in phone.reg in the working directory as Windows Registry Editor's .reg text; EtwTracer is
// the phone's ETW trace, written to standard error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace LumiaGestureSettings_WinPRTComponent
{
    public static class CRegConfig
    {
        private const string RegFile = "phone.reg";
        private const string Header = "Windows Registry Editor Version 5.00";
        private static readonly Regex Value = new Regex(@"^""((?:[^""\\]|\\.)*)""=(?:dword:([0-9a-fA-F]{1,8})|""((?:[^""\\]|\\.)*)"")$");
        private static Dictionary<string, Dictionary<string, object>> keys;

        private static Dictionary<string, Dictionary<string, object>> Keys
        {
            get
            {
                if (keys == null)
                {
                    Read();
                }
                return keys;
            }
        }

        public static bool KeyExists(string key)
        {
            return Keys.ContainsKey(key);
        }

        public static bool CreateKey(string key)
        {
            Open(key);
            return Write();
        }

        public static bool PropertyExists(string key, string name)
        {
            return Keys.TryGetValue(key, out var values) && values.ContainsKey(name);
        }

        public static uint GetDWORDProperty(string key, string name)
        {
            return Get(key, name) is uint value ? value : 0;
        }

        public static bool SetDWORDProperty(string key, string name, uint value)
        {
            Open(key)[name] = value;
            return Write();
        }

        public static string GetStringProperty(string key, string name)
        {
            return Get(key, name) as string;
        }

        public static bool SetStringProperty(string key, string name, string value)
        {
            Open(key)[name] = value;
            return Write();
        }

        public static bool RemoveProperty(string key, string name)
        {
            return Keys.TryGetValue(key, out var values) && values.Remove(name) && Write();
        }

        private static object Get(string key, string name)
        {
            return Keys.TryGetValue(key, out var values) && values.TryGetValue(name, out object value) ? value : null;
        }

        // As RegCreateKeyEx: opens the key, creating it where it does not exist
        private static Dictionary<string, object> Open(string key)
        {
            if (!Keys.TryGetValue(key, out var values))
            {
                values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                Keys.Add(key, values);
            }
            return values;
        }

        private static void Read()
        {
            keys = new Dictionary<string, Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(RegFile))
            {
                return;
            }

            Dictionary<string, object> values = null;
            foreach (string line in File.ReadAllLines(RegFile))
            {
                string text = line.Trim();
                Match value = Value.Match(text);
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    values = Open(text.Substring(1, text.Length - 2));
                }
                else if (value.Success && values != null)
                {
                    values[Unescape(value.Groups[1].Value)] = value.Groups[2].Success
                        ? Convert.ToUInt32(value.Groups[2].Value, 16)
                        : Unescape(value.Groups[3].Value);
                }
            }
        }

        private static bool Write()
        {
            var text = new StringBuilder(Header).AppendLine().AppendLine();
            foreach (var key in Keys)
            {
                text.Append('[').Append(key.Key).AppendLine("]");
                foreach (var value in key.Value)
                {
                    text.Append('"').Append(Escape(value.Key)).Append("\"=").AppendLine(value.Value is uint dword
                        ? "dword:" + dword.ToString("x8")
                        : "\"" + Escape((string)value.Value) + "\"");
                }
                text.AppendLine();
            }

            try
            {
                File.WriteAllText(RegFile, text.ToString());
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        private static string Unescape(string text)
        {
            return Regex.Replace(text, @"\\(.)", "$1");
        }
    }

    public static class EtwTracer
    {
        public static bool InfoTraceEnabled()
        {
            return true;
        }

        public static bool WarningTraceEnabled()
        {
            return true;
        }

        public static bool ErrorTraceEnabled()
        {
            return true;
        }

        public static void Info(string message)
        {
            Console.Error.WriteLine(message);
        }

        public static void Warning(string message)
        {
            Console.Error.WriteLine(message);
        }

        public static void Error(string message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
