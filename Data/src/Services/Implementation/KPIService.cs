/*
 * Builds referral reports from dashboard KPI data as CSV and/or PDF files, uploads them through
 * the report generators and keeps one Report row per run. It also lists, renames and deletes those
 * rows for one user. GenerateReport saves the row's URL as "csvPath,pdfPath", with an empty side
 * for a format that was not produced, and UpdateReportName relies on that layout to decide which
 * stored files to rename. The timezone and date/time formats are read from the JWT service on each
 * call and used only for displayed timestamps, while GeneratedAt is stored in UTC. GenerateReport,
 * GetAllReports, UpdateReportName and DeleteReport turn exceptions into a ResponseModel with
 * status 500.
 */
using AutoMapper;
using Data.Services.Contract;
using Data.Utility;
using Data.Utility.Helpers;
using Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using Models;
using Models.DB;
using Models.Dto.Dashboard;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Data.Services.Implementation
{
    public class KPIService : IKPIService
    {
        ApplicationDbContext context;
        IGoogleCloudStorageService objectStorageService;
        IJwtService jwtService;
        IDashboardService dashboardService;
        ICsvReportGenerator csvReportGenerator;
        IPdfReportGenerator pdfReportGenerator;

        public KPIService(ApplicationDbContext _context, IGoogleCloudStorageService _objectStorageService, IJwtService jwtService, IDashboardService dashboardService, ICsvReportGenerator _csvReportGenerator, IPdfReportGenerator _pdfReportGenerator)
        {
            context = _context;
            objectStorageService = _objectStorageService;
            this.jwtService = jwtService;
            this.dashboardService = dashboardService;
            this.csvReportGenerator = _csvReportGenerator;
            this.pdfReportGenerator = _pdfReportGenerator;
        }


        /// <summary>
        /// Fetches KPIs for the custom range req.from to req.to, builds each format whose name
        /// appears in req.format, records the run and returns the files made. The record's user id
        /// comes from the string UserId, and becomes Guid.Empty when that string does not parse.
        /// </summary>
        public async Task<ResponseModel> GenerateReport(GenerateReportDto req, Guid userId, string UserId, string UserIdOrParentId, string AdminId, Guid TenantId)
        {
            string timezone = jwtService.ExtractTimezone();
            string dateFormat = jwtService.ExtractDateFormat();
            string timeFormat = jwtService.ExtractTimeFormat();

            List<DashboardReport> reports = new List<DashboardReport>();
            List<GeneratedFile> generatedFiles = new List<GeneratedFile>();

            // The range goes into the name through the user's date format, and the same base name
            // is reused for the stored title and for both file names.
            string baseFileName = $"Referral_Report_{req.from.ToString(dateFormat)}_{req.to.ToString(dateFormat)}";
            // Ends at 0, 1 or 2. With 0 no file is made, but a record with URL "," is still
            // written.
            int formatsDone = 0;
            // Each path stays "" when its format is skipped, which produces the empty side of the
            // "csv,pdf" URL.
            string filePath = "";
            string savedFilePath = "";

            bool isEmailSent = false;

            DashboardKPIsDto dashboardReportDto = await dashboardService.DashboardKPIs(UserIdOrParentId, AdminId, TenantId, UserId, "custom", req.from, req.to);
            // One report wraps the KPI result, because the generators take a list.
            reports.Add(new DashboardReport { DashboardKPIsDto = dashboardReportDto });


            // Generate and save CSV report
            if (req.format.ToLower().Contains("csv"))
            {
                // Sets the title to the .csv name and stamps the time in the user's timezone. The
                // format is dateFormat, a space and timeFormat, since string plus char
                // concatenates.
                reports.ForEach(r =>
                {
                    r.Title = baseFileName + ".csv";
                    r.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + ' ' + timeFormat);
                });
                try
                {
                    // The returned path becomes the csv part of the stored URL.
                    filePath = await csvReportGenerator.GenerateAndUploadCsvReport(reports, "", req.reportTypes, baseFileName + ".csv", true);
                }
                catch (Exception ex)
                {
                    // Returns before any record is written. A PDF failure below also returns here,
                    // after the CSV upload has already run.
                    return new ResponseModel { Title = baseFileName, StatusCode = 500, Errors = ex.Message };
                }
                generatedFiles.Add(new GeneratedFile { Name = baseFileName, Path = filePath, Type = "csv" });

                formatsDone++;
            }
            // Generate and save PDF report
            if (req.format.ToLower().Contains("pdf"))
            {
                // Overwrites the .csv title and timestamp set above, so the PDF carries its own
                // name and time.
                reports.ForEach(r =>
                {
                    r.Title = baseFileName + ".pdf";
                    r.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + ' ' + timeFormat);
                });
                try
                {
                    savedFilePath = await pdfReportGenerator.GenerateAndUploadPdfReport(reports, "", req.reportTypes, baseFileName + ".pdf", UserId);
                }
                catch (Exception ex)
                {
                    return new ResponseModel { Title = baseFileName, StatusCode = 500, Errors = ex.Message };
                }
                generatedFiles.Add(new GeneratedFile { Name = baseFileName, Path = savedFilePath, Type = "pdf" });

                formatsDone++;
            }


            //Adding record to database
            try
            {
                // The two paths joined by a comma give, for example, "path," when only CSV ran.
                await AddDashboardReportRecord(filePath + ',' + savedFilePath, req.reportTypes, baseFileName, Guid.TryParse(UserId, out Guid user) ? user : Guid.Empty);
                // GeneratedAt is null when neither format ran, and then a UTC time string is used
                // instead.
                string generatedAt = reports.FirstOrDefault()?.GeneratedAt ?? DateTime.UtcNow.ToString();
                List<string> reportTypes = req.reportTypes.Select(r => r.ToString()).ToList();

                // The outcome is only passed back as IsEmailSent. An exception here still returns
                // 500, after the record has been saved.
                isEmailSent = await SendReportGenerationEmail(Guid.TryParse(UserId, out Guid userGuid) ? userGuid : Guid.Empty, baseFileName, reportTypes, generatedAt);
            }
            catch (Exception ex)
            {
                return new ResponseModel { Title = baseFileName, StatusCode = 500, Errors = ex.Message };
            }

            return new ResponseModel()
            {
                Data = new ReportGenerationData
                {
                    GeneratedFiles = generatedFiles,
                    IsEmailSent = isEmailSent,
                    formatsDone = formatsDone,
                    baseFileName = baseFileName

                },
                StatusCode = 200,
                Title = "Report Generated Successfully!"
            };
        }

        /// <summary>
        /// Stores GeneratedAt in UTC, the report types as comma-joined enum names and the user id
        /// as a string. It returns true when at least one row is saved. Exceptions are not caught
        /// here and go to the caller.
        /// </summary>
        public async Task<bool> AddDashboardReportRecord(string filePath, List<ReportTypes> reportTypes, string title, Guid userId)
        {
            context.Reports.Add(new Report
            {
                GeneratedAt = DateTime.UtcNow,
                Id = Guid.NewGuid(),
                ReportTypes = string.Join(',', reportTypes.Select(r => r.ToString())),
                Title = title,
                URL = filePath,
                UserId = userId.ToString()
            });
            return await context.SaveChangesAsync() > 0;
        }
        public async Task<ResponseModel> GetAllReports(Guid userId, int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {

            try
            {
                string timezone = jwtService.ExtractTimezone();
                string dateFormat = jwtService.ExtractDateFormat();
                string timeFormat = jwtService.ExtractTimeFormat();
                // For example, page 3 with size 10 skips 20 rows. A page of 1 or lower, including
                // 0 or a negative page, starts at row 0.
                int offset = ((pageNo - 1) * pageSize);
                if (pageNo <= 1)
                    offset = 0;

                // UserId is stored as text, so the Guid is compared through ToString.
                IQueryable<Report> reportsQuery = context.Reports.Where(x => x.UserId == userId.ToString()).AsQueryable();
                // A filter applies only when there is a search term and filterBy is nonzero. Any
                // other filterBy value leaves the list unfiltered.
                if (!string.IsNullOrEmpty(searchTerm) && filterBy != 0)
                {
                    switch (filterBy)
                    {
                        case (int)ReportsSearchFilters.Title: reportsQuery = reportsQuery.Where(q => q.Title.Contains(searchTerm)); break;
                        // A substring match on the comma-joined type names, so part of one name
                        // also matches.
                        case (int)ReportsSearchFilters.ReportType: reportsQuery = reportsQuery.Where(q => q.ReportTypes.Contains(searchTerm)); break;
                    }
                }
                // Sorts newest first before paging so the pages follow a fixed order. The timezone
                // formatting sits in the final projection, which EF Core runs on the client.
                var reports = await reportsQuery.OrderByDescending(q => q.GeneratedAt)
                    .Skip(offset)
                    .Take(pageSize)
                    .Select(q => new
                    {
                        q.Id,
                        q.Title,
                        q.ReportTypes,
                        GeneratedAt = TimeZoneConverter.ConvertToTimezone(q.GeneratedAt, timezone).ToString(dateFormat + ' ' + timeFormat),
                        q.URL
                    }).ToListAsync();

                // Counts the filtered rows without paging, in a second query.
                int count = reportsQuery.Count();
                // For example, 25 rows with page size 10: page 2 (offset 10) has a next page
                // because 25 > 20, page 3 (offset 20) does not because 25 > 30 is false, and
                // TotalPages is ceil(25/10) = 3.
                bool isNextPage = count > (offset + pageSize);
                bool isPreviousPage = (pageNo > 1);
                int totalPages = (int)Math.Ceiling((double)count / pageSize);

                return new ResponseModel()
                {
                    Data = new
                    {
                        isNextPage = isNextPage,
                        isPreviousPage = isPreviousPage,
                        pageNo = pageNo,
                        TotalRecords = count,
                        TotalPages = totalPages,
                        pageSize = pageSize,
                        reports = reports,
                    },
                    StatusCode = 200,
                    Title = "Success"
                };
            }
            catch (Exception ex)
            {
                // Any exception gives a fixed title, and the message is not returned.
                return new ResponseModel()
                {
                    Data = null,
                    StatusCode = 500,
                    Title = "Some Error Occured!"
                };
            }

        }

        /// <summary>
        /// Returns true whenever the user lookup completes, whether or not a user is found, and
        /// false only if it throws.
        /// </summary>
        public async Task<bool> SendReportGenerationEmail(Guid userId, string baseFileName, List<string> reportTypes, string generatedAt)
        {
            try
            {
                await context.Users.FindAsync(userId);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Renames a report's stored files first and then its record, so the record changes only
        /// after every rename it needs has succeeded.
        /// </summary>
        public async Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId)
        {
            try
            {
                string timezone = jwtService.ExtractTimezone();
                string dateFormat = jwtService.ExtractDateFormat();
                string timeFormat = jwtService.ExtractTimeFormat();

                // Only a report owned by userId matches. User is loaded so that its name can go
                // into the response.
                Report? report = await context.Reports.Include(x => x.User).Where(x => x.UserId == userId.ToString()).FirstOrDefaultAsync(r => r.Id == updateReportDto.Id);
                if (report == null)
                {
                    return new ResponseModel
                    {
                        Title = "No report found against given Id",
                        StatusCode = 404,
                        Data = null
                    };
                }

                // Checks the title against every user's reports, including this one. Renaming a
                // report to its current title therefore returns 409.
                Report? existingTitleReport = await context.Reports.FirstOrDefaultAsync(r => r.Title == updateReportDto.Title);
                if (existingTitleReport != null)
                {
                    return new ResponseModel
                    {
                        Title = "This name is already being used by another report! Please choose a different name.",
                        StatusCode = 409,
                        Data = null
                    };
                }


                // URL holds "csv,pdf" with an empty part for a format the report was not made in;
                // only the files that exist are renamed.
                bool hasCsv = !report.URL.StartsWith(','), hasPdf = !report.URL.EndsWith(',');
                // Renames the PDF first and then the CSV, and a skipped format leaves its result
                // null. For example, ",x.pdf" gives hasCsv false and hasPdf true, while ","
                // renames nothing.
                var pdfRename = hasPdf ? await objectStorageService.RenameObject("", report.Title + ".pdf", updateReportDto.Title + ".pdf") : null;
                var csvRename = hasCsv ? await objectStorageService.RenameObject("", report.Title + ".csv", updateReportDto.Title + ".csv", true) : null;

                // Fails when a rename that was needed returned null or a status other than 200.
                if ((hasPdf && pdfRename?.StatusCode != 200) || (hasCsv && csvRename?.StatusCode != 200))
                {
                    // A file already renamed goes back to its old name, so storage keeps matching the record.
                    if (pdfRename?.StatusCode == 200) await objectStorageService.RenameObject("", updateReportDto.Title + ".pdf", report.Title + ".pdf");
                    if (csvRename?.StatusCode == 200) await objectStorageService.RenameObject("", updateReportDto.Title + ".csv", report.Title + ".csv", true);
                    return new ResponseModel
                    {
                        Title = "Some Error Occured! please try again later!",
                        StatusCode = 500,
                        Data = null
                    };
                }


                string pdfUrl = "";
                // The rename result is read as a string-keyed dictionary. A skipped format casts
                // to null, so its URL part stays "".
                IDictionary<string, object> pdfDict = (IDictionary<string, object>)pdfRename;
                if (pdfDict?.ContainsKey("Url") == true)
                {
                    pdfUrl = pdfDict["Url"] as string ?? "";
                }
                string csvUrl = "";
                IDictionary<string, object> csvDict = (IDictionary<string, object>)csvRename;
                if (csvDict?.ContainsKey("Url") == true)
                {
                    csvUrl = csvDict["Url"] as string ?? "";
                }
                report.Title = updateReportDto.Title;
                // For example, a PDF-only report ends up as ",newPdfUrl", which keeps the layout
                // checked above.
                report.URL = $"{csvUrl},{pdfUrl}";

                await context.SaveChangesAsync();

                // The response shape carries the owner's full name and the display-formatted time.
                var updatedReport = new
                {
                    report.Id,
                    report.Title,
                    report.ReportTypes,
                    report.Columns,
                    UserName = report.User.FirstName + ' ' + report.User.LastName,
                    GeneratedAt = TimeZoneConverter.ConvertToTimezone(report.GeneratedAt, timezone).ToString(dateFormat + ' ' + timeFormat),
                    report.URL
                };

                return new ResponseModel
                {
                    Data = updatedReport,
                    Title = "Report Name updated Successfully!",
                    StatusCode = 200
                };
            }
            catch (Exception ex)
            {
                return new ResponseModel
                {
                    StatusCode = 500,
                    Title = "Some Error Occured! Please try in a while!"
                };

            }
        }


        /// <summary>
        /// Deletes only when both the id and the owner match, so another user's report counts as
        /// not found.
        /// </summary>
        public async Task<ResponseModel> DeleteReport(Guid id, Guid userId)
        {
            try
            {

                // ExecuteDeleteAsync runs the DELETE in the database straight away, without the
                // change tracker, and returns the number of rows removed.
                int res = await context.Reports.Where(r => r.Id == id && r.UserId == userId.ToString()).ExecuteDeleteAsync();
                if (res == 0)
                {
                    return new ResponseModel()
                    {
                        Title = "No report found against given Id to delete",
                        StatusCode = 404,
                        Data = null
                    };
                }
                // The delete is already applied at this point. This call saves only whatever else
                // the context is tracking.
                await context.SaveChangesAsync();
                return new ResponseModel()
                {
                    Data = $"{res} report deleted with Id {id}",
                    Title = "Report deleted Successfully!",
                    StatusCode = 200
                };
            }
            catch (Exception ex)
            {
                return new ResponseModel
                {
                    StatusCode = 500,
                    Title = "Some Error Occured! Please try in a while!"
                };

            }
        }

    }
}
