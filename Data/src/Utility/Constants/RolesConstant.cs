/*
 * Names the Admin, Entity and Staff roles as settable static strings.
 */
namespace Data.Utility.Constants
{
    public class RolesConstant
    {
        public static string AdminRole { get; set; } = "Admin";
        public static string EntityRole { get; set; } = "Entity";
        public static string StaffRole { get; set; } = "Staff";
    }
}
