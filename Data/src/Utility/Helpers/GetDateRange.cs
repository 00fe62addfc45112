/*
 * Turns a period keyword, matched case-insensitively, into a (From, To) pair of dates based on
 * today's UTC date at midnight. Only daily and yesterday end at the last tick of the day; the
 * other periods end at midnight of their last day. The custom keyword passes the caller's values
 * through, and an unknown keyword gives the seven days before today through today.
 */
namespace Data.Utility.Helpers
{
    public static class GetDateRange
    {
        public static (DateTime? From, DateTime? To) GetRange(string type, DateTime? fromInput = null, DateTime? toInput = null)
        {
            DateTime now = DateTime.UtcNow.Date;

            // A null type throws NullReferenceException here.
            switch (type.ToLower())
            {
                case "daily":
                    return (now, now.AddDays(1).AddTicks(-1));

                case "yesterday":
                    DateTime yesterday = now.AddDays(-1);
                    return (yesterday, yesterday.AddDays(1).AddTicks(-1));

                case "weekly":
                    // DayOfWeek numbers Sunday as 0, so adding 6 and taking mod 7 shifts Monday to
                    // 0 and Sunday to 6. On a Wednesday the result is 2, and the week runs from
                    // Monday to Sunday.
                    int todayDOW = ((int)now.DayOfWeek + 6) % 7; // Monday = 0
                    DateTime startOfWeek = now.AddDays(-todayDOW);
                    DateTime endOfWeek = startOfWeek.AddDays(6);
                    return (startOfWeek, endOfWeek);

                case "lastweek":
                    int todayDOW2 = ((int)now.DayOfWeek + 6) % 7;
                    // Despite its name, lastWeekStart is the Sunday before this week: on a
                    // Wednesday, -2-1 steps back three days. The pair returned runs from the
                    // Monday six days earlier to that Sunday.
                    DateTime lastWeekStart = now.AddDays(-todayDOW2 - 1);
                    return (lastWeekStart.AddDays(-6), lastWeekStart);

                case "monthly":
                    DateTime startOfMonth = new DateTime(now.Year, now.Month, 1);
                    DateTime endOfMonth = startOfMonth.AddMonths(1).AddDays(-1);
                    return (startOfMonth, endOfMonth);

                case "lastmonth":
                    DateTime lastMonth = new DateTime(now.Year, now.Month, 1).AddMonths(-1);
                    DateTime lastMonthEnd = lastMonth.AddMonths(1).AddDays(-1);
                    return (lastMonth, lastMonthEnd);

                case "quarterly":
                    // The +1-1 cancels, leaving ((month-1)/3)*3+1. For May, 4/3 = 1 gives month 4,
                    // so the quarter is April to June.
                    int quarterStartMonth = ((now.Month - 1) / 3 + 1 - 1) * 3 + 1;
                    DateTime quarterStart = new DateTime(now.Year, quarterStartMonth, 1);
                    DateTime quarterEnd = quarterStart.AddMonths(3).AddDays(-1);
                    return (quarterStart, quarterEnd);

                case "lastquarter":
                    // For January to March the result is not positive. February gives (1/3-1)*3+1
                    // = -2, which wraps to 10 in the prior year, so the range is October to
                    // December.
                    int? lastQuarterStartMonth = ((now.Month - 1) / 3 - 1) * 3 + 1;
                    int year = now.Year;
                    if (lastQuarterStartMonth <= 0)
                    {
                        lastQuarterStartMonth += 12;
                        year--;
                    }
                    DateTime lqStart = new DateTime(year, lastQuarterStartMonth.Value, 1);
                    DateTime lqEnd = lqStart.AddMonths(3).AddDays(-1);
                    return (lqStart, lqEnd);

                case "yearly":
                    DateTime yearStart = new DateTime(now.Year, 1, 1);
                    DateTime yearEnd = new DateTime(now.Year, 12, 31);
                    return (yearStart, yearEnd);

                case "lastyear":
                    DateTime lastYearStart = new DateTime(now.Year - 1, 1, 1);
                    DateTime lastYearEnd = new DateTime(now.Year - 1, 12, 31);
                    return (lastYearStart, lastYearEnd);

                case "custom":
                    return (fromInput, toInput);

                default:
                    return (now.AddDays(-7), now); // fallback last 7 days
            }
        }
    }
}
