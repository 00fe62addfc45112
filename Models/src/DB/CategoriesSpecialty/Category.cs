/*
 * Defines a service category with a required name and color, an integer Status that defaults to 1,
 * an owning tenant, an optional creating user and the specialties that point back to it through
 * CategoryId.
 */
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.CategoriesSpecialty
{
    public class Category : BaseModel<int>
    {
        public required string Name { get; set; }
        public required string Color { get; set; }
        public int Status { get; set; } = 1;
        public Guid TenantId { get; set; }
        public Models.DB.Users.Tenant Tenant { get; set; } = null!;
        [ForeignKey(nameof(CreatedBy))]
        public string? CreatedById { get; set; }
        public User? CreatedBy { get; set; }
        public ICollection<Specialty>? Specialties { get; set; }
    }
}
