/*
 * Groups allowed upload extensions; each property returns a new array on every read, so edits
 * never leak.
 */
namespace Data.Utility.Constants
{
    public static class AllowedFileExtensions
    {
        public static string[] ImageExtensions => new[] { ".png", ".jpg", ".jpeg", ".svg" };
        public static string[] OfficeExtensions => new[] { ".doc", ".ppt", ".xls", ".xlt", ".xlm" };
        public static string[] OtherExtensions => new[] { ".pdf" };
    }
}
