/*
 * Hosts the program for tests on its own PostgreSQL database, named per instance and dropped on
 * dispose. An optional fake clock can replace the program's TimeProvider. Db opens a fresh service
 * scope per call, and the Add helpers use it to save users, roles, tenants, customers, categories
 * and user-entity links. Token signs a JWT with the program's own Jwt settings, so Client can call
 * the API as any stored user. FakeClock and TestPaths sit alongside: one fixes the current time,
 * and the other finds the folder holding TallaNo.sln.
 */
using Data.Utility.Constants;
using Database;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Models.DB.CategoriesSpecialty;
using Models.DB.Clients;
using Models.DB.Users;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;

namespace TallaNo.Tests;

/// <summary>
/// The program on a database of its own, with helpers that store users and sign tokens as a login would.
/// </summary>
public class TestApp : WebApplicationFactory<Program>
{
    /// <summary>
    /// A GUID in the name keeps each TestApp's data apart from every other fixture's.
    /// </summary>
    private readonly string database = "tallano_test_" + Guid.NewGuid().ToString("N");

    /// <summary>
    /// The clock the program reads; null keeps the system's.
    /// </summary>
    public FakeClock? Clock { get; init; }

    /// <summary>
    /// Runs once, before any host is built, and keeps a value already set in the environment.
    /// </summary>
    static TestApp()
    {
        // The Cloud Storage stand-in that scripts/services.sh starts.
        if (Environment.GetEnvironmentVariable("STORAGE_EMULATOR_HOST") == null)
            Environment.SetEnvironmentVariable("STORAGE_EMULATOR_HOST", "http://127.0.0.1:4443");
    }

    /// <summary>
    /// Runs when the host is first built, so Clock must be given at construction. The test services
    /// registration replaces the program's TimeProvider.
    /// </summary>
    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        if (Clock != null)
            builder.ConfigureTestServices(services => services.AddSingleton<TimeProvider>(Clock));
        builder.UseSetting("DatabaseProvider", "PostgreSQL");
        builder.UseSetting("ConnectionStrings:PostgreSQL",
            $"Host=127.0.0.1;Port=5432;Database={database};Username=tallano;Password=tallano");
    }

    public IConfiguration Configuration => Services.GetRequiredService<IConfiguration>();

    /// <summary>
    /// Each call gets a new scope and DbContext, so entities returned from here are no longer
    /// tracked by any context.
    /// </summary>
    public async Task<T> Db<T>(Func<ApplicationDbContext, Task<T>> work)
    {
        using var scope = Services.CreateScope();
        return await work(scope.ServiceProvider.GetRequiredService<ApplicationDbContext>());
    }

    public Task Db(Func<ApplicationDbContext, Task> work) => Db(async db => { await work(db); return true; });

    /// <summary>
    /// setup runs before the save, so a test can change any field, including Id. The normalized
    /// names are upper-case copies, as Identity lookups compare them.
    /// </summary>
    public async Task<User> AddUser(Action<User>? setup = null)
    {
        var id = Guid.NewGuid().ToString();
        var user = new User
        {
            Id = id,
            UserName = $"user-{id}@tallano.example",
            NormalizedUserName = $"USER-{id}@TALLANO.EXAMPLE",
            Email = $"user-{id}@tallano.example",
            NormalizedEmail = $"USER-{id}@TALLANO.EXAMPLE",
            FirstName = "Test",
            LastName = "User",
            SecurityStamp = Guid.NewGuid().ToString()
        };
        setup?.Invoke(user);
        await Db(async db => { db.Users.Add(user); await db.SaveChangesAsync(); });
        return user;
    }

    /// <summary>
    /// Gives the user one of the seeded roles (Admin, Entity, Staff).
    /// </summary>
    public Task AddRole(User user, string role) => Db(async db =>
    {
        // SingleAsync throws if the role wasn't seeded.
        var roleId = await db.Roles.Where(r => r.Name == role).Select(r => r.Id).SingleAsync();
        db.UserRoles.Add(new IdentityUserRole<string> { UserId = user.Id, RoleId = roleId });
        await db.SaveChangesAsync();
    });

    public async Task<Tenant> AddTenant(string name = "Acme Care")
    {
        var tenant = new Tenant { Name = name, Phone = "5550100", Address = "1 Main St", CountryCode = "+1" };
        await Db(async db => { db.Tenants.Add(tenant); await db.SaveChangesAsync(); });
        return tenant;
    }

    public async Task<Customer> AddCustomer(User owner, string firstName = "Casey")
    {
        var customer = new Customer
        {
            FirstName = firstName, LastName = "Client", Phone = "5550150", CountryCode = "+1", Email = $"{firstName.ToLower()}@client.example",
            AddressLine1 = "9 Elm St", UserId = owner.Id, CreatedById = owner.Id
        };
        await Db(async db => { db.Customers.Add(customer); await db.SaveChangesAsync(); });
        return customer;
    }

    public async Task<Category> AddCategory(User admin, string name = "Therapy")
    {
        // Throws when the admin has no TenantId, so the admin must belong to a tenant first.
        var category = new Category { Name = name, Color = "#6f6af6", TenantId = admin.TenantId!.Value, CreatedById = admin.Id };
        await Db(async db => { db.Categories.Add(category); await db.SaveChangesAsync(); });
        return category;
    }

    /// <summary>
    /// Links an entity (or, with entityType 2, a service provider) to its admin.
    /// </summary>
    public async Task<UserEntity> AddUserEntity(User admin, User entity, Category category, int entityType = 1)
    {
        var userEntity = new UserEntity
        {
            UserId = admin.Id, EntityId = entity.Id, CategoryId = category.Id, CreatedById = admin.Id,
            Phone = "5550123", CountryCode = "+1", EntityType = entityType
        };
        await Db(async db => { db.UserEntities.Add(userEntity); await db.SaveChangesAsync(); });
        return userEntity;
    }

    /// <summary>
    /// The claims mirror a login's. OwnerId falls back to the user's own id when AdminId is null,
    /// and AlwaysUniqueId makes every token different.
    /// </summary>
    public string Token(User user, string role = "Admin", DateTime? issuedAt = null, string timezone = "UTC", string parentRole = "")
    {
        var claims = new List<Claim>
        {
            new(ClaimTypes.NameIdentifier, user.Id),
            new(ClaimTypes.Email, user.Email ?? ""),
            new(ClaimTypes.Role, role),
            new(CustomClaimTypes.UserParentId, user.ParentId ?? ""),
            new(CustomClaimTypes.OwnerId, user.AdminId ?? user.Id),
            new(CustomClaimTypes.TenantId, user.TenantId?.ToString() ?? ""),
            new(CustomClaimTypes.Timezone, timezone),
            new(CustomClaimTypes.ParentRoleName, parentRole),
            new(CustomClaimTypes.DateFormat, "MM/dd/yyyy"),
            new(CustomClaimTypes.TimeFormat, "hh:mm tt"),
            new(CustomClaimTypes.AlwaysUniqueId, Guid.NewGuid().ToString())
        };
        // The default uses the system clock, not Clock.
        var issued = issuedAt ?? DateTime.UtcNow;
        var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(Configuration["Jwt:JwtKey"]!));
        // Valid from the issue time for one day, so a token backdated by a minute is still
        // accepted by lifetime checks.
        var token = new JwtSecurityToken(Configuration["Jwt:Issuer"], Configuration["Jwt:Audience"], claims,
            notBefore: issued, expires: issued.AddDays(1), signingCredentials: new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
        // iat is set to the chosen issue time, so a backdated token also carries a backdated iat.
        // A UTC DateTime is needed here, since DateTimeOffset reads other kinds as local time.
        token.Payload["iat"] = new DateTimeOffset(issued).ToUnixTimeSeconds();
        return new JwtSecurityTokenHandler().WriteToken(token);
    }

    /// <summary>
    /// Every call makes a new client; without a token the requests are anonymous.
    /// </summary>
    public HttpClient Client(string? token = null)
    {
        var client = CreateClient();
        if (token != null)
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return client;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Drops this instance's database and ignores any failure, so disposal still reaches
            // base.Dispose.
            try { Db(db => db.Database.EnsureDeletedAsync()).GetAwaiter().GetResult(); } catch { }
        }
        base.Dispose(disposing);
    }
}

/// <summary>
/// Time stands still at Now until a test moves it; only GetUtcNow is overridden.
/// </summary>
public class FakeClock : TimeProvider
{
    public DateTimeOffset Now { get; set; }

    public override DateTimeOffset GetUtcNow() => Now;
}

public static class TestPaths
{
    /// <summary>
    /// The checkout's root, where the stand-ins keep their folders (.run/).
    /// </summary>
    public static readonly string Root = FindRoot();

    /// <summary>
    /// Walks up from the test binaries until a folder holds TallaNo.sln; if none does, directory
    /// becomes null and the loop throws.
    /// </summary>
    private static string FindRoot()
    {
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(directory!.FullName, "TallaNo.sln")))
            directory = directory.Parent;
        return directory.FullName;
    }
}
