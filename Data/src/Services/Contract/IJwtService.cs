/*
 * Declares token block-listing plus extraction of the user id, timezone, date format and time
 * format as strings.
 */
namespace Data.Services.Contract
{
    public interface IJwtService
    {
        Task AddBlockList(string token);
        string ExtractUserId();
        string ExtractTimezone();
        string ExtractDateFormat();
        string ExtractTimeFormat();
    }
}
