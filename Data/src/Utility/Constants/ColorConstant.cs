/*
 * Holds the admin color as a hex string, settable at runtime.
 */
namespace Data.Utility.Constants
{
    public class ColorConstant
    {
        public static string AdminColor { get; set; } = "#6f6af6";
    }
}
