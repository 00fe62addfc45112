/*
 * Shapes dashboard data: a statistic card holds its figure both as the string CardNumber and as
 * the double Number, a breakdown card holds a list of pie slices, and GeoLocation groups
 * LocationValues by string key under one State. ReportTypes names the reports, and each Display
 * label is the member's own identifier.
 */
using System.ComponentModel.DataAnnotations;
using Models.Dto.Reports;

namespace Models.Dto.Dashboard;

public class StatisticsDTO
{
    public string CardTitle { get; set; } = null!;
    public string CardNumber { get; set; } = null!;
    public string? Percentage { get; set; }
    public double Number { get; set; }
}

public class BreakdownDTO
{
    public string? CardTitle { get; set; }
    public List<PieValueDto> Breakdown { get; set; } = [];
}

public class PieValueDto
{
    public string Label { get; set; } = null!;
    public string? Name { get; set; }
    public double Count { get; set; } = 0;
    public double Percentage { get; set; } = 0;
    public double Value { get; set; } = 0;
    public double Thresholds { get; set; } = 0;
}

/// <summary>
/// Has the same eleven members in the same order as Report_Types, so their underlying values match
/// position by position, although members 3 and 4 differ in name (MyNetworkServiceCategories and
/// MyNetworkServiceLocations against ServiceCategories and ServiceLocations).
/// </summary>
public enum ReportTypes
{
	[Display(Name = nameof(CustomerProfiles))] CustomerProfiles,
	[Display(Name = nameof(InboundReferrals))] InboundReferrals,
	[Display(Name = nameof(OutboundReferrals))] OutboundReferrals,
	[Display(Name = nameof(MyNetworkServiceCategories))] MyNetworkServiceCategories,
	[Display(Name = nameof(MyNetworkServiceLocations))] MyNetworkServiceLocations,
	[Display(Name = nameof(NetworkManagementNetwork))] NetworkManagementNetwork,
	[Display(Name = nameof(Entities))] Entities,
	[Display(Name = nameof(ServiceProvider))] ServiceProvider,
	[Display(Name = nameof(NetworkRequests))] NetworkRequests,
	[Display(Name = nameof(TeamManagement))] TeamManagement,
	[Display(Name = nameof(Survey))] Survey
}

public class GeoLocation
{
    public string State { get; set; } = null!;

    public Dictionary<string, LocationValues> Counties
    {
        get;
        set;
    } = [];
}

public class LocationValues
{
    public int Count { get; set; }

    public int DisplayValue { get; set; } = 0 ;
}
