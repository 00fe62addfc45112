/*
 * Extends the Identity role, which has a string key, with an optional owning user, a display name,
 * a creation time and per-access permission rows.
 */
using Microsoft.AspNetCore.Identity;
using Models.DB.CategoriesSpecialty;
using Models.DB.CustomFields;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Roles
{
    public class Role : IdentityRole
    {
        [ForeignKey(nameof(User))]
        public string? UserId { get; set; }
        public User? User { get; set; }
        public required string DisplayName { get; set; }
        public DateTime Created_at { get; set; }
        public ICollection<RoleAccess>? RoleAccesses { get; set; }

    }

   

    /// <summary>
    /// Grants a role four permission flags on one AccessId; each flag defaults to false, so a new
    /// row grants nothing until a flag is set.
    /// </summary>
    public class RoleAccess : BaseModel<int>
    {
        [ForeignKey("Role")]
        public required string RoleId { get; set; }
        public Role? Role { get; set; }
        public required int AccessId { get; set; }
        public bool IsView { get; set; } = false;
        public bool IsCreate { get; set; } = false;
        public bool IsUpdate { get; set; } = false;
        public bool IsDelete { get; set; } = false;
    }
}
