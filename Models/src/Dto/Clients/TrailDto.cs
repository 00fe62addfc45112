/*
 * One trail item with an integer type and status, an optional date, and its creation time held as
 * text.
 */
namespace Models.Dto.Clients
{
    public class TrailDto
    {
        public long Id { get; set; }
        public string? Title { get; set; }
        public DateTime? Date { get; set; }
        public int Type { get; set; }
        public int Status { get; set; }
        public string? Comments { get; set; }
        public string? Notes { get; set; }
        public string? Created_at { get; set; }
    }
}
