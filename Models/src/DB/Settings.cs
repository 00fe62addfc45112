/*
 * Per-user display settings for timezone, date format and time format. The required keyword forces
 * initializers to set all three, and the Required attributes make model validation reject null or
 * empty values with the given messages.
 */
using Models.DB.Users;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB
{
    public class Settings : BaseModel<int>
    {
        [Required(ErrorMessage = "Timezone is required")]
        public required string Timezone { get; set; }

        [Required(ErrorMessage = "DateFormat is required")]
        public required string DateFormat { get; set; }

        [Required(ErrorMessage = "TimeFormat is required")]
        public required string TimeFormat { get; set; }


        [ForeignKey("User")]
        public string? UserId { get; set; }
        public User? User { get; set; }
    }

}
