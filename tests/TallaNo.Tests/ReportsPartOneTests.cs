/*
 * Checks that the customer profile, service category, service location and survey reports write
 * the requested columns, headed by the given headings. Each test builds fresh data, calls Generate
 * with CSV (and once PDF), then reads the file back through ReportTestData.Lines. One test sends a
 * date range with no data to check the empty answer. Another reads the stored report row to check
 * what it records about the report.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace TallaNo.Tests;

// Report files are written under their title in the working folder, so report tests run one at a time.
[Collection("Reports")]
public class ReportsPartOneTests : IClassFixture<TestApp>
{
    private readonly TestApp app;

    public ReportsPartOneTests(TestApp app) => this.app = app;

    [Fact]
    public async Task Customer_profiles_are_exported_with_the_picked_columns_as_csv_and_pdf()
    {
        var data = await new ReportTestData(app).Create();
        // ReportColumns and ColumnHeadings are repeated and paired by position. The column key
        // "CreatedBy" therefore comes out under the heading "Created By".
        const string columns = "ReportColumns=Name&ReportColumns=Email&ReportColumns=CreatedBy&ColumnHeadings=Name&ColumnHeadings=Email&ColumnHeadings=Created By";

        // The same customers are asked for twice, once per format, so each format gets its own
        // file.
        var (csv, body) = await data.Generate("CustomerProfile/generate-customer-profile", $"DateField=CreatedDate&Status=Referred&ReportFormat=CSV&{columns}");
        var (pdf, _) = await data.Generate("CustomerProfile/generate-customer-profile", $"DateField=CreatedDate&Status=Referred&ReportFormat=PDF&{columns}");

        var lines = ReportTestData.Lines(csv);
        Assert.Equal("Name,Email,Created By", lines[0]);
        // The expected name has two spaces between first and last name, as the customer profile
        // report writes it.
        Assert.Contains("Casey  Client,casey@client.example,Ann Admin", lines);
        // The PDF is only checked for its "%PDF" header in the first four bytes.
        Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(pdf), 0, 4));
        var report = await data.Stored(body.GetProperty("title").GetString()!);
        // The stored row keeps the headings, not the column keys, joined with "|".
        Assert.Equal(("CustomerProfiles", "Name|Email|Created By"), (report.ReportTypes, report.Columns));
    }

    [Fact]
    public async Task Customer_profiles_by_referral_date_take_the_customers_the_caller_referred_in_the_asked_column_order()
    {
        var data = await new ReportTestData(app).Create();

        // Email is asked for before Name, so the file must follow the request's order rather than
        // a fixed one.
        var (csv, _) = await data.Generate("CustomerProfile/generate-customer-profile",
            "DateField=ReferralDate&ReportFormat=CSV&ReportColumns=Email&ReportColumns=Name&ColumnHeadings=Email&ColumnHeadings=Name");

        // The whole file is compared, so exactly one customer must match: the admin's own
        // customer.
        Assert.Equal(["Email,Name", "casey@client.example,Casey  Client"], ReportTestData.Lines(csv));
    }

    [Fact]
    public async Task Customer_profiles_answer_no_data_when_no_customer_matches()
    {
        var data = await new ReportTestData(app).Create();

        // Calls the endpoint directly, because Generate would fail its "generatedFiles" check.
        // Nothing in the data was created in a 2001 window.
        var body = await data.Client.PatchAsync($"api/Reports/CustomerProfile/generate-customer-profile?From=2001-01-01&To=2001-01-02&DateField=CreatedDate&ReportFormat=CSV&ReportColumns=Name&ColumnHeadings=Name", null);

        Assert.Contains("No data found.", await body.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Service_categories_are_exported_with_their_specialties()
    {
        var data = await new ReportTestData(app).Create();

        var (csv, _) = await data.Generate("ServiceCategories/generate-service-categories",
            "ReportFormat=CSV&ReportColumns=Name&ReportColumns=Specialties&ReportColumns=Created_by&ColumnHeadings=Category&ColumnHeadings=Specialties&ColumnHeadings=Created by");

        var lines = ReportTestData.Lines(csv);
        Assert.Equal("Category,Specialties,Created by", lines[0]);
        // Both specialties share one field, joined by a comma in insertion order. The field is
        // quoted because it contains a comma.
        Assert.Equal("Therapy,\"Speech,Occupational\",Ann Admin", lines[1]);
    }

    [Fact]
    public async Task Service_locations_carry_city_county_and_state_names()
    {
        var data = await new ReportTestData(app).Create();

        var (csv, _) = await data.Generate("ServiceLocations/generate-service-locations",
            "ReportFormat=CSV&ReportColumns=City&ReportColumns=State&ReportColumns=County&ReportColumns=Location&ColumnHeadings=City&ColumnHeadings=State&ColumnHeadings=County&ColumnHeadings=Location");

        var lines = ReportTestData.Lines(csv);
        Assert.Equal("City,State,County,Location", lines[0]);
        // The two location rows are sorted before comparing, because the report's row order isn't
        // fixed. Location holds the first address line.
        Assert.Equal(["Brooklyn,New York,Kings County,7 Elm St", "San Diego,California,San Diego County,1 Main St"], lines.Skip(1).Order());
    }

    [Fact]
    public async Task Customer_surveys_are_exported_with_their_answers()
    {
        var data = await new ReportTestData(app).Create();

        var (csv, _) = await data.Generate("SurveyReport/generate-survey-report",
            "ReportFormat=CSV&SurveyReportColumns=CustomerName&SurveyReportColumns=Provider&SurveyReportColumns=Reviews&ColumnHeadings=Customer&ColumnHeadings=Provider&ColumnHeadings=Reviews");

        // Here the customer name has a single space, unlike the customer profile report.
        Assert.Contains("Casey Client,Kind Clinic,4", ReportTestData.Lines(csv));
    }
}
