/*
 * Named map location with optional coordinates. It belongs to a required user and may name a
 * creator, and both point into the User table. Status starts at 1 on each new instance.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Users
{
    public class Location : BaseModel<int>
    {

        public required string Title { get; set; }
        public required string MapLocation { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public int Status { get; set; } = 1;

        [ForeignKey("User")]
        public required string UserId { get; set; }
        public User? User { get; set; }

        [ForeignKey("CreatedBy")]
        public string? CreatedById { get; set; }
        public User? CreatedBy { get; set; }
    }
}
