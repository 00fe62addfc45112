using Models;
using Models.Dto.Surveys;
using Models.VM;

namespace Data.Services.Contract;

/// <summary>
/// Surveys defined per tenant, plus the responses customers submit.
/// </summary>
public interface ISurveyService
{
    Task<long> Add(SurveyDto dto, Guid tenantId);
    Task<bool> Update(long Id, SurveyDto dto, Guid tenantId);
    Task<bool> Delete(long id, Guid tenantId);
    Task<SurveyVM> Get(long id, Guid tenantId, string timezone);
    /// <summary>
    /// token is loosely typed as object and may be null.
    /// </summary>
    Task<List<SurveyVM>> GetAll(int surveyType, object? token, string timezone);
    Task<long> AddCustomerSurvey(CustomerSurveyVM dto);
    Task<SearchPage<int>> GetCustomerSurveys(Guid? TenantId, SearchPage<int> search, string Timezone);
    Task<SearchPage<int>> GetSurveysByCustomer(Guid customerId, int surveyType, SearchPage<int> search, string Timezone);
    Task<CustomerSurveyDto?> GetCustomerSurvey(long? customerSurveyId, string Timezone);
    Task<CustomerSurveyKPIsDto> GetCustomerSurveyKPIs(Guid TenantId);
    /// <summary>
    /// Seeds a tenant with the default question set.
    /// </summary>
    Task AddDefaultSurveyQuestions(Guid tenantId);
    Task<SurveySettingsDto> GetSurveySettings(Guid tenantId);
    Task<bool> UpdateSurveySettings(Guid tenantId, SurveySettingsVM dto);
    /// <summary>
    /// The check is per referral, so a customer can owe one survey for each referral.
    /// </summary>
    bool HasCustomerCompletedSurvey(Guid customerId, Guid tenantId, long inboundOutboundId);
}
