/*
 * Builds customer survey reports as CSV or PDF files, records each generated report in the
 * database, and lists, renames and deletes those records. GenerateReport fetches surveys for a
 * date range through the survey service and maps them to report rows. It hands the rows to the CSV
 * or PDF generator, keeps the path that generator returns, and stores a Report row through
 * AddReportRecord using a context from a fresh DI scope. GetAllReports, UpdateReportName and
 * DeleteReport use the injected context and look reports up by the given user id. Every method
 * that shows times reads the timezone, date format and time format from the JWT service on each
 * call.
 */
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Services.Contract.Reports;
using Data.Utility.Helpers;
using Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Models;
using Models.DB;
using Models.DB.Users;
using Models.Dto.Dashboard;
using Models.Dto.Reports;
using Models.Dto.Surveys;
using Constants = Models.Utility.Constants;
using Models.VM;
using Models.VM.Reports;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Data.Services.Implementation
{
    public class SurveyReportService : BaseService, ISurveyReportService
    {
        /// <summary>
        /// Injected context used by listing, renaming and deleting; GenerateReport resolves its own
        /// scoped context instead.
        /// </summary>
        private readonly ApplicationDbContext _context;

        /// <summary>
        /// Used only by UpdateReportName, to rename the stored file object and read back its new
        /// URL.
        /// </summary>
        private readonly IGoogleCloudStorageService _objectStorageService;

        /// <summary>
        /// Source of the caller's timezone, date format and time format, read fresh in each public
        /// method.
        /// </summary>
        private readonly IJwtService _jwtService;

        /// <summary>
        /// Both generators return a path string, which GenerateReport stores as the report URL.
        /// </summary>
        private readonly ICsvReportGenerator _csvReportGenerator;
        private readonly IPdfReportGenerator _pdfReportGenerator;
        /// <summary>
        /// Lets GenerateReport create a DI scope and resolve a separate ApplicationDbContext for
        /// the record it writes.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        private readonly ISurveyService _surveyService;
        public SurveyReportService(ApplicationDbContext _context, IUnitOfWork unitOfWork, ICustomerService customerService, IGoogleCloudStorageService _objectStorageService, IJwtService jwtService, ICsvReportGenerator _csvReportGenerator, IPdfReportGenerator _pdfReportGenerator, IServiceProvider serviceProvider, ISurveyService surveyService)
        {
            this._context = _context;
            this._objectStorageService = _objectStorageService;
            this._jwtService = jwtService;
            this._csvReportGenerator = _csvReportGenerator;
            this._pdfReportGenerator = _pdfReportGenerator;
            _serviceProvider = serviceProvider;
            _surveyService = surveyService;
        }

        public async Task<ResponseModel> GenerateReport(SurveyReportVM request, string UserId, Guid tenantId)
        {
            // The scoped context is disposed when this using block ends, so AddReportRecord is
            // awaited inside it before the method returns.
            using (var scope = _serviceProvider.CreateScope())
            {
                var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                string timezone = _jwtService.ExtractTimezone();
                string dateFormat = _jwtService.ExtractDateFormat();
                string timeFormat = _jwtService.ExtractTimeFormat();
                // Starts as an empty object; if ReportFormat matches neither branch, this empty
                // object is returned with formatsDone 0, and a record is still added with an empty
                // path.
                GeneratedFile generatedFiles = new GeneratedFile();
                // From and To name the file, formatted with the user's date format, and bound the
                // surveys the query below returns; its search term is empty.
                string baseFileName = "CustomerSurvey_Report_" + request.From.ToString(dateFormat).Replace('/', '-') + "_" + request.To.ToString(dateFormat).Replace('/', '-');
                // Each export branch below that completes adds one, and the count is returned in
                // the response data.
                int formatsDone = 0;
                string tempFilePath = string.Empty;
                string uploadedFilePath = string.Empty;
                // Only the date range and timezone narrow the query here. The result's Data is
                // cast straight to List<CustomerSurveyDto> before mapping, so the mapping relies
                // on the survey service returning that list type.
                var data = await _surveyService.GetCustomerSurveys(tenantId, new SearchPage<int>
                {
                    SearchTerm = string.Empty
                }, Timezone: timezone, From: request.From, To: request.To);

                var surveyReportData = Mapper.Map<List<CustomerSurveyDto>, List<SurveyReportDto>>((List<CustomerSurveyDto>)data.Data);
                // An empty range ends the call with status 500 and "No data found."; no file is
                // generated and no record is written.
                if (surveyReportData.Count == 0)
                {
                    return new ResponseModel
                    {
                        Title = baseFileName,
                        StatusCode = 500,
                        Errors = "No data found."
                    };

                }

                var report = new SurveyReport
                {
                    SurveyReportData = surveyReportData,
                    GeneratedAt = DateTime.UtcNow.ToString(),
                    ReportTypes = "Custome Survey Report",
                    Title = baseFileName
                };

                if (request.ReportFormat == Constants.ReportFormat.CSV)
                {
                    // Reflect the new title and generated time
                    report.Title = baseFileName + ".csv";
                    // Replaces the UTC GeneratedAt set above with the current time in the user's
                    // timezone, formatted as date format, a space, then time format.
                    report.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat);

                    try
                    {
                        // From here baseFileName carries the extension, so the record title, the
                        // response Title and the GeneratedFile name all end in ".csv".
                        baseFileName = baseFileName + ".csv";
                        tempFilePath = AppContext.BaseDirectory + "/" + baseFileName;
                        // The generator gets the rows, a local file path under the app's base
                        // directory, the chosen column headings and the display names of the
                        // selected columns. Its return value, not tempFilePath, becomes the stored
                        // path.
                        uploadedFilePath = await _csvReportGenerator.ExportToCsvFile(surveyReportData.AsEnumerable(), tempFilePath, baseFileName, request.ColumnHeadings, Constants.EnumHelper.ToDisplayNameList(request.SurveyReportColumns), true);

                    }
                    catch (Exception ex)
                    {
                        // An export failure returns 500 with the exception message before any
                        // record is added.
                        return new ResponseModel
                        {
                            Title = baseFileName,
                            StatusCode = 500,
                            Errors = ex.Message
                        };
                    }
                    generatedFiles = new GeneratedFile
                    {
                        Name = baseFileName,
                        Path = uploadedFilePath,
                        Type = "csv"
                    };
                    // Reached only when the export succeeded, so formatsDone counts completed
                    // files.
                    formatsDone++;
                }

                if (request.ReportFormat == Constants.ReportFormat.PDF)
                {
                    // Reflect the new title and generated time
                    report.Title = baseFileName + ".pdf";
                    // Same local-time formatting as the CSV branch, applied when PDF is requested.
                    report.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat);

                    try
                    {
                        baseFileName = baseFileName + ".pdf";
                        tempFilePath = AppContext.BaseDirectory + baseFileName;
                        // Passes the title "Customer Survey Report" in place of the CSV flag. As
                        // in the CSV branch, the returned string is the path that is kept.
                        uploadedFilePath = await _pdfReportGenerator.ExportToPdf(surveyReportData.AsEnumerable(), tempFilePath, baseFileName, request.ColumnHeadings, Constants.EnumHelper.ToDisplayNameList(request.SurveyReportColumns), "Customer Survey Report");
                    }
                    catch (Exception ex)
                    {
                        // A PDF export failure also returns 500 with the message, and nothing is
                        // written to the database.
                        return new ResponseModel
                        {
                            Title = baseFileName,
                            StatusCode = 500,
                            Errors = ex.Message
                        };
                    }
                    generatedFiles = new GeneratedFile
                    {
                        Name = baseFileName,
                        Path = uploadedFilePath,
                        Type = "pdf"
                    };
                    formatsDone++;
                }

                try
                {
                    // Column headings are joined with '|', so ["Name", "Score"] is stored as
                    // "Name|Score". The type is the display name of Report_Types.Survey, and a
                    // UserId that does not parse as a Guid is stored as Guid.Empty.
                    await AddReportRecord(uploadedFilePath, String.Join('|', request.ColumnHeadings), Constants.EnumHelper.GetDisplayName(Models.Dto.Reports.Report_Types.Survey), baseFileName, Guid.TryParse(UserId, out var guid) ? guid : Guid.Empty, dbContext);
                }
                catch (Exception ex)
                {
                    // A failure here returns 500 even though the file was already exported.
                    return new ResponseModel()
                    {
                        Title = baseFileName,
                        StatusCode = 500,
                        Errors = ex.Message
                    };
                }

                // The single GeneratedFile is wrapped in a one-element collection, and IsEmailSent
                // is always false on this path.
                return new ResponseModel()
                {
                    Data = new ReportGenerationData { GeneratedFiles = [generatedFiles], IsEmailSent = false, formatsDone = formatsDone, baseFileName = baseFileName },
                    StatusCode = 200,
                    Title = baseFileName,
                };
            }
        }

        /// <summary>
        /// Stamps the record with UTC time and a new id, writes through the context the caller
        /// passes in, and returns true when SaveChangesAsync reports at least one row written.
        /// </summary>
        public async Task<bool> AddReportRecord(string filePath, string columns, string reportType, string title, Guid userId, ApplicationDbContext dbContext)
        {
            Report report = new Report()
            {
                GeneratedAt = DateTime.UtcNow,
                Id = Guid.NewGuid(),
                ReportTypes = reportType,
                Title = title,
                URL = filePath,
                UserId = userId.ToString(),
                Columns = columns
            };

            dbContext.Reports.Add(report);
            return await dbContext.SaveChangesAsync() is not 0;
        }

        /// <summary>
        /// Pages through the user's reports, newest first, optionally narrowed by type and a search
        /// filter. For pageNo 3 and pageSize 10, skip is 20; with 25 matches, hasNextPage is false
        /// (25 &gt; 30 fails) and totalPages is 3.
        /// </summary>
        public async Task<ResponseModel> GetAllReports(Guid userId, string reportType, int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            try
            {
                var timezone = _jwtService.ExtractTimezone();
                var dateFormat = _jwtService.ExtractDateFormat();
                var timeFormat = _jwtService.ExtractTimeFormat();
                int skip = (pageNo - 1) * pageSize;

                var query = _context.Reports
                    .Include(x=>x.User)
                    .Where(x => x.UserId == userId.ToString());
                // An empty or whitespace-only reportType leaves the type unfiltered; otherwise the
                // type must match exactly.
                if (reportType.Trim().Length > 0)
                    query = query.Where(x => x.ReportTypes == reportType);

                // Search applies only when the term is non-empty and filterBy is non-zero. A
                // filterBy value matching neither case adds no filter. Both cases use substring
                // matching.
                if (!string.IsNullOrEmpty(searchTerm) && filterBy != 0)
                {
                    switch (filterBy)
                    {
                        case (int)Constants.FilterByListReports.ReportName:
                            query = query.Where(q => q.Title.Contains(searchTerm));
                            break;
                        case (int)Constants.FilterByListReports.ReportType:
                            query = query.Where(q => q.ReportTypes.Contains(searchTerm));
                            break;
                    }
                }

                // Ordering comes before Skip and Take so pages stay stable by generation time. The
                // projection joins first and last name with a space and formats GeneratedAt in the
                // user's timezone.
                var reports = await query
                    .OrderByDescending(q => q.GeneratedAt)
                    .Skip(skip)
                    .Take(pageSize)
                    .Select(q => new
                    {
                        q.Id,
                        q.Title,
                        q.ReportTypes,
                        q.Columns,
                        FullName = string.Format("{0} {1}", q.User.FirstName, q.User.LastName),
                        GeneratedAt = TimeZoneConverter.ConvertToTimezone(q.GeneratedAt, timezone).ToString(dateFormat + " " + timeFormat),
                        q.URL
                    })
                    .ToListAsync();

                // Counts the filtered query without paging, so totalCount and totalPages cover all
                // matches, not just this page.
                var count = await query.CountAsync();
                var hasNextPage = count > skip + pageSize;
                var hasPreviousPage = pageNo > 1;
                var totalPages = (int)Math.Ceiling((double)count / pageSize);

                return new ResponseModel()
                {
                    Data = new
                    {
                        hasNextPage,
                        hasPreviousPage,
                        pageNo,
                        totalCount = count,
                        totalPages,
                        pageSize,
                        reports
                    },
                    StatusCode = 200,
                    Title = "Customer Profiles"
                };
            }
            catch (Exception ex)
            {
                // Any exception, including a null reportType at Trim, becomes a 500 carrying the
                // exception message.
                return new ResponseModel()
                {
                    Data = null,
                    StatusCode = 500,
                    Title = "Customer Profiles!",
                    Errors = ex.Message
                };
            }
        }

        /// <summary>
        /// Renames one of the user's reports while keeping its extension. With a stored title
        /// "Q1.csv" and a requested title "Summary", both the storage object and the record become
        /// "Summary.csv".
        /// </summary>
        public async Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId)
        {
            try
            {
                var timezone = _jwtService.ExtractTimezone();
                var dateFormat = _jwtService.ExtractDateFormat();
                var timeFormat = _jwtService.ExtractTimeFormat();

                // The report must match both the id and the user id; otherwise the result is 404.
                var report = await _context.Reports.FirstOrDefaultAsync(r => r.Id == updateReportDto.Id && r.UserId == userId.ToString());
                if (report == null)
                {
                    return new ResponseModel()
                    {
                        Title = "No report found against given Id",
                        StatusCode = 404,
                        Data = null
                    };
                }

                // The duplicate check compares the full new title, extension included, against
                // every report in the table, not only this user's.
                var nameExist = await _context.Reports
                                    .Where(r => r.Title == updateReportDto.Title + Path.GetExtension(report.Title))
                                    .FirstOrDefaultAsync();

                if (nameExist != null)
                {
                    return new ResponseModel()
                    {
                        Title = "This name is already being used by another report! Please choose a different name.",
                        StatusCode = 409,
                        Data = null
                    };
                }

                // The storage object is renamed to the new title with the stored title's extension,
                // and the Title saved below carries the same extension.
                var renameResponse = await _objectStorageService.RenameObject(string.Empty, report.Title, updateReportDto.Title + Path.GetExtension(report.Title), true);

                // A null response or any status other than 200 returns 500 before the record is
                // changed.
                if (renameResponse?.StatusCode != 200)
                {
                    return new ResponseModel()
                    {
                        Title = "Some Error Occured! please try again later!",
                        StatusCode = 500,
                        Data = null
                    };
                }

                string newPath = "";
                // The rename response is read as a dictionary; if it has no "Url" entry, or the
                // entry is not a string, the stored URL becomes an empty string.
                var renameValues = (IDictionary<string, object>)renameResponse;
                if (renameValues.ContainsKey("Url"))
                {
                    newPath = renameValues["Url"] as string ?? "";
                }

                report.URL = newPath;
                // Path.GetExtension still sees the old title here, because Title is overwritten
                // only on this line.
                report.Title = updateReportDto.Title + Path.GetExtension(report.Title);

                // Runs only after the storage rename has succeeded.
                await _context.SaveChangesAsync();

                // Returns the updated fields with GeneratedAt shown in the user's local format.
                var reportUpdated = new
                {
                    Id = report.Id,
                    Title = report.Title,
                    ReportTypes = report.ReportTypes,
                    GeneratedAt = TimeZoneConverter.ConvertToTimezone(report.GeneratedAt, timezone).ToString(dateFormat + " " + timeFormat),
                    URL = report.URL
                };

                return new ResponseModel()
                {
                    Data = reportUpdated,
                    Title = "Report Name updated Successfully!",
                    StatusCode = 200
                };
            }
            catch(Exception)
            {
                // Exception details are dropped here; the caller only gets a generic 500.
                return new ResponseModel()
                {
                    StatusCode = 500,
                    Title = "Some Error Occured! Please try in a while!"
                };
            }
        }

        public async Task<ResponseModel> DeleteReport(Guid id, Guid userId)
        {
            try
            {
                // ExecuteDeleteAsync issues the delete directly in the database and returns the
                // number of rows removed.
                int res = await _context.Reports
                            .Where(r => r.Id == id && r.UserId == userId.ToString())
                            .ExecuteDeleteAsync();
                // Zero rows gives 404, whether the id does not exist or belongs to another user.
                if (res == 0)
                {
                    return new ResponseModel()
                    {
                        Title = "Customer Profiles",
                        StatusCode = 404,
                        Data = null,
                        Errors = "No report found for given id."
                    };
                }
                await _context.SaveChangesAsync();
                // The message includes the deleted-row count, for example "1 report deleted with
                // Id" followed by the id.
                return new ResponseModel()
                {
                    Data = $"{res} report deleted with Id {id}",
                    Title = "Report deleted Successfully!",
                    StatusCode = 200
                };
            }
            catch (Exception ex)
            {
                // Database errors come back as 500 with the exception message.
                return new ResponseModel()
                {
                    StatusCode = 500,
                    Title = "Customer Profiles!",
                    Errors = ex.Message
                };
            }
        }
    }
}
