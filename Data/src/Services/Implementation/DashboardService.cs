/*
 * Gathers dashboard figures for a user by asking several domain services for their KPIs over one
 * shared date range, then packs the results into a single DashboardKPIsDto. The constructor only
 * stores the injected services. DashboardKPIs first resolves the date range, then queries each
 * service in turn, awaiting the asynchronous ones one after another, and maps each result to its
 * own property. Get issues count calls for a user against the entity, customer and referral
 * services.
 */
using Data.Services.Contract;
using Data.Utility.Helpers;
using Models.Dto.Clients;
using Models.Dto.Dashboard;
using Models.VM;

namespace Data.Services.Implementation
{
    public class DashboardService : IDashboardService
    {
        private readonly ICustomerService _clientService;
        private readonly IReferService _referralService;
        private readonly ICategoryService _categoryService;
        private readonly IEntityLocationService _entityLocationService;
        private readonly IEntityService _entityService;
        private readonly ICustomerService _customerService;
        private readonly IReferService iOBoundService;

        public DashboardService(
            ICustomerService clientService,
            IReferService referralService,
            ICategoryService categoryService,
            IEntityLocationService entityLocationService,
            IEntityService entityService,
            ICustomerService customerService,
            IReferService iOBoundService
            )
        {
            _clientService = clientService;
            _referralService = referralService;
            _categoryService = categoryService;
            _entityLocationService = entityLocationService;
            _entityService = entityService;
            _customerService = customerService;
            this.iOBoundService = iOBoundService;
        }

        public void Get(string userId)
        {
            _entityService.Count(userId);
            _customerService.Count(userId);
            iOBoundService.CountOutBound(userId);
            iOBoundService.CountInBound(userId);
        }

        public async Task<DashboardKPIsDto> DashboardKPIs(string UserIdOrParentId, string AdminId,Guid TenantId, string? UserId, string type = "", DateTime? from = null, DateTime? to = null)
        {
            (DateTime? From, DateTime? To) = GetDateRange.GetRange(type, from, to);
            // From and To come from GetDateRange.GetRange, using type, from and to. Every query
            // below receives this same pair, so all sections of the dashboard cover one period.
            var customerSurveyKPIs = await _clientService.GetCustomerKPIs(UserIdOrParentId, From, To);
            // Customer, inbound, outbound and category figures are scoped by UserIdOrParentId, and
            // the category query also takes AdminId.
            var inboundKPIs = _referralService.GetInboundKPIs(UserIdOrParentId, From, To);
            var outboundKPIs = _referralService.GetOutboundKPIs(UserIdOrParentId, From, To);
            var categoryKpis = await _categoryService.GetKPIs(AdminId, UserIdOrParentId, From, To);
            // Entity locations are scoped by tenant and admin rather than by user or parent id.
            var entityLocationsKPIs = await _entityLocationService.GetKPIs(TenantId, AdminId, From, To);
            // The map and entity queries take UserId, which may be null.
            var mapKpis = await _entityService.GetMapKPIs(UserId, From, To);
            // GetKPIs is called twice, with leading arguments 1 and 2. The first result goes to
            // EntityKPIsDto and the second to SPKPIsDto, so swapping the arguments swaps the two
            // dashboard sections.
            var entityKpis = _entityService.GetKPIs(1, UserId, From, To);
            var spKpis = _entityService.GetKPIs(2, UserId, From, To);

           

            return new DashboardKPIsDto
            {
                CustomerKPIsDto = customerSurveyKPIs,
                ReferralInboundKPIsDto = inboundKPIs,
                ReferralOutboundKPIsDto = outboundKPIs,
                CategoryKPIsDto = categoryKpis,
                EntityLocationsKPIsDto = entityLocationsKPIs,
                EntityMapKPIsVM = mapKpis,
                SPKPIsDto = spKpis,
                EntityKPIsDto = entityKpis,
            };
        }
    }
}
