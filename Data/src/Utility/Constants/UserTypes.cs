/*
 * User roles, numbered 1 to 4; 0 matches no member.
 */
namespace Data.Utility.Constants
{
    public enum UserTypes
    {
        Admin = 1,
        Entity = 2,
        AdminStaff = 3,
        EntityStaff = 4
    }
}
