/*
 * Each member compares the tested value, on the left, against the stored one.
 */
namespace Belmera.Utils
{
    public enum ValueComparerType
    {
        Equal,
        NotEqual,
        Less,
        LessOrEqual,
        Greater,
        GreaterOrEqual
    }
}
