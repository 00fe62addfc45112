/*
 * Saves notifications and lists one user's notifications page by page, rewriting some message text
 * and showing each creation time as a relative "ago" string. GetAll picks a country for each
 * notification: the sender's profile country, else the caller's, else "US". It uses that country
 * to shift the UTC time, and attaches the same unread total to every returned DTO. MarkAllAsRead
 * sets IsSeen on every unread notification that matches the listing's filter.
 */
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Utility.Helpers;
using Microsoft.EntityFrameworkCore;
using Models;
using Models.DB;


namespace Data.Services.Implementation;

public class NotificationService : BaseService, INotificationService
{
    public async Task<bool> Add(Notification model)
    {
        UnitOfWork.Notification.Add(model);
        return await UnitOfWork.SaveChangesAsync();
    }

    public async Task<SearchPage<int>> GetAll(string userId, string timezone, SearchPage<int> search)
    {
        var defaultCountry = "US"; // fallback

        // Every user with a completed profile is loaded into an id-to-country map; the caller gets
        // their own country only if their profile is completed.
        var allUser = await UnitOfWork.User.GetAll(x => x.ProfileCompleted);
        var userProfiles = allUser.ToDictionary(x => x.Id, x => x.CountryCode);
        if (userProfiles.TryGetValue(userId, out var fetchedCountryCode) && fetchedCountryCode != null)
            defaultCountry = fetchedCountryCode;

        // A notification belongs to the user when they sent it and it has no recipient, or when
        // they are its recipient. The query runs only when it is counted and paged below.
        var notifications = UnitOfWork.Notification
            .GetQueryable(x =>
                (x.NotifyBy != null && x.NotifyById.Equals(userId) && x.NotifyTo == null) ||
                (x.NotifyTo != null && x.NotifyToId.Equals(userId)))
            .Include(x => x.NotifyBy)
            .Include(x => x.NotifyTo)
            .OrderByDescending(x => x.Created_at);

        var unReadCount = await UnitOfWork.Notification
            .GetQueryable(x => !x.IsSeen && (
                (x.NotifyBy != null && x.NotifyById.Equals(userId) && x.NotifyTo == null) ||
                (x.NotifyTo != null && x.NotifyToId.Equals(userId))))
            .CountAsync();

        // Counters are filled before the page is fetched; for example, 41 notifications with
        // PageSize 20 give 3 pages.
        search.TotalCount = notifications.Count();
        search.TotalPages = (int)Math.Ceiling(search.TotalCount / (double)search.PageSize);
        search.HasNext = search.CurrentPage < search.TotalPages;
        search.HasPrevious = search.CurrentPage > 1;

        var pagedData = await notifications
            .Skip((search.CurrentPage - 1) * (int)search.PageSize)
            .Take((int)search.PageSize)
            .ToListAsync();

        var result = new List<Models.Dto.NotificationDto>();

        foreach (var item in pagedData)
        {
            var country = defaultCountry;
            // The caller's country stays in use when the sender is absent from the map (for
            // example, the sender's profile is not completed) or has no country code.
            string? notifyByUserId = item.NotifyById;

            if (notifyByUserId != null && userProfiles.TryGetValue(notifyByUserId, out var fetchedCountry) && fetchedCountry != null)
            {
                country = fetchedCountry;
            }

            string? message = item.Message;

            if (!string.IsNullOrEmpty(message))
            {
                // The pattern captures the quoted text (kept as year) and the digits after
                // GenFormData_Id=. It then rebuilds the message as a markdown-style link to the
                // PDF download path for that id.
                var match = System.Text.RegularExpressions.Regex.Match(message, @"Your 1099 Summary form '([^']+)' is now available.*?GenFormData_Id=(\d+)");

                if (match.Success)
                {
                    var year = match.Groups[1].Value;
                    var genFormDataId = match.Groups[2].Value;
                    message = $"Your 1099 Summary form '{year}' is now available. [Click Here →](/Tax//DownloadPdf/{genFormDataId})";
                }
            }


            // Determine status and base URL
            var statuses = new[] { "Verified", "Claimed", "Rejected" };
            // url is "admin" when the notification has a recipient. A message containing Verified,
            // Claimed or Rejected then has every Pending, Verified, Claimed or Rejected replaced
            // by a path. A message with only Pending is left unchanged. For example, "Claim
            // Verified" on a notification with a recipient becomes "Claim /Review/ReviewClaim".
            string url = item.NotifyToId != null ? "admin" : "user";

            if (!string.IsNullOrEmpty(message) && statuses.Any(status => message.Contains(status)))
            {
                message = System.Text.RegularExpressions.Regex.Replace(
                    message,
                    @"Pending|Verified|Claimed|Rejected",
                    url == "admin" ? "/Review/ReviewClaim" : "/MainClaim/ClaimSubmit"
                );
            }


            // The rewritten message overrides the mapped one. UnReadCount is the user's total
            // unread count, identical on every item.
            var dto = Mapper.Map<Models.Dto.NotificationDto>(item);
            dto.Message = message;
            dto.UnReadCount = unReadCount;

            // Created_at is treated as UTC, moved to the chosen country's time, then shown as time
            // elapsed.
            var convertToGeoLocation = GeoLocationHelper.ConvertPkTimeToClientTime(item.Created_at, "UTC", country ?? "US");
            dto.PublishedOn = convertToGeoLocation.FormatTimeStampToAgo();


            result.Add(dto);
        }

        search.Data = result;
        return search;
    }


    /// <summary>
    /// Matching unread rows are loaded into memory, flagged, and written in one save whose result
    /// is returned.
    /// </summary>
    public async Task<bool> MarkAllAsRead(string userId)
    {
        var records = UnitOfWork.Notification
            .GetQueryable(x => !x.IsSeen &&
                ((x.NotifyBy != null && x.NotifyById.Equals(userId) && x.NotifyTo == null) ||
                 (x.NotifyTo != null && x.NotifyToId.Equals(userId))))
            .ToArray();

        foreach (var item in records)
            item.IsSeen = true;
        return await UnitOfWork.SaveChangesAsync();
    }

}
