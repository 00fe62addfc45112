/*
 * Runs each report endpoint once and then follows the stored report through the shared report
 * routes: list, rename and delete. Each case builds fresh data with ReportTestData.Create,
 * generates a PDF through Generate, and uses the response's title to look up the stored row with
 * Stored. That row's id drives the later calls. The rename is sent twice and then once with an
 * unknown id, and the delete is sent twice, so the test checks both the normal result and the
 * refused repeat.
 */
using System.Net;
using System.Net.Http.Json;

namespace TallaNo.Tests;

// Report files are written under their title in the working folder, so report tests run one at a time.
[Collection("Reports")]
public class ReportLifecycleTests : IClassFixture<TestApp>
{
    private readonly TestApp app;

    public ReportLifecycleTests(TestApp app) => this.app = app;

    /// <summary>
    /// Each row gives the controller, its generate route, its list route and the columns the report
    /// needs. The service-provider row's list route already carries "?" and a trailing "&amp;", so
    /// the page arguments are appended to it unchanged.
    /// </summary>
    [Theory]
    [InlineData("CustomerProfile", "generate-customer-profile", "get-all-reports", "DateField=CreatedDate&Status=Referred&ReportColumns=Name&ColumnHeadings=Name")]
    [InlineData("ServiceCategories", "generate-service-categories", "get-all-reports", "ReportColumns=Name&ColumnHeadings=Name")]
    [InlineData("ServiceLocations", "generate-service-locations", "get-all-reports", "ReportColumns=City&ColumnHeadings=City")]
    [InlineData("SurveyReport", "generate-survey-report", "get-all-reports", "SurveyReportColumns=CustomerName&ColumnHeadings=Customer")]
    [InlineData("NetworkRequestReport", "generate-network-request-report", "get-all-reports", "RequestType=Category&CategoryRequestColumns=Name&ColumnHeadings=Name")]
    [InlineData("EntitiesReport", "generate-entities-Report", "get-all-reports", "EntityType=Individual&ReportColumns=Name&ColumnHeadings=Name")]
    [InlineData("EntitiesReport", "generate-service-provider-Report", "get-all-reports?isLoadingServiceProvider=true&", "EntityType=Entity&ReportColumns=Name&ColumnHeadings=Name")]
    [InlineData("InOutboundReferralController", "generate-inbound-referrals", "get-inbound-reports", "ReportColumns=Name&ColumnHeadings=Name")]
    [InlineData("InOutboundReferralController", "generate-outbound-referrals", "get-outbound-reports", "ReportColumns=Name&ColumnHeadings=Name")]
    public async Task Stored_reports_are_listed_renamed_and_deleted(string controller, string generate, string list, string query)
    {
        var data = await new ReportTestData(app).Create();
        var (file, body) = await data.Generate($"{controller}/{generate}", "ReportFormat=PDF&" + query);
        // The stored report is found by the title the generate call answered, and only within the
        // admin's own reports.
        var id = (await data.Stored(body.GetProperty("title").GetString()!)).Id;
        // A GUID suffix keeps the new title unique across runs, because the file is named after
        // its title.
        var newTitle = "Renamed-" + Guid.NewGuid().ToString("N");

        // The route only gains a "?" when it has none, so "get-all-reports" becomes
        // "get-all-reports?pageNo=1&pageSize=10".
        var listed = await data.Client.GetStringAsync($"api/Reports/{controller}/{(list.Contains('?') ? list : list + "?")}pageNo=1&pageSize=10");
        var renamed = await data.Client.PutAsJsonAsync($"api/Reports/{controller}/UpdateReportName", new { id, title = newTitle });
        // The same title is sent again for the same id, so it is already taken and the call must
        // answer Conflict.
        var taken = await data.Client.PutAsJsonAsync($"api/Reports/{controller}/UpdateReportName", new { id, title = newTitle });
        var unknown = await data.Client.PutAsJsonAsync($"api/Reports/{controller}/UpdateReportName", new { id = Guid.NewGuid(), title = "x" });

        Assert.Contains(id.ToString(), listed);
        Assert.Equal(HttpStatusCode.OK, renamed.StatusCode);
        // The rename moves the file: the new title's PDF must exist and the old path from Generate
        // must be gone.
        Assert.True(File.Exists(Path.Combine(ReportTestData.Storage, "tallano-public", newTitle + ".pdf")));
        Assert.False(File.Exists(file));
        Assert.Equal(HttpStatusCode.Conflict, taken.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await data.Client.DeleteAsync($"api/Reports/{controller}/DeleteReport?id={id}")).StatusCode);
        // The second delete of the same id must find nothing.
        Assert.Equal(HttpStatusCode.NotFound, (await data.Client.DeleteAsync($"api/Reports/{controller}/DeleteReport?id={id}")).StatusCode);
    }
}
