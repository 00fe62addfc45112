using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Models.DB.Roles;

namespace Data.Utility.Helpers
{
    /// <summary>
    /// Configures the custom Role entity.
    /// </summary>
    public class ApplicationRoleConfiguration : IEntityTypeConfiguration<Role>
    {
        /// <summary>
        /// Configures the Role entity.
        /// </summary>
        /// <param name="builder">The entity type builder.</param>
        public void Configure(EntityTypeBuilder<Role> builder)
        {
            builder.HasIndex(x => x.Name).IsUnique(false);
            builder.HasIndex(x => new { x.UserId, x.Name }).IsUnique();
        }
    }
}
