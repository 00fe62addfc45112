#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Database.Migrations
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(ApplicationDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20251027085213_AddedCutomerProfileTable")]
    public partial class AddedCutomerProfileTable : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
