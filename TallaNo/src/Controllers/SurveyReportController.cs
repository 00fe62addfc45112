/*
 * Generates and manages survey reports through ISurveyReportService. Generation passes
 * UserIdOrParentId and TenantId and turns any exception into a ResponseModel. Listing filters by
 * the display name of ReportTypes.Survey. Renaming and deleting parse UserId into a Guid, or
 * Guid.Empty, and use the service's StatusCode as the HTTP status.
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
    [Route("api/Reports/SurveyReport")]
    public class SurveyReportController : BaseController
    {
        private readonly ISurveyReportService _surveyReportService;
        public SurveyReportController(ISurveyReportService surveyReportService)
        {
            _surveyReportService = surveyReportService;
        }

        [HttpPatch("generate-survey-report")]
        public async Task<ActionResult<ResponseModel>> GenerateSurveyReport([FromQuery] SurveyReportVM request)
        {
            try
            {
                // This generator passes no UserId or Timezone, just UserIdOrParentId and TenantId.
                // Its result is sent with HTTP 200.
                var res = await _surveyReportService.GenerateReport(request, UserIdOrParentId, TenantId);
                return res;
            }
            catch (Exception ex)
            {
                // Any exception is sent as HTTP 400, with the body's StatusCode set to 500 and its
                // Errors set to the message.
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
            // The display name of ReportTypes.Survey narrows the listing; the HTTP status copies
            // the service's StatusCode.
            var serviceResp = await _surveyReportService.GetAllReports(Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty, ReportTypes.Survey.GetDisplayName(), pageNo, pageSize, filterBy, searchTerm);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }
        [HttpPut("UpdateReportName")]
        public async Task<IActionResult> UpdateReportName(Models.Dto.Dashboard.UpdateReportDto updateReportDto)
        {
            var serviceResp = await _surveyReportService.UpdateReportName(updateReportDto, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        /// <summary>
        /// Deletes by the query-string id together with the caller's Guid, which is Guid.Empty when
        /// UserId is not a Guid.
        /// </summary>
        [HttpDelete("DeleteReport")]
        public async Task<IActionResult> DeleteReport([FromQuery] Guid id)
        {
            var serviceResp = await _surveyReportService.DeleteReport(id, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }
    }
}
