/*
 * Request bodies for creating a category with its specialties, and for adding specialties to an
 * existing category chosen by id.
 */
namespace Models.Dto.CategoriesSpecialty
{
    public class CategoriesRequestDto
    {
        public string? Name { get; set; }
        public string? Color { get; set; }
        public SpecialtyRequestDto[]? Specialties { get; set; }
    }
    public class SpecialtyRequestDto
    {
        public string? Name { get; set; }
        /// <summary>
        /// A specialty sent without an index gets 1.
        /// </summary>
        public int Index { get; set; } = 1;
    }
    public class AddSpecialtyRequestDto
    {
        public int CategoryId { get; set; }
        public string? CategoryName { get; set; }
        public string? Color { get; set; }
        public required SpecialtyRequestDto[]? Specialties { get; set; }
    }
}
