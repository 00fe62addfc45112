namespace Models
{
    // What a report list's filterBy picks to search: 1 the title, 2 the report type; 0 searches nothing.

    public enum ReportsSearchFilters
    {
        None = 0,
        Title = 1,
        ReportType = 2
    }

    public enum ReportFilterBy
    {
        All = 0,
        Title = 1,
        ReportType = 2
    }

    public enum ServiceCategoryFilterOptions
    {
        All = 0,
        ReportName = 1,
        ReportType = 2
    }
}

namespace Models.Utility.Constants
{
    public enum FilterByListReports
    {
        ReportName = 1,
        ReportType = 2
    }
}
