/*
 * Declares server-side pushes to arrays of user ids: a text notification, a typed pending-request
 * count and two parameterless events.
 */
namespace Data.Services.Contract
{
    public interface IMessageHubService
    {
        Task SendNotification(string[] userIds, string message);
        Task TotalPendingRequests(string[] userIds, int message, int type);
        Task EntityAcceptInvitation(string[] userIds);
        Task OnChangeRequestStatus(string[] userIds);
    }
}
