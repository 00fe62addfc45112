/*
 * Drives the API through TestApp to check the inactivity logout. Each test seeds a user with a
 * chosen LastAccessAt, calls an authorised endpoint with a token for that user and reads the
 * status. CallApi posts a wrong OTP code, so BadRequest means the request got past the inactivity
 * check and Unauthorized means it was stopped before the action. The last test shows that a
 * request for a user with no row still reaches its action exactly once.
 */
using Microsoft.EntityFrameworkCore;
using Models.DB;
using Models.DB.Users;
using Models.VM;
using System.Net;
using System.Net.Http.Json;

namespace TallaNo.Tests;

public class InactivityTimeoutTests : IClassFixture<TestApp>
{
    private readonly TestApp app;

    public InactivityTimeoutTests(TestApp app) => this.app = app;

    private static Task<HttpResponseMessage> CallApi(HttpClient client) =>
        client.PostAsJsonAsync("api/otp/verify-otp", new { otpCode = "000000" });

    [Fact]
    public async Task User_inactive_past_the_default_timeout_is_logged_out_and_the_token_stays_blocked()
    {
        // 31 minutes idle lies past the default timeout. The 20-minute case in the next test lies
        // within it.
        var user = await app.AddUser(u => u.LastAccessAt = DateTime.UtcNow.AddMinutes(-31));
        var client = app.Client(app.Token(user));

        var response = await CallApi(client);

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Contains("inactivity", await response.Content.ReadAsStringAsync());

        // Resetting LastAccessAt to now shows that the next refusals come from the token being
        // blocked, not from the user still being idle.
        await app.Db(db => db.Users.Where(u => u.Id == user.Id)
            .ExecuteUpdateAsync(s => s.SetProperty(u => u.LastAccessAt, DateTime.UtcNow)));
        Assert.Equal(HttpStatusCode.Unauthorized, (await CallApi(client)).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.GetAsync("api/profile")).StatusCode);
        // A freshly issued token for the same user gets through to the OTP check, so only the old
        // token is blocked.
        Assert.Equal(HttpStatusCode.BadRequest, (await CallApi(app.Client(app.Token(user)))).StatusCode);
    }

    [Fact]
    public async Task Active_user_passes_and_its_last_access_is_refreshed()
    {
        var lastAccess = DateTime.UtcNow.AddMinutes(-20);
        var user = await app.AddUser(u => u.LastAccessAt = lastAccess);

        var response = await CallApi(app.Client(app.Token(user)));

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        var stored = await app.Db(db => db.Users.AsNoTracking().FirstAsync(u => u.Id == user.Id));
        // The stored value moved more than 19 minutes past its seeded value, which was 20 minutes
        // ago, so the request refreshed it to about now.
        Assert.True(stored.LastAccessAt > lastAccess.AddMinutes(19));
    }

    [Fact]
    public async Task Child_user_follows_the_custom_timeout_of_its_parent()
    {
        var parent = await app.AddUser(u =>
        {
            u.LogoutTimeoutType = LogoutTimeoutTypeEnum.Custom;
            // The parent has a custom timeout of 0 hours and 5 minutes. Children idle for 4 and 6
            // minutes fall on either side of it.
            u.LogoutTimeoutHour = "0";
            u.LogoutTimeoutMinute = "5";
        });
        var inside = await app.AddUser(u => { u.ParentId = parent.Id; u.LastAccessAt = DateTime.UtcNow.AddMinutes(-4); });
        var outside = await app.AddUser(u => { u.ParentId = parent.Id; u.LastAccessAt = DateTime.UtcNow.AddMinutes(-6); });

        Assert.Equal(HttpStatusCode.BadRequest, (await CallApi(app.Client(app.Token(inside)))).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await CallApi(app.Client(app.Token(outside)))).StatusCode);
    }

    [Fact]
    public async Task Request_of_a_user_whose_row_is_gone_runs_the_action_once_and_its_error_reaches_the_caller()
    {
        var owner = await app.AddUser();
        var customer = await app.AddCustomer(owner);
        var referId = await app.Db(async db =>
        {
            var refer = new InOutBound { CustomerId = customer.Id };
            db.InOutBounds.Add(refer);
            await db.SaveChangesAsync();
            return refer.Id;
        });
        // The token names a user id that no row holds.
        var client = app.Client(app.Token(new User { Id = Guid.NewGuid().ToString(), FirstName = "Gone" }));

        // The appointment is saved, then the trail naming the missing user is refused by the database.
        var response = await client.PostAsJsonAsync("api/appointment", new { referId, customerId = customer.Id, appointmentDateTime = DateTime.UtcNow });

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Contains(nameof(DbUpdateException), await response.Content.ReadAsStringAsync());
        // A single appointment row shows the action ran once and was not repeated after its
        // failure.
        Assert.Equal(1, await app.Db(db => db.Appointments.CountAsync(a => a.CustomerId == customer.Id)));
    }
}
