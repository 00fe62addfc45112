/*
 * Serves customer-profile report endpoints by passing each request to the injected
 * ICustomerProfileService, along with caller identifiers inherited from BaseController. Generation
 * runs inside a try/catch that turns any exception into a ResponseModel carrying its message.
 * Listing, renaming and deleting turn UserId into a Guid, or Guid.Empty when it does not parse,
 * and reuse the service's StatusCode as the HTTP status.
 */
using Data.Services.Contract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Extensions;
using Models;
using Models.Dto.Dashboard;
using Models.VM;

namespace TallaNo.Controllers
{
    [Route("api/Reports/CustomerProfile")]
    public class CustomerProfileReportController : BaseController
    {
        private readonly ICustomerProfileService _customerProfileService;
        public CustomerProfileReportController(ICustomerProfileService customerProfileService)
        {
            _customerProfileService = customerProfileService;
        }

        /// <summary>
        /// The CustomerProfileVM fields are bound from the query string even though this is a
        /// PATCH. The service receives UserIdOrParentId and UserId as two separate arguments, in
        /// that order.
        /// </summary>
        [HttpPatch("generate-customer-profile")]
        public async Task<ActionResult<ResponseModel>> GenerateCustomerProfile([FromQuery] CustomerProfileVM request)
        {
            try
            {
                var res = await _customerProfileService.GenerateReport(request, UserIdOrParentId, UserId);
                // Because the ResponseModel is returned as a plain value, ASP.NET Core sends it
                // with HTTP 200 whatever its own StatusCode field holds.
                return res;
            }
            catch(Exception ex)
            {
                // BadRequest makes the HTTP status 400, while the body's StatusCode field says 500
                // and Errors holds the exception text.
                return BadRequest(new ResponseModel()
                {
                    Title = "Customer Profile",
                    StatusCode = 500,
                    Errors = ex.Message
                });
            }
        }
        [HttpGet("get-all-reports")]
        public async Task<object> GetAllReports(int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            // The listing is narrowed to this report type by its display name, so the name on
            // ReportTypes.CustomerProfiles must match what the service stores.
            var serviceResp = await _customerProfileService.GetAllReports(Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty, ReportTypes.CustomerProfiles.GetDisplayName(), pageNo, pageSize, filterBy, searchTerm);
            // The model's StatusCode becomes the HTTP status, so a model carrying 404 reaches the
            // client as a 404.
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }
        [HttpPut("UpdateReportName")]
        public async Task<IActionResult> UpdateReportName(UpdateReportDto updateReportDto)
        {
            var serviceResp = await _customerProfileService.UpdateReportName(updateReportDto, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        [HttpDelete("DeleteReport")]
        public async Task<IActionResult> DeleteReport([FromQuery] Guid id)
        {
            var serviceResp = await _customerProfileService.DeleteReport(id, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }
    }
}
