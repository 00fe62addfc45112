/*
 * Enumerates report kinds; with no explicit values, members number 0 through 10 in order.
 */
namespace Models.Dto.Reports;

public enum Report_Types
{
    CustomerProfiles,
    InboundReferrals,
    OutboundReferrals,
    ServiceCategories,
    ServiceLocations,
    NetworkManagementNetwork,
    Entities,
    ServiceProvider,
    NetworkRequests,
    TeamManagement,
    Survey
}
