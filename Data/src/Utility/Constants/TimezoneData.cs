namespace Data.Utility.Constants
{
    /// <summary>
    /// The time zones users pick (Name, as their token carries it) with the system's id for each (Language).
    /// </summary>
    public static class TimezoneData
    {
        public record Timezone(string Name, string Language);

        public static readonly IReadOnlyList<Timezone> Timezones = new List<Timezone>
        {
            new("UTC", "Etc/UTC"),
            new("Eastern Standard Time", "America/New_York"),
            new("Central Standard Time", "America/Chicago"),
            new("Mountain Standard Time", "America/Denver"),
            new("Pacific Standard Time", "America/Los_Angeles"),
            new("Alaskan Standard Time", "America/Anchorage"),
            new("Hawaiian Standard Time", "Pacific/Honolulu"),
            new("GMT Standard Time", "Europe/London"),
            new("Pakistan Standard Time", "Asia/Karachi")
        };
    }
}
