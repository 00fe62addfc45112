/*
 * Gives every report test the same starting point: one tenant and an admin who owns the rows each
 * report should find. It also runs the endpoints and reads back what they stored. Create must run
 * first, because it sets Admin and Client, and Generate and Stored use both. Generate calls a
 * report over PATCH within Range, checks that a file was produced, and maps the file's public URL
 * to a path under Storage so the test can read it. Lines and Stored then read the file and the
 * report row.
 */
using Microsoft.EntityFrameworkCore;
using Models.DB;
using Models.DB.CategoriesSpecialty;
using Models.DB.Surveys;
using Models.DB.Users;
using System.Net.Http.Json;
using System.Text.Json;

namespace TallaNo.Tests;

/// <summary>
/// One account with a row for every report to find, and helpers that run a report endpoint and read what it stored.
/// </summary>
public class ReportTestData
{
    /// <summary>
    /// The local folder where the storage service keeps its buckets; report files are read from its
    /// "tallano-public" folder.
    /// </summary>
    public static readonly string Storage = Path.Combine(TestPaths.Root, ".run", "gcs");

    private readonly TestApp app;

    public ReportTestData(TestApp app) => this.app = app;

    public User Admin { get; private set; } = null!;

    public HttpClient Client { get; private set; } = null!;

    /// <summary>
    /// The window runs from one day before now to one day after, in UTC. Rows written by Create
    /// during the test therefore fall inside it, whatever the hour.
    /// </summary>
    public static string Range => $"From={DateTime.UtcNow.AddDays(-1):yyyy-MM-dd}&To={DateTime.UtcNow.AddDays(1):yyyy-MM-dd}";

    /// <summary>
    /// Order matters here: the tenant comes first because AddCategory reads Admin.TenantId, and
    /// both user-entity links need the category.
    /// </summary>
    public async Task<ReportTestData> Create()
    {
        var tenant = await app.AddTenant();
        Admin = await app.AddUser(u => { u.TenantId = tenant.Id; u.FirstName = "Ann"; u.LastName = "Admin"; });
        await app.AddRole(Admin, "Admin");
        var category = await app.AddCategory(Admin);
        var entity = await app.AddUser(u => { u.FirstName = "Kind"; u.LastName = "Clinic"; u.Status = 1; });
        var link = await app.AddUserEntity(Admin, entity, category);
        var provider = await app.AddUser(u => { u.FirstName = "Sole"; u.LastName = "Provider"; u.Status = 1; });
        // The same admin gets a second link with entityType 2, so the entities report and the
        // service-provider report each find one row.
        var providerLink = await app.AddUserEntity(Admin, provider, category, entityType: 2);
        var customer = await app.AddCustomer(Admin);
        await app.Db(async db =>
        {
            db.Specialties.AddRange(new Specialty { Name = "Speech", CategoryId = category.Id, UserId = Admin.Id }, new Specialty { Name = "Occupational", CategoryId = category.Id, UserId = Admin.Id });
            // The addresses store State, County and City as numeric codes; the report tests expect
            // the reports to turn them into names.
            db.EntityAddresses.Add(new EntityAddress { UserEntityId = link.Id, AddressLine1 = "1 Main St", State = 1, County = 2, City = 3 });
            db.EntityAddresses.Add(new EntityAddress { UserEntityId = providerLink.Id, AddressLine1 = "7 Elm St", State = 2, County = 1, City = 5 });
            // One referral runs from the admin to the clinic and the other from the clinic back to
            // the admin. This gives the admin one outbound and one inbound referral.
            db.InOutBounds.Add(new InOutBound { GroupId = Guid.NewGuid(), CustomerId = customer.Id, ReferById = Admin.Id, ReferToId = entity.Id, AssignToId = link.Id, Status = 3 });
            db.InOutBounds.Add(new InOutBound { GroupId = Guid.NewGuid(), CustomerId = customer.Id, ReferById = entity.Id, ReferToId = Admin.Id, Status = 1 });
            // The network request report reads the new practice's details out of JsonObj: name,
            // email, and the first address line.
            db.EntityRequests.Add(new EntityRequest
            {
                RequestType = 3, Status = 3, UserEntityId = link.Id,
                JsonObj = "{\"FirstName\":\"New\",\"LastName\":\"Practice\",\"Email\":\"new@practice.example\",\"Phone\":\"5550170\",\"CountryCode\":\"+1\",\"UserAddress\":[{\"AddressLine1\":\"5 Oak Ave\"}]}"
            });
            db.EntityRequests.Add(new EntityRequest { RequestType = 2, Status = 1, UserEntityId = link.Id, JsonObj = "{\"Name\":\"Nutrition\",\"Color\":\"#00aa00\"}" });
            // One survey with a single answer whose Reviews value is 4; the survey report test
            // expects that number.
            var survey = new CustomerSurvey { CustomerId = customer.Id, TenantId = tenant.Id, UserEntityId = link.Id };
            survey.CustomerSurveyQuestions.Add(new CustomerSurveyQuestion { SurveyType = 1, Reviews = 4 });
            db.CustomerSurveys.Add(survey);
            // All the rows in this block are saved in one call.
            await db.SaveChangesAsync();
        });
        // Token signs with the Admin role by default, so every request from Client acts as the
        // admin.
        Client = app.Client(app.Token(Admin));
        return this;
    }

    /// <summary>
    /// Generates a report and answers the stored file's path in the storage stand-in, with the response.
    /// </summary>
    public async Task<(string File, JsonElement Body)> Generate(string route, string query)
    {
        // PATCH is sent with no body; Range comes before the caller's query, so every report is
        // limited to the window.
        var response = await Client.PatchAsync($"api/Reports/{route}?{Range}&{query}", null);
        var text = await response.Content.ReadAsStringAsync();
        // The response text is the failure message, so a "No data found." answer or an error shows
        // up in the test output.
        Assert.True(text.Contains("\"generatedFiles\""), text);
        var body = JsonDocument.Parse(text).RootElement;
        var url = body.GetProperty("data").GetProperty("generatedFiles")[0].GetProperty("path").GetString()!;
        // The 16 skipped characters are the length of "/tallano-public/". A URL ending
        // ".../tallano-public/a/b.pdf" therefore maps to Storage/tallano-public/a/b.pdf.
        return (Path.Combine(Storage, "tallano-public", url[(url.IndexOf("/tallano-public/") + 16)..]), body);
    }

    /// <summary>
    /// Removes a leading U+FEFF from each line, so the first CSV line compares equal to a plain
    /// heading string.
    /// </summary>
    public static string[] Lines(string file) => File.ReadAllLines(file).Select(l => l.TrimStart('\ufeff')).ToArray();

    /// <summary>
    /// SingleAsync throws when the admin has no report with that title, or more than one.
    /// </summary>
    public Task<Report> Stored(string title) => app.Db(db => db.Reports.SingleAsync(r => r.Title == title && r.UserId == Admin.Id));
}
