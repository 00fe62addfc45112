namespace Models.Dto.Roles
{
    public class RoleDto { }
    public class RoleNameOnlyDto { }
    public class RolesWithDisplayNameDto { }

    public class RoleAccessDto
    {
        /// <summary>
        /// Name may be null, and it is the only field carried.
        /// </summary>
        public string? Name { get; set; }
    }
}
