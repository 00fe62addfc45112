// Stand-in for Google Cloud Storage, which can't be reached from these machines: the JSON API requests
// the Google.Cloud.Storage.V1 client sends for the program's calls (resumable upload, object metadata,
// download, copy, delete), with objects kept as files in a folder per bucket. It also writes a throwaway
// service-account key at start, for the client's credential and URL signing, and answers its token requests.
// Usage: GcsStandIn <port> <objects folder> <key file to write>
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;

var port = int.Parse(args[0]);
var root = Path.GetFullPath(args[1]);
var baseUrl = $"http://127.0.0.1:{port}";
Directory.CreateDirectory(root);

using (var rsa = RSA.Create(2048))
{
    File.WriteAllText(args[2], JsonSerializer.Serialize(new Dictionary<string, string>
    {
        ["type"] = "service_account",
        ["project_id"] = "tallano-local",
        ["private_key_id"] = Guid.NewGuid().ToString("N"),
        ["private_key"] = rsa.ExportPkcs8PrivateKeyPem(),
        ["client_email"] = "storage@tallano-local.iam.gserviceaccount.com",
        ["client_id"] = "1",
        ["token_uri"] = baseUrl + "/token"
    }));
}

// The client gzips its request bodies.
var builder = WebApplication.CreateBuilder();
builder.Services.AddRequestDecompression();
var app = builder.Build();
app.UseRequestDecompression();
// In emulator mode the client sends its JSON API calls to the host's root ("/b/..."), uploads to "/upload/storage/v1".
app.Use((context, next) =>
{
    if (context.Request.Path.StartsWithSegments("/b"))
        context.Request.Path = "/storage/v1" + context.Request.Path;
    return next();
});
app.UseRouting();
var uploads = new ConcurrentDictionary<string, (string Bucket, string Name, string ContentType)>();

// Object names arrive escaped in the path ("user_profile%2Fa.png").
string PathOf(string bucket, string name) => Path.Combine(root, bucket, Uri.UnescapeDataString(name));

object Metadata(string bucket, string name)
{
    name = Uri.UnescapeDataString(name);
    var file = new FileInfo(PathOf(bucket, name));
    return new
    {
        kind = "storage#object",
        id = $"{bucket}/{name}/1",
        name,
        bucket,
        generation = "1",
        metageneration = "1",
        size = file.Length.ToString(),
        contentType = File.Exists(file.FullName + ".type") ? File.ReadAllText(file.FullName + ".type") : "application/octet-stream",
        timeCreated = file.CreationTimeUtc.ToString("o"),
        updated = file.LastWriteTimeUtc.ToString("o"),
        selfLink = $"{baseUrl}/storage/v1/b/{bucket}/o/{Uri.EscapeDataString(name)}",
        mediaLink = $"{baseUrl}/download/storage/v1/b/{bucket}/o/{Uri.EscapeDataString(name)}?alt=media"
    };
}

async Task<IResult> Save(string bucket, string name, string contentType, Stream body)
{
    var path = PathOf(bucket, name);
    Directory.CreateDirectory(Path.GetDirectoryName(path)!);
    await using (var file = File.Create(path))
        await body.CopyToAsync(file);
    await File.WriteAllTextAsync(path + ".type", contentType);
    return Results.Json(Metadata(bucket, name));
}

app.MapPost("/token", () => Results.Json(new { access_token = "stand-in", token_type = "Bearer", expires_in = 3600 }));

app.MapPost("/upload/storage/v1/b/{bucket}/o", async (HttpContext context, string bucket) =>
{
    var query = context.Request.Query;
    if (query["uploadType"] == "resumable")
    {
        var metadata = await JsonSerializer.DeserializeAsync<JsonElement>(context.Request.Body);
        var name = metadata.TryGetProperty("name", out var n) ? n.GetString()! : query["name"].ToString();
        var contentType = metadata.TryGetProperty("contentType", out var t) ? t.GetString()!
            : context.Request.Headers["X-Upload-Content-Type"].ToString();
        var id = Guid.NewGuid().ToString("N");
        uploads[id] = (bucket, name, contentType);
        context.Response.Headers.Location = $"{baseUrl}/upload/storage/v1/b/{bucket}/o?uploadType=resumable&upload_id={id}";
        return Results.Ok();
    }
    return await Save(bucket, query["name"]!, context.Request.ContentType ?? "application/octet-stream", context.Request.Body);
});

app.MapPut("/upload/storage/v1/b/{bucket}/o", async (HttpContext context, string bucket, string upload_id) =>
    uploads.TryRemove(upload_id, out var upload)
        ? await Save(upload.Bucket, upload.Name, upload.ContentType, context.Request.Body)
        : Results.NotFound());

app.MapGet("/storage/v1/b/{bucket}/o/{**name}", async (HttpContext context, string bucket, string name) =>
{
    var path = PathOf(bucket, name);
    if (!File.Exists(path))
        return Results.NotFound();
    return context.Request.Query["alt"] == "media"
        ? Results.File(path, File.ReadAllText(path + ".type"))
        : Results.Json(Metadata(bucket, name));
});
app.MapGet("/download/storage/v1/b/{bucket}/o/{**name}", (string bucket, string name) =>
    File.Exists(PathOf(bucket, name)) ? Results.File(PathOf(bucket, name), File.ReadAllText(PathOf(bucket, name) + ".type")) : Results.NotFound());

app.MapDelete("/storage/v1/b/{bucket}/o/{**name}", (string bucket, string name) =>
{
    var path = PathOf(bucket, name);
    if (!File.Exists(path))
        return Results.NotFound();
    File.Delete(path);
    File.Delete(path + ".type");
    return Results.NoContent();
});

// Copy and rewrite both name the source and the destination in the path.
app.MapPost("/storage/v1/b/{bucket}/o/{**rest}", (string bucket, string rest) =>
{
    foreach (var verb in new[] { "/copyTo/b/", "/rewriteTo/b/" })
    {
        var at = rest.IndexOf(verb, StringComparison.Ordinal);
        if (at < 0)
            continue;
        var source = rest[..at];
        var target = rest[(at + verb.Length)..].Split("/o/", 2);
        target[1] = Uri.UnescapeDataString(target[1]);
        if (!File.Exists(PathOf(bucket, source)))
            return Results.NotFound();
        Directory.CreateDirectory(Path.GetDirectoryName(PathOf(target[0], target[1]))!);
        File.Copy(PathOf(bucket, source), PathOf(target[0], target[1]), true);
        File.Copy(PathOf(bucket, source) + ".type", PathOf(target[0], target[1]) + ".type", true);
        var metadata = Metadata(target[0], target[1]);
        return verb == "/copyTo/b/"
            ? Results.Json(metadata)
            : Results.Json(new { kind = "storage#rewriteResponse", done = true, totalBytesRewritten = "0", objectSize = "0", resource = metadata });
    }
    return Results.NotFound();
});

app.Run($"http://127.0.0.1:{port}");
