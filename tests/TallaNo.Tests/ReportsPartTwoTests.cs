/*
 * Checks the network request, entities, service provider, and inbound and outbound referral
 * reports. Each test builds fresh data, generates CSV files through ReportTestData.Generate, and
 * compares whole files line by line. The last test sends a 2001 date window straight to three
 * endpoints and expects the empty answer.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace TallaNo.Tests;

// Report files are written under their title in the working folder, so report tests run one at a time.
[Collection("Reports")]
public class ReportsPartTwoTests : IClassFixture<TestApp>
{
    private readonly TestApp app;

    public ReportsPartTwoTests(TestApp app) => this.app = app;

    [Fact]
    public async Task Network_requests_of_the_chosen_type_are_exported_with_the_picked_columns()
    {
        var data = await new ReportTestData(app).Create();

        // For entity requests the columns go in EntityRequestColumns, and for category requests in
        // CategoryRequestColumns. The query names the list that matches RequestType.
        var (entities, _) = await data.Generate("NetworkRequestReport/generate-network-request-report",
            "ReportFormat=CSV&RequestType=Entity&EntityRequestColumns=Name&EntityRequestColumns=Entity_Email&EntityRequestColumns=Entity_Address&EntityRequestColumns=Sender_Name&EntityRequestColumns=Status" +
            "&ColumnHeadings=Name&ColumnHeadings=Email&ColumnHeadings=Address&ColumnHeadings=Sender&ColumnHeadings=Status");
        var (categories, _) = await data.Generate("NetworkRequestReport/generate-network-request-report",
            "ReportFormat=CSV&RequestType=Category&CategoryRequestColumns=Name&CategoryRequestColumns=Status&ColumnHeadings=Category&ColumnHeadings=Status");

        // The entity row's name, email and address come from the request's JsonObj, and the sender
        // is the clinic the request is linked to. The status is expected as a word rather than the
        // stored number.
        Assert.Equal(["Name,Email,Address,Sender,Status", "New Practice,new@practice.example,5 Oak Ave,Kind Clinic,Pending"], ReportTestData.Lines(entities));
        Assert.Equal(["Category,Status", "Nutrition,Active"], ReportTestData.Lines(categories));
    }

    [Fact]
    public async Task Entities_and_service_providers_are_exported_with_address_names_and_category()
    {
        var data = await new ReportTestData(app).Create();
        const string columns = "ReportColumns=Name&ReportColumns=Category&ReportColumns=City&ReportColumns=State&ReportColumns=County" +
            "&ColumnHeadings=Name&ColumnHeadings=Category&ColumnHeadings=City&ColumnHeadings=State&ColumnHeadings=County";

        // Both routes take the same columns; EntityType and the route together pick the clinic
        // link or the provider link.
        var (entities, _) = await data.Generate("EntitiesReport/generate-entities-Report", "ReportFormat=CSV&EntityType=Individual&" + columns);
        var (providers, _) = await data.Generate("EntitiesReport/generate-service-provider-Report", "ReportFormat=CSV&EntityType=Entity&" + columns);

        Assert.Equal(["Name,Category,City,State,County", "Kind Clinic,Therapy,San Diego,California,San Diego County"], ReportTestData.Lines(entities));
        // The provider row is expected with an empty Name field, so it starts with a comma.
        Assert.Equal(["Name,Category,City,State,County", ",Therapy,Brooklyn,New York,Kings County"], ReportTestData.Lines(providers));
    }

    [Fact]
    public async Task Inbound_and_outbound_referrals_are_exported_for_the_caller()
    {
        var data = await new ReportTestData(app).Create();

        // Inbound finds the referral the clinic sent to the admin, and outbound finds the one the
        // admin sent.
        var (inbound, _) = await data.Generate("InOutboundReferralController/generate-inbound-referrals",
            "ReportFormat=CSV&ReportColumns=Name&ReportColumns=Referred_by&ReportColumns=Status&ColumnHeadings=Customer&ColumnHeadings=Referred by&ColumnHeadings=Status");
        var (outbound, _) = await data.Generate("InOutboundReferralController/generate-outbound-referrals",
            "ReportFormat=CSV&ReportColumns=Name&ReportColumns=Status&ColumnHeadings=Customer&ColumnHeadings=Status");

        // Inbound status is expected as the raw number, while outbound status is expected as a
        // word.
        Assert.Equal(["Customer,Referred by,Status", "Casey Client,Kind Clinic,1"], ReportTestData.Lines(inbound));
        Assert.Equal(["Customer,Status", "Casey Client,Pending"], ReportTestData.Lines(outbound));
    }

    [Theory]
    [InlineData("InOutboundReferralController/generate-inbound-referrals", "ReportColumns=Name&ColumnHeadings=Customer")]
    [InlineData("InOutboundReferralController/generate-outbound-referrals", "ReportColumns=Name&ColumnHeadings=Customer")]
    [InlineData("SurveyReport/generate-survey-report", "SurveyReportColumns=CustomerName&ColumnHeadings=Customer")]
    public async Task Referrals_and_surveys_outside_the_range_are_left_out(string route, string columns)
    {
        var data = await new ReportTestData(app).Create();

        // A direct PATCH, since Generate would fail its check on the empty answer.
        var response = await data.Client.PatchAsync($"api/Reports/{route}?From=2001-01-01&To=2001-01-02&ReportFormat=CSV&{columns}", null);

        Assert.Contains("No data found.", await response.Content.ReadAsStringAsync());
    }
}
