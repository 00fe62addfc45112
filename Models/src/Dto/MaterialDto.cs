/*
 * Describes an uploaded material for listing, with name, extension, creator and creation time as
 * text and an optional path, description and link. The required members must be set when the
 * object is created.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using Models.VM;

namespace Models.Dto
{
    public class MaterialDto
    {
        public long Id { get; set; }
        public string? Path { get; set; }

        public required string Name { get; set; }

        public required string FileExtension { get; set; }

        public required string CreateBy { get; set; }

        public required string Created_At { get; set; }

        public string? Description { get; set; }
        public string? Link { get; set; }
    }
}
