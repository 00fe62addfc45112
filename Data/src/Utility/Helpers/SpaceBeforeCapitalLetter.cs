using System.Text.RegularExpressions;

namespace Data.Utility.Helpers
{
    public static class SpaceBeforeCapitalLetter
    {
        /// <summary>
        /// Every capital except the first character gets a space, so ABc becomes A Bc. A null word
        /// throws.
        /// </summary>
        public static string AddSpaceBeforeCapitalLetter(string word)
        {
            // Use a regular expression to insert spaces before capital letters that are not at the beginning of the string
            return Regex.Replace(word.ToString(), "(?<!^)([A-Z])", " $1");
        }
    }
}
