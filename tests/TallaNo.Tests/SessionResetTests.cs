/*
 * Moves a fake clock past midnight UTC, starts the session-termination background service, and
 * waits until a parent's reset stamp changes. A child's token issued before midnight must then be
 * refused, while a new token still reaches the OTP check. The test builds its own TestApp because
 * the clock has to be set before the host is built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Net;
using System.Net.Http.Json;
using TallaNo.ServiceWorkers;

namespace TallaNo.Tests;

public class SessionResetTests
{
    [Fact]
    public async Task At_midnight_parents_with_a_stamp_are_reset_and_older_tokens_are_refused()
    {
        var midnight = new DateTimeOffset(DateTime.UtcNow.Date, TimeSpan.Zero);
        var clock = new FakeClock { Now = midnight.AddMinutes(-1) };
        using var app = new TestApp { Clock = clock };
        // CreateClient builds the host, so the fake clock is registered before any user is added.
        app.CreateClient();

        // The parent has an old stamp, and the second user has none and must keep none.
        var parent = await app.AddUser(u => u.LastSessionResetDate = midnight.UtcDateTime.AddDays(-2));
        var neverReset = await app.AddUser();
        var child = await app.AddUser(u => u.ParentId = parent.Id);
        // Backdated to one minute before midnight, so its issue time falls before the reset.
        var tokenBefore = app.Token(child, issuedAt: midnight.UtcDateTime.AddMinutes(-1));

        clock.Now = midnight.AddSeconds(30);
        var service = app.Services.GetServices<IHostedService>().OfType<SessionTerminationBackgroundService>().Single();
        await service.StartAsync(CancellationToken.None);

        DateTime? stamp = null;
        // Polls up to 50 times at 200 ms, about 10 seconds, until the parent's stamp equals the
        // clock's time.
        for (var i = 0; i < 50 && stamp != midnight.UtcDateTime.AddSeconds(30); i++)
        {
            await Task.Delay(200);
            stamp = await app.Db(db => db.Users.Where(u => u.Id == parent.Id).Select(u => u.LastSessionResetDate).SingleAsync());
        }
        Assert.Equal(midnight.UtcDateTime.AddSeconds(30), stamp);
        Assert.Null(await app.Db(db => db.Users.Where(u => u.Id == neverReset.Id).Select(u => u.LastSessionResetDate).SingleAsync()));

        var body = new { otpCode = "000000" };
        Assert.Equal(HttpStatusCode.Unauthorized, (await app.Client(tokenBefore).PostAsJsonAsync("api/otp/verify-otp", body)).StatusCode);
        // A new token gets past authentication and fails only on the wrong code, so the
        // Unauthorized above comes from the token's age.
        Assert.Equal(HttpStatusCode.BadRequest, (await app.Client(app.Token(child)).PostAsJsonAsync("api/otp/verify-otp", body)).StatusCode);
    }
}
