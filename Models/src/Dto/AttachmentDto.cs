/*
 * Carries an attachment's numeric id and its storage path, which must be set.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.Dto
{
    public class AttachmentDto
    {
        public long Id { get; set; }

        public required string Path { get; set; }
    }
}
