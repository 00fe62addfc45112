/*
 * Generates and manages service-category reports through IServiceCategoryService. Generation
 * passes TenantId, UserIdOrParentId and UserId and turns any exception into a ResponseModel.
 * Listing filters by the display name of Report_Types.ServiceCategories. Renaming and deleting use
 * the caller's parsed Guid and mirror the service's StatusCode as the HTTP status.
 */
using Data.Services.Contract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Extensions;
using Models;
using Models.Dto.Dashboard;
using Models.Dto.Reports;
using Models.VM;

namespace TallaNo.Controllers
{
    [Route("api/Reports/ServiceCategories")]
    public class ServiceCategoryReportController : BaseController
    {
        private readonly IServiceCategoryService _serviceCategoryService;
        public ServiceCategoryReportController(IServiceCategoryService serviceCategoryService)
        {
            _serviceCategoryService = serviceCategoryService;
        }

        [HttpPatch("generate-service-categories")]
        public async Task<ActionResult<ResponseModel>> GenerateServiceCategoriesReport([FromQuery] ServiceCategoryVM request)
        {
            try
            {
                // The argument order is TenantId, UserIdOrParentId, UserId; the service signature
                // depends on it. The result is returned as a value, so it is sent with HTTP 200.
                var res = await _serviceCategoryService.GenerateReport(request, TenantId, UserIdOrParentId, UserId);
                return res;
            }
            catch (Exception ex)
            {
                // The response is HTTP 400, while the body's StatusCode field carries 500
                // alongside the exception message.
                return BadRequest(new ResponseModel()
                {
                    Title = "Service Categories",
                    StatusCode = 500,
                    Errors = ex.Message
                });
            }
        }

        [HttpGet("get-all-reports")]
        public async Task<object> GetAllReports(int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            // This listing uses the Report_Types enum rather than ReportTypes. The stored report
            // type must match the display name of ServiceCategories.
            var serviceResp = await _serviceCategoryService.GetAllReports(Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty, Report_Types.ServiceCategories.GetDisplayName(), pageNo, pageSize, filterBy, searchTerm);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        /// <summary>
        /// The full namespace picks the Models.Dto.Dashboard DTO, since Models.Dto.Reports is also
        /// in scope.
        /// </summary>
        [HttpPut("UpdateReportName")]
        public async Task<IActionResult> UpdateReportName(Models.Dto.Dashboard.UpdateReportDto updateReportDto)
        {
            var serviceResp = await _serviceCategoryService.UpdateReportName(updateReportDto, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        [HttpDelete("DeleteReport")]
        public async Task<IActionResult> DeleteReport([FromQuery] Guid id)
        {
            // Deletes by the query-string id; a UserId that is not a Guid becomes Guid.Empty.
            var serviceResp = await _serviceCategoryService.DeleteReport(id, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }
    }
}
