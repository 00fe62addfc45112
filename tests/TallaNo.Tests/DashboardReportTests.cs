/*
 * Drives the report endpoints over HTTP as signed-in users: generating a CSV and a PDF of
 * dashboard figures, refusing an unknown format, listing with search and paging, renaming and
 * deleting. Each test builds its own tenant, users and rows through the shared TestApp fixture,
 * with Account or AddReport, then calls the API with a client carrying that user's token. It
 * checks the response, the files written under the local storage folder and the Report row in the
 * database. Stored turns a file URL returned by the API into its path in that folder, so the tests
 * read back exactly what was written.
 */
using Microsoft.EntityFrameworkCore;
using Models.DB;
using Models.DB.Surveys;
using Models.DB.Users;
using Models.Utility.Constants;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace TallaNo.Tests;

// Report files are written under their title in the working folder, so report tests run one at a time.
[Collection("Reports")]
public class DashboardReportTests : IClassFixture<TestApp>
{
    private readonly TestApp app;

    public DashboardReportTests(TestApp app) => this.app = app;

    /// <summary>
    /// Stored files land here, one folder per bucket name, mirroring the path after the bucket in
    /// each URL.
    /// </summary>
    private static readonly string Storage = Path.Combine(TestPaths.Root, ".run", "gcs");

    private static string Stored(string bucket, string url) =>
        Path.Combine(Storage, bucket, url[(url.IndexOf($"/{bucket}/") + bucket.Length + 2)..]);

    /// <summary>
    /// An admin with two customers, an entity and a service provider, and two referrals it sent.
    /// </summary>
    private async Task<User> Account()
    {
        // Each call makes a new tenant and new users, so tests sharing the fixture do not see each
        // other's customers or reports.
        var tenant = await app.AddTenant();
        var admin = await app.AddUser(u => u.TenantId = tenant.Id);
        var category = await app.AddCategory(admin, "Counselling");
        var entity = await app.AddUser(u => u.Status = 1);
        var provider = await app.AddUser(u => u.Status = 4);
        var link = await app.AddUserEntity(admin, entity, category);
        await app.AddUserEntity(admin, provider, category, entityType: 2);
        var first = await app.AddCustomer(admin);
        await app.AddCustomer(admin, "Drew");
        await app.Db(async db =>
        {
            // Only the first customer gets the inbound referral source, which the CSV test expects
            // as "InboundReferral: 1".
            db.Customers.Where(c => c.Id == first.Id).ExecuteUpdate(s => s.SetProperty(c => c.ReferralSource, ReferralSourceType.InboundReferral));
            // Two referrals from the admin to the entity with different statuses; the outbound row
            // the first test checks starts from a total of 2.
            db.InOutBounds.AddRange(
                new InOutBound { GroupId = Guid.NewGuid(), CustomerId = first.Id, ReferById = admin.Id, ReferToId = entity.Id, AssignToId = link.Id, Status = 10 },
                new InOutBound { GroupId = Guid.NewGuid(), CustomerId = first.Id, ReferById = admin.Id, ReferToId = entity.Id, AssignToId = link.Id, Status = 3 });
            // One survey answer with Reviews 5 for the first customer, which feeds the figures in
            // the customer row checked later.
            var survey = new CustomerSurvey { CustomerId = first.Id, TenantId = tenant.Id, UserEntityId = link.Id };
            survey.CustomerSurveyQuestions.Add(new CustomerSurveyQuestion { SurveyType = 1, Reviews = 5 });
            db.CustomerSurveys.Add(survey);
            await db.SaveChangesAsync();
        });
        return admin;
    }

    /// <summary>
    /// Asks for report types 0 to 7 over a window from a day before to a day after now, so rows
    /// made during the test fall inside it; format is a comma-separated list such as "csv,pdf".
    /// </summary>
    private static object Request(string format) => new
    {
        format,
        reportTypes = Enumerable.Range(0, 8).ToArray(),
        from = DateTime.UtcNow.AddDays(-1),
        to = DateTime.UtcNow.AddDays(1)
    };

    [Fact]
    public async Task Generate_writes_the_figures_to_a_csv_and_a_pdf_in_storage_and_records_them()
    {
        var admin = await Account();
        var client = app.Client(app.Token(admin));

        var response = await client.PostAsJsonAsync("api/report/GenerateReport", Request("csv,pdf"));

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var body = await response.Content.ReadFromJsonAsync<JsonElement>();
        var files = body.GetProperty("generatedFiles").EnumerateArray().ToDictionary(f => f.GetProperty("type").GetString()!, f => f.GetProperty("path").GetString()!);
        // A byte order mark may start the file; trimming it from each line lets section titles be
        // found by exact match.
        var csv = (await File.ReadAllLinesAsync(Stored("tallano-public", files["csv"]))).Select(l => l.TrimStart('\ufeff')).ToArray();
        // Each section is found by its title line, with its header on the next line and its first
        // data row on the one after.
        var customers = Array.IndexOf(csv, "Customer Profiles");
        Assert.StartsWith("Title,GeneratedAt,Total Active Customer Profiles,Satisfied Customers", csv[customers + 1]);
        // Contains rather than Equal, since the row also holds the title and the generation time,
        // which change per run.
        Assert.Contains(",2,1,5,100%,0%,0%,InboundReferral: 1,", csv[customers + 2]);
        var outbound = Array.IndexOf(csv, "Outbound Referrals");
        Assert.Equal("2,1,0,50% & 1,0,50%,0", csv[outbound + 2]);
        // The PDF is read from the private bucket, unlike the CSV in the public one, and only its
        // "%PDF" signature is checked.
        var pdf = await File.ReadAllBytesAsync(Stored("tallano-private", files["pdf"]));
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
        var report = await app.Db(db => db.Reports.SingleAsync(r => r.UserId == admin.Id));
        Assert.Equal(body.GetProperty("baseName").GetString(), report.Title);
        // URL keeps the stored paths joined by a comma, csv first and pdf second.
        Assert.Equal($"{files["csv"]},{files["pdf"]}", report.URL);
    }

    [Fact]
    public async Task Generate_refuses_an_unknown_format()
    {
        var response = await app.Client(app.Token(await Account())).PostAsJsonAsync("api/report/GenerateReport", Request("xml"));

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Contains("Invalid format specified", await response.Content.ReadAsStringAsync());
    }

    private Task<Report> AddReport(User user, string title, DateTime generatedAt) => app.Db(async db =>
    {
        var report = new Report { Id = Guid.NewGuid(), Title = title, ReportTypes = "CustomerProfiles", URL = "", Columns = "", GeneratedAt = generatedAt, UserId = user.Id };
        db.Reports.Add(report);
        await db.SaveChangesAsync();
        return report;
    });

    [Fact]
    public async Task Reports_are_listed_newest_first_searched_by_title_and_paged()
    {
        var user = await app.AddUser();
        // Dates a day apart make the newest-first order certain.
        await AddReport(user, "Spring review", DateTime.UtcNow.AddDays(-2));
        await AddReport(user, "Summer review", DateTime.UtcNow.AddDays(-1));
        await AddReport(user, "Autumn plan", DateTime.UtcNow);
        var client = app.Client(app.Token(user));

        // Page 1 of size 2 returns the two newest of three reports, so totalRecords is 3 and
        // isNextPage is true.
        var all = (await client.GetFromJsonAsync<JsonElement>("api/report/GetReports?pageNo=1&pageSize=2")).GetProperty("data");
        // With filterBy=1 and searchTerm "review", only the two titles containing "review" come
        // back, still newest first.
        var found = (await client.GetFromJsonAsync<JsonElement>("api/report/GetReports?filterBy=1&searchTerm=review")).GetProperty("data");

        Assert.Equal(["Autumn plan", "Summer review"], all.GetProperty("reports").EnumerateArray().Select(r => r.GetProperty("title").GetString()));
        Assert.Equal(3, all.GetProperty("totalRecords").GetInt32());
        Assert.True(all.GetProperty("isNextPage").GetBoolean());
        Assert.Equal(["Summer review", "Spring review"], found.GetProperty("reports").EnumerateArray().Select(r => r.GetProperty("title").GetString()));
    }

    [Fact]
    public async Task Rename_moves_both_stored_files_and_the_record_follows()
    {
        var admin = await Account();
        var client = app.Client(app.Token(admin));
        await client.PostAsJsonAsync("api/report/GenerateReport", Request("csv,pdf"));
        var report = await app.Db(db => db.Reports.SingleAsync(r => r.UserId == admin.Id));
        // A fresh title each run, since files are stored under their title and a fixed one could
        // meet files left by other runs.
        var newTitle = "Quarter-" + Guid.NewGuid().ToString("N");

        var renamed = await client.PutAsJsonAsync("api/report/UpdateReportName", new { id = report.Id, title = newTitle });
        // Renaming to the title the report already has must answer Conflict.
        var taken = await client.PutAsJsonAsync("api/report/UpdateReportName", new { id = report.Id, title = newTitle });
        // A random id matches no report and must answer NotFound.
        var unknown = await client.PutAsJsonAsync("api/report/UpdateReportName", new { id = Guid.NewGuid(), title = "Other" });

        Assert.Equal(HttpStatusCode.OK, renamed.StatusCode);
        var stored = await app.Db(db => db.Reports.SingleAsync(r => r.Id == report.Id));
        Assert.Equal(newTitle, stored.Title);
        Assert.True(File.Exists(Path.Combine(Storage, "tallano-public", newTitle + ".csv")));
        Assert.True(File.Exists(Path.Combine(Storage, "tallano-private", newTitle + ".pdf")));
        // The record's URL is rewritten to the renamed files, public csv first and private pdf
        // second.
        Assert.Equal($"https://storage.googleapis.com/tallano-public/{newTitle}.csv,https://storage.googleapis.com/tallano-private/{newTitle}.pdf", stored.URL);
        Assert.Equal(HttpStatusCode.Conflict, taken.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
    }

    [Fact]
    public async Task Rename_of_a_report_made_in_one_format_moves_its_one_file()
    {
        var admin = await Account();
        var client = app.Client(app.Token(admin));
        await client.PostAsJsonAsync("api/report/GenerateReport", Request("csv"));
        var report = await app.Db(db => db.Reports.SingleAsync(r => r.UserId == admin.Id));
        var newTitle = "Month-" + Guid.NewGuid().ToString("N");

        var renamed = await client.PutAsJsonAsync("api/report/UpdateReportName", new { id = report.Id, title = newTitle });

        Assert.Equal(HttpStatusCode.OK, renamed.StatusCode);
        Assert.True(File.Exists(Path.Combine(Storage, "tallano-public", newTitle + ".csv")));
        // A csv-only report had no pdf, so renaming must not create one.
        Assert.False(File.Exists(Path.Combine(Storage, "tallano-private", newTitle + ".pdf")));
        // The URL keeps its trailing comma with an empty pdf part, the form a one-format report is
        // stored in.
        Assert.Equal($"https://storage.googleapis.com/tallano-public/{newTitle}.csv,", (await app.Db(db => db.Reports.SingleAsync(r => r.Id == report.Id))).URL);
    }

    [Fact]
    public async Task Delete_removes_the_record_and_an_unknown_id_answers_not_found()
    {
        var user = await app.AddUser();
        var report = await AddReport(user, "Old", DateTime.UtcNow);
        var client = app.Client(app.Token(user));

        Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"api/report/DeleteReport?id={report.Id}")).StatusCode);
        Assert.False(await app.Db(db => db.Reports.AnyAsync(r => r.Id == report.Id)));
        // The row is gone after the first delete, so deleting the same id again answers NotFound.
        Assert.Equal(HttpStatusCode.NotFound, (await client.DeleteAsync($"api/report/DeleteReport?id={report.Id}")).StatusCode);
    }
}
