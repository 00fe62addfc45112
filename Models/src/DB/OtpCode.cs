/*
 * One-time code row keyed by its own Guid, created fresh per instance and bound to a required
 * user. IsExpired and MarkAsUsed read and set its state.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Models.Utility.Constants;
using Models.DB.Users;
namespace Models.DB
{
    public class OtpCode
    {
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();

        [Required]
        public string Code { get; set; } = string.Empty;

        [Required]
        public string UserId { get; set; } = string.Empty;

        /// <summary>
        /// Both enums are kept in text columns of type nvarchar(100).
        /// </summary>
        [Column(TypeName = "nvarchar(100)")]
        public OtpTargetType Target { get; set; }

        [Column(TypeName = "nvarchar(100)")]
        public OtpType Type { get; set; }

        public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

        public DateTime ExpiresAt { get; set; }

        public bool IsUsed { get; set; } = false;

        [ForeignKey("UserId")]
        public User? User { get; set; }

        public DateTime? UpdatedAt { get; set; }

        public void MarkAsUsed() => IsUsed = true;

        /// <summary>
        /// This is a strict comparison in UTC. A code with ExpiresAt at 10:05:00 still passes at
        /// exactly 10:05:00 and fails one tick later.
        /// </summary>
        public bool IsExpired() => DateTime.UtcNow > ExpiresAt;
    }
}
