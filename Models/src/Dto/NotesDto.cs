/*
 * Describes a note with its text, numeric type and creation time, plus required User and CreatedBy
 * details.
 */
using Models.Dto.User;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.Dto
{
    public class NotesDto
    {
        public long Id { get; set; }

        public required string Note { get; set; }

        public required int NoteType { get; set; }

        public string? Created_at { get; set; }

        public virtual required UserBasicDetails User { get; set; }

        public virtual required UserBasicDetails CreatedBy { get; set; }
    }
}
