/*
 * Holds report filter settings in two forms. ReportFilter<T> is declared in three partial parts
 * that compile into one class. It is typed by a column enum T for its sort column and carries
 * options and selections as ListItem, AssignedUserDTO and ColumnsDTO collections. ReportFilterDto
 * flattens similar settings into nullable numbers, strings and dates: report type, sorted column
 * and date type are ints, and Columns is one string rather than a list.
 */
using System.Text.Json.Serialization;
using Models.Utility.Constants;

namespace Models.Dto.Reports;

[Serializable]
public partial class ReportFilter<T> where T : Enum
{
    public Report_Types ReportType { get; set; }

    /// <summary>
    /// The Enum constraint doesn't limit T to value types, so T? here is only a nullability
    /// annotation. For a concrete enum the property holds the enum itself, and an unset value reads
    /// as the member with value 0, not null.
    /// </summary>
    public T? SortableColumn { get; set; }
    public bool IsSortDesending { get; set; }

    public string? CreatedBy { get; set; }

    public string? SelectedSpeciality { get; set; }
    public string? SelectedCategory { get; set; }

    public string? SearchText { get; set; }

    public List<AssignedUserDTO>? Users { get; set; }
    public List<AssignedUserDTO>? CreatedBys { get; set; }
    public List<ListItem>? Conditions { get; set; }
    /// <summary>
    /// InBoundReferals, OutBoundReferals, SelectedSpecialities and SelectedCategories start as
    /// empty lists, while Users, CreatedBys, Conditions, PrefLanguages, PrefMediums and Industries
    /// start null, so code reading the latter must handle null.
    /// </summary>
    public List<ListItem>? InBoundReferals { get; set; } = [];
    public List<ListItem>? OutBoundReferals { get; set; } = [];
    public List<ListItem>? PrefLanguages { get; set; }
    public List<ListItem>? PrefMediums { get; set; }
    public List<ListItem>? Industries { get; set; }
    public List<ListItem>? SelectedSpecialities { get; set; } = [];
    public List<ListItem>? SelectedCategories { get; set; } = [];
}

public partial class ReportFilter<T> where T : Enum
{
    public List<ColumnsDTO> SearchColumns { get; set; } = [];
    public List<ColumnsDTO> Columns { get; set; } = [];
	public List<ListItem>? Emails { get; set; } = new();
	public List<ListItem>? Phones { get; set; } = new();

}

public partial class ReportFilter<T> where T : Enum
{
    public int? SelectedAssignedUser { get; set; }
    public List<ColumnsDTO>? SpecialtyColumns { get; set; }
    public List<ColumnsDTO>? CategoryColumns { get; set; }

    public IEnumerable<ListItem>? Locations { get; set; }
    public IEnumerable<ListItem>? Specialties { get; set; }
    public IEnumerable<ListItem>? Categories { get; set; }

    public IEnumerable<ListItem>? SelectedLocations { get; set; }

    public IEnumerable<ListItem>? States { get; set; }
    public IEnumerable<ListItem>? Cities { get; set; }

    public IEnumerable<ListItem>? Counties { get; set; }
    public List<ListItem>? Languages { get; set; }
    public List<ListItem>? Statuses { get; set; }
    public DateType? SelectedDateType { get; set; }
    public DateTime? CustomFrom { get; set; }
    public DateTime? CustomTo { get; set; }
    public string? Address { get; set; }
}

/// <summary>
/// Name is non-nullable but starts as null! and must be set by whoever builds the column, while
/// Display may stay null.
/// </summary>
public class ColumnsDTO
{
    public string Name { get; set; } = null!;
    public string? Display { get; set; }
    public bool IsSelected { get; set; }
}

/// <summary>
/// Every member is nullable, so a setting that was never given is null rather than 0 or false.
/// SortType, for example, has three states: true, false and unset.
/// </summary>
public class ReportFilterDto
{
    public int? CurrentPage { get; set; }
    public int? PageSize { get; set; }
    public string? Columns { get; set; }
    public bool? SortType { get; set; }

    public int? ReportType { get; set; }
    public int? SortedColumn { get; set; }
    public string? CreatedBy { get; set; }
    public string? Status { get; set; }

    public int? SelectedSpeciality { get; set; }
    public int? SelectedCategory { get; set; }
    public string? SearchText { get; set; }
    public string? SearchColumn { get; set; }
    public string? SearchConditions { get; set; }
	public string? SearchBoolConditions { get; set; }
	public string? Provider { get; set; }
	public string? PhoneNumber { get; set; }
    public string? InBoundRefererals { get; set; }
    public string? OutBoundRefererals { get; set; }
    public string? ReferredToUser { get; set; }
    public string? Industries { get; set; }
    public string? PreferedLanguages { get; set; }
    public string? PreferedMedium { get; set; }
    public string? County { get; set; }
    public string? Location { get; set; }
    public int? SelectedAssignedUser { get; set; }
	public int? SelectedDateType { get; set; }
    public DateTime? CustomFrom { get; set; }
    public DateTime? CustomTo { get; set; }
    public string? Address { get; set; }
    public int? RatingMin { get; set; }
    public int? RatingMax { get; set; }
}
