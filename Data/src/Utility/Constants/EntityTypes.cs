/*
 * Individual or entity type, starting at 1.
 */
namespace Data.Utility.Constants
{
    public enum EntityTypes
    {
        Individual = 1,
        Entity = 2
    }
}
