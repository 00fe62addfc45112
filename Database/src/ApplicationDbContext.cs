/*
 * Defines the database model: Identity's user and role tables keyed by string, plus a table for
 * each DbSet. OnModelCreating runs Identity's configuration first, then the role configuration,
 * explicit relationships, restricted deletes, column names, coordinate precision and seed rows.
 * Last, for PostgreSQL only, it rewrites nvarchar column types to text. That step comes last so it
 * sees every type set before it.
 */
using Data.Utility.Helpers;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Models.DB;
using Models.DB.Auth;
using Models.DB.CategoriesSpecialty;
using Models.DB.Clients;
using Models.DB.CustomFields;
using Models.DB.Customers;
using Models.DB.Organizations;
using Models.DB.Roles;
using Models.DB.Surveys;
using Models.DB.Users;

namespace Database
{
    /// <summary>
    /// The application's database: Identity's users and roles with the program's own tables.
    /// </summary>
    public class ApplicationDbContext : IdentityDbContext<User, Role, string>
    {
        /// <summary>
        /// A fixed creation time for seed rows: HasData values must be constant, or each new
        /// migration would see the seed rows as changed and update them again.
        /// </summary>
        private static readonly DateTime SeedDate = new DateTime(2025, 10, 15, 9, 42, 28, DateTimeKind.Utc);

        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options)
        {
        }

        /// <summary>
        /// Each DbSet below becomes a table named after the property unless configured otherwise.
        /// </summary>
        public DbSet<Tenant> Tenants { get; set; }
        public DbSet<UserEntity> UserEntities { get; set; }
        public DbSet<UserSocialLinks> UserSocialLinks { get; set; }
        public DbSet<UserTwoFactorAuth> UserTwoFactorAuths { get; set; }
        public DbSet<UserRefreshToken> UserRefreshTokens { get; set; }
        public DbSet<RoleAccess> RoleAccesses { get; set; }
        public DbSet<Location> Locations { get; set; }
        public DbSet<EntityLocation> EntityLocations { get; set; }
        public DbSet<EntityAddress> EntityAddresses { get; set; }
        public DbSet<EntityAddressSpecialty> EntityAddressSpecialties { get; set; }
        public DbSet<SPLinkedEntityAddress> SPLinkedEntityAddresses { get; set; }
        public DbSet<SPLinkedEntityAddressSpecialty> SPLinkedEntityAddressSpecialties { get; set; }
        public DbSet<Category> Categories { get; set; }
        public DbSet<CategoryColor> CategoryColors { get; set; }
        public DbSet<Specialty> Specialties { get; set; }
        public DbSet<EntitySpecialty> EntitySpecialties { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<EmergencyContact> EmergencyContacts { get; set; }
        public DbSet<Appointment> Appointments { get; set; }
        public DbSet<Trail> Trails { get; set; }
        public DbSet<Visits> Visits { get; set; }
        public DbSet<InOutBound> InOutBounds { get; set; }
        public DbSet<EntityRequest> EntityRequests { get; set; }
        public DbSet<Materials> Materials { get; set; }
        public DbSet<Attachments> Attachments { get; set; }
        public DbSet<Notes> Notes { get; set; }
        public DbSet<Notification> Notifications { get; set; }
        public DbSet<Organization> Organizations { get; set; }
        public DbSet<OTPValidation> OTPValidations { get; set; }
        public DbSet<OtpCode> OtpCodes { get; set; }
        public DbSet<Report> Reports { get; set; }
        public DbSet<Settings> Settings { get; set; }
        public DbSet<CoverImages> CoverImages { get; set; }
        public DbSet<CustomFields> CustomFields { get; set; }
        public DbSet<CustomerCustomFields> CustomerCustomFields { get; set; }
        public DbSet<EntityCustomFields> EntityCustomFields { get; set; }
        public DbSet<GenericCustomField> GenericCustomFields { get; set; }
        public DbSet<CustomFieldTableDisplayFields> CustomFieldTableDisplayFields { get; set; }
        public DbSet<Survey> Surveys { get; set; }
        public DbSet<SurveyQuestion> SurveyQuestions { get; set; }
        public DbSet<SurveySettings> SurveySettings { get; set; }
        /// <summary>
        /// Read by the survey listing together with their customer, provider and answer rows.
        /// </summary>
        public DbSet<CustomerSurvey> CustomerSurveys { get; set; }
        public DbSet<CustomerSurveyQuestion> CustomerSurveyQuestions { get; set; }
        public DbSet<CustomerSurveyTracker> CustomerSurveyTrackers { get; set; }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Identity's mapping must come first, because the lines after it override parts of it,
            // such as the role name index.
            base.OnModelCreating(builder);
            builder.ApplyConfiguration(new ApplicationRoleConfiguration());
            // Keeps Identity's index name but drops uniqueness, so two roles may share a
            // normalized name.
            builder.Entity<Role>().HasIndex(r => r.NormalizedName).HasDatabaseName("RoleNameIndex").IsUnique(false);

            // Relationships with several navigations to User that EF cannot pair by itself.
            builder.Entity<Customer>().HasOne(x => x.User).WithMany(u => u.Clients).HasForeignKey(x => x.UserId);
            // CreatedBy has no inverse collection, so it stays a relationship separate from
            // Clients although both point at User.
            builder.Entity<Customer>().HasOne(x => x.CreatedBy).WithMany().HasForeignKey(x => x.CreatedById);
            builder.Entity<Location>().HasOne(x => x.User).WithMany(u => u.Location).HasForeignKey(x => x.UserId);
            builder.Entity<Location>().HasOne(x => x.CreatedBy).WithMany().HasForeignKey(x => x.CreatedById);
            // UserEntity has three such links, and each one needs its own foreign key column to
            // stay distinct.
            builder.Entity<UserEntity>().HasOne(x => x.User).WithMany(u => u.UserEntities).HasForeignKey(x => x.UserId);
            builder.Entity<UserEntity>().HasOne(x => x.EntityLink).WithMany().HasForeignKey(x => x.EntityLinkId);
            builder.Entity<UserEntity>().HasOne(x => x.CreatedBy).WithMany().HasForeignKey(x => x.CreatedById);

            // One cascade path per table pair, as SQL Server requires.
            builder.Entity<UserEntity>().HasOne(x => x.Entity).WithMany().HasForeignKey(x => x.EntityId).OnDelete(DeleteBehavior.Restrict);
            // Restrict blocks deleting the referenced row while rows still point at it, so those
            // rows must be removed or repointed first.
            builder.Entity<Notes>().HasOne(x => x.CreatedBy).WithMany().HasForeignKey(x => x.CreatedById).OnDelete(DeleteBehavior.Restrict);
            builder.Entity<Organization>().HasOne(x => x.OrganizationEntity).WithMany().HasForeignKey(x => x.OrganizationEntityId).OnDelete(DeleteBehavior.Restrict);
            builder.Entity<Organization>().HasOne(x => x.Location).WithMany().HasForeignKey(x => x.LocationId).OnDelete(DeleteBehavior.Restrict);
            builder.Entity<SPLinkedEntityAddress>().HasOne(x => x.EntityAddress).WithMany().HasForeignKey(x => x.EntityAddressId).OnDelete(DeleteBehavior.Restrict);
            builder.Entity<SPLinkedEntityAddressSpecialty>().HasOne(x => x.ServiceProviderSpecialty).WithMany().HasForeignKey(x => x.ServiceProviderSpecialtyId).OnDelete(DeleteBehavior.Restrict);
            builder.Entity<EntityAddressSpecialty>().HasOne(x => x.EntitySpecialty).WithMany().HasForeignKey(x => x.EntitySpecialtyId).OnDelete(DeleteBehavior.Restrict);
            // A tenant cannot be deleted while customer surveys or entity locations still
            // reference it.
            builder.Entity<CustomerSurvey>().HasOne(x => x.Tenant).WithMany().HasForeignKey(x => x.TenantId).OnDelete(DeleteBehavior.Restrict);
            builder.Entity<EntityLocation>().HasOne(x => x.Tenant).WithMany().HasForeignKey(x => x.TenantId).OnDelete(DeleteBehavior.Restrict);

            // The columns as the OtpTables migration names them.
            builder.Entity<OtpCode>().Property(x => x.CreatedAt).HasColumnName("Created_at");
            // The property and column names differ here: ExpiresAt reads and writes Expiration_at.
            builder.Entity<OtpCode>().Property(x => x.ExpiresAt).HasColumnName("Expiration_at");
            builder.Entity<OtpCode>().Property(x => x.UpdatedAt).HasColumnName("Updated_at");

            // Precision 9 with scale 6 gives three digits before the point and six after, enough
            // for any latitude or longitude such as -122.419416.
            builder.Entity<Tenant>().Property(x => x.Latitude).HasPrecision(9, 6);
            builder.Entity<Tenant>().Property(x => x.Longitude).HasPrecision(9, 6);
            builder.Entity<Customer>().Property(x => x.Latitude).HasPrecision(9, 6);
            builder.Entity<Customer>().Property(x => x.Longitude).HasPrecision(9, 6);
            builder.Entity<Location>().Property(x => x.Latitude).HasPrecision(9, 6);
            builder.Entity<Location>().Property(x => x.Longitude).HasPrecision(9, 6);
            builder.Entity<EntityAddress>().Property(x => x.Latitude).HasPrecision(9, 6);
            builder.Entity<EntityAddress>().Property(x => x.Longitude).HasPrecision(9, 6);

            Seed(builder);

            // The provider in use is checked, so the same model code yields nvarchar on SQL Server
            // and text on PostgreSQL.
            if (Database.ProviderName == "Npgsql.EntityFrameworkCore.PostgreSQL")
            {
                // PostgreSQL has no nvarchar: the text columns take its own text type there.
                foreach (var property in builder.Model.GetEntityTypes().SelectMany(t => t.GetProperties()))
                {
                    // A null column type fails the == true test and is left as it is.
                    if (property.GetColumnType()?.StartsWith("nvarchar") == true)
                    {
                        // The length is dropped: nvarchar(200) and nvarchar(max) both become
                        // unbounded text.
                        property.SetColumnType("text");
                    }
                }
            }
        }

        private static void Seed(ModelBuilder builder)
        {
            // Literal ids and concurrency stamps keep the seed identical from one model build to
            // the next; each stamp repeats its role's id.
            builder.Entity<Role>().HasData(
                new Role { Id = "a2cbd6671c55", Name = "Admin", NormalizedName = "ADMIN", DisplayName = "Admin", Created_at = SeedDate, ConcurrencyStamp = "a2cbd6671c55" },
                new Role { Id = "9a1156c092d4", Name = "Entity", NormalizedName = "ENTITY", DisplayName = "Entity", Created_at = SeedDate, ConcurrencyStamp = "9a1156c092d4" },
                new Role { Id = "qQepZRgd1GFY", Name = "Staff", NormalizedName = "STAFF", DisplayName = "Staff", Created_at = SeedDate, ConcurrencyStamp = "qQepZRgd1GFY" });

            // Ids 1 to 6 are fixed because seed rows need explicit keys.
            builder.Entity<CategoryColor>().HasData(
                new CategoryColor { Id = 1, Name = "Purple", Color = "#6f6af6", Created_at = SeedDate },
                new CategoryColor { Id = 2, Name = "Blue", Color = "#3b82f6", Created_at = SeedDate },
                new CategoryColor { Id = 3, Name = "Green", Color = "#22c55e", Created_at = SeedDate },
                new CategoryColor { Id = 4, Name = "Orange", Color = "#f97316", Created_at = SeedDate },
                new CategoryColor { Id = 5, Name = "Red", Color = "#ef4444", Created_at = SeedDate },
                new CategoryColor { Id = 6, Name = "Teal", Color = "#14b8a6", Created_at = SeedDate });

            // Builds 15 covers with distinct ids. Pass i = 2 adds gradient id 2 at
            // covers/gradient-2.png and texture id 7 at covers/texture-2.png, so gradients take
            // ids 1 to 5 and textures take 6 to 10.
            var covers = new List<CoverImages>();
            for (var i = 1; i <= 5; i++)
            {
                covers.Add(new CoverImages { Id = i, ImageType = "Gradient", Path = $"covers/gradient-{i}.png", Created_at = SeedDate });
                covers.Add(new CoverImages { Id = i + 5, ImageType = "Texture", Path = $"covers/texture-{i}.png", Created_at = SeedDate });
            }
            string[] solidColors = { "#6f6af6", "#1f2937", "#0ea5e9", "#10b981", "#f59e0b" };
            for (var i = 0; i < solidColors.Length; i++)
            {
                // Solid covers take ids 11 to 15 and carry a colour but no path.
                covers.Add(new CoverImages { Id = 11 + i, ImageType = "Solid", Color = solidColors[i], Created_at = SeedDate });
            }
            builder.Entity<CoverImages>().HasData(covers);
        }
    }
}
