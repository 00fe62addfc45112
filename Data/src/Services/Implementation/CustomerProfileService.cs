/*
 * Builds customer-profile reports and manages each user's saved report records. GenerateReport
 * filters customers by a chosen date field and referral status, maps them to DTOs, passes them to
 * a CSV or PDF generator, and then records the file through AddReportRecord using the same scoped
 * context. GetAllReports, UpdateReportName and DeleteReport work on the Reports table, limited to
 * rows whose stored user id matches the caller. Display timestamps are converted with the timezone
 * and date/time formats read from the JWT service. Renaming changes the storage object first and
 * only then updates the row's title and URL.
 */
using AutoMapper;
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Services.Contract.Reports;
using Database;
using Google.Apis.Storage.v1.Data;
using MailKit.Security;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using MimeKit;
using Models;
using Models.Dto.Clients;
using Models.Dto.Dashboard;
using Models.Dto.Reports;
using Models.VM;
using Models.VM.Reports;
using System.IO.Compression;
using System.Web;
using System.Net.Http.Json;
using Google.Cloud.Storage.V1;
using System.Net.Mail;
using System.Security.Cryptography;
using Models.DB.Clients;
using Models.Utility.Constants;
using Data.Utility.Helpers;

namespace Data.Services.Implementation
{
    /// <summary>
    /// Serves both the customer-profile contract and the shared report-listing contract, so report
    /// records of other types are reachable through the listing, rename and delete methods.
    /// </summary>
    public class CustomerProfileService : BaseService, ICustomerProfileService, IReportsBaseService
    {
        private readonly ApplicationDbContext _dbContext;
        private readonly IGoogleCloudStorageService _storageService;
        private readonly IJwtService _jwtService;
        private readonly ICsvReportGenerator _csvReportGenerator;
        private readonly IPdfReportGenerator _pdfReportGenerator;
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// The injected context is the one used by listing, rename and delete; GenerateReport
        /// builds its own scoped context instead.
        /// </summary>
        public CustomerProfileService(ApplicationDbContext _context, IUnitOfWork unitOfWork, ICustomerService customerService, IGoogleCloudStorageService _objectStorageService, IJwtService jwtService, ICsvReportGenerator _csvReportGenerator, IPdfReportGenerator _pdfReportGenerator, IServiceProvider serviceProvider) {
            _dbContext = _context;
            _storageService = _objectStorageService;
            _jwtService = jwtService;
            this._csvReportGenerator = _csvReportGenerator;
            this._pdfReportGenerator = _pdfReportGenerator;
            _serviceProvider = serviceProvider;
        }
        /// <summary>
        /// UserIdOrParentId is used only by the referral-date filter. UserId is parsed into the
        /// owner of the saved record.
        /// </summary>
        public async Task<ResponseModel> GenerateReport(CustomerProfileVM request, string UserIdOrParentId, string UserId) {
            // The scope and its context are disposed when this method returns, so every database
            // call here, including AddReportRecord, must be given this dbContext.
            using var scope = _serviceProvider.CreateScope();
            var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            var timezone = _jwtService.ExtractTimezone();
            var dateFormat = _jwtService.ExtractDateFormat();
            var timeFormat = _jwtService.ExtractTimeFormat();
            GeneratedFile generatedFile = new GeneratedFile();
            // Slashes in the formatted dates become dashes so the name can be used as a file name;
            // a format such as MM/dd/yyyy yields segments shaped like MM-dd-yyyy.
            var fileName = "CustomerProfiles_Report_" + request.From.ToString(dateFormat).Replace('/', '-') + "_" + request.To.ToString(dateFormat).Replace('/', '-');
            // Both format branches test the same single ReportFormat value, so at most one runs
            // and this ends as 0 or 1.
            int formatsDone = 0;
            string filePath = string.Empty;
            string localPath = string.Empty;
            bool isEmailSent = false;
            // Creator, specialty and industry data are loaded with the customers so they are
            // already in memory when AutoMapper maps the list.
            var query = dbContext.Customers.Include(x => x.CreatedBy).Include(x => x.ServiceSpecialty).ThenInclude(x => x.Specialty).Include(x => x.ServiceIndustry).ThenInclude(x => x.Specialties).AsQueryable();
            switch (request.DateField)
            {
                // Both bounds are inclusive, so a To value at midnight leaves out rows later on
                // that day.
                case DateField.CreatedDate: query = query.Where(x => x.Created_at >= request.From && x.Created_at <= request.To); break;
                case DateField.DateOfInquiry: query = query.Where(x => x.InquiryDate >= request.From && x.InquiryDate <= request.To); break;
                // A customer passes when at least one of its in/out-bound entries was referred by
                // this user within the range.
                case DateField.ReferralDate: query = query.Where(x => x.InOutBounds != null && x.InOutBounds.Any(x => x.ReferById == UserIdOrParentId && x.Created_at >= request.From && x.Created_at <= request.To)); break;
                // An unrecognised date field applies no date filter, so the range is ignored.
                default: break;
            }
            // Referred means the customer has at least one in/out-bound entry. NotReferred means it
            // has none or the list is null. Any other status applies no activity filter.
            if (request.Status == Status.Referred) query = query.Where(x => x.InOutBounds != null && x.InOutBounds.Count > 0);
            if (request.Status == Status.NotReferred) query = query.Where(x => (x.InOutBounds == null || (x.InOutBounds != null && x.InOutBounds.Count == 0)));

            var customers = await query.ToListAsync();
            // With no matching customers the method stops here: no file is written and no report
            // record is added.
            if (customers.Count == 0)
                return new ResponseModel {
                    Title = fileName,
                    StatusCode = 500,
                    Errors = "No data found."
                };

            var customerProfiles = Mapper.Map<List<CustomerProfileDto>>(customers);
            // GeneratedAt starts as a UTC string and is replaced with a local-time string by
            // whichever format branch runs.
            var report = new CustomerProfileReport {
                CustomerProfile = customerProfiles,
                GeneratedAt = DateTime.UtcNow.ToString(),
                ReportTypes = "Customer Profile",
                Title = fileName
            };
            if (request.ReportFormat == ReportFormat.CSV)
            {
                // Title takes the extension before fileName is extended, so it carries exactly one
                // extension.
                report.Title = fileName + ".csv";
                // The generation time is shown in the caller's timezone using the date and time
                // formats from the token.
                report.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat);
                try
                {
                    // From here on fileName includes the extension, and that form becomes the
                    // record title and the returned baseFileName.
                    fileName += ".csv";
                    localPath = AppContext.BaseDirectory + "/" + fileName;
                    // The returned path, not localPath, is what gets stored as the report URL.
                    filePath = await _csvReportGenerator.ExportToCsvFile(customerProfiles.AsEnumerable(), localPath, fileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), true);
                }
                catch (Exception ex)
                {
                    // A generator failure returns the exception message with status 500, and no
                    // report record is saved.
                    return new ResponseModel
                    {
                        Title = fileName,
                        StatusCode = 500,
                        Errors = ex.Message
                    };
                }
                generatedFile = new GeneratedFile
                {
                    Name = fileName,
                    Path = filePath,
                    Type = "csv"
                };
                formatsDone++;
            }

            // Mirrors the CSV branch but calls the PDF generator, which also receives a document
            // heading.
            if (request.ReportFormat == ReportFormat.PDF)
            {
                report.Title = fileName + ".pdf";
                report.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat);
                try
                {
                    fileName += ".pdf";
                    localPath = AppContext.BaseDirectory + fileName;
                    filePath = await _pdfReportGenerator.ExportToPdf(customerProfiles.AsEnumerable(), localPath, fileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), "Customer Profile Report");
                }
                catch (Exception ex)
                {
                    // As with CSV, a failed export returns here before anything is saved to the
                    // database.
                    return new ResponseModel
                    {
                        Title = fileName,
                        StatusCode = 500,
                        Errors = ex.Message
                    };
                }
                generatedFile = new GeneratedFile
                {
                    Name = fileName,
                    Path = filePath,
                    Type = "pdf"
                };
                formatsDone++;
            }
            try
            {
                // Column headings are stored as one string joined by '|', and GetAllReports
                // returns that string unchanged. An unparseable UserId stores Guid.Empty as the
                // owner.
                await AddReportRecord(filePath, string.Join('|', request.ColumnHeadings), Report_Types.CustomerProfiles.GetDisplayName(), fileName, Guid.TryParse(UserId, out var result) ? result : Guid.Empty, dbContext);
            }
            catch (Exception ex)
            {
                // The file has already been produced at this point, so a failed save leaves the
                // file in place with no record pointing to it.
                return new ResponseModel
                {
                    Title = fileName,
                    StatusCode = 500,
                    Errors = ex.Message
                };
            }
            // GeneratedFiles holds the single file produced by whichever branch ran, and
            // isEmailSent is never changed in this method.
            return new ResponseModel
            {
                Data = new ReportGenerationData
                {
                    GeneratedFiles = [generatedFile],
                    IsEmailSent = isEmailSent,
                    formatsDone = formatsDone,
                    baseFileName = fileName,
                },
                StatusCode = 200,
                Title = fileName
            };
        }
        /// <summary>
        /// Returns true when SaveChanges reports at least one written row. The owner id is stored
        /// as a string, which is why lookups elsewhere compare with userId.ToString().
        /// </summary>
        public async Task<bool> AddReportRecord(string filePath, string columns, string reportType, string title, Guid userId, ApplicationDbContext dbContext)
        {
            var report = new Models.DB.Report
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
            return await dbContext.SaveChangesAsync() != 0;
        }
        /// <summary>
        /// pageNo is 1-based. Results are limited to the given user's reports.
        /// </summary>
        public async Task<ResponseModel> GetAllReports(Guid userId, string reportType, int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            try
            {
                string timezone = _jwtService.ExtractTimezone();
                string dateFormat = _jwtService.ExtractDateFormat();
                string timeFormat = _jwtService.ExtractTimeFormat();
                
                // For example, pageNo 3 with pageSize 10 skips 20 rows.
                var skipRows = (pageNo - 1) * pageSize;
                var query = _dbContext.Reports.Include(x => x.User).Where(x => x.UserId == userId.ToString()).AsQueryable();

                // An empty or whitespace reportType means no type filter. A null value throws
                // here, and the catch turns that into a 500 response.
                if (reportType.Trim().Length > 0)
                {
                    query = query.Where(x => x.ReportTypes == reportType);
                }

                // A search needs both a term and a non-zero filter. A filterBy value matching
                // neither case leaves the query unfiltered.
                if (!string.IsNullOrEmpty(searchTerm) && filterBy != 0)
                {
                    switch (filterBy)
                    {
                        case (int)ReportsSearchFilters.Title:
                            query = query.Where(q => q.Title.Contains(searchTerm));
                            break;
                        case (int)ReportsSearchFilters.ReportType:
                            query = query.Where(q => q.ReportTypes.Contains(searchTerm));

                            break;
                    }
                }

                // Newest reports come first, and sorting before Skip/Take keeps pages consistent.
                // The timezone conversion sits in the final Select, which EF Core evaluates on the
                // client after it reads the rows.
                var rows = await query.OrderByDescending(q => q.GeneratedAt)
                    .Skip(skipRows)
                    .Take(pageSize)
                    .Select(q => new
                    {
                       q.Id,
                       q.Title,
                       q.ReportTypes,
                       q.Columns,
                       FullName = $"{q.User.FirstName} {q.User.LastName}",
                       GeneratedAt = TimeZoneConverter.ConvertToTimezone(q.GeneratedAt, timezone).ToString(dateFormat + " " + timeFormat),
                       q.URL
                    })
                    .ToListAsync();
                // A second query counts every row matching the filters, ignoring the paging.
                int totalrows = await query.CountAsync();
                // With 25 rows, pageNo 3 and pageSize 10: 25 > 30 is false so there is no next
                // page, and totalPages is ceil(2.5) = 3.
                bool hasNext = totalrows > skipRows + pageSize;
                bool hasPrevious = pageNo > 1;
                int totalPages = (int)Math.Ceiling((double)totalrows / pageSize);

                return new ResponseModel
                {
                    Data = new
                    {
                        hasNext,
                        hasPrevious,
                        pageNo = pageNo,
                        totalrows = totalrows,
                        totalPages = totalPages,
                        pageSize = pageSize,
                        rows
                    },
                    StatusCode = 200,
                    Title = "Customer Profiles"
                };
            }
            catch (Exception e)
            {
                return new ResponseModel
                {
                    Data = null,
                    StatusCode = 500,
                    Title = "Customer Profiles!",
                    Errors = e.Message
                };
            }
        }
        /// <summary>
        /// Only the caller's own report can be renamed. The new title comes without an extension,
        /// and the extension is appended from the stored URL.
        /// </summary>
        public async Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId)
        {
            try
            {
                string timezone = _jwtService.ExtractTimezone();
                string dateFormat = _jwtService.ExtractDateFormat();
                string timeFormat = _jwtService.ExtractTimeFormat();
                // If the id exists but belongs to another user, this finds nothing and the method
                // returns 404.
                var report = await _dbContext.Reports.FirstOrDefaultAsync(r => r.Id == updateReportDto.Id && r.UserId == userId.ToString());
                if (report == null)
                {
                    return new ResponseModel()
                    {
                        Title = "No report found against given Id",
                        StatusCode = 404,
                        Data = null,
                    };
                }

                // Names are compared case-insensitively against every report in the table, not
                // only this user's reports, and the requested title is compared with the
                // extension it gets below.
                var reportWithTitle = await _dbContext.Reports.Where(r => r.Title.ToLower() == (updateReportDto.Title + Path.GetExtension(report.URL)).ToLower()).FirstOrDefaultAsync();
                if (reportWithTitle != null)
                {
                    return new ResponseModel()
                    {
                        Title = "This name is already being used by another report! Please choose a different name.",
                        StatusCode = 409,
                        Data = null,
                    };
                }

                // A URL ending in neither .pdf nor .csv adds no extension, so the title is used as
                // given.
                if (report.URL.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    updateReportDto.Title += ".pdf";
                }
                else if (report.URL.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
                {
                    updateReportDto.Title += ".csv";
                }

                // The storage object is looked up by the report's current title and given the new
                // title, extension included.
                var renameResponse = await _storageService.RenameObject(string.Empty, report.Title, updateReportDto.Title, isPublic:true);

                // A null response or any status other than 200 returns 500 before the database row
                // is touched.
                if (renameResponse?.StatusCode != 200)
				{
					return new ResponseModel
					{
						Title = "Some Error Occured! please try again later!",
						StatusCode = 500,
						Data = null
					};
				}
                string url = "";
                // The response is read as a dictionary. If there is no "Url" key, an empty URL is
                // stored; if the response is not a dictionary, the cast throws and the catch
                // returns 500.
                var renameValues = (IDictionary<string, object>)renameResponse;
                if (renameValues.ContainsKey("Url")) url = renameValues["Url"] as string ?? "";
                // These writes run only after the storage rename succeeded. If SaveChanges then
                // fails, the object has its new name while the row keeps the old title and URL.
                report.URL = url;
                report.Title = updateReportDto.Title;
                await _dbContext.SaveChangesAsync();
                // Carries the same fields as a listing row except the columns and the creator's
                // name.
                var updatedReport = new
                {
                    report.Id,
                    report.Title,
                    report.ReportTypes,
                    GeneratedAt = TimeZoneConverter.ConvertToTimezone(report.GeneratedAt, timezone).ToString(dateFormat + " " + timeFormat),
                    report.URL,
                };
                return new ResponseModel()
                {
                    Data = updatedReport,
                    Title = "Report Name updated Successfully!",
                    StatusCode = 200
                };
            }
            catch (Exception)
            {
                // Every exception gets the same generic message, and no detail is returned to the
                // caller.
                return new ResponseModel()
                {
                    StatusCode = 500,
                    Title = "Some Error Occured! Please try in a while!",
                };
            }
        }
        /// <summary>
        /// Deletes only a row that matches both the id and the owner, so another user's report id
        /// yields 404.
        /// </summary>
        public async Task<ResponseModel> DeleteReport(Guid id, Guid userId)
        {
            try
            {
                // ExecuteDeleteAsync sends the delete straight to the database without loading the
                // entity, and returns the number of rows removed.
                var res = await _dbContext.Reports.Where(r => r.Id == id && r.UserId == userId.ToString()).ExecuteDeleteAsync();
                // Zero affected rows covers both an unknown id and a report owned by someone else.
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
                await _dbContext.SaveChangesAsync();
                return new ResponseModel()
                {
                    Data = $"{res} report deleted with Id {id}",
                    Title = "Report deleted Successfully!",
                    StatusCode = 200
                };
            }
            catch (Exception e)
            {
                return new ResponseModel()
                {
                    StatusCode = 500,
                    Title = "Customer Profiles!",
                    Errors = e.Message
                };
            }
        }
        public Task<bool> SendReportGenerationEmail(Guid userId, string baseFileName, List<string> reportTypes, string generatedAt)
        {
            return Task.FromResult(false);
        }
    }
}
