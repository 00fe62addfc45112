/*
 * Specialty transfer shape whose Name, UserId and Index must all be set in initializers.
 */
using System;

namespace Models.Dto.CategoriesSpeciality
{
    public class SpecialtyDto : BaseModel<int>
    {
        public required string Name { get; set; }
        public required string UserId { get; set; }
        public required int Index { get; set; }
    }
}
