namespace Data.Utility.Constants
{
    /// <summary>
    /// The messages the API answers its successes with.
    /// </summary>
    public static class ResponseText
    {
        public const string MarkAllAsReadSuccessfully = "All notifications marked as read successfully";
    }
}
