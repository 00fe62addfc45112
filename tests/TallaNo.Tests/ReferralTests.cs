/*
 * Checks the public referral pages and appointment booking. Group seeds an admin in a tenant with
 * a customer and a category, and links two users to the admin as providers. It gives the first
 * link a material file and adds one InOutBound row per provider under a shared GroupId with Status
 * 3. The public tests call without a token, and the appointment test books against the first row's
 * id as that provider.
 */
using Microsoft.EntityFrameworkCore;
using Models.DB;
using Models.DB.Clients;
using Models.DB.Users;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace TallaNo.Tests;

public class ReferralTests : IClassFixture<TestApp>
{
    private readonly TestApp app;

    public ReferralTests(TestApp app) => this.app = app;

    /// <summary>
    /// Bundles what Group seeds; ReferId is the id of the provider's InOutBound row.
    /// </summary>
    private record Referral(User Admin, Customer Customer, User Provider, User Plain, Guid GroupId, long ReferId);

    private async Task<Referral> Group()
    {
        var tenant = await app.AddTenant();
        var admin = await app.AddUser(u => { u.TenantId = tenant.Id; u.FirstName = "Ann"; u.LastName = "Admin"; });
        var customer = await app.AddCustomer(admin);
        var category = await app.AddCategory(admin);
        var provider = await app.AddUser(u => { u.FirstName = "Pat"; u.LastName = "Provider"; u.ProfileImage = "https://storage.googleapis.com/tallano-public/user_profile/pat.png"; });
        var plain = await app.AddUser(u => { u.FirstName = "Nia"; u.LastName = "Plain"; });
        var providerLink = await app.AddUserEntity(admin, provider, category);
        var plainLink = await app.AddUserEntity(admin, plain, category);
        var groupId = Guid.NewGuid();
        long referId = 0;
        await app.Db(async db =>
        {
            // The material hangs off the provider's link only, so just one of the two providers
            // lists it.
            db.Materials.Add(new Materials { Path = "materials/brochure.pdf", Name = "Brochure", FileExtension = ".pdf", CreatedBy = "Ann Admin", UserEntityId = providerLink.Id });
            var first = new InOutBound { GroupId = groupId, CustomerId = customer.Id, ReferById = admin.Id, ReferToId = provider.Id, AssignToId = providerLink.Id, Status = 3 };
            db.InOutBounds.AddRange(first, new InOutBound { GroupId = groupId, CustomerId = customer.Id, ReferById = admin.Id, ReferToId = plain.Id, AssignToId = plainLink.Id, Status = 3 });
            await db.SaveChangesAsync();
            // The id is read after SaveChangesAsync, once the database has given the row its id.
            referId = first.Id;
        });
        return new Referral(admin, customer, provider, plain, groupId, referId);
    }

    [Fact]
    public async Task Public_page_lists_the_groups_providers_with_signed_materials_and_avatars()
    {
        var referral = await Group();
        // Client without a token, since these routes are public.
        var client = app.Client();

        var body = await client.GetFromJsonAsync<JsonElement>($"api/public/referral/{referral.GroupId}");

        var providers = body.GetProperty("data").EnumerateArray().ToList();
        // One entry per provider in the group.
        Assert.Equal(2, providers.Count);
        var withMaterial = providers.Single(p => p.GetProperty("entity").GetProperty("firstName").GetString() == "Pat");
        var material = withMaterial.GetProperty("materials")[0];
        // The material link points into the private bucket path and carries a signature query.
        Assert.Contains("/tallano-private/materials/brochure.pdf?", material.GetProperty("link").GetString());
        Assert.Contains("X-Goog-Signature=", material.GetProperty("link").GetString());
        Assert.Equal("Ann Admin", material.GetProperty("createBy").GetString());
        var plain = providers.Single(p => p.GetProperty("entity").GetProperty("firstName").GetString() == "Nia");
        // With no stored image, the provider gets an avatar URL built from its first and last
        // name.
        Assert.Equal("https://ui-avatars.com/api/?name=Nia+Plain&size=330", plain.GetProperty("entity").GetProperty("profileImage").GetString());
    }

    [Fact]
    public async Task Public_page_answers_an_empty_and_an_unknown_group()
    {
        var client = app.Client();

        var empty = await client.GetAsync($"api/public/referral/{Guid.Empty}");
        // GetFromJsonAsync throws on a failing status. An unknown group therefore answers with
        // HTTP success and carries statusCode 204 inside the body.
        var unknown = await client.GetFromJsonAsync<JsonElement>($"api/public/referral/{Guid.NewGuid()}");

        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
        Assert.Contains("Group id is empty", await empty.Content.ReadAsStringAsync());
        Assert.Equal(204, unknown.GetProperty("statusCode").GetInt32());
    }

    [Fact]
    public async Task Proceeding_with_a_provider_turns_its_referral_into_a_request()
    {
        var referral = await Group();
        var client = app.Client();

        var response = await client.GetFromJsonAsync<JsonElement>($"api/public/referral/proceed/{referral.GroupId}/{referral.Plain.Id}");
        var unknown = await client.GetAsync($"api/public/referral/proceed/{referral.GroupId}/nobody");

        Assert.True(response.GetProperty("data").GetBoolean());
        // Keyed by ReferToId, which works because each provider has exactly one row in the group.
        var statuses = await app.Db(db => db.InOutBounds.Where(x => x.GroupId == referral.GroupId).ToDictionaryAsync(x => x.ReferToId!, x => x.Status));
        // Only the chosen provider's row moves from 3 to 5; the other row keeps 3.
        Assert.Equal(5, statuses[referral.Plain.Id]);
        Assert.Equal(3, statuses[referral.Provider.Id]);
        Assert.Equal(HttpStatusCode.BadRequest, unknown.StatusCode);
        Assert.Contains("Proceed request failed", await unknown.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Appointment_is_stored_with_a_trail_entry_and_an_unknown_refer_is_refused()
    {
        var referral = await Group();
        var client = app.Client(app.Token(referral.Provider, "Entity"));
        var when = new DateTime(2027, 2, 3, 10, 30, 0);

        var response = await client.PostAsJsonAsync("api/appointment", new { referId = referral.ReferId, customerId = referral.Customer.Id, notes = "Bring records", appointmentDateTime = when });
        // 999999 is an id that no seeded row holds.
        var unknown = await client.PostAsJsonAsync("api/appointment", new { referId = 999999, customerId = referral.Customer.Id, appointmentDateTime = when });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("Bring records", await app.Db(db => db.Appointments.Where(a => a.CustomerId == referral.Customer.Id).Select(a => a.Notes).FirstAsync()));
        var trail = await app.Db(db => db.Trails.SingleAsync(t => t.CustomerId == referral.Customer.Id));
        // The trail row records the booking with Type 2 and Status 14, the admin who referred, and
        // the provider who booked.
        Assert.Equal(("Scheduled Appointment", 2, 14, referral.Admin.Id, referral.Provider.Id), (trail.Title, trail.Type, trail.Status, trail.ReferById, trail.ReferToId));
        // Comments start with the name of the customer AddCustomer created and end with the
        // referring admin's full name.
        Assert.StartsWith("Appointment confirmed for Casey Client on ", trail.Comments);
        Assert.EndsWith("referred by Ann Admin.", trail.Comments);
        Assert.Equal(HttpStatusCode.BadRequest, unknown.StatusCode);
        Assert.Contains("Refer is not found", await unknown.Content.ReadAsStringAsync());
    }
}
