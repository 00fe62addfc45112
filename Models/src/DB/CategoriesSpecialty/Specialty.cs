/*
 * Defines a named specialty under a Category, owned by a user through the string UserId, with an
 * integer Status that defaults to 1 as Category's does.
 */
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.CategoriesSpecialty
{
    public class Specialty : BaseModel<int>
    {
        public required string Name { get; set; }
        [ForeignKey(nameof(Category))]
        public required int CategoryId { get; set; }
        public Category Category { get; set; }
        [ForeignKey(nameof(User))]
        public required string UserId { get; set; }
        public User User { get; set; }
        public int Status { get; set; } = 1;
    }
}
