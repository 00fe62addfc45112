namespace Models;

/// <summary>
/// The body most endpoints answer with.
/// </summary>
public class ResponseModel
{
	public string? Title { get; set; }
	public int StatusCode { get; set; }
	public object? Errors { get; set; }
	public object? Data { get; set; }
}
