/*
 * Describes a search over entities by type, location, category, specialities and rating range, and
 * pairs it with paging in GlobalPageSearch.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.Dto;

public class EntityGlobalSearch
{
    public int EntityType { get; set; }
    public int? LocationId { get; set; }
    public int? CategoryId { get; set; }
    public int[] SpecialityId { get; set; }
    public int? MaxRating { get; set; }
    public int? MinRating { get; set; }
}

public class GlobalPageSearch
{
    public EntityGlobalSearch EntityGlobalSearch { get; set; }
    public SearchPage<int> SearchPage { get; set; }
}
