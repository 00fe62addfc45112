namespace Models;

/// <summary>
/// This has no members, so it serializes as an empty object.
/// </summary>
public class ListItem
{
}
