/*
 * Report holding a list of service locations, empty by default.
 */
using Models.Dto.Reports;

namespace Models.Dto.Reports
{
    public class ServiceLocationReport : BaseReport
    {
        public List<ServiceLocationDto> Servicelocations { get; set; } = new();
    }
}
