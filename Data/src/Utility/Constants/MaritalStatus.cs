/*
 * Marital status values; values start at 1, so 0 names none.
 */
namespace Data.Utility.Constants
{
    public enum MaritalStatus
    {
        Single = 1,
        Married = 2,
        Divorced = 3,
        Widowed = 4,
        PreferNotToSay = 5,
    }
}
