/*
 * Uploads profile images through the profile endpoint and checks both the files in the public
 * bucket folder and the paths stored on the user. Photo builds the multipart body, which the tests
 * vary only by file name or by leaving the photo part out. One test replaces an image, one gives
 * two users the same file name, and one sends a wrong extension and a missing photo.
 */
using Microsoft.EntityFrameworkCore;
using System.Net;
using System.Net.Http.Headers;
using System.Text.Json;

namespace TallaNo.Tests;

public class StorageTests : IClassFixture<TestApp>
{
    private readonly TestApp app;

    public StorageTests(TestApp app) => this.app = app;

    /// <summary>
    /// The same folder as ReportTestData.Storage plus "tallano-public".
    /// </summary>
    private static readonly string PublicBucket = Path.Combine(TestPaths.Root, ".run", "gcs", "tallano-public");

    /// <summary>
    /// The bytes are sent as "image/png" in a part named "photo"; the file name's extension is what
    /// the tests vary.
    /// </summary>
    private static MultipartFormDataContent Photo(string fileName)
    {
        var file = new ByteArrayContent([0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A]);
        file.Headers.ContentType = new MediaTypeHeaderValue("image/png");
        return new MultipartFormDataContent { { file, "photo", fileName } };
    }

    [Fact]
    public async Task Profile_image_is_stored_in_the_public_bucket_and_a_second_upload_replaces_it()
    {
        var user = await app.AddUser();
        var client = app.Client(app.Token(user));
        // Putting the user id in the names keeps files from different runs apart.
        var first = $"first-{user.Id}.png";
        var second = $"second-{user.Id}.png";

        var response = await client.PutAsync("api/profile/update-image", Photo(first));

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Contains("Profile image upload successfully", await response.Content.ReadAsStringAsync());
        Assert.True(File.Exists(Path.Combine(PublicBucket, "user_profile", user.Id, first)));
        var stored = await app.Db(db => db.Users.AsNoTracking().SingleAsync(u => u.Id == user.Id));
        // The user row keeps the path relative to the bucket, and ProfileImage is a full URL
        // ending in that path.
        Assert.Equal($"user_profile/{user.Id}/{first}", stored.ProfileImagePath);
        Assert.EndsWith($"/tallano-public/user_profile/{user.Id}/{first}", stored.ProfileImage);

        Assert.Equal(HttpStatusCode.OK, (await client.PutAsync("api/profile/update-image", Photo(second))).StatusCode);
        // The second upload must delete the first file, not just add a new one.
        Assert.False(File.Exists(Path.Combine(PublicBucket, "user_profile", user.Id, first)));
        Assert.True(File.Exists(Path.Combine(PublicBucket, "user_profile", user.Id, second)));
    }

    [Fact]
    public async Task Two_users_uploading_the_same_file_name_keep_their_own_images()
    {
        var first = await app.AddUser();
        var second = await app.AddUser();

        Assert.Equal(HttpStatusCode.OK, (await app.Client(app.Token(first)).PutAsync("api/profile/update-image", Photo("me.png"))).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await app.Client(app.Token(second)).PutAsync("api/profile/update-image", Photo("me.png"))).StatusCode);

        var paths = await app.Db(db => db.Users.Where(u => u.Id == first.Id || u.Id == second.Id).Select(u => u.ProfileImagePath).ToListAsync());
        // Both files are named "me.png", but each lands in its own user's folder, so the paths
        // differ.
        Assert.Equal(2, paths.Distinct().Count());
        Assert.All(paths, path => Assert.True(File.Exists(Path.Combine(PublicBucket, path!))));
    }

    [Fact]
    public async Task Upload_refuses_other_extensions_and_a_missing_photo()
    {
        var client = app.Client(app.Token(await app.AddUser()));

        var text = await client.PutAsync("api/profile/update-image", Photo("notes.txt"));
        // The form has no "photo" part at all.
        var none = await client.PutAsync("api/profile/update-image", new MultipartFormDataContent { { new StringContent("x"), "other" } });

        Assert.Equal(HttpStatusCode.BadRequest, text.StatusCode);
        // "errors" is read as one string that must name the allowed ".png" extension.
        Assert.Contains(".png", JsonDocument.Parse(await text.Content.ReadAsStringAsync()).RootElement.GetProperty("errors").GetString());
        Assert.Equal(HttpStatusCode.BadRequest, none.StatusCode);
    }
}
