namespace Data.Utility.Constants
{
    public static class EnumConstants
    {
        /// <summary>
        /// What a report list's filterBy searches: 1 the title, 2 the file type; 0 nothing.
        /// </summary>
        public enum FilterType
        {
            None = 0,
            Title = 1,
            FileType = 2
        }
    }
}
