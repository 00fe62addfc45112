/*
 * Builds PDF files with iText and uploads each one through the injected storage service, returning
 * the URL the service reports. GenerateAndUploadPdfReport turns dashboard KPI snapshots into
 * sections of rounded grey cards, one section per requested report type, and AddAnalysisPair draws
 * each card. ExportToPdf turns any list of objects into a landscape table by reflection, using
 * CalculateColumnWidths, FormatValue and GetDisplayName for sizing, cell text and fallback
 * headings, then stamps page numbers. Both paths write the PDF to a local file, close it, read it
 * back into bytes, wrap them as an IFormFile and pass that to CreateObject.
 */
using Data.Services.Contract;
using Database;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using Microsoft.AspNetCore.Http;
using Models.DB.Users;
using Models.Dto.Dashboard;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Document = iText.Layout.Document;
using Font = iText.Kernel.Font;
using Paragraph = iText.Layout.Element.Paragraph;
using Table = iText.Layout.Element.Table;

namespace Data.Services.Implementation
{
    /// <summary>
    /// Holds no state of its own beyond the two injected services, so one instance can build any
    /// number of reports in turn.
    /// </summary>
    public class PdfReportGenerator : IPdfReportGenerator
    {
        #region Private Members
        /// <summary>
        /// Upload target for both public methods; its CreateObject result is searched for a "Url"
        /// entry.
        /// </summary>
        IGoogleCloudStorageService objectStorageService;
        /// <summary>
        /// Used only to look up the user's first and last name for the greeting line of the
        /// dashboard report.
        /// </summary>
        private readonly ApplicationDbContext _context;
        #endregion

        public PdfReportGenerator(IGoogleCloudStorageService objectStorageService, ApplicationDbContext _context) 
        {
            this.objectStorageService = objectStorageService;
            this._context = _context; 
        }
        /// <summary>
        /// Renders every report in reports into one PDF, uploads it under cloudStoragePath with the
        /// given fileName and returns the stored URL, or an empty string when the storage result
        /// has no usable "Url". The same reportTypes filter is applied to every report, and
        /// sections always appear in the fixed order coded below, not in the order of reportTypes.
        /// An empty reports list still yields a PDF holding only the greeting.
        /// </summary>
        public async Task<string> GenerateAndUploadPdfReport(List<DashboardReport> reports, string cloudStoragePath, List<ReportTypes> reportTypes, string fileName, string userId)
        {
            // The user is queried twice, once per name part. If no user matches, both parts are
            // null, and string concatenation treats them as empty, so fullName becomes a single
            // space and the greeting ends in blanks.
            string fullName = _context.Users.Where(u => u.Id == userId).FirstOrDefault()?.FirstName + " " + _context.Users.Where(u => u.Id == userId).FirstOrDefault()?.LastName;
            // Create a temporary file path
            string path = System.IO.Path.GetTempPath();
            // A fresh GUID in the name keeps concurrent calls from writing to the same temp file.
            var localFilePath = System.IO.Path.Combine(path, $"Report_{Guid.NewGuid()}.pdf");
            // Stays empty unless the storage result carries a string under "Url".
            string url = "";
            // The finally block below removes the temp file whether generation, reading or upload
            // succeeds or throws.
            try
            {
                // Generate PDF using iText7 C#
                using (var writer = new PdfWriter(localFilePath))
                using (var pdf = new PdfDocument(writer))
                using (var document = new Document(pdf))
                {
                    // Optional: Set page margins
                    document.SetMargins(40, 40, 40, 40);

                    // The greeting text is fixed and does not depend on the time of day.
                    document.Add(new Paragraph("Good Morning, " + fullName)
                        .SetFontSize(20)
                        .SimulateBold()
                        .SetMarginBottom(25)
                        .SetTextAlignment(TextAlignment.LEFT));

                    // Each report gets its own title and timestamp lines followed by the selected
                    // KPI sections, so several reports follow one another in a single document.
                    foreach (var report in reports)
                    {
                        document.Add(new Paragraph("Title: " + report.Title)
                            .SetFontSize(14)
                            .SimulateBold()
                            .SetMarginBottom(5)
                            .SetTextAlignment(TextAlignment.LEFT));

                        document.Add(new Paragraph("Generated At: " + report.GeneratedAt)
                            .SetFontSize(14)
                            .SimulateBold()
                            .SetMarginBottom(25)
                            .SetTextAlignment(TextAlignment.LEFT));

                        // Each section below follows one pattern: a heading, a table whose float
                        // array sets the number of equal-width columns, one card per KPI added
                        // left to right, and then the table. Cards wrap to a new row when a row
                        // fills.
                        if (reportTypes.Contains(ReportTypes.CustomerProfiles))
                        {
                            document.Add(new Paragraph("Customer Profiles")
                           .SetFontSize(16)
                           .SimulateBold()
                           .SetMarginBottom(25)
                           .SetTextAlignment(TextAlignment.LEFT));
                            // Five columns for nine cards gives two rows: five cards, then four.
                            var customerProfilesTable = new Table(new float[] { 1, 1, 1, 1, 1 })
                                .SetWidth(UnitValue.CreatePercentValue(100))
                                .SetMarginBottom(30);

                            // When any part of the chain is null, the ?? yields an empty card
                            // value. N0 prints no decimals and adds group separators, so 12345
                            // shows as "12,345" under a culture that groups with commas.
                            AddAnalysisPair(customerProfilesTable, "Total Active Customer Profiles", report?.DashboardKPIsDto?.CustomerKPIsDto?.ActiveCustomers.ToString("N0") ?? "");
                            AddAnalysisPair(customerProfilesTable, "Satisfied Customers", report?.DashboardKPIsDto?.CustomerKPIsDto?.SatisfiedCustomers.ToString("N0") ?? "");
                            AddAnalysisPair(customerProfilesTable, "Avg. Customer Satisfaction with Referral Process", report?.DashboardKPIsDto?.CustomerKPIsDto?.AvgCustomerSatisfication.ToString("N0") ?? "");
                            // These percentage values have no ?? fallback, so a null chain
                            // concatenates to just "%".
                            AddAnalysisPair(customerProfilesTable, "Likelihood to Recommend Referral Service", report?.DashboardKPIsDto?.CustomerKPIsDto?.LikelihoodRecommendReferral.ToString("N0") + "%");
                            AddAnalysisPair(customerProfilesTable, "Provider Service Satisfaction", report?.DashboardKPIsDto?.CustomerKPIsDto?.ProviderServiceSatisfication.ToString("N0") + "%");
                            AddAnalysisPair(customerProfilesTable, "Likelihood to Return to Provider", report?.DashboardKPIsDto?.CustomerKPIsDto?.LikelihoodReturnProvider.ToString("N0") + "%");
                            // A null chain or an empty string becomes "N/A", which AddAnalysisPair
                            // draws in a smaller font.
                            AddAnalysisPair(customerProfilesTable, "Lead Source Breakdown", !string.IsNullOrEmpty(report?.DashboardKPIsDto?.CustomerKPIsDto?.LeadSourceBreakdown.ToString()) ? report?.DashboardKPIsDto?.CustomerKPIsDto?.LeadSourceBreakdown.ToString() ?? "" : "N/A");
                            AddAnalysisPair(customerProfilesTable, "Preferred Contact Method Distribution", !string.IsNullOrEmpty(report?.DashboardKPIsDto?.CustomerKPIsDto?.PreferredContactMethod.ToString()) ? report?.DashboardKPIsDto?.CustomerKPIsDto?.PreferredContactMethod.ToString() ?? "" : "N/A");
                            AddAnalysisPair(customerProfilesTable, "Language Preference Distribution", !string.IsNullOrEmpty(report?.DashboardKPIsDto?.CustomerKPIsDto?.LanguagePreference.ToString()) ? report?.DashboardKPIsDto?.CustomerKPIsDto?.LanguagePreference.ToString() ?? "" : "N/A");
                            document.Add(customerProfilesTable);
                        }

                        //Inbound
                        if (reportTypes.Contains(ReportTypes.InboundReferrals))
                        {
                            document.Add(new Paragraph("Inbound Referrals")
                         .SetFontSize(16)
                         .SimulateBold()
                         .SetMarginBottom(35)
                         .SetTextAlignment(TextAlignment.LEFT));
                            // Five cards in five columns fill exactly one row.
                            var inboundTable = new Table(new float[] { 1, 1, 1, 1, 1 })
                                .SetWidth(UnitValue.CreatePercentValue(100))
                                .SetMarginBottom(30)
                                .SetPadding(5);

                            AddAnalysisPair(inboundTable, "Total Inbound Referrals", report?.DashboardKPIsDto?.ReferralInboundKPIsDto?.TotalCount.ToString("N0") ?? "");
                            AddAnalysisPair(inboundTable, "Pending Inbound Referrals", report?.DashboardKPIsDto?.ReferralInboundKPIsDto?.PendingReferrals.ToString("N0") ?? "");
                            AddAnalysisPair(inboundTable, "Provider Acceptance Rate", report?.DashboardKPIsDto?.ReferralInboundKPIsDto?.AcceptanceRate.ToString("N0") + "%");
                            AddAnalysisPair(inboundTable, "Escalated Referrals", report?.DashboardKPIsDto?.ReferralInboundKPIsDto?.EscalatedReferrals.ToString("N0") ?? "");
                            // Combines two figures in one card, for example 75 and 30 give "75% &
                            // 30"; a null chain leaves "% & ".
                            AddAnalysisPair(inboundTable, "Referral Completion Rate and Count", report?.DashboardKPIsDto?.ReferralInboundKPIsDto?.ServiceCompletedPercentage.ToString("N0") + "% & " + report?.DashboardKPIsDto?.ReferralInboundKPIsDto?.ServiceCompleted.ToString("N0"));
                            document.Add(inboundTable);
                        }

                        //Outbound
                        if (reportTypes.Contains(ReportTypes.OutboundReferrals))
                        {
                            document.Add(new Paragraph("Outbound Referrals")
                         .SetFontSize(16)
                         .SimulateBold()
                         .SetMarginBottom(25)
                         .SetTextAlignment(TextAlignment.LEFT));
                            // Seven cards in four columns give a row of four and a row of three.
                            var outboundTable = new Table(new float[] { 1, 1, 1, 1 })
                                .SetWidth(UnitValue.CreatePercentValue(100))
                                .SetMarginBottom(30);

                            AddAnalysisPair(outboundTable, "Total Outbound Referrals", report?.DashboardKPIsDto?.ReferralOutboundKPIsDto?.TotalCount.ToString("N0") ?? "");
                            AddAnalysisPair(outboundTable, "Pending Outbound Referrals", report?.DashboardKPIsDto?.ReferralOutboundKPIsDto?.PendingReferrals.ToString("N0") ?? "");
                            // Pending Connection is shown with a percent sign, unlike the other
                            // counts in this table.
                            AddAnalysisPair(outboundTable, "Pending Connection", report?.DashboardKPIsDto?.ReferralOutboundKPIsDto?.PendingConnection.ToString("N0") + "%");
                            AddAnalysisPair(outboundTable, "Referral Completion Rate and Count", report?.DashboardKPIsDto?.ReferralOutboundKPIsDto?.ServiceCompletedPercentage.ToString("N0") + "% & " + report?.DashboardKPIsDto?.ReferralOutboundKPIsDto?.ServiceCompletedCount.ToString("N0"));
                            AddAnalysisPair(outboundTable, "Late Acceptance", report?.DashboardKPIsDto?.ReferralOutboundKPIsDto?.LateAcceptance.ToString("N0") ?? "");
                            AddAnalysisPair(outboundTable, "Provider Acceptance Rate", report?.DashboardKPIsDto?.ReferralOutboundKPIsDto?.AcceptanceRate.ToString("N0") + "%");
                            AddAnalysisPair(outboundTable, "Escalated Referrals", report?.DashboardKPIsDto?.ReferralOutboundKPIsDto?.EscalatedReferrals.ToString("N0") ?? "");
                            document.Add(outboundTable);
                        }
                        //My Netwrok - Service Categories
                        if (reportTypes.Contains(ReportTypes.MyNetworkServiceCategories))
                        {
                            document.Add(new Paragraph("My Network - Service Categories")
                         .SetFontSize(16)
                         .SimulateBold()
                         .SetMarginBottom(25)
                         .SetTextAlignment(TextAlignment.LEFT));
                            // Two cards side by side in one row.
                            var categoriesTable = new Table(new float[] { 1, 1 })
                                .SetWidth(UnitValue.CreatePercentValue(100))
                                .SetMarginBottom(30);

                            // Checks the ToString of the top category for null or empty and falls
                            // back to "N/A", so a missing category draws the smaller N/A card.
                            AddAnalysisPair(categoriesTable, "Top Category by Referral Volume", !string.IsNullOrEmpty(report?.DashboardKPIsDto?.CategoryKPIsDto?.TopCategoryByReferral?.ToString()) ? report?.DashboardKPIsDto?.CategoryKPIsDto?.TopCategoryByReferral?.ToString() ?? "" : "N/A");
                            AddAnalysisPair(categoriesTable, "Top Category in Network", !string.IsNullOrEmpty(report?.DashboardKPIsDto?.CategoryKPIsDto?.TopCategoryInNetwork?.ToString()) ? report?.DashboardKPIsDto?.CategoryKPIsDto?.TopCategoryInNetwork?.ToString() ?? "" : "N/A");

                            document.Add(categoriesTable);
                        }

                        //My Network - Service Locations
                        if (reportTypes.Contains(ReportTypes.MyNetworkServiceLocations))
                        {
                            document.Add(new Paragraph("My Network - Service Locations")
                         .SetFontSize(16)
                         .SimulateBold()
                         .SetMarginBottom(25)
                         .SetTextAlignment(TextAlignment.LEFT));
                            var locationsTable = new Table(new float[] { 1, 1 })
                                .SetWidth(UnitValue.CreatePercentValue(100))
                                .SetMarginBottom(30);

                            AddAnalysisPair(locationsTable, "Top Location by Referral Volume", !string.IsNullOrEmpty(report?.DashboardKPIsDto?.EntityLocationsKPIsDto?.TopLocation?.ToString()) ? report?.DashboardKPIsDto?.EntityLocationsKPIsDto?.TopLocation?.ToString() ?? "" : "N/A");
                            // Shows cities and states as one card, for example 12 and 3 give
                            // "12/3"; a null chain leaves only "/".
                            AddAnalysisPair(locationsTable, "Total Cities/States in Network", report?.DashboardKPIsDto?.EntityLocationsKPIsDto?.TotalCities.ToString("N0")  +"/"+ report?.DashboardKPIsDto?.EntityLocationsKPIsDto?.TotalStates.ToString("N0"));
                            document.Add(locationsTable);
                        }

                        //Network Management - Network
                        if (reportTypes.Contains(ReportTypes.NetworkManagementNetwork))
                        {
                            document.Add(new Paragraph("Network Management - Network")
                         .SetFontSize(16)
                         .SimulateBold()
                         .SetMarginBottom(25)
                         .SetTextAlignment(TextAlignment.LEFT));
                            // Five network totals in five columns make one row.
                            var networkTable = new Table(new float[] { 1, 1, 1, 1, 1 })
                                .SetWidth(UnitValue.CreatePercentValue(100))
                                .SetMarginBottom(30);

                            AddAnalysisPair(networkTable, "Total Active Entities", report?.DashboardKPIsDto?.EntityMapKPIsVM?.ActiveEntities.ToString("N0") ?? "");
                            AddAnalysisPair(networkTable, "Total Active Providers", report?.DashboardKPIsDto?.EntityMapKPIsVM?.ActiveProviders.ToString("N0") ?? "");
                            AddAnalysisPair(networkTable, "Total States", report?.DashboardKPIsDto?.EntityMapKPIsVM?.TotalStates .ToString("N0") ?? "");
                            AddAnalysisPair(networkTable, "Total Counties", report?.DashboardKPIsDto?.EntityMapKPIsVM?.TotalCounties.ToString("N0") ?? "");
                            AddAnalysisPair(networkTable, "Total Cities", report?.DashboardKPIsDto?.EntityMapKPIsVM?.TotalCities.ToString("N0") ?? "");
                            document.Add(networkTable);
                        }

                        //Entities
                        if (reportTypes.Contains(ReportTypes.Entities))
                        {
                            document.Add(new Paragraph("Entities")
                        .SetFontSize(16)
                        .SimulateBold()
                        .SetMarginBottom(25)
                        .SetTextAlignment(TextAlignment.LEFT));
                            // This reuses the name entitiesTable from the block above. That compiles
                            // because each block has its own scope.
                            var entitiesTable = new Table(new float[] { 1, 1, 1})
                                .SetWidth(UnitValue.CreatePercentValue(100))
                                .SetMarginBottom(30);

                            // Three entity counts fill the three columns in one row.
                            AddAnalysisPair(entitiesTable, "Total Active Entities", report?.DashboardKPIsDto?.EntityKPIsDto?.ActiveCount.ToString("N0") ?? "");
                            AddAnalysisPair(entitiesTable, "Total Inactive Entities", report?.DashboardKPIsDto?.EntityKPIsDto?.InActiveCount.ToString("N0") ?? "");
                            AddAnalysisPair(entitiesTable, "Total Pending Entities", report?.DashboardKPIsDto?.EntityKPIsDto?.PendingCount.ToString("N0") ?? "");
                            document.Add(entitiesTable);
                        }

                        //Service Provider
                        if (reportTypes.Contains(ReportTypes.ServiceProvider))
                        {
                            document.Add(new Paragraph("Service Provider")
                        .SetFontSize(16)
                        .SimulateBold()
                        .SetMarginBottom(25)
                        .SetTextAlignment(TextAlignment.LEFT));
                            // Three service provider counts fill the three columns in one row.
                            var serviceProvidersTable = new Table(new float[] { 1, 1, 1 })
                                .SetWidth(UnitValue.CreatePercentValue(100))
                                .SetMarginBottom(30);

                            AddAnalysisPair(serviceProvidersTable, "Total Active Service Providers", report?.DashboardKPIsDto?.SPKPIsDto?.ActiveCount.ToString("N0") ?? "");
                            AddAnalysisPair(serviceProvidersTable, "Total Inactive Service Providers", report?.DashboardKPIsDto?.SPKPIsDto?.InActiveCount.ToString("N0") ?? "");
                            AddAnalysisPair(serviceProvidersTable, "Total Pending Service Provider", report?.DashboardKPIsDto?.SPKPIsDto?.PendingCount.ToString("N0") ?? "");
                            document.Add(serviceProvidersTable);
                        }
                    }                        
                }

                // This runs after the using block above has disposed the document, PDF and writer,
                // which finishes the file on disk before it is read back.
                using (var fileStream = new FileStream(localFilePath, FileMode.Open))
                {
                    byte[] fileBytes = new byte[fileStream.Length];
                    await fileStream.ReadAsync(fileBytes, 0, (int)fileStream.Length);
                    using (MemoryStream memoryStream = new MemoryStream(fileBytes))
                    {
                        // Wraps the bytes as an IFormFile because that is the shape CreateObject
                        // accepts; "file" is the form field name and fileName becomes the stored
                        // name.
                        IFormFile file = new FormFile(memoryStream, 0, memoryStream.Length, "file", fileName)
                        {
                            Headers = new HeaderDictionary(), ContentType = "application/pdf"
                        };
                        // The storage call awaits here, so the method's result is known only once
                        // the upload returns.
                        IDictionary<string, object> resultData = await objectStorageService.CreateObject(cloudStoragePath, file, fileName);
                        // A missing key, or a value that is not a string, leaves url empty instead
                        // of throwing.
                        if (resultData.ContainsKey("Url"))
                        {
                            url = resultData["Url"] as string ?? "";
                        }
                    }
                }
                // Returning inside try still runs the finally block, so the temp file is gone by
                // the time the caller gets the URL.
                return url;
            }
            finally
            {
                // Clean up the temporary file
                if (System.IO.File.Exists(localFilePath))
                {
                    // Exists is checked first because the file may never have been created if the
                    // PdfWriter failed.
                    System.IO.File.Delete(localFilePath);
                }
            }
        }

        /// <summary>
        /// Builds a rounded, borderless card filled with the given colour, with value in large bold
        /// white text above title in small white text. The font sizes default to 28 and 8 points.
        /// </summary>
        private iText.Layout.Element.Cell CreateStatusCell(string title, string value, Color color ,int topFontSize = 28, int bottomFontSize = 8)
        {
            return new iText.Layout.Element.Cell()
                .SetBackgroundColor(color) 
                .SetPadding(15)
                .SetMargin(5)
                .SetBorder(iText.Layout.Borders.Border.NO_BORDER)
                .SetBorderRadius(new iText.Layout.Properties.BorderRadius(10))
                .SetTextAlignment(iText.Layout.Properties.TextAlignment.CENTER)
                .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                .Add(new Paragraph(value)
                    .SetFontColor(ColorConstants.WHITE)
                    .SetFontSize(topFontSize) 
                    .SimulateBold())
                .Add(new Paragraph(title).SetFontColor(ColorConstants.WHITE).SetFontSize(bottomFontSize));
        }

        // Helper method for Analysis section items
        private void AddAnalysisPair(Table table, string label, string value)
        {
            // Only the exact string "N/A" takes this branch; the two branches differ only in the
            // value's font size, 16 here against 20, so short placeholder text looks less
            // prominent than a real figure.
            if(value == "N/A")
            {
                table.AddCell(new iText.Layout.Element.Cell()
                .SetBorder(iText.Layout.Borders.Border.NO_BORDER)
                .SetBorderRadius(new iText.Layout.Properties.BorderRadius(10))
                .SetBackgroundColor(ColorConstants.GRAY)
                .SetPadding(8)
                .SetMargin(15)
                .SetTextAlignment(iText.Layout.Properties.TextAlignment.CENTER)
                .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                .Add(new Paragraph(value)
                    .SetFontColor(ColorConstants.WHITE)
                    .SetFontSize(16)
                    .SimulateBold())
                .Add(new Paragraph(label)
                    .SetFontColor(ColorConstants.WHITE)
                    .SetFontSize(8)));
            }
            else
            {
                table.AddCell(new iText.Layout.Element.Cell()
                .SetBorder(iText.Layout.Borders.Border.NO_BORDER)
                .SetBorderRadius(new iText.Layout.Properties.BorderRadius(10))
                .SetBackgroundColor(ColorConstants.GRAY)
                .SetPadding(8)
                .SetMargin(15)
                .SetTextAlignment(iText.Layout.Properties.TextAlignment.CENTER)
                .SetVerticalAlignment(iText.Layout.Properties.VerticalAlignment.MIDDLE)
                .Add(new Paragraph(value)
                    .SetFontColor(ColorConstants.WHITE)
                    .SetFontSize(20)
                    .SimulateBold())
                .Add(new Paragraph(label)
                    .SetFontColor(ColorConstants.WHITE)
                    .SetFontSize(8)));
            }
        }

        #region Reports
        /// <summary>
        /// Writes the items in data as a table in a landscape A4 PDF at filePath, uploads it under
        /// fileName and returns the URL, or an empty string when the storage result has none. The
        /// reportColumns list picks and orders the properties, and columnHeadings, if long enough,
        /// supplies header text by position. The data sequence is enumerated more than once, so a
        /// lazily built query runs again each time.
        /// </summary>
        public async Task<string> ExportToPdf<T>(IEnumerable<T> data, string filePath, string fileName, List<string> columnHeadings, List<string>reportColumns, string reportName)
        {
            // An empty sequence throws before any file is created.
            if (data == null || !data.Any())
                throw new ArgumentException("No data to export", nameof(data));

            // Get properties that match our column names, in the order the columns were asked for,
            // so each heading stands over its own column
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => reportColumns == null || reportColumns.Count == 0 || reportColumns.Contains(p.Name, StringComparer.OrdinalIgnoreCase))
                .OrderBy(p => reportColumns?.FindIndex(c => string.Equals(c, p.Name, StringComparison.OrdinalIgnoreCase)) ?? 0)
                .ToList();

            // Thrown when reportColumns names no public instance property of T. Names that match
            // no property are simply ignored.
            if (!properties.Any())
                throw new InvalidOperationException("No matching properties found to export.");

            // The writer creates the file at filePath, so that path also serves as the local
            // scratch location before upload.
            using (var writer = new PdfWriter(filePath))
            using (var pdf = new PdfDocument(writer))
            {
                // Create document with A4 landscape orientation for wider tables
                // Pages stay open until the document closes, so the page numbers below can still be
                // drawn on every page.
                var document = new Document(pdf, PageSize.A4.Rotate(), false);

                // Add report header
                var header = new Paragraph(reportName)
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetFontSize(18)
                    .SetFont(PdfFontFactory.CreateFont("Helvetica-Bold"));
                document.Add(header);

                // Add generation date
                var dateInfo = new Paragraph($"Generated on: {DateTime.Now:yyyy-MM-dd HH:mm:ss}")
                    .SetTextAlignment(TextAlignment.CENTER)
                    .SetFontSize(10)
                    .SetFontColor(iText.Kernel.Colors.DeviceGray.GRAY);
                document.Add(dateInfo);

                // Add some space
                document.Add(new Paragraph("\n"));

                // Widths come from property names and sampled values, not from columnHeadings, so
                // a long custom heading does not widen its column.
                var widths = CalculateColumnWidths(properties, data);
                // The percentages from CalculateColumnWidths sum to 100, and the table is
                // stretched to the full page width.
                var table = new Table(UnitValue.CreatePercentArray(widths));
                table.SetWidth(UnitValue.CreatePercentValue(100));
                // Both fonts are created once and shared by every cell, so they are not rebuilt
                // for each row.
                var headerFont = PdfFontFactory.CreateFont("Helvetica-Bold");
                var regularFont = PdfFontFactory.CreateFont("Helvetica");

                // Add headers
                if (columnHeadings != null && columnHeadings.Count >= properties.Count)
                {
                    // Headings pair with the ordered properties by index, so columnHeadings must
                    // list them in the same order as reportColumns. Extra headings past
                    // properties.Count are ignored.
                    for (int i = 0; i < properties.Count; i++)
                    {
                        var headerCell = new iText.Layout.Element.Cell()
                            .Add(new Paragraph(columnHeadings[i])
                                .SetFont(headerFont)
                                .SetFontColor(iText.Kernel.Colors.DeviceGray.WHITE))
                            .SetBackgroundColor(new iText.Kernel.Colors.DeviceRgb(70, 130, 180))
                            .SetTextAlignment(TextAlignment.CENTER)
                            .SetPadding(5)
                            .SetFontSize(10);
                        table.AddHeaderCell(headerCell);
                    }
                }
                else
                {
                    // Used when columnHeadings is null or too short; in that case every heading
                    // comes from GetDisplayName, even if some custom headings were given.
                    foreach (var prop in properties)
                    {
                        var headerCell = new iText.Layout.Element.Cell()
                            .Add(new Paragraph(GetDisplayName(prop))
                                .SetFont(headerFont)
                                .SetFontColor(iText.Kernel.Colors.DeviceGray.WHITE))
                            .SetBackgroundColor(new iText.Kernel.Colors.DeviceRgb(70, 130, 180))
                            .SetTextAlignment(TextAlignment.CENTER)
                            .SetPadding(5)
                            .SetFontSize(10);
                        table.AddHeaderCell(headerCell);
                    }
                }

                // Add rows
                int rowNum = 0;
                // Each item adds one cell per property in the same order as the headers, which
                // keeps the table's column count aligned.
                foreach (var item in data)
                {
                    foreach (var prop in properties)
                    {
                        // Reads the property by reflection; FormatValue turns null into an empty
                        // cell.
                        var value = FormatValue(prop.GetValue(item));
                        var cell = new iText.Layout.Element.Cell()
                            .Add(new Paragraph(value).SetFont(regularFont))
                            .SetPadding(5)
                            .SetFontSize(9)
                            .SetTextAlignment(TextAlignment.LEFT);

                        // rowNum starts at 0, so the second, fourth and later even-numbered rows
                        // get the light grey background.
                        if (rowNum % 2 == 1)
                        {
                            cell.SetBackgroundColor(new iText.Kernel.Colors.DeviceRgb(248, 248, 248));
                        }
                        table.AddCell(cell);
                    }
                    // Counts whole rows, not cells, so shading alternates per item.
                    rowNum++;
                }

                // Header cells added with AddHeaderCell repeat at the top of each page when the
                // table spans pages.
                document.Add(table);

                // Add page numbers at the bottom right
                int pageCount = pdf.GetNumberOfPages();
                // The page count is final only after the table has been laid out, which is why
                // numbering happens here and not while adding content.
                for (int pageNum = 1; pageNum <= pageCount; pageNum++)
                {
                    var page = pdf.GetPage(pageNum);
                    // NewContentStreamBefore places the page number in a stream drawn before the
                    // page's existing content.
                    var canvas = new PdfCanvas(
                        page.NewContentStreamBefore(),
                        page.GetResources(),
                        pdf
                    );
                    var pageSize = page.GetPageSize();
                    var layoutCanvas = new iText.Layout.Canvas(canvas, pageSize);

                    // Anchors the text 60 points in from the right edge and 20 up from the bottom,
                    // aligned right; on landscape A4, about 842 points wide, that point lies near
                    // x 782.
                    layoutCanvas.ShowTextAligned(
                        new Paragraph($"Page {pageNum} of {pageCount}")
                            .SetFontSize(8)
                            .SetFontColor(iText.Kernel.Colors.DeviceGray.GRAY),
                        pageSize.GetWidth() - 60,
                        20,
                        pageNum,
                        TextAlignment.RIGHT,
                        VerticalAlignment.BOTTOM,
                        0
                    );
                    // Closing the canvas finishes drawing on this page before the next page is
                    // handled.
                    layoutCanvas.Close();
                }

                // Closing the document flushes and closes the PdfDocument and its writer, so the
                // file is complete on disk before it is read back.
                document.Close();
                byte[] fileBytes;
                // Reads the whole file into a buffer sized to its length so the upload can work
                // from memory.
                using (var fileStream = new FileStream(filePath, FileMode.Open))
                {
                    fileBytes = new byte[fileStream.Length];
                    await fileStream.ReadAsync(fileBytes, 0, (int)fileStream.Length);
                }
                string url = string.Empty;

                // Upload the file to cloud storage
                using (MemoryStream memoryStream = new MemoryStream(fileBytes))
                {
                    IFormFile file = new FormFile(memoryStream, 0, memoryStream.Length, "file", fileName)
                    {
                        Headers = new HeaderDictionary(),
                        ContentType = "application/pdf"
                    };
                    // Unlike GenerateAndUploadPdfReport, this passes an empty storage path and an
                    // extra true argument to CreateObject.
                    IDictionary<string, object> resultData = await objectStorageService.CreateObject(string.Empty, file, fileName, true);

                    // Leaves url empty when the result lacks a "Url" key or holds a non-string
                    // value.
                    if (resultData.ContainsKey("Url"))
                    {
                        url = resultData["Url"] as string ?? "";
                    }

                    // The local file is deleted only after CreateObject has returned; if the
                    // upload throws, this line is not reached.
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }
                }

                // Empty string when no URL came back from storage.
                return url;
            }
        }

        /// <summary>
        /// Returns one width per property as a percentage of the table. Each raw width is 0.8 times
        /// the longest formatted value, with the name as the starting minimum, but never less than
        /// 1.2 times the name length and never more than 30. For example, a column named Name with
        /// values up to 20 characters gets max(16, 4.8) = 16, and a column named Id with values up
        /// to 3 characters gets max(2.4, 2.4) = 2.4. Their total of 18.4 normalises to about 87 and
        /// 13 percent.
        /// </summary>
        private float[] CalculateColumnWidths<T>(List<PropertyInfo> properties, IEnumerable<T> data)
        {
            var widths = new float[properties.Count];
            // Only the first 100 items are measured, so a longer value later in data does not
            // widen its column.
            var sampleData = data.Take(100).ToList();

            // Calculate widths based on content
            for (int i = 0; i < properties.Count; i++)
            {
                var prop = properties[i];
                // Property names are never empty, so every raw width is at least 1.2 and the total
                // used for normalising is never zero.
                var maxLength = prop.Name.Length; // Start with header length

                // Check sample of values to determine max length
                foreach (var item in sampleData)
                {
                    // Uses the same FormatValue text that the cells show, so the measured lengths
                    // match what is printed.
                    var value = FormatValue(prop.GetValue(item));
                    if (value.Length > maxLength)
                        maxLength = value.Length;
                }

                // Convert length to relative width (maximum 30)
                widths[i] = Math.Min(Math.Max(maxLength * 0.8f, prop.Name.Length * 1.2f), 30);
            }

            // Normalize widths to ensure they sum to 100%
            var totalWidth = widths.Sum();
            // Scales each width by 100 over the total so the widths always sum to 100 and fit the
            // table's full width.
            for (int i = 0; i < widths.Length; i++)
            {
                widths[i] = (widths[i] / totalWidth) * 100;
            }

            return widths;
        }

        /// <summary>
        /// Turns a property value into cell text: null becomes empty, dates keep only the date
        /// part, floating and decimal numbers get two decimals with group separators, and
        /// everything else uses its own ToString.
        /// </summary>
        private string FormatValue(object? value)
        {
            if (value == null) return string.Empty;

            switch (value)
            {
                // A nullable DateTime that holds a value boxes to a plain DateTime, so it also
                // matches this case.
                case DateTime date:
                    return date.ToString("yyyy-MM-dd");
                // N2 follows the current culture, so 1234.5 prints as "1,234.50" where commas
                // group digits.
                case decimal d:
                    return d.ToString("N2");
                case double db:
                    return db.ToString("N2");
                case float f:
                    return f.ToString("N2");
                // Integers fall through to here and print without group separators, unlike the N0
                // figures in the dashboard report.
                default:
                    return value.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Puts a space before every capital letter and trims the leading one, so "TotalCount"
        /// becomes "Total Count", while a run of capitals such as "ID" becomes "I D".
        /// </summary>
        private string GetDisplayName(PropertyInfo prop)
        {
            // Convert PascalCase to Title Case with spaces
            return Regex.Replace(prop.Name, "([A-Z])", " $1").Trim();
        }
        #endregion
    }
}
