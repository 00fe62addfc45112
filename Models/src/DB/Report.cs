/*
 * Saved report metadata: a title, a column list and report types held as strings, a generation
 * time, a URL and an optional owning user. Id gets no default here.
 */
using Models.DB.Users;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB
{
    public class Report
    {
        [Key]
        public Guid Id { get; set; }

        public string? Title { get; set; }

        public string? Columns { get; set; } = string.Empty;

        public string? ReportTypes { get; set; }

        public DateTime GeneratedAt { get; set; }

        public string? URL { get; set; }

        [ForeignKey("User")]
        public string? UserId { get; set; }
        public User? User { get; set; }
    }

}
