/*
 * Gender values; values start at 1, so 0 names none.
 */
namespace Data.Utility.Constants
{
    public enum Gender
    {
        Male = 1,
        Female = 2,
        PreferNotToSay = 3,
    }
}
