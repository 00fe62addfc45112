using Models;
using Models.Dto;
using Models.Dto.Clients;
using Models.VM;
using BoundType = Data.Utility.Constants.BoundType;
using Models.Dto.User;

namespace Data.Services.Contract
{
    /// <summary>
    /// Referral lifecycle: creating referrals, inbound and outbound listings, status changes,
    /// expiry and post-service surveys.
    /// </summary>
    public interface IReferService
    {
        /// <summary>
        /// Inbound counts the referrals received; a null date leaves that side of the range open.
        /// </summary>
        ReferralInboundKPIsDto GetInboundKPIs(string userId, DateTime? from = null, DateTime? to = null);
        ReferralOutboundKPIsDto GetOutboundKPIs(string userId, DateTime? from = null, DateTime? to = null);
        Task<InOutBoundDto> Get(long id);
        /// <summary>
        /// isRequestResent shows that an earlier matching request was sent again rather than a new
        /// one being created.
        /// </summary>
        Task<(bool isSuccess, Guid referenceId, bool isRequestResent, long inOutBoundId)> Add(CustomerReferVM vm, string userId, string createdBy, Guid tenantId);
        Task<SearchPage<OutboundReferralSearchFilter>> GetAllOutBound(string userId, string adminId, SearchPage<OutboundReferralSearchFilter> searchPage, string timezone, Guid? customerId);
        Task<SearchPage<InboundReferralSearchFilter>> GetAllInBound(string userId, string adminId, SearchPage<InboundReferralSearchFilter> searchPage, string timezone);
        /// <summary>
        /// Returns the customer of the changed referral so callers can record the change against
        /// that customer.
        /// </summary>
        Task<(bool isSuccess, Guid customerId)> ChangeStatus(IOBoundStatusVM vm, string userId);
        int CountOutBound(string userId);
        int CountInBound(string userId);
        int CountIOBoundsOfEntity(string entityId, BoundType boundType);
        Task<CustomerReferralDto> GetCustomerReferralsDetails(Guid groupId, string adminId);
        Task<CustomerReferralCompletedDto> GetCustomerReferralsCompleted(long Id);
        /// <summary>
        /// All referrals sharing a group id form one referral chain for a customer.
        /// </summary>
        Task<List<ReferralEntityDetails>> GetReferByGroupIdForProceeding(Guid groupId);
        Task<bool> ReferralProceed(Guid groupId, string referToId);
        /// <summary>
        /// Follow-up for a group whose first request has gone 24 hours without a response.
        /// </summary>
        Task SendFirstReferralRequestExceed24Hours(Guid groupId);
        /// <summary>
        /// Expires a referral left unanswered for 72 hours.
        /// </summary>
        Task ExpiredReferralRequestExceed72Hours(long referralId);
        /// <summary>
        /// Rebuilds the referral form from an existing group so it can be sent again.
        /// </summary>
        Task<CustomerReferVM> Reinitiate(Guid groupId, string adminId);
        Task MarkDoneReinitiated(Guid groupId);

        Task<bool> SetAssignServiceProvider(IOBoundAssignServiceProviderVM vm, string userId, string adminId, string username);


        /// <summary>
        /// frequencyDays sets the spacing of reminders, and ReminderSendTimeHours sets the hour
        /// they go out.
        /// </summary>
        Task CreateSurveyReminderTracker(long inOutBoundId, Guid customerId, Guid tenantId, int frequencyDays, Models.DB.Surveys.SurveyChannel channel, int ReminderSendTimeHours);
        Task SendReferCompleteEmail(long Id, Guid tenantId, bool isReminder);
        /// <summary>
        /// Scans the trackers and sends any reminders that are due.
        /// </summary>
        Task CheckAndSendReminders();
    }
}
