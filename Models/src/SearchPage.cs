namespace Models;

/// <summary>
/// A page request and its result: the paging figures, the search term and filter, and the page's rows in Data.
/// Without a page size a request asks for all rows.
/// </summary>
public class SearchPage<T>
{
	public int CurrentPage { get; set; } = 1;
	public int? PageSize { get; set; }
	public int TotalCount { get; set; }
	public int TotalPages { get; set; }
	public bool HasNext { get; set; }
	public bool HasPrevious { get; set; }
	public string? SearchTerm { get; set; }
	public T? FilterBy { get; set; }
	public object? Data { get; set; }
}
