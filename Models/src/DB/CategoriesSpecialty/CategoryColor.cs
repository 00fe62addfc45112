/*
 * Holds a named color value as a pair of required strings, keyed by the int Id from BaseModel.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using Models.DB.Users;

namespace Models.DB.CategoriesSpecialty
{
    public class CategoryColor : BaseModel<int>
    {
        public required string Name { get; set; }
        public required string Color { get; set; }
    }
}
