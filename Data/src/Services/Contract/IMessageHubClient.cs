/*
 * Declares the calls a server can push to a connected client: plain messages, pending-request
 * counts overall and per category, and two boolean events.
 */
using Models.VM;

namespace Data.Services.Contract
{
    public interface IMessageHubClient
    {
        Task FromServer(string message);
        Task SendMsg(string message);
        /// <summary>
        /// An overall total comes alongside four separate per-kind counts for locations,
        /// categories, entities and organizations.
        /// </summary>
        Task TotalPendingRequests(int count);
        Task TotalLocationPendingRequests(int count);
        Task TotalCategoryPendingRequests(int count);
        Task TotalEntityPendingRequests(int count);
        Task TotalOrganizationPendingRequests(int count);
        Task OnEntityAcceptInvitation(bool msg);
        Task OnChangeRequestStatus(bool msg);
    }
}
