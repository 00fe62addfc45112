/*
 * Builds CSV exports of dashboard data and uploads them through the injected object storage
 * service, returning the stored object's URL. GenerateAndUploadCsvReport writes fixed KPI sections
 * with CsvHelper into a memory stream and wraps it as a form file for upload. ExportToCsvFile
 * instead builds rows by reflection over the properties of T and escapes them with EscapeCsvValue.
 * It stages the text in a local file, reads it back into memory, deletes the file and uploads the
 * bytes. GenerateSectionCsv only writes a timestamped CSV to local disk and uploads nothing.
 */
namespace Data.Services.Implementation;

using CsvHelper;
using CsvHelper.Configuration;
using Data.Services.Contract;
using Microsoft.AspNetCore.Http;
using Models.Dto.Dashboard;
using System.Collections;
using System.ComponentModel;
using System.Dynamic;
using System.Globalization;
using System.Reflection;
using System.Text;

public class CsvReportGenerator : ICsvReportGenerator
{
    /// <summary>
    /// Set once by the constructor and used by both upload paths; neither method checks it for null
    /// before calling CreateObject.
    /// </summary>
    private IGoogleCloudStorageService? _objectStorageService;
    public CsvReportGenerator(IGoogleCloudStorageService objectStorageService)
    {
        _objectStorageService = objectStorageService;
    }
    /// <summary>
    /// Writes one block per selected report type, always in the fixed order below, whatever order
    /// reportTypes has; duplicates in reportTypes change nothing because each check is Contains.
    /// Each block is a title row, a header row, one row per report in list order, then three empty
    /// records as a gap. An empty reports list still gives title and header rows, and an empty
    /// reportTypes list uploads an empty file. Returns the "Url" entry from the storage result, or
    /// "" when it is absent.
    /// </summary>
    public async Task<string> GenerateAndUploadCsvReport(List<DashboardReport> reports, string cloudStoragePath, List<ReportTypes> reportTypes, string fileName, bool fromUser = false)
    {
        // Disposed only when the method returns, which is after the awaited upload has read it.
        using var dataStream = new MemoryStream();

        var config = new CsvConfiguration(CultureInfo.InvariantCulture)
        {
            HasHeaderRecord = true,
            Delimiter = ",",
            Encoding = Encoding.UTF8,
            IgnoreReferences = true,
            MissingFieldFound = null // Prevents exceptions for missing fields

        };

        // leaveOpen keeps dataStream usable after the writer is disposed; without it, reading
        // Length and Position below would fail on a closed stream. Encoding.UTF8 writes a byte
        // order mark at the start.
        using (var writer = new StreamWriter(dataStream, Encoding.UTF8, leaveOpen: true))
        using (var csv = new CsvWriter(writer, config))
        {
            if (reportTypes.Contains(ReportTypes.CustomerProfiles))
            {
                // Header for Section 1: Customer Profiles
                csv.WriteField("Customer Profiles");
                // Ends the one-field title record so the column names start on their own line.
                csv.NextRecord();
                csv.WriteField("Title");
                csv.WriteField("GeneratedAt");
                csv.WriteField("Total Active Customer Profiles");
                csv.WriteField("Satisfied Customers");
                csv.WriteField("Avg. Customer Satisfaction with Referral Process");
                csv.WriteField("Likelihood to Recommend Referral Service");
                csv.WriteField("Provider Service Satisfaction");
                csv.WriteField("Likelihood to Return to Provider");
                csv.WriteField("Lead Source Breakdown");
                csv.WriteField("Preferred Contact Method Distribution");
                csv.WriteField("Language Preference Distribution");
                csv.NextRecord();

                foreach (var report in reports)
                {
                    csv.WriteField(report.Title);
                    csv.WriteField(report.GeneratedAt);
                    // The null-conditional chain yields null instead of throwing when either DTO
                    // is missing. ToString("N0") uses the current culture, not the CSV's invariant
                    // one: 12345 becomes "12,345", which CsvHelper quotes because it holds the
                    // delimiter. Fractional values are rounded, so 87.6 becomes "88".
                    csv.WriteField(report.DashboardKPIsDto?.CustomerKPIsDto?.ActiveCustomers.ToString("N0"));
                    csv.WriteField(report.DashboardKPIsDto?.CustomerKPIsDto?.SatisfiedCustomers.ToString("N0"));
                    csv.WriteField(report.DashboardKPIsDto?.CustomerKPIsDto?.AvgCustomerSatisfication.ToString("N0"));
                    // Concatenating onto a null chain gives just "%", so a report without customer
                    // KPIs shows "%" in these three columns.
                    csv.WriteField(report.DashboardKPIsDto?.CustomerKPIsDto?.LikelihoodRecommendReferral.ToString("N0") + "%");
                    csv.WriteField(report.DashboardKPIsDto?.CustomerKPIsDto?.ProviderServiceSatisfication.ToString("N0") + "%");
                    csv.WriteField(report.DashboardKPIsDto?.CustomerKPIsDto?.LikelihoodReturnProvider.ToString("N0") + "%");
                    // When the chain is null, IsNullOrEmpty sees null and the cell becomes "N/A";
                    // otherwise the value's own ToString text is written.
                    csv.WriteField(string.IsNullOrEmpty(report.DashboardKPIsDto?.CustomerKPIsDto?.LeadSourceBreakdown.ToString()) ? "N/A" : report.DashboardKPIsDto?.CustomerKPIsDto?.LeadSourceBreakdown.ToString());
                    csv.WriteField(string.IsNullOrEmpty(report.DashboardKPIsDto?.CustomerKPIsDto?.PreferredContactMethod.ToString()) ? "N/A" : report.DashboardKPIsDto?.CustomerKPIsDto?.PreferredContactMethod.ToString());
                    csv.WriteField(string.IsNullOrEmpty(report.DashboardKPIsDto?.CustomerKPIsDto?.LanguagePreference.ToString()) ? "N/A" : report.DashboardKPIsDto?.CustomerKPIsDto?.LanguagePreference.ToString());
                    csv.NextRecord();
                }
                // Each NextRecord with no fields writes an empty line, so three of them leave
                // blank lines between sections.
                csv.NextRecord();
                csv.NextRecord();
                csv.NextRecord();
            }

            // This block has no Title column, so its rows match the customer rows only by their
            // position in reports.
            if (reportTypes.Contains(ReportTypes.InboundReferrals))
            {
                // Header for Section 2: Inbound Referrals
                csv.WriteField("Inbound Referrals");
                csv.NextRecord();
                csv.WriteField("Total Inbound Referrals");
                csv.WriteField("Pending Inbound Referrals");
                csv.WriteField("Provider Acceptance Rate");
                csv.WriteField("Escalated Referrals");
                csv.WriteField("Referral Completion Rate and Count");
                csv.NextRecord();

                foreach (var report in reports)
                {
                    csv.WriteField(report.DashboardKPIsDto?.ReferralInboundKPIsDto?.TotalCount.ToString("N0"));
                    csv.WriteField(report.DashboardKPIsDto?.ReferralInboundKPIsDto?.PendingReferrals.ToString("N0"));
                    csv.WriteField(report.DashboardKPIsDto?.ReferralInboundKPIsDto?.AcceptanceRate.ToString("N0") + "%");
                    csv.WriteField(report.DashboardKPIsDto?.ReferralInboundKPIsDto?.EscalatedReferrals.ToString("N0"));
                    // Puts rate and count in one cell: 75.4 and 30 give "75% & 30". With no
                    // inbound KPIs the cell reads "% & ".
                    csv.WriteField(report.DashboardKPIsDto?.ReferralInboundKPIsDto?.ServiceCompletedPercentage.ToString("N0") + "% & " + report.DashboardKPIsDto?.ReferralInboundKPIsDto?.ServiceCompleted.ToString("N0"));
                    csv.NextRecord();
                }
                csv.NextRecord();
                csv.NextRecord();
                csv.NextRecord();
            }

            if (reportTypes.Contains(ReportTypes.OutboundReferrals))
            {
                // Header for Section 3: Outbound Referrals
                csv.WriteField("Outbound Referrals");
                csv.NextRecord();
                csv.WriteField("Total Outbound Referrals");
                csv.WriteField("Pending Outbound Referrals");
                csv.WriteField("Pending Connection");
                csv.WriteField("Referral Completion Rate and Count");
                csv.WriteField("Late Acceptance");
                csv.WriteField("Provider Acceptance Rate");
                csv.WriteField("Escalated Referrals");
                csv.NextRecord();

                foreach (var report in reports)
                {
                    csv.WriteField(report.DashboardKPIsDto?.ReferralOutboundKPIsDto?.TotalCount.ToString("N0"));
                    csv.WriteField(report.DashboardKPIsDto?.ReferralOutboundKPIsDto?.PendingReferrals.ToString("N0"));
                    csv.WriteField(report.DashboardKPIsDto?.ReferralOutboundKPIsDto?.PendingConnection.ToString("N0"));
                    // Same layout as the inbound cell, but the count comes from
                    // ServiceCompletedCount.
                    csv.WriteField(report.DashboardKPIsDto?.ReferralOutboundKPIsDto?.ServiceCompletedPercentage.ToString("N0") + "% & " + report.DashboardKPIsDto?.ReferralOutboundKPIsDto?.ServiceCompletedCount.ToString("N0"));
                    csv.WriteField(report.DashboardKPIsDto?.ReferralOutboundKPIsDto?.LateAcceptance.ToString("N0"));
                    csv.WriteField(report.DashboardKPIsDto?.ReferralOutboundKPIsDto?.AcceptanceRate.ToString("N0") + "%");
                    csv.WriteField(report.DashboardKPIsDto?.ReferralOutboundKPIsDto?.EscalatedReferrals.ToString("N0"));
                    csv.NextRecord();
                }
                csv.NextRecord();
                csv.NextRecord();
                csv.NextRecord();
            }

            if (reportTypes.Contains(ReportTypes.MyNetworkServiceCategories))
            {
                // Header for Section 4: My Network - Service Categories
                csv.WriteField("My Network - Service Categories");
                csv.NextRecord();
                csv.WriteField("Top Category by Referral Volume");
                csv.WriteField("Top Category in Network");
                csv.NextRecord();

                foreach (var report in reports)
                {
                    csv.WriteField(string.IsNullOrEmpty(report.DashboardKPIsDto?.CategoryKPIsDto?.TopCategoryByReferral?.ToString()) ? "N/A" : report.DashboardKPIsDto?.CategoryKPIsDto?.TopCategoryByReferral?.ToString());
                    csv.WriteField(string.IsNullOrEmpty(report.DashboardKPIsDto?.CategoryKPIsDto?.TopCategoryInNetwork?.ToString()) ? "N/A" : report.DashboardKPIsDto?.CategoryKPIsDto?.TopCategoryInNetwork?.ToString());
                    csv.NextRecord();
                }
                csv.NextRecord();
                csv.NextRecord();
                csv.NextRecord();
            }

            if (reportTypes.Contains(ReportTypes.MyNetworkServiceLocations))
            {
                // Header for Section 5: My Network - Service Locations
                csv.WriteField("My Network - Service Locations");
                csv.NextRecord();
                csv.WriteField("Top Location by Referral Volume");
                csv.WriteField("Total Cities/States in Network");
                csv.NextRecord();

                foreach (var report in reports)
                {
                    csv.WriteField(string.IsNullOrEmpty(report.DashboardKPIsDto?.EntityLocationsKPIsDto?.TopLocation?.ToString()) ? "N/A" : report.DashboardKPIsDto?.EntityLocationsKPIsDto?.TopLocation?.ToString());
                    // Null values interpolate as empty text, so 12 cities and 3 states give "12/3"
                    // and a missing DTO gives "/".
                    csv.WriteField($"{report.DashboardKPIsDto?.EntityLocationsKPIsDto?.TotalCities}/{report.DashboardKPIsDto?.EntityLocationsKPIsDto?.TotalStates}");
                    csv.NextRecord();
                }

                csv.NextRecord();
                csv.NextRecord();
                csv.NextRecord();
            }

            if (reportTypes.Contains(ReportTypes.NetworkManagementNetwork))
            {
                // Header for Section 6: Network Management - Network
                csv.WriteField("Network Management - Network");
                csv.NextRecord();
                csv.WriteField("Total Active Entities");
                csv.WriteField("Total Active Providers");
                csv.WriteField("Total States");
                csv.WriteField("Total Counties");
                csv.WriteField("Total Cities");
                csv.NextRecord();

                foreach (var report in reports)
                {
                    // Unlike the sections above, these values go to CsvHelper unformatted, so they
                    // are converted under the invariant culture without N0 grouping or rounding.
                    csv.WriteField(report.DashboardKPIsDto?.EntityMapKPIsVM?.ActiveEntities);
                    csv.WriteField(report.DashboardKPIsDto?.EntityMapKPIsVM?.ActiveProviders);
                    csv.WriteField(report.DashboardKPIsDto?.EntityMapKPIsVM?.TotalStates);
                    csv.WriteField(report.DashboardKPIsDto?.EntityMapKPIsVM?.TotalCounties);
                    csv.WriteField(report.DashboardKPIsDto?.EntityMapKPIsVM?.TotalCities);
                    csv.NextRecord();
                }
                csv.NextRecord();
                csv.NextRecord();
                csv.NextRecord();
            }

            if (reportTypes.Contains(ReportTypes.Entities))
            {
                // Header for Section 7: Entity Profile
                csv.WriteField("Entities");
                csv.NextRecord();
                csv.WriteField("Total Active Entities");
                csv.WriteField("Total Inactive Entities");
                csv.WriteField("Total Pending Entities");
                csv.NextRecord();

                foreach (var report in reports)
                {
                    csv.WriteField(report.DashboardKPIsDto?.EntityKPIsDto?.ActiveCount);
                    csv.WriteField(report.DashboardKPIsDto?.EntityKPIsDto?.InActiveCount);
                    csv.WriteField(report.DashboardKPIsDto?.EntityKPIsDto?.PendingCount);
                    csv.NextRecord();
                }

                csv.NextRecord();
                csv.NextRecord();
                csv.NextRecord();
            }

            if (reportTypes.Contains(ReportTypes.ServiceProvider))
            {
                // Header for Section 8: Service Provider
                csv.WriteField("Service Provider");
                csv.NextRecord();
                csv.WriteField("Total Active Service Providers");
                csv.WriteField("Total Inactive Service Providers");
                csv.WriteField("Total Pending Service Providers");
                csv.NextRecord();

                foreach (var report in reports)
                {
                    csv.WriteField(report.DashboardKPIsDto?.SPKPIsDto?.ActiveCount);
                    csv.WriteField(report.DashboardKPIsDto?.SPKPIsDto?.InActiveCount);
                    csv.WriteField(report.DashboardKPIsDto?.SPKPIsDto?.PendingCount);
                    csv.NextRecord();
                }

                csv.NextRecord();
                csv.NextRecord();
                csv.NextRecord();
            }

            // The remaining buffered text reaches dataStream when both using blocks dispose, and
            // that happens before the rewind below.
            writer.Flush();
        }

        // Rewinding is required so the upload reads the CSV from its first byte and not from the
        // end of the written data.
        dataStream.Position = 0;

        // Wraps the whole buffer, from offset 0 to its length, as a form upload under the field
        // name "file", without copying it.
        var formFile = new FormFile(dataStream, 0, dataStream.Length, "file", fileName)
        {
            Headers = new HeaderDictionary(),
            ContentType = "text/csv"
        };

        IDictionary<string, object> resultData = await _objectStorageService.CreateObject(cloudStoragePath, formFile, fileName,true);

        // A missing key, or a Url value that is not a string, both give "".
        return resultData.ContainsKey("Url")
           ? resultData["Url"] as string ?? ""
           : "";
    }

    /// <summary>
    /// Writes data with CsvHelper's default record mapping to
    /// baseDirectory/DashboardReports/Sections/&lt;sectionName&gt;_&lt;local time&gt;.csv. Two
    /// calls with the same sectionName in the same second target the same path, and the
    /// StreamWriter overwrites the earlier file.
    /// </summary>
    public void GenerateSectionCsv<T>(List<T> data, string baseDirectory, List<CustomerProfileColumns> reportColumns, string sectionName)
    {
        string directoryPath = Path.Combine(baseDirectory, "DashboardReports", "Sections");
        // Creates any missing folders on the path and does nothing if they already exist.
        Directory.CreateDirectory(directoryPath);

        string sectionFile = Path.Combine(directoryPath, $"{sectionName}_{DateTime.Now:yyyyMMdd_HHmmss}.csv");
        using (var writer = new StreamWriter(sectionFile))
        using (var csv = new CsvWriter(writer, System.Globalization.CultureInfo.InvariantCulture, false))
        {
            // Writes a header from T's members and then one line per item.
            csv.WriteRecords(data);
        }
    }

    /// <summary>
    /// Builds the CSV text by hand: headings come from columnHeadings and cells from the matching
    /// public properties of T. Throws when data is null or empty, when no property matches
    /// reportColumns, or when columnHeadings is null or empty. columnHeadings is required even when
    /// includeHeader is false, and its count is never compared with the number of columns.
    /// </summary>
    public async Task<string> ExportToCsvFile<T>(IEnumerable<T> data, string filePath, string fileName, List<string>? columnHeadings = null, List<string>? reportColumns = null, bool includeHeader = true)
    {
        string cloudPath = string.Empty;
        // Any() starts enumerating data, and the foreach below enumerates it again, so a lazy
        // sequence is evaluated twice.
        if (data == null || !data.Any()) throw new ArgumentException("No data to export.", nameof(data));

        var csvBuilder = new StringBuilder();
        var allProps = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

        // Column order follows the order of reportColumns, so each heading stands over its own
        // column. Names in reportColumns that match no property are dropped silently, and
        // matching ignores case.
        var filteredProps = (reportColumns == null || reportColumns.Count == 0)
            ? allProps
            : allProps.Where(p => reportColumns.Contains(p.Name, StringComparer.OrdinalIgnoreCase))
                .OrderBy(p => reportColumns.FindIndex(c => string.Equals(c, p.Name, StringComparison.OrdinalIgnoreCase))).ToArray();


        // Also reached when T has no public instance properties and no reportColumns are given.
        if (filteredProps.Length == 0)
            throw new InvalidOperationException("No matching properties found for the provided reportColumns.");

        if (columnHeadings == null || (columnHeadings != null && columnHeadings.Count == 0))
            throw new InvalidOperationException("No column heading found for the provided report.");

        if (includeHeader)
            csvBuilder.AppendLine(string.Join(",", columnHeadings?.ToArray()));

        foreach (var item in data)
        {
            // A null property value becomes an empty cell. Other values use their own ToString
            // under the current culture, then get escaped, so Smith, J becomes "Smith, J".
            var row = filteredProps.Select(p => EscapeCsvValue(p.GetValue(item)?.ToString() ?? string.Empty));
            // AppendLine ends each row with Environment.NewLine, so line endings follow the host
            // platform.
            csvBuilder.AppendLine(string.Join(",", row));
        }

        // The CSV is written to filePath on local disk and then read back as bytes; it is stored
        // under fileName alone, as the PDF exports are.
        File.WriteAllText(filePath, csvBuilder.ToString(), Encoding.UTF8);

        // Open the file as a FileStream
        byte[] fileBytes;
        // The whole file goes into one buffer sized from the stream length, so the cast to int
        // limits it to int.MaxValue bytes.
        using (FileStream fileStream = new FileStream(filePath, FileMode.Open))
        {
            fileBytes = new byte[fileStream.Length];
            fileStream.Read(fileBytes, 0, (int)fileStream.Length);
        }

        // Clean up the temporary file; its bytes are in memory, so a failed upload leaves
        // nothing behind
        if (File.Exists(filePath))
        {
            // Runs before the upload, so the local file is removed whatever CreateObject does.
            File.Delete(filePath);
        }

        // The stream stays open until the awaited upload has finished, then it is disposed.
        using (var memoryStream = new MemoryStream(fileBytes))
        {
            FormFile formFile = new FormFile(memoryStream, 0, memoryStream.Length, "file", fileName)
            {
                Headers = new HeaderDictionary(),
                ContentType = "application/csv",
            };
            // Stored under an empty storage path with fileName as the object name; the final flag
            // matches the one used by the report upload above.
            IDictionary<string, object> resultData = await _objectStorageService.CreateObject(string.Empty, formFile, fileName,true);

            if (resultData.ContainsKey("Url"))
                cloudPath = resultData["Url"] as string ?? "";
        }
        // Returns "" when the storage result has no Url entry.
        return cloudPath;
    }

    /// <summary>
    /// Quotes a cell only when it holds a comma, a double quote or a line feed, and doubles the
    /// quotes inside: He said "hi" becomes "He said ""hi""". Any other value is returned unchanged.
    /// </summary>
    private static string EscapeCsvValue(string value)
    {
        if (value.Contains(',') || value.Contains('"') || value.Contains('\n'))
        {
            value = value.Replace("\"", "\"\"");
            return $"\"{value}\"";
        }
        return value;
    }
}
