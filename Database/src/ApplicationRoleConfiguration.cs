using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Models.DB.Roles;

namespace Data.Utility.Helpers
{
    /// <summary>
    /// Configures the custom ApplicationRole entity.
    /// </summary>
    public class ApplicationRoleConfiguration : IEntityTypeConfiguration<Role>
    {
        /// <summary>
        /// Configures the ApplicationRole entity.
        /// </summary>
        /// <param name="builder">The entity type builder.</param>
        public void Configure(EntityTypeBuilder<Role> builder)
        {
            builder.HasIndex(x => x.Name).IsUnique(false);
            builder.HasIndex(x => new { x.UserId, x.Name }).IsUnique();
        }
    }
}
