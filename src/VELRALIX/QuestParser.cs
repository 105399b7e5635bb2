/*
 * Parses a quest data file line by line into caller callbacks. Outside braces a plain line goes to
 * onHeader, and a line starting with '[' goes to onSubHeader with its brackets stripped, whether
 * or not a block is open. A '{' line opens a block without any callback, and a '}' line closes it
 * and calls onQuestEnd. Lines inside a block are split into key=value pairs by ParseDataBlock,
 * which types each value and hands it to setPropertyValue. Trimmed blank lines and '//' lines are
 * skipped.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using PELRINIX;

namespace VELRALIX
{
    public static class QuestParser
    {
        public static void ParseDataFile(string path, Action<string> onHeader, Action<string> onSubHeader, Action<string> onSubPropertyEnter, Action onSubPropertyExit, Action onQuestEnd, Action<string, PELRINIX.GameData> setPropertyValue)
        {
            string[] lines = File.ReadAllLines(path);
            bool insideBlock = false;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (string.IsNullOrEmpty(line) || line.StartsWith("//")) continue;

                // Only the first character is tested, so trailing text on '{' or '}' lines is
                // never parsed as data.
                if (line[0] == '{')
                {
                    insideBlock = true;
                }
                else if (line[0] == '}')
                {
                    insideBlock = false;
                    onQuestEnd();
                }
                else if (line[0] == '[')
                {
                    // This test comes before the insideBlock test, so a sub-header line is never
                    // read as key=value data. Replace removes every '[' and ']' in the line, so
                    // "[Stage 2]" gives "Stage 2".
                    onSubHeader(line.Replace("[", string.Empty).Replace("]", string.Empty));
                }
                else if (insideBlock)
                {
                    ParseDataBlock(line, setPropertyValue);
                }
                else
                {
                    onHeader(line);
                }
            }
        }

        public static void ParseDataBlock(string line, Action<string, PELRINIX.GameData> setValue)
        {
            foreach (string data in line.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                // The key is the text before the first '=' and the value is the rest, both
                // trimmed. A piece with no '=' makes IndexOf return -1, and Substring(0, -1) then
                // throws.
                int equalIdx = data.IndexOf('=');
                string key = data.Substring(0, equalIdx).Trim();
                string value = data.Substring(equalIdx + 1).Trim();

                // is value a flag-combination?
                if (value.Contains("|"))
                {
                    // Each part is trimmed and looked up on its own. Parts TryParseEnum cannot
                    // resolve add no bits, so "A | B" with only A known yields A's value, and a
                    // value with no known part yields 0.
                    string[] flags = value.Split(new char[] { '|' });
                    int combinedFlags = 0;
                    for (int f = 0; f < flags.Length; f++)
                    {
                        string flag = flags[f].Trim();
                        int flagValue;
                        if (TryParseEnum(flag, out flagValue))
                        {
                            combinedFlags |= flagValue;
                        }
                    }
                    setValue(key, combinedFlags);
                }
                else  // any definitely typed value:
                {
                    int intValue;
                    // int is tried first, so "5" stays an int even where a float is meant. The
                    // float parse uses the invariant culture, so "1.5" reads the same whatever the
                    // system locale. bool.TryParse accepts "true" or "false" in any letter case.
                    if (int.TryParse(value, out intValue))
                    {
                        setValue(key, intValue);
                    }
                    else
                    {
                        float floatValue;
                        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
                        {
                            setValue(key, floatValue);
                        }
                        else
                        {
                            bool boolValue;
                            if (bool.TryParse(value, out boolValue))
                            {
                                setValue(key, boolValue);
                            }
                            else
                            {
                                int result;
                                if (TryParseEnum(value, out result))
                                {
                                    setValue(key, result);
                                }
                                else
                                {
                                    // string fallback
                                    setValue(key, value);
                                }
                            }
                        }
                    }
                }
            }
        }

        // supported enum types:
        static readonly Type[] EnumTypes = new Type[] { };
        /// <summary>
        /// Tries each type in EnumTypes in order with case-insensitive Enum.Parse and returns the
        /// first success cast to int. Exceptions from types that do not match are swallowed, and
        /// when none match it returns -1 with false.
        /// </summary>
        private static bool TryParseEnum(string value, out int result)
        {
            for (int i = 0; i < EnumTypes.Length; i++)
            {
                Type type = EnumTypes[i];
                try
                {
                    result = (int)Enum.Parse(type, value, true);
                    return true;
                }
                catch { }
            }
            result = -1;
            return false;
        }
    }
}
