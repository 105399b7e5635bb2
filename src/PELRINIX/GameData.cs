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

        public static implicit operator GameData(int value) { return new GameData { type = DATA_TYPE.INT, intValue = value }; }
        public static implicit operator GameData(float value) { return new GameData { type = DATA_TYPE.FLOAT, floatValue = value }; }
        public static implicit operator GameData(bool value) { return new GameData { type = DATA_TYPE.BOOL, boolValue = value }; }
        public static implicit operator GameData(string value) { return new GameData { type = DATA_TYPE.STRING, stringValue = value }; }

        public override string ToString()
        {
            switch (type)
            {
                case DATA_TYPE.INT: return intValue.ToString(CultureInfo.InvariantCulture);
                case DATA_TYPE.FLOAT: return floatValue.ToString(CultureInfo.InvariantCulture);
                case DATA_TYPE.BOOL: return boolValue.ToString();
                case DATA_TYPE.STRING: return stringValue;
            }
            return string.Empty;
        }
    }
}
