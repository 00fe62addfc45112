/*
 * Note visibility, public or private, starting at 1.
 */
namespace Data.Utility.Constants
{
    public enum NoteType
    {
        Public = 1,
        Private = 2
    }
}
