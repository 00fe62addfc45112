/*
 * Stores one request tied to a required user entity, with an integer type and status and an
 * optional JsonObj string. It has two separate optional links into the Notes table: one for
 * ordinary notes and one for rejection notes.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Models.DB.Users;
namespace Models.DB
{
    public class EntityRequest : BaseModel<long>
    {
        public int RequestType { get; set; }
        public int Status { get; set; }
        public string? JsonObj { get; set; }

        [ForeignKey("Notes")]
        public long? NotesId { get; set; }
        public Notes? Notes { get; set; }

        [ForeignKey("RejectionNotes")]
        public long? RejectionNotesId { get; set; }
        public Notes? RejectionNotes { get; set; }

        [ForeignKey("UserEntity")]
        public long UserEntityId { get; set; }
        public UserEntity? UserEntity { get; set; }
    }
}
