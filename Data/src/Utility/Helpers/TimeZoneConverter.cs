/*
 * An extension method that treats a DateTime as UTC and shifts it into a named zone. The name is
 * looked up in TimezoneData.Timezones, and that entry's Language value is used as the system
 * time-zone id. A name not in the list, or an id the system lacks or holds corrupted, is logged to
 * the console and the input is returned unchanged.
 */
using Data.Utility.Constants;

namespace Data.Utility.Helpers
{
    public static class TimeZoneConverter
    {
        public static DateTime ConvertToTimezone(this DateTime date, string targetTimezone)
        {
            try
            {
                var originTimeZone = TimeZoneInfo.Utc;
                var targetZone = TimezoneData.Timezones.FirstOrDefault(x => x.Name == targetTimezone);

                if (targetZone is null)
                {
                    Console.WriteLine($"The registry does not define the {targetTimezone} timezone.");
                    return date;
                }
                var timezone = TimeZoneInfo.FindSystemTimeZoneById(targetZone.Language);
                return TimeZoneInfo.ConvertTime(date, originTimeZone, timezone);
            }
            catch (TimeZoneNotFoundException)
            {
                Console.WriteLine($"The registry does not define the {targetTimezone} timezone.");
                return date;
            }
            catch (InvalidTimeZoneException)
            {
                Console.WriteLine($"Registry data on the {targetTimezone} timezone has been corrupted.");
                return date;
            }
        }
    }
}
