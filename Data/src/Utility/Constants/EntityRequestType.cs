/*
 * Kinds of entity request, numbered from 1 to 5.
 */
namespace Data.Utility.Constants
{
    public enum EntityRequestType
    {
        Location = 1,
        Category = 2,
        Entity = 3,
        Individual = 4,
        Speciality = 5,
    }
}
