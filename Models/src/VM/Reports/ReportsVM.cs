/*
 * Describes report requests. A shared base holds the date field to filter on, the from/to range,
 * status, output format and column headings, and each report type adds its own list of enum
 * columns. The base sits in Models.VM.Reports and most derived types in Models.VM, which is why
 * the file imports its own namespace.
 */
using Models.Utility.Constants;
using Models.VM.Reports;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace Models.VM.Reports
{
    public class ReportsBaseVM
    {
        public DateField DateField { get; set; }
        public ReportFormat ReportFormat { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public Status Status { get; set; }

        /// <summary>
        /// Collection members start as empty lists, so they are never null unless a caller assigns
        /// null.
        /// </summary>
        public List<string> ColumnHeadings { get; set; } = [];
    }

    public class InOutBoundReferralsVM : ReportsBaseVM
    {
        public List<InOutBoundReferralsColumns> ReportColumns { get; set; } = [];
    }
}

namespace Models.VM
{
    public class CustomerProfileVM : ReportsBaseVM
    {
        public List<CustomerProfileColumns> ReportColumns { get; set; } = [];
    }

    public class EntityReportVM : ReportsBaseVM
    {
        public Entity_Types EntityType { get; set; }
        public List<EntityReportColumns> ReportColumns { get; set; } = [];
    }

    /// <summary>
    /// Holds one column list for each kind of request alongside the RequestType value.
    /// </summary>
    public class NetworkRequestsVM : ReportsBaseVM
    {
        public Entity_RequestType RequestType { get; set; }
        public List<EntityRequestColumns> EntityRequestColumns { get; set; } = [];
        public List<ServiceProviderRequestColumns> ServiceProviderRequestColumns { get; set; } = [];
        public List<CategoryRequestColumns> CategoryRequestColumns { get; set; } = [];
        public List<SpecialityRequestColumns> SpecialityRequestColumns { get; set; } = [];
    }

    public class ServiceCategoryVM : ReportsBaseVM
    {
         public List<ServiceCategoryColumns> ReportColumns { get; set; } = [];
    }

    public class ServiceLocationVM : ReportsBaseVM
    {
         public List<ServiceLocationColumns> ReportColumns { get; set; } = [];
    }

    public class SurveyReportVM : ReportsBaseVM
    {
        public List<SurveyReportColumns> SurveyReportColumns { get; set; } = [];
    }
}
