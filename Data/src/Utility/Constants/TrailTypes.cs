/*
 * Trail kinds; values start at 1, so 0 names none.
 */
namespace Data.Utility.Constants
{
    public enum TrailTypes
    {
        Refer = 1,
        Appointment = 2,
        Visit = 3,
        CustomerAudit = 4,
    }
}
