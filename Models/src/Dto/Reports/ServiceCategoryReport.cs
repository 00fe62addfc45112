/*
 * Report holding a list of service categories, empty by default.
 */
namespace Models.Dto.Reports
{
    public class ServiceCategoryReport : BaseReport
    {
        public List<ServiceCategoryDto> ServiceCategories { get; set; } = new();
    }
}
