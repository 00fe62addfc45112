/*
 * Checks the notes endpoints for entities and customers: who may write or read a note, which
 * account a note is stored under, and how lists are ordered, paged and formatted. Network seeds a
 * tenant admin, a staff child of that admin, and an entity user linked to the admin through a
 * UserEntity with a category. AddNote writes notes straight to the database, so read tests control
 * owner, author and creation time. Page unwraps the data field of a response.
 */
using Microsoft.EntityFrameworkCore;
using Models.DB;
using Models.DB.Users;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace TallaNo.Tests;

public class NotesTests : IClassFixture<TestApp>
{
    private readonly TestApp app;

    public NotesTests(TestApp app) => this.app = app;

    /// <summary>
    /// Returns the tuple the tests deconstruct. The staff user shares the admin's tenant and names
    /// the admin as both parent and admin.
    /// </summary>
    private async Task<(User Admin, User Staff, User Entity, UserEntity Link)> Network()
    {
        var tenant = await app.AddTenant();
        var admin = await app.AddUser(u => u.TenantId = tenant.Id);
        await app.AddRole(admin, "Admin");
        var staff = await app.AddUser(u => { u.ParentId = admin.Id; u.AdminId = admin.Id; u.TenantId = tenant.Id; });
        var entity = await app.AddUser(u => u.FirstName = "Clinic");
        var link = await app.AddUserEntity(admin, entity, await app.AddCategory(admin));
        return (admin, staff, entity, link);
    }

    /// <summary>
    /// Defaults to a public note (NoteType 1) owned by owner and written by author. Setup runs
    /// after the defaults, so it can override them before the save.
    /// </summary>
    private Task AddNote(Action<Notes> setup, string owner, string author, DateTime created) => app.Db(async db =>
    {
        var note = new Notes { Note = "n", NoteType = 1, UserId = owner, CreatedById = author, Created_at = created };
        setup(note);
        db.Notes.Add(note);
        await db.SaveChangesAsync();
    });

    private static async Task<JsonElement> Page(HttpResponseMessage response) =>
        (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("data");

    [Fact]
    public async Task Entity_note_is_stored_against_the_admins_link_and_written_by_the_caller()
    {
        var (admin, staff, entity, link) = await Network();
        var client = app.Client(app.Token(staff, "Staff"));

        var response = await client.PostAsJsonAsync("api/notes/entity", new { entityId = entity.Id, noteType = 2, note = "Call back" });
        // A user never linked to the admin is refused with User not found.
        var outside = await client.PostAsJsonAsync("api/notes/entity", new { entityId = (await app.AddUser()).Id, noteType = 1, note = "x" });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Contains("Private notes successfully added", await response.Content.ReadAsStringAsync());
        // The note hangs off the admin's link, not a link of the staff caller. UserId is the
        // admin, and CreatedById is the staff member who posted it.
        var note = await app.Db(db => db.Notes.SingleAsync(n => n.UserEntityId == link.Id));
        Assert.Equal((admin.Id, staff.Id, "Call back"), (note.UserId, note.CreatedById, note.Note));
        Assert.Equal(HttpStatusCode.BadRequest, outside.StatusCode);
        Assert.Contains("User not found", await outside.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Entity_notes_come_newest_first_paged_in_the_callers_time_zone()
    {
        var (admin, staff, entity, link) = await Network();
        await AddNote(n => { n.UserEntityId = link.Id; n.Note = "older"; }, admin.Id, staff.Id, new DateTime(2026, 1, 15, 12, 0, 0, DateTimeKind.Utc));
        await AddNote(n => { n.UserEntityId = link.Id; n.Note = "newer"; }, admin.Id, admin.Id, new DateTime(2026, 1, 16, 12, 0, 0, DateTimeKind.Utc));
        // The token carries the caller's time zone, which the list uses to format created_at.
        var client = app.Client(app.Token(staff, "Staff", timezone: "Eastern Standard Time"));

        // The last path segment is the note type. With pageSize 1 only the newest of the two notes
        // comes back, while totalCount still counts both.
        var page = await Page(await client.GetAsync($"api/notes/entity/{entity.Id}/1?pageNo=1&pageSize=1"));

        Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
        Assert.True(page.GetProperty("hasNext").GetBoolean());
        var note = page.GetProperty("data")[0];
        Assert.Equal("newer", note.GetProperty("note").GetString());
        // 12:00 UTC shifted to Eastern Standard Time, five hours behind, gives 07:00 AM.
        Assert.Equal("01/16/2026 07:00 AM", note.GetProperty("created_at").GetString());
        Assert.Equal(admin.Id, note.GetProperty("createdBy").GetProperty("id").GetString());
        Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync($"api/notes/entity/{Guid.NewGuid()}/1")).StatusCode);
    }

    [Fact]
    public async Task Private_entity_notes_are_refused_to_an_entity_account()
    {
        var (_, _, entity, _) = await Network();
        await app.AddRole(entity, "Entity");
        var provider = await app.AddUser(u => u.TenantId = null);
        // The category is created for the entity after AdminFor has given it a tenant.
        var link = await app.AddUserEntity(entity, provider, await app.AddCategory(await AdminFor(entity)));
        var client = app.Client(app.Token(entity, "Entity"));

        // Type 2 notes are the private ones. An Entity account is refused them but may read type
        // 1.
        var response = await client.GetAsync($"api/notes/entity/{provider.Id}/2");

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Contains("no rights to access private notes", await response.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"api/notes/entity/{provider.Id}/1")).StatusCode);
    }

    private async Task<User> AdminFor(User user)
    {
        // Gives the user a new tenant both in the database and on the passed object, because
        // ExecuteUpdateAsync leaves objects already loaded in memory unchanged.
        var tenant = await app.AddTenant();
        await app.Db(db => db.Users.Where(u => u.Id == user.Id).ExecuteUpdateAsync(s => s.SetProperty(u => u.TenantId, tenant.Id)));
        user.TenantId = tenant.Id;
        return user;
    }

    [Fact]
    public async Task Customer_note_is_stored_only_for_the_accounts_own_customer()
    {
        var (admin, staff, _, _) = await Network();
        var customer = await app.AddCustomer(admin);
        // This customer belongs to an unrelated user, whose customers the staff caller may not
        // annotate.
        var othersCustomer = await app.AddCustomer(await app.AddUser(), "Other");
        var client = app.Client(app.Token(staff, "Staff"));

        var response = await client.PostAsJsonAsync("api/notes/customer", new { customerId = customer.Id, noteType = 1, note = "Prefers mornings" });
        var refused = await client.PostAsJsonAsync("api/notes/customer", new { customerId = othersCustomer.Id, noteType = 1, note = "x" });

        Assert.Contains("Public notes successfully added", await response.Content.ReadAsStringAsync());
        Assert.Equal("Prefers mornings", await app.Db(db => db.Notes.Where(n => n.CustomerId == customer.Id).Select(n => n.Note).SingleAsync()));
        Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
    }

    [Fact]
    public async Task Customer_private_notes_are_all_shown_to_an_admin_and_only_the_accounts_own_to_others()
    {
        var (admin, staff, _, _) = await Network();
        var customer = await app.AddCustomer(admin);
        var other = await app.AddUser();
        // The admin's note is older than the other user's note, so newest-first order puts theirs
        // before ours.
        await AddNote(n => { n.CustomerId = customer.Id; n.NoteType = 2; n.Note = "ours"; }, admin.Id, staff.Id, DateTime.UtcNow.AddMinutes(-2));
        await AddNote(n => { n.CustomerId = customer.Id; n.NoteType = 2; n.Note = "theirs"; }, other.Id, other.Id, DateTime.UtcNow.AddMinutes(-1));

        var asAdmin = await Page(await app.Client(app.Token(admin)).GetAsync($"api/notes/customer/{customer.Id}/2"));
        // Staff see only the notes owned by their own admin account, while the admin sees both.
        var asStaff = await Page(await app.Client(app.Token(staff, "Staff")).GetAsync($"api/notes/customer/{customer.Id}/2"));
        // An empty customer id is answered with BadRequest.
        var empty = await app.Client(app.Token(admin)).GetAsync($"api/notes/customer/{Guid.Empty}/2");

        Assert.Equal(["theirs", "ours"], asAdmin.GetProperty("data").EnumerateArray().Select(n => n.GetProperty("note").GetString()));
        Assert.Equal(["ours"], asStaff.GetProperty("data").EnumerateArray().Select(n => n.GetProperty("note").GetString()));
        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
    }
}
