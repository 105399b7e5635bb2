/*
 * Wraps one int, float, bool or string value read from a data file, with type recording which
 * field holds it. Each implicit conversion sets only its own field and tag, so callers can pass
 * plain values where a GameData is expected. ToString turns that field into text with the
 * invariant culture, so 1.5f always prints as "1.5" whatever the machine's locale; QuestManager
 * relies on this when it compares conditions as text.
 */
using System.Globalization;

namespace PELRINIX
{
    /// <summary>
    /// A typed value read from a data file: type tells which of the four values holds it.
    /// </summary>
    public class GameData
    {
        public DATA_TYPE type;
        public int intValue;
        public float floatValue;
        public bool boolValue;
        public string stringValue;

        public static implicit operator GameData(int value)
        {
            GameData data = new GameData();
            data.type = DATA_TYPE.INT;
            data.intValue = value;
            return data;
        }

        public static implicit operator GameData(float value)
        {
            GameData data = new GameData();
            data.type = DATA_TYPE.FLOAT;
            data.floatValue = value;
            return data;
        }

        public static implicit operator GameData(bool value)
        {
            GameData data = new GameData();
            data.type = DATA_TYPE.BOOL;
            data.boolValue = value;
            return data;
        }

        public static implicit operator GameData(string value)
        {
            GameData data = new GameData();
            data.type = DATA_TYPE.STRING;
            data.stringValue = value;
            return data;
        }

        public override string ToString()
        {
            switch (type)
            {
                case DATA_TYPE.INT:
                    return intValue.ToString(CultureInfo.InvariantCulture);
                case DATA_TYPE.FLOAT:
                    return floatValue.ToString(CultureInfo.InvariantCulture);
                case DATA_TYPE.BOOL:
                    // bool.ToString gives "True" or "False", which is why comparisons of this text
                    // ignore case.
                    return boolValue.ToString();
                case DATA_TYPE.STRING:
                    // A null string gives null here, not an empty string.
                    return stringValue;
            }
            // Any type outside the four cases gives an empty string.
            return string.Empty;
        }
    }
}
