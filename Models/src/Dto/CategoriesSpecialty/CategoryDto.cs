/*
 * Output shapes for categories. There is a full form with typed specialties and creator details,
 * and a list form that flattens the id and the creation fields to strings. A third form carries
 * entity specialties as plain names.
 */
using Models.DB.CategoriesSpecialty;
using Models.Dto.CategoriesSpeciality;
using Models.Dto.User;

namespace Models.Dto.CategoriesSpecialty
{
    public class CategoryDto : BaseModel<int>
    {
        public required string Name { get; set; }
        public string? Color { get; set; }
        public SpecialtyDto[]? Specialties { get; set; }
        public string? CreatedById { get; set; }
        public UserMinimalDetails? CreatedBy { get; set; }
    }
    public class CategoryListDto
    {
        public string? Id { get; set; }
        public string? Name { get; set; }
        public string? Color { get; set; }
        public SpecialtyMinDto[]? Specialties { get; set; }
        /// <summary>
        /// The snake-case names stand as they are, and the creator and creation time are held as
        /// strings.
        /// </summary>
        public string? Created_by { get; set; }
        public string? Created_at { get; set; }
    }
    public class SpecialtyMinDto
    {
        public int Index { get; set; }
        public string? Name { get; set; }
    }
    public class EntityCategoryDto
    {
        public string? Name { get; set; }
        public string? Color { get; set; }
        public string[]? EntitySpecialty { get; set; }
    }
}
