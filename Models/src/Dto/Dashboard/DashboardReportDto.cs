/*
 * Request and result shapes for dashboard reports. They cover renaming a report and asking for
 * reports in a format over a from–to range, for chosen report types and optional organizations.
 * They also cover a report holding one KPI block per area, and the tracking of generated files and
 * email status.
 */
using Models.Dto.Clients;
using Models.DB;
using Models.DB.Users;
using Models.DB.Clients;
using Models.VM;

namespace Models.Dto.Dashboard
{
    public class UpdateReportDto
    {
        public String Title { get; set; }
        public Guid Id { get; set; }
    }
    public class GenerateReportDto
    {
        public string format { get; set; }
        public List<ReportTypes> reportTypes { get; set; }
        public List<Guid>? organizations { get; set; }
        public DateTime from { get; set; }
        public DateTime to { get; set; }
    }

    public class DashboardReport
    {
        public string ReportType { get; set; } = "";
        public string Title { get; set; } = "";
        public string? GeneratedAt { get; set; }
        public DashboardKPIsDto DashboardKPIsDto { get; set; }
    }
    public class DashboardKPIsDto
    {
        public CustomerKPIsDto CustomerKPIsDto { get; set; }
        public ReferralInboundKPIsDto ReferralInboundKPIsDto { get; set; }
        public ReferralOutboundKPIsDto ReferralOutboundKPIsDto { get; set; }
        public CategoryKPIsDto CategoryKPIsDto { get; set; }
        public EntityLocationsKPIsDto EntityLocationsKPIsDto { get; set; }
        public EntityMapKPIsVM EntityMapKPIsVM { get; set; }
        public EntityKPIsDto EntityKPIsDto { get; set; }
        /// <summary>
        /// SPKPIsDto reuses the EntityKPIsDto type, so the two blocks share one shape.
        /// </summary>
        public EntityKPIsDto SPKPIsDto { get; set; }
    }

    public class ReportGenerationData
    {
        public bool IsEmailSent { get; set; }
        /// <summary>
        /// formatsDone is a plain counter with no logic here, and GeneratedFiles starts as an empty
        /// list.
        /// </summary>
        public int formatsDone { get; set; }
        public string? baseFileName { get; set; }

        public List<GeneratedFile> GeneratedFiles { get; set; } = new();
    }

    public class ReportGenerationResponse
    {
        public int StatusCode { get; set; }
        /// <summary>
        /// message starts as the success text and StatusCode starts at zero, so the text stays the
        /// success message unless it is replaced.
        /// </summary>
        public string message { get; set; } = "Reports generated successfully!";
        public List<GeneratedFile> GeneratedFiles { get; set; } = new();
        public string? BaseName { get; set; }
        public bool IsEmailSent { get; set; }
    }
}
