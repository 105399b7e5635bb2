/*
 * Reads a line-based data file and reports it through caller callbacks: a plain line outside a
 * block goes to onHeader, '{' and '}' lines open and close a block, and each line inside a block
 * is split into comma-separated key=value pairs whose values are typed and passed to
 * setPropertyValue. Lines are trimmed first, and blank ones or ones starting with '//' are
 * skipped.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using PELRINIX;

public static class PCParser
{
	public static void ParseDataFile(string path, Action<string> onHeader, Action onOpenBracket, Action onCloseBracket, Action<string, PELRINIX.GameData> setPropertyValue)
	{
		string[] lines = File.ReadAllLines(path);
		bool insideBlock = false;
		
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if (string.IsNullOrEmpty(line) || line.StartsWith("//")) continue;

			// Only the first character is tested, so any text after '{' or '}' on the same line is
			// ignored. Blocks do not nest, because any '}' leaves the block.
			if (line[0] == '{')
			{
				insideBlock = true;
                onOpenBracket();
			}
			else if (line[0] == '}')
			{
				insideBlock = false;
                onCloseBracket();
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
			// Each comma-separated piece needs an '='; without one IndexOf returns -1 and
			// Substring throws. The key is the text before the first '=' and the value is the
			// rest, so "a=b=c" gives the value "b=c".
			int equalIdx = data.IndexOf('=');
			string key = data.Substring(0, equalIdx).Trim();
			string value = data.Substring(equalIdx + 1).Trim();
			
			// is value a flag-combination?
			if (value.Contains("|"))
			{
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
			else
			{
				int intValue;
				// Values are typed in this order: int, then invariant-culture float, then bool,
				// then enum, then string. So "3" stays an int, "2.5" becomes a float and "Bob"
				// stays a string.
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
