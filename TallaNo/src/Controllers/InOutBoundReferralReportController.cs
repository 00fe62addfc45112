/*
 * Generates and manages inbound and outbound referral reports through IInOutBoundReferralService.
 * Each direction has its own PATCH generator and its own listing endpoint, while both share
 * renaming and deleting. The two generators pass UserId, AdminId and Timezone in the same order
 * and differ only in the service method and the Title used on failure. Listings are told apart by
 * passing the display name of ReportTypes.InboundReferrals or ReportTypes.OutboundReferrals to the
 * same GetAllReports method.
 */
using Data.Utility;
using Data.Services.Contract;
using Data.Services.Contract.Reports;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Extensions;
using Models;
using Models.Dto.Dashboard;
using Models.Dto.Reports;
using Models.VM.Reports;

namespace TallaNo.Controllers
{
    [Route("api/Reports/InOutboundReferralController")]
    public class InOutboundReferralReportController : BaseController
    {
        private readonly IInOutBoundReferralService _inOutboundReferralService;

        public InOutboundReferralReportController(IInOutBoundReferralService inOutboundReferralService)
        {
            _inOutboundReferralService = inOutboundReferralService;
        }

        /// <summary>
        /// InOutBoundReferralsVM is bound from the query string. A thrown exception becomes HTTP
        /// 400 with a ResponseModel whose StatusCode field reads 500.
        /// </summary>
        [HttpPatch("generate-inbound-referrals")]
        public async Task<ActionResult<ResponseModel>> GenerateInboundReferals([FromQuery] InOutBoundReferralsVM request)
        {
            try
            {
                var res = await _inOutboundReferralService.GenerateInboundReport(request, UserId, AdminId, Timezone);
                // The service result goes out as the value, so the HTTP status is 200 whatever its
                // StatusCode says.
                return res;
            }
            catch(Exception ex)
            {
                return BadRequest(new ResponseModel()
                {
                    Title = "InboundReferrals",
                    StatusCode = 500,
                    Errors = ex.Message
                });
            }
        }

        /// <summary>
        /// Mirrors the inbound generator step for step; only GenerateOutboundReport and the failure
        /// Title differ.
        /// </summary>
        [HttpPatch("generate-outbound-referrals")]
        public async Task<ActionResult<ResponseModel>> GenerateOutboundReferals([FromQuery] InOutBoundReferralsVM request)
        {
            try
            {
                var res = await _inOutboundReferralService.GenerateOutboundReport(request, UserId, AdminId, Timezone);
                return res;
            }
            catch (Exception ex)
            {
                return BadRequest(new ResponseModel()
                {
                    Title = "OutboundReferrals",
                    StatusCode = 500,
                    Errors = ex.Message
                });
            }
        }

        [HttpGet("get-inbound-reports")]
        public async Task<object> GetAllInboundReports(int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            // The display name is the only thing that separates this listing from the outbound one
            // below. A UserId that does not parse becomes Guid.Empty, and the HTTP status copies
            // serviceResp.StatusCode.
            var serviceResp = await _inOutboundReferralService.GetAllReports(Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty, ReportTypes.InboundReferrals.GetDisplayName(), pageNo, pageSize, filterBy, searchTerm);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        [HttpGet("get-outbound-reports")]
        public async Task<object> GetAllOutBoundReports(int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            var serviceResp = await _inOutboundReferralService.GetAllReports(Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty, ReportTypes.OutboundReferrals.GetDisplayName(), pageNo, pageSize, filterBy, searchTerm);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        /// <summary>
        /// UpdateReportDto is written with its full namespace, which pins it to the
        /// Models.Dto.Dashboard type while Models.Dto.Reports is also imported.
        /// </summary>
        [HttpPut("UpdateReportName")]
        public async Task<IActionResult> UpdateReportName(Models.Dto.Dashboard.UpdateReportDto updateReportDto)
        {
            var serviceResp = await _inOutboundReferralService.UpdateReportName(updateReportDto, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }

        /// <summary>
        /// One delete endpoint serves both directions; the report is picked by the query-string id
        /// together with the caller's Guid.
        /// </summary>
        [HttpDelete("DeleteReport")]
        public async Task<IActionResult> DeleteReport([FromQuery] Guid id)
        {
            var serviceResp = await _inOutboundReferralService.DeleteReport(id, Guid.TryParse(UserId, out Guid userId) ? userId : Guid.Empty);
            return StatusCode(serviceResp.StatusCode, serviceResp);
        }
    }
}
