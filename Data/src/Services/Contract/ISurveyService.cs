/*
 * Declares a paged, timezone-aware customer survey listing with an optional tenant and date range.
 */
using Models;

namespace Data.Services.Contract;

public interface ISurveyService
{
    Task<SearchPage<int>> GetCustomerSurveys(Guid? TenantId, SearchPage<int> search, string Timezone, DateTime? From = null, DateTime? To = null);
}
