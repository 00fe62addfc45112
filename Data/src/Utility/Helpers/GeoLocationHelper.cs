namespace Data.Utility.Helpers
{
    /// <summary>
    /// Shows a time in the client's country and as how long ago it was.
    /// </summary>
    public static class GeoLocationHelper
    {
        /// <summary>
        /// The time zone of each country the users come from, by ISO code or calling code; others get UTC.
        /// </summary>
        private static readonly Dictionary<string, string> CountryTimeZones = new()
        {
            ["US"] = "America/New_York", ["+1"] = "America/New_York",
            ["GB"] = "Europe/London", ["+44"] = "Europe/London",
            ["PK"] = "Asia/Karachi", ["+92"] = "Asia/Karachi"
        };

        /// <summary>
        /// The time, given in sourceTimeZoneId, as it reads in the country's time zone.
        /// </summary>
        public static DateTimeOffset ConvertPkTimeToClientTime(DateTime time, string sourceTimeZoneId, string country)
        {
            var source = TimeZoneInfo.FindSystemTimeZoneById(sourceTimeZoneId);
            var instant = new DateTimeOffset(DateTime.SpecifyKind(time, DateTimeKind.Unspecified), source.GetUtcOffset(time));
            var client = TimeZoneInfo.FindSystemTimeZoneById(CountryTimeZones.GetValueOrDefault(country, "UTC"));
            return TimeZoneInfo.ConvertTime(instant, client);
        }

        public static string FormatTimeStampToAgo(this DateTimeOffset time)
        {
            var elapsed = DateTimeOffset.UtcNow - time;
            if (elapsed.TotalMinutes < 1)
                return "just now";
            if (elapsed.TotalHours < 1)
                return Ago((int)elapsed.TotalMinutes, "minute");
            if (elapsed.TotalDays < 1)
                return Ago((int)elapsed.TotalHours, "hour");
            if (elapsed.TotalDays < 30)
                return Ago((int)elapsed.TotalDays, "day");
            return time.ToString("MMM d, yyyy");
        }

        private static string Ago(int count, string unit) => $"{count} {unit}{(count == 1 ? "" : "s")} ago";
    }
}
