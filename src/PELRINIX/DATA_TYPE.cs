/*
 * Enumerates value kinds: none, integer, float, boolean and string.
 */
namespace PELRINIX
{
    public enum DATA_TYPE
    {
        NONE,
        INT,
        FLOAT,
        BOOL,
        STRING
    }
}
