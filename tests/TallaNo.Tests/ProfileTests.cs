/*
 * Checks the profile endpoints end to end: reading the profile and the cover images, updating the
 * profile and password, and the MFA and logout session settings. AdminWithTenant seeds an Admin
 * user in a new tenant. Profile fetches api/profile with a token for a given role and unwraps its
 * data field. Several tests read the database or UserManager directly to confirm what a request
 * wrote. The settings test relies on the order of its calls, since each later profile read shows
 * the sum of the earlier writes.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Models.DB.Users;
using Models.VM;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace TallaNo.Tests;

public class ProfileTests : IClassFixture<TestApp>
{
    private readonly TestApp app;

    public ProfileTests(TestApp app) => this.app = app;

    /// <summary>
    /// Returns the whole body, so callers can pick either data or errors.
    /// </summary>
    private static async Task<JsonElement> Json(HttpResponseMessage response) =>
        await response.Content.ReadFromJsonAsync<JsonElement>();

    private async Task<User> AdminWithTenant()
    {
        var tenant = await app.AddTenant();
        var admin = await app.AddUser(u => u.TenantId = tenant.Id);
        await app.AddRole(admin, "Admin");
        return admin;
    }

    /// <summary>
    /// Role defaults to Admin; child users are read with Staff tokens.
    /// </summary>
    private async Task<JsonElement> Profile(User user, string role = "Admin") =>
        (await Json(await app.Client(app.Token(user, role)).GetAsync("api/profile"))).GetProperty("data");

    [Fact]
    public async Task Cover_images_come_grouped_by_type_and_their_placeholders_are_served()
    {
        var client = app.Client(app.Token(await app.AddUser()));

        var data = (await Json(await client.GetAsync("api/profile/cover-images"))).GetProperty("data");

        // Groups come in this fixed order and hold 15 images between them.
        Assert.Equal(["Gradient", "Texture", "Solid"], data.EnumerateArray().Select(g => g.GetProperty("imageType").GetString()));
        Assert.Equal(15, data.EnumerateArray().Sum(g => g.GetProperty("images").GetArrayLength()));
        var path = data[0].GetProperty("images")[0].GetProperty("path").GetString()!;
        Assert.StartsWith(app.Configuration["ApiBaseUrl"] + "/", path);
        // Strips the ApiBaseUrl prefix and its slash, so the test client, rooted at the app, can
        // fetch the image the path points to.
        var image = await client.GetAsync(path.Substring(app.Configuration["ApiBaseUrl"]!.Length + 1));
        Assert.Equal("image/png", image.Content.Headers.ContentType?.MediaType);
    }

    [Fact]
    public async Task Profile_shows_the_tenant_and_for_a_child_the_parents_session_settings()
    {
        var admin = await AdminWithTenant();
        // Gives the admin a custom logout timeout of 2 hours, which the child profile is expected
        // to show.
        await app.Db(db => db.Users.Where(u => u.Id == admin.Id).ExecuteUpdateAsync(s => s
            .SetProperty(u => u.LogoutTimeoutType, LogoutTimeoutTypeEnum.Custom)
            .SetProperty(u => u.LogoutTimeoutHour, "2")));
        // Both children have 2FA on. One verified 1 hour ago and the other 25 hours ago, on either
        // side of the point where MFA falls due.
        var recent = await app.AddUser(u => { u.ParentId = admin.Id; u.TenantId = admin.TenantId; u.Is2FaEnabled = true; u.LastMfaVerifiedAt = DateTime.UtcNow.AddHours(-1); });
        var stale = await app.AddUser(u => { u.ParentId = admin.Id; u.TenantId = admin.TenantId; u.Is2FaEnabled = true; u.LastMfaVerifiedAt = DateTime.UtcNow.AddHours(-25); });

        var own = await Profile(admin);
        var child = await Profile(recent, "Staff");

        // organizationName is read from the tenant that AddTenant created.
        Assert.Equal("Acme Care", own.GetProperty("organizationName").GetString());
        Assert.True(own.GetProperty("isMfaDue").GetBoolean());
        // A child shows its parent's logout settings, not its own.
        Assert.Equal("custom", child.GetProperty("logoutTimeoutType").GetString());
        Assert.Equal("2", child.GetProperty("logoutTimeoutHour").GetString());
        Assert.False(child.GetProperty("isMfaDue").GetBoolean());
        Assert.True((await Profile(stale, "Staff")).GetProperty("isMfaDue").GetBoolean());
    }

    [Fact]
    public async Task Admin_update_writes_the_user_its_social_links_and_its_tenant()
    {
        var admin = await AdminWithTenant();
        var client = app.Client(app.Token(admin));

        // One PUT carries the user fields, a nested social link and the organisation fields of the
        // tenant.
        var response = await client.PutAsJsonAsync("api/profile", new
        {
            firstName = "Grace", lastName = "Hopper", jobTitle = "Director", phone = "5550199", countryCode = "+1",
            userSocialLinks = new { webLink = "https://acme.example" },
            organizationName = "Acme Health", organizationAddress = "2 Side St", organizationPhone = "5550111"
        });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var profile = await Profile(admin);
        Assert.Equal("Grace", profile.GetProperty("firstName").GetString());
        Assert.Equal("Director", profile.GetProperty("jobTitle").GetString());
        Assert.Equal("Acme Health", profile.GetProperty("organizationName").GetString());
        Assert.Equal("2 Side St", profile.GetProperty("organizationAddress").GetString());
        // The web link lands in a separate UserSocialLinks row keyed by the user.
        Assert.Equal("https://acme.example", await app.Db(db => db.UserSocialLinks.Where(l => l.UserId == admin.Id).Select(l => l.WebLink).SingleAsync()));
    }

    [Fact]
    public async Task Update_refuses_an_empty_first_name_and_an_admin_without_organisation_fields()
    {
        var client = app.Client(app.Token(await AdminWithTenant()));

        // A first name of only whitespace counts as empty.
        var noName = await client.PutAsJsonAsync("api/profile", new { firstName = " " });
        // An Admin must send the organisation fields. Address is left out here, so its message is
        // the one returned.
        var noAddress = await client.PutAsJsonAsync("api/profile", new { firstName = "Grace", organizationName = "Acme", organizationPhone = "1" });

        Assert.Equal(HttpStatusCode.BadRequest, noName.StatusCode);
        Assert.Equal("First name cannot be empty", (await Json(noName)).GetProperty("errors").GetString());
        Assert.Equal(HttpStatusCode.BadRequest, noAddress.StatusCode);
        Assert.Equal("Organization Address is required", (await Json(noAddress)).GetProperty("errors").GetString());
    }

    [Fact]
    public async Task Entity_update_changes_its_entity_rows()
    {
        var admin = await AdminWithTenant();
        var entity = await app.AddUser();
        await app.AddRole(entity, "Entity");
        var category = await app.AddCategory(admin);
        await app.AddUserEntity(admin, entity, category);

        // For an Entity account, phone and country code are written to its UserEntities row.
        await app.Client(app.Token(entity, "Entity")).PutAsJsonAsync("api/profile", new { firstName = "Clinic", phone = "5550142", countryCode = "+44" });

        var row = await app.Db(db => db.UserEntities.SingleAsync(x => x.EntityId == entity.Id));
        Assert.Equal("5550142", row.Phone);
        Assert.Equal("+44", row.CountryCode);
    }

    [Fact]
    public async Task Password_change_checks_new_and_confirm_then_changes_it()
    {
        var user = await app.AddUser();
        // The password is added in a scope of its own before any request, through the UserManager
        // the app registers.
        using (var scope = app.Services.CreateScope())
        {
            var users = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
            await users.AddPasswordAsync((await users.FindByIdAsync(user.Id))!, "Old-pass1");
        }
        var client = app.Client(app.Token(user, "Staff"));
        // Local helper that returns the errors string of a profile PUT.
        async Task<string?> Change(object body) =>
            (await Json(await client.PutAsJsonAsync("api/profile", body))).GetProperty("errors").GetString();

        // The checks run in this order: new password missing, then confirm missing, then the two
        // not matching.
        Assert.Equal("Please enter new password", await Change(new { firstName = "A", currentPassword = "Old-pass1" }));
        Assert.Equal("Please enter confirm new password", await Change(new { firstName = "A", currentPassword = "Old-pass1", newPassword = "New-pass1" }));
        Assert.Equal("Confirm new password is not match with new password",
            await Change(new { firstName = "A", currentPassword = "Old-pass1", newPassword = "New-pass1", confirmNewPassword = "Other1" }));
        var changed = await client.PutAsJsonAsync("api/profile", new { firstName = "A", currentPassword = "Old-pass1", newPassword = "New-pass1", confirmNewPassword = "New-pass1" });

        Assert.Equal(HttpStatusCode.OK, changed.StatusCode);
        // A new scope gives a fresh UserManager, so the check reads the password stored after the
        // change.
        using var check = app.Services.CreateScope();
        var manager = check.ServiceProvider.GetRequiredService<UserManager<User>>();
        Assert.True(await manager.CheckPasswordAsync((await manager.FindByIdAsync(user.Id))!, "New-pass1"));
    }

    [Fact]
    public async Task Cover_choice_is_stored_and_zero_is_refused()
    {
        var user = await app.AddUser();
        var client = app.Client(app.Token(user));

        Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync("api/profile/update-cover", new { coverPhoto = 12 })).StatusCode);
        // Zero is refused and leaves the earlier choice of 12 in place.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PutAsJsonAsync("api/profile/update-cover", new { coverPhoto = 0 })).StatusCode);
        Assert.Equal(12, await app.Db(db => db.Users.Where(u => u.Id == user.Id).Select(u => u.CoverImagesId).SingleAsync()));
    }

    [Fact]
    public async Task Mfa_and_logout_settings_are_written_and_shown()
    {
        var admin = await AdminWithTenant();
        var child = await app.AddUser(u => { u.ParentId = admin.Id; u.TenantId = admin.TenantId; });
        var client = app.Client(app.Token(admin));

        // These five calls build on each other, and the profile read afterwards reflects all of
        // them.
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("api/profile/toggle-enforced-mfa", new { userId = admin.Id, isMfa = true })).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("api/profile/enable-mfa", new { userId = admin.Id })).StatusCode);
        // timeoutType 1 here, and logoutTimeoutType 1 below, are shown as custom in the profile.
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("api/profile/configure-mfa-session", new { userId = admin.Id, timeoutType = 1 })).StatusCode);
        // Hour 1 and minute 30; the minute comes back as the string 30.
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("api/profile/configure-logout-session", new { userId = admin.Id, logoutTimeoutType = 1, hour = 1, minute = 30 })).StatusCode);
        // Completing 2FA verification leaves lastMfaVerifiedAt non-null.
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsync("api/profile/2fa/verify-complete", null)).StatusCode);

        var profile = await Profile(admin);
        Assert.True(profile.GetProperty("is2FaEnabled").GetBoolean());
        Assert.True(profile.GetProperty("isAdmin2FaConfigured").GetBoolean());
        Assert.Equal("custom", profile.GetProperty("mfaTimeoutType").GetString());
        Assert.Equal("custom", profile.GetProperty("logoutTimeoutType").GetString());
        Assert.Equal("30", profile.GetProperty("logoutTimeoutMinute").GetString());
        Assert.NotEqual(JsonValueKind.Null, profile.GetProperty("lastMfaVerifiedAt").ValueKind);
        // The admin's calls leave the child reporting 2FA enabled.
        Assert.True((await Profile(child, "Staff")).GetProperty("is2FaEnabled").GetBoolean());

        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("api/profile/disable-mfa", new { userId = admin.Id })).StatusCode);
        // The child's 2FA is switched off through the list endpoint, which takes an array of user
        // ids.
        Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync("api/profile/update-2fa-enabled", new { userIdList = new[] { child.Id }, is2FaEnabled = false })).StatusCode);
        Assert.False((await Profile(admin)).GetProperty("isAdmin2FaConfigured").GetBoolean());
        Assert.False((await Profile(child, "Staff")).GetProperty("is2FaEnabled").GetBoolean());
    }

    [Fact]
    public async Task Mfa_settings_for_an_unknown_user_answer_user_not_found()
    {
        var client = app.Client(app.Token(await app.AddUser()));

        // An unknown user id gives User not found in the body for enable-mfa, and a 404 status for
        // the list update.
        var response = await client.PostAsJsonAsync("api/profile/enable-mfa", new { userId = "nobody" });
        var update = await client.PutAsJsonAsync("api/profile/update-2fa-enabled", new { userIdList = new[] { "nobody" }, is2FaEnabled = true });

        Assert.Contains("User not found", await response.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.NotFound, update.StatusCode);
    }
}
