/*
 * Relationship kinds; values start at 1, so 0 names none.
 */
namespace Data.Utility.Constants
{
    public enum Relationships
    {
        Spouse = 1,
        Child = 2,
        Parent = 3,
        Sibling = 4,
        Other = 5,
    }
}
