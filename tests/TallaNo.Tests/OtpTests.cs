/*
 * Checks sending and verifying one-time codes. send-otp stores a code row for the caller and mails
 * the code, and verify-otp accepts it once before expiry. Mail is read back from .eml files the
 * app writes into the .run/mail folder under TestPaths.Root, so MailTo polls that folder until a
 * message for the address appears.
 */
using Microsoft.EntityFrameworkCore;
using MimeKit;
using Models.Utility.Constants;
using System.Net;
using System.Net.Http.Json;
using System.Text.RegularExpressions;

namespace TallaNo.Tests;

public class OtpTests : IClassFixture<TestApp>
{
    private readonly TestApp app;

    public OtpTests(TestApp app) => this.app = app;

    private static readonly string MailFolder = Path.Combine(TestPaths.Root, ".run", "mail");

    /// <summary>
    /// Scans every .eml file up to 50 times, 100 ms apart, about five seconds in all. It returns
    /// the first message whose To list holds the address, so mail from other tests is passed over.
    /// </summary>
    private static async Task<MimeMessage> MailTo(string email)
    {
        for (var i = 0; i < 50; i++)
        {
            foreach (var file in Directory.Exists(MailFolder) ? Directory.GetFiles(MailFolder, "*.eml") : [])
            {
                var message = await MimeMessage.LoadAsync(file);
                if (message.To.Mailboxes.Any(m => m.Address == email))
                    return message;
            }
            await Task.Delay(100);
        }
        // Fails the test when no matching message arrives within the polling window.
        throw new Xunit.Sdk.XunitException("No mail reached the stand-in for " + email);
    }

    [Theory]
    [InlineData(OtpType.MFAOTP, "MFA Verification Code", 1)]
    [InlineData(OtpType.PasswordReset, "OTP CODE FOR RESET", 5)]
    public async Task Send_otp_stores_a_code_and_mails_it_to_the_user(OtpType type, string subject, int minutes)
    {
        var user = await app.AddUser(u => { u.FirstName = "Ada"; u.LastName = "Lovelace"; });

        var response = await app.Client(app.Token(user)).PostAsJsonAsync("api/otp/send-otp",
            new { targetType = OtpTargetType.Email, otpType = type });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var code = await app.Db(db => db.OtpCodes.SingleAsync(o => o.UserId == user.Id));
        Assert.Equal(type, code.Type);
        // A tolerance of 0.1 minutes, six seconds, absorbs the time between stamping CreatedAt and
        // ExpiresAt.
        Assert.InRange((code.ExpiresAt - code.CreatedAt).TotalMinutes, minutes - 0.1, minutes + 0.1);
        var mail = await MailTo(user.Email!);
        Assert.Equal(subject, mail.Subject);
        Assert.Contains(code.Code, mail.HtmlBody);
        Assert.Contains("Ada Lovelace", mail.HtmlBody);
    }

    [Fact]
    public async Task Verify_otp_accepts_the_mailed_code_once()
    {
        var user = await app.AddUser();
        var client = app.Client(app.Token(user));
        await client.PostAsJsonAsync("api/otp/send-otp", new { targetType = OtpTargetType.Email, otpType = OtpType.MFAOTP });
        // Takes the first standalone six-digit number in the HTML body as the code.
        var code = Regex.Match((await MailTo(user.Email!)).HtmlBody, @"\b\d{6}\b").Value;
        var request = new { otpCode = code, targetType = OtpTargetType.Email, otpType = OtpType.MFAOTP };

        // A wrong code is tried first, to show that a failed try leaves the real code usable.
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("api/otp/verify-otp", request with { otpCode = "000000" })).StatusCode);
        Assert.Equal(HttpStatusCode.Accepted, (await client.PostAsJsonAsync("api/otp/verify-otp", request)).StatusCode);
        // Accepting the code marks it used, so the same request is refused afterwards.
        Assert.True(await app.Db(db => db.OtpCodes.Where(o => o.UserId == user.Id).Select(o => o.IsUsed).SingleAsync()));
        Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("api/otp/verify-otp", request)).StatusCode);
    }

    [Fact]
    public async Task Verify_otp_refuses_an_expired_code_and_a_missing_body()
    {
        var user = await app.AddUser();
        var client = app.Client(app.Token(user));
        await client.PostAsJsonAsync("api/otp/send-otp", new { targetType = OtpTargetType.Email, otpType = OtpType.PasswordReset });
        var code = await app.Db(db => db.OtpCodes.SingleAsync(o => o.UserId == user.Id));
        // Moves expiry one second into the past instead of waiting out the five-minute lifetime.
        await app.Db(db => db.OtpCodes.Where(o => o.Id == code.Id)
            .ExecuteUpdateAsync(s => s.SetProperty(o => o.ExpiresAt, DateTime.UtcNow.AddSeconds(-1))));

        var expired = await client.PostAsJsonAsync("api/otp/verify-otp",
            new { otpCode = code.Code, targetType = OtpTargetType.Email, otpType = OtpType.PasswordReset });
        // An empty JSON body is answered with its own null-request message.
        var empty = await client.PostAsync("api/otp/verify-otp", new StringContent("", null, "application/json"));

        Assert.Equal(HttpStatusCode.BadRequest, expired.StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
        Assert.Contains("Request cannot be null.", await empty.Content.ReadAsStringAsync());
    }
}
