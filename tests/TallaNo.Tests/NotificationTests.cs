/*
 * Checks the notifications list and the mark-all-read call end to end. The test seeds a sender
 * with a stored profile image, a recipient without one, and two notifications of different ages.
 * It then reads the recipient's first page through List, which unwraps the data field.
 */
using Models.DB;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace TallaNo.Tests;

public class NotificationTests : IClassFixture<TestApp>
{
    private readonly TestApp app;

    public NotificationTests(TestApp app) => this.app = app;

    private async Task<JsonElement> List(HttpClient client) =>
        (await client.GetFromJsonAsync<JsonElement>("api/notifications?pageNo=1&pageSize=10")).GetProperty("data");

    [Fact]
    public async Task List_shows_newest_first_with_signed_and_generated_avatars_and_marking_all_read_clears_the_count()
    {
        var sender = await app.AddUser(u =>
        {
            u.FirstName = "Sam"; u.LastName = "Sender";
            // The stored URL points at the public bucket path. The response is expected to carry a
            // signed form of it.
            u.ProfileImage = "https://storage.googleapis.com/tallano-public/user_profile/sam.png";
            u.ProfileImagePath = "user_profile/sam.png";
        });
        var recipient = await app.AddUser(u => { u.FirstName = "Rita"; u.LastName = "Reader"; });
        await app.Db(async db =>
        {
            db.Notifications.Add(new Notification { Message = "older", NotifyById = sender.Id, NotifyToId = recipient.Id, Created_at = DateTime.UtcNow.AddHours(-3) });
            db.Notifications.Add(new Notification { Message = "newer", NotifyById = sender.Id, NotifyToId = recipient.Id, Created_at = DateTime.UtcNow.AddMinutes(-5) });
            await db.SaveChangesAsync();
        });
        var client = app.Client(app.Token(recipient));

        var page = await List(client);

        var items = page.GetProperty("data");
        // Items come newest first.
        Assert.Equal(["newer", "older"], items.EnumerateArray().Select(n => n.GetProperty("message").GetString()));
        var first = items[0];
        // Each item carries the recipient's unread total, here both seeded notifications.
        Assert.Equal(2, first.GetProperty("unReadCount").GetInt32());
        // publishedOn is relative to now: 5 minutes old reads as 5 minutes ago, and 3 hours old as
        // 3 hours ago.
        Assert.Equal("5 minutes ago", first.GetProperty("publishedOn").GetString());
        Assert.Equal("3 hours ago", items[1].GetProperty("publishedOn").GetString());
        var senderImage = first.GetProperty("notifyBy").GetProperty("profileImage").GetString()!;
        Assert.Contains("/tallano-public/user_profile/sam.png?", senderImage);
        Assert.Contains("X-Goog-Signature=", senderImage);
        // With no stored image, the recipient gets an avatar URL built from first and last name
        // joined by a plus sign.
        Assert.Equal("https://ui-avatars.com/api/?name=Rita+Reader&size=330", first.GetProperty("notifyTo").GetProperty("profileImage").GetString());

        // This route marks every notification of the caller as read, so the unread count on the
        // next page drops to 0.
        var marked = await client.GetAsync("api/notifications/markAllUnread");

        Assert.Equal(HttpStatusCode.OK, marked.StatusCode);
        Assert.Contains("marked as read", await marked.Content.ReadAsStringAsync());
        Assert.Equal(0, (await List(client)).GetProperty("data")[0].GetProperty("unReadCount").GetInt32());
    }
}
