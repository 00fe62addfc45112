using Models.Dto.Dashboard;

namespace Data.Services.Contract
{
    public interface IDashboardService
    {
        /// <summary>
        /// The dashboard figures of one account for a range: type names a preset range, "custom" takes from and to.
        /// </summary>
        Task<DashboardKPIsDto> DashboardKPIs(string UserIdOrParentId, string AdminId, Guid TenantId, string? UserId, string type = "", DateTime? from = null, DateTime? to = null);
    }
}
