/*
 * Declares a paged, timezone-aware notification listing, marking all as read, and adding a
 * notification.
 */
using Models;
using Models.DB;

namespace Data.Services.Contract
{
    public interface INotificationService
    {
        Task<SearchPage<int>> GetAll(string userId, string timezone, SearchPage<int> search);
        Task<bool> MarkAllAsRead(string userId);
        Task<bool> Add(Notification model);
    }
}
