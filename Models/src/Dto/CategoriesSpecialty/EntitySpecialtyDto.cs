/*
 * Links an entity specialty record id to a specialty id and its optional details.
 */
using Models.Dto.CategoriesSpeciality;

namespace Models.Dto.CategoriesSpecialty
{
    public class EntitySpecialtyDto
    {
        public int Id { get; set; }
        public int SpecialtyId { get; set; }
        public SpecialtyDto? Specialty { get; set; }
    }
}
