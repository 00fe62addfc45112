/*
 * Describes a role by id and required name along with its access entries. Each RoleAccessesVM
 * holds separate view, create, update and delete flags for one access item identified by Id and
 * Name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.VM
{
    public class RoleVM
    {
        public string? Id { get; set; }

        [Required(ErrorMessage ="Name is required")]
        public required string Name { get; set; }

        [Required(ErrorMessage = "Role access at least one is required")]
        public RoleAccessesVM[] RoleAccess { get; set; }
    }

    public class RoleAccessesVM
    {
        public int Id { get; set; }
        public string? Name { get; set; }
        public bool IsView { get; set; }
        public bool IsCreate { get; set; }
        public bool IsUpdate { get; set; }
        public bool IsDelete { get; set; }
    }
}
