/*
 * Builds service-category reports for a tenant as CSV or PDF files, stores each generated file as
 * a Report row, and lets a user list, rename and delete their own report rows. GenerateReport
 * loads the tenant's categories with their creator and specialties and maps them to DTOs. It then
 * passes them to the CSV or PDF generator, which returns an uploaded path, and saves that path
 * through AddReportRecord on a database context taken from a fresh DI scope. The listing, rename
 * and delete methods use the injected context and find reports by the caller's user id, stored as
 * a string. Timezone, date format and time format are read from the JWT service on each call and
 * used to format the timestamps returned to the caller.
 */
using Database;
using Data.Services.Contract;
using Data.Services.Contract.Reports;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Models.DB.CategoriesSpecialty;
using Models.Dto.Reports;
using Models.Utility.Constants;
using Models.VM;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Data.Services.BaseServices;
using Microsoft.EntityFrameworkCore;
using Models;
using Models.Dto.Dashboard;
using Data.Utility.Helpers;
using Data.Utility;
using Models.DB;

namespace Data.Services.Implementation
{
    public class ServiceCategoryService : BaseService, IServiceCategoryService, IReportsBaseService
    {
        /// <summary>
        /// Injected context used by GetAllReports, UpdateReportName and DeleteReport;
        /// GenerateReport uses a scoped context instead.
        /// </summary>
        private readonly ApplicationDbContext _context;
        private readonly IGoogleCloudStorageService _objectStorageService;
        private readonly IJwtService _jwtService;
        private readonly ICsvReportGenerator _csvReportGenerator;
        private readonly IPdfReportGenerator _pdfReportGenerator;
        /// <summary>
        /// Used only to open a new DI scope in GenerateReport, so the report record is saved on its
        /// own ApplicationDbContext instance.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        public ServiceCategoryService(
            ApplicationDbContext _context,
            IUnitOfWork unitOfWork,
            ICustomerService customerService,
            IGoogleCloudStorageService _objectStorageService,
            IJwtService jwtService,
            ICsvReportGenerator _csvReportGenerator,
            IPdfReportGenerator _pdfReportGenerator,
            IServiceProvider serviceProvider)
        {
            this._context = _context;
            this._objectStorageService = _objectStorageService;
            this._jwtService = jwtService;
            this._csvReportGenerator = _csvReportGenerator;
            this._pdfReportGenerator = _pdfReportGenerator;
            this._serviceProvider = serviceProvider;
        }

        public async Task<ResponseModel> GenerateReport(ServiceCategoryVM request, Guid tenantId, string UserIdOrParentId, string UserId)
        {
            // The scope and the context resolved from it are disposed when the using block ends,
            // after AddReportRecord has saved the row.
            using (var scope = _serviceProvider.CreateScope())
            {
                var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

                var timezone = _jwtService.ExtractTimezone();
                var dateFormat = _jwtService.ExtractDateFormat();
                var timeFormat = _jwtService.ExtractTimeFormat();

                var generatedFiles = new GeneratedFile();

                // Both range dates are formatted with the user's date format and have '/' replaced
                // by '-', so a slash-separated format cannot put path separators into the file
                // name that is later joined onto AppContext.BaseDirectory.
                string baseFileName = $"ServiceCategories_Report_{request.From.ToString(dateFormat).Replace('/', '-')}_{request.To.ToString(dateFormat).Replace('/', '-')}";
                int formatsDone = 0;
                string path = string.Empty;
                string uploadedFilePath = string.Empty;
                bool isEmailSent = false;

                // Categories are filtered by tenant only; the requested From/To range shapes the
                // file name but does not filter rows here.
                var serviceCategories = await UnitOfWork.Category
                    .GetQueryable(x => x.TenantId.Equals(tenantId))
                    .Include(x => x.CreatedBy)
                    .Include(x => x.Specialties).ToListAsync();

                // An empty tenant returns status 500 with "No data found." and writes no file and
                // no Report row.
                if (serviceCategories.Count == 0)
                {
                    return new ResponseModel()
                    {
                        Title = baseFileName,
                        StatusCode = StatusCodes.Status500InternalServerError,
                        Errors = "No data found."
                    };
                }

                var mapperResponse = Mapper.Map<List<Category>, List<ServiceCategoryDto>>(serviceCategories);

                // GeneratedAt starts as the server's UTC time and is replaced in the matching
                // format branch by the time converted to the user's timezone, formatted as
                // "{dateFormat} {timeFormat}".
                ServiceCategoryReport reports = new ServiceCategoryReport
                {
                    ServiceCategories = mapperResponse,
                    GeneratedAt = DateTime.UtcNow.ToString(),
                    ReportTypes = Report_Types.ServiceCategories.GetDisplayName(),
                    Title = baseFileName
                };

                // The CSV and PDF branches are independent ifs, but ReportFormat holds one value,
                // so at most one runs. If neither matches, no file is produced, uploadedFilePath
                // stays empty, formatsDone stays 0, and a Report row with an empty URL is still
                // added below.
                if (request.ReportFormat == ReportFormat.CSV)
                {
                    reports.Title = $"{baseFileName}.csv";
                    reports.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString($"{dateFormat} {timeFormat}");
                    try
                    {
                        // The extension is appended to baseFileName itself, so the Report title,
                        // the response title and the GeneratedFile name all carry ".csv".
                        // UpdateReportName later reads this extension back with Path.GetExtension.
                        baseFileName = $"{baseFileName}.csv";
                        path = AppContext.BaseDirectory + "/" + baseFileName;

                        // The generator receives both a local path and an object name and returns
                        // the uploaded location, which becomes the Report URL. Column selection
                        // comes from request.ReportColumns converted to display names of
                        // ServiceCategoryColumns.
                        uploadedFilePath = await _csvReportGenerator.ExportToCsvFile(
                            data: mapperResponse.AsEnumerable(),
                            filePath: path,
                            objectName: baseFileName,
                            columnHeadings: request.ColumnHeadings,
                            reportColumns: request.ReportColumns.ToDisplayNameList<ServiceCategoryColumns>()
                        );

                    }
                    catch (Exception ex)
                    {
                        // An export failure returns early with the exception message, so no Report
                        // row is recorded for a failed file.
                        return new ResponseModel()
                        {
                            Title = baseFileName,
                            StatusCode = StatusCodes.Status500InternalServerError,
                            Errors = ex.Message
                        };
                    }

                    generatedFiles = new GeneratedFile()
                    {
                        Name = baseFileName,
                        Path = uploadedFilePath,
                        Type = "csv",
                    };

                    formatsDone++;
                }

                if (request.ReportFormat == ReportFormat.PDF)
                {
                    reports.Title = $"{baseFileName}.pdf";
                    reports.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString($"{dateFormat} {timeFormat}");
                    try
                    {
                        // The PDF branch mirrors the CSV branch, with ".pdf" appended to the name
                        // and a fixed report title passed to the generator.
                        baseFileName = $"{baseFileName}.pdf";
                        path = AppContext.BaseDirectory + baseFileName;

                        uploadedFilePath = await _pdfReportGenerator.ExportToPdf(
                            data: mapperResponse.AsEnumerable(),
                            filePath: path,
                            fileName: baseFileName,
                            columnHeadings: request.ColumnHeadings,
                            reportColumns: request.ReportColumns.ToDisplayNameList<ServiceCategoryColumns>(),
                            reportTitle: "Service Category Report"
                        );
                    }
                    catch (Exception ex)
                    {
                        return new ResponseModel()
                        {
                            Title = baseFileName,
                            StatusCode = StatusCodes.Status500InternalServerError,
                            Errors = ex.Message
                        };
                    }

                    generatedFiles = new GeneratedFile()
                    {
                        Name = baseFileName,
                        Path = uploadedFilePath,
                        Type = "pdf",
                    };

                    formatsDone++;
                }

                try
                {
                    // Column headings are stored as one '|'-joined string, for example
                    // "Name|Created By" for two headings. A UserId that is not a valid GUID falls
                    // back to Guid.Empty instead of failing.
                    await AddReportRecord(
                        filePath: uploadedFilePath,
                        columns: string.Join('|', request.ColumnHeadings),
                        reportType: Report_Types.ServiceCategories.GetDisplayName(),
                        title: baseFileName,
                        userId: Guid.TryParse(UserId, out var res) ? res : Guid.Empty,
                        dbContext
                    );
                }
                catch (Exception ex)
                {
                    return new ResponseModel()
                    {
                        Title = baseFileName,
                        StatusCode = StatusCodes.Status500InternalServerError,
                        Errors = ex.Message
                    };
                }

                // GeneratedFiles holds the single file built by whichever format branch ran.
                return new ResponseModel()
                {
                    Data = new ReportGenerationData
                    {
                        GeneratedFiles = [generatedFiles],
                        IsEmailSent = isEmailSent,
                        formatsDone = formatsDone,
                        baseFileName = baseFileName
                    },
                    StatusCode = StatusCodes.Status200OK,
                    Title = baseFileName
                };
            }
        }

        /// <summary>
        /// Takes the caller's context so GenerateReport can save on its scoped instance. It returns
        /// true when SaveChangesAsync reports at least one written row.
        /// </summary>
        public async Task<bool> AddReportRecord(string filePath, string columns, string reportType, string title, Guid userId, ApplicationDbContext dbContext)
        {
            var newReport = new Report()
            {
                GeneratedAt = DateTime.UtcNow,
                Id = Guid.NewGuid(),
                ReportTypes = reportType,
                Title = title,
                URL = filePath,
                UserId = userId.ToString(),
                Columns = columns
            };

            dbContext.Reports.Add(newReport);

            return await dbContext.SaveChangesAsync() != 0;
        }

        /// <summary>
        /// Returns one page of the user's reports, newest first, together with paging metadata. A
        /// null reportType makes Trim throw, and the catch turns that into a 500 response.
        /// </summary>
        public async Task<ResponseModel> GetAllReports(Guid userId, string reportType, int pageNo = 1, int pageSize = 10, int filterBy = (int)ServiceCategoryFilterOptions.All, string searchTerm = "")
        {
            try
            {
                var timezone = _jwtService.ExtractTimezone();
                var dateFormat = _jwtService.ExtractDateFormat();
                var timeFormat = _jwtService.ExtractTimeFormat();

                // Pages are 1-based: pageNo 3 with pageSize 10 skips 20 rows.
                var skipNumber = (pageNo - 1) * pageSize;

                var query = this._context.Reports
                    .Include(x => x.User)
                    .Where(x => x.UserId == userId.ToString());

                // A blank or whitespace reportType leaves the type unfiltered; otherwise it must
                // match exactly.
                if (reportType.Trim().Length > 0)
                {
                    query = query.Where(x => x.ReportTypes == reportType);
                }

                // Searching applies only when a term is given and filterBy is not All. A filterBy
                // value that matches neither case adds no filter.
                if (!string.IsNullOrEmpty(searchTerm) && filterBy != (int)ServiceCategoryFilterOptions.All)
                {
                    switch (filterBy)
                    {
                        case (int)ServiceCategoryFilterOptions.ReportName:
                            query = query.Where(q => q.Title.Contains(searchTerm));
                            break;
                        case (int)ServiceCategoryFilterOptions.ReportType:
                            query = query.Where(q => q.ReportTypes.Contains(searchTerm));
                            break;
                    }
                }

                // Ordering runs before Skip/Take so pages are stable by generation time. The
                // projection formats GeneratedAt in the user's timezone and builds FullName from
                // the related User's first and last names.
                var result = await query.OrderByDescending(q => q.GeneratedAt)
                    .Skip(skipNumber)
                    .Take(pageSize)
                    .Select(q => new
                    {
                        q.Id,
                        q.Title,
                        q.ReportTypes,
                        q.Columns,
                        FullName = string.Format("{0} {1}", q.User.FirstName, q.User.LastName),
                        GeneratedAt = TimeZoneConverter.ConvertToTimezone(q.GeneratedAt, timezone).ToString($"{dateFormat} {timeFormat}"),
                        q.URL
                    })
                    .ToListAsync();

                // The count runs on the filtered query without Skip/Take, so it covers every
                // matching report and not just the page.
                var totalCount = await query.CountAsync();
                // With 25 matches, pageNo 3 and pageSize 10: skipNumber is 20, 25 > 30 is false so
                // there is no next page, and totalPages is Ceiling(2.5) = 3.
                var hasNextPage = totalCount > skipNumber + pageSize;
                var hasPreviousPage = pageNo > 1;
                var totalPages = (int)Math.Ceiling(totalCount / (double)pageSize);

                return new ResponseModel
                {
                    Data = new
                    {
                        HasNextPage = hasNextPage,
                        HasPreviousPage = hasPreviousPage,
                        pageNo = pageNo,
                        totalCount = totalCount,
                        totalPages = totalPages,
                        pageSize = pageSize,
                        data = result
                    },
                    StatusCode = StatusCodes.Status200OK,
                    Title = "Get All Reports"
                };
            }
            catch (Exception ex)
            {
                return new ResponseModel
                {
                    Data = null,
                    StatusCode = StatusCodes.Status500InternalServerError,
                    Title = "Some Error Occured!"
                };
            }
        }

        /// <summary>
        /// Renames a report in object storage and in the database while keeping its file extension.
        /// For example, "Q1.csv" renamed to "Summary" becomes "Summary.csv".
        /// </summary>
        public async Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId)
        {
            try
            {
                var timezone = _jwtService.ExtractTimezone();
                var dateFormat = _jwtService.ExtractDateFormat();
                var timeFormat = _jwtService.ExtractTimeFormat();

                // The report must belong to the caller; otherwise the method returns 404.
                var report = await this._context.Reports.FirstOrDefaultAsync(r => r.Id == updateReportDto.Id && r.UserId == userId.ToString());

                if (report == null)
                {
                    return new ResponseModel
                    {
                        Title = "No report found against given Id",
                        StatusCode = StatusCodes.Status404NotFound,
                        Data = null
                    };
                }

                // The name-conflict check compares the full new title, extension included, against
                // reports of every user, not only the caller's.
                var existingReport = await this._context.Reports.Where(r => r.Title == updateReportDto.Title + Path.GetExtension(report.Title)).FirstOrDefaultAsync();

                if (existingReport != null)
                {
                    return new ResponseModel
                    {
                        Title = "This name is already being used by another report! Please choose a different name.",
                        StatusCode = StatusCodes.Status409Conflict,
                        Data = null
                    };
                }

                // The storage object is renamed before the row is touched. Any response whose
                // StatusCode is not 200, including a null result, ends the method with a 500
                // response.
                var renamedObject = await _objectStorageService.RenameObject(string.Empty, report.Title, updateReportDto.Title + Path.GetExtension(report.Title), true);

                if (renamedObject?.StatusCode != 200)
                {
                    return new ResponseModel
                    {
                        Title = "Some Error Occured! please try again later!",
                        StatusCode = StatusCodes.Status500InternalServerError,
                        Data = null
                    };
                }

                string url = "";

                // The rename result is read as a string-keyed dictionary. If it has no "Url"
                // entry, or that entry is not a string, the report URL becomes empty.
                var dict = (IDictionary<string, object>)renamedObject;

                if (dict.ContainsKey("Url"))
                {
                    url = dict["Url"] as string ?? "";
                }

                report.URL = url;
                // Path.GetExtension is evaluated on the old title before the assignment, so the
                // original extension is carried over.
                report.Title = updateReportDto.Title + Path.GetExtension(report.Title);

                await this._context.SaveChangesAsync();

                // The returned view formats GeneratedAt in the user's timezone and format,
                // matching what GetAllReports returns.
                var result = new
                {
                    report.Id,
                    report.Title,
                    report.ReportTypes,
                    GeneratedAt = TimeZoneConverter.ConvertToTimezone(report.GeneratedAt, timezone).ToString($"{dateFormat} {timeFormat}"),
                    report.URL
                };

                return new ResponseModel
                {
                    Data = result,
                    Title = "Report Name updated Successfully!",
                    StatusCode = StatusCodes.Status200OK
                };
            }
            catch (Exception ex)
            {
                return new ResponseModel
                {
                    StatusCode = StatusCodes.Status500InternalServerError,
                    Title = "Some Error Occured! Please try in a while!"
                };
            }
        }

        public async Task<ResponseModel> DeleteReport(Guid id, Guid userId)
        {
            try
            {
                // ExecuteDeleteAsync issues the delete directly in the database and returns the
                // number of affected rows. A row is deleted only when both the id and the owning
                // user match.
                var res = await this._context.Reports.Where(r => r.Id == id && r.UserId == userId.ToString()).ExecuteDeleteAsync();

                // Zero affected rows means the report does not exist or belongs to another user;
                // both cases return 404.
                if (res == 0)
                {
                    return new ResponseModel
                    {
                        Title = "No report found against given Id to delete",
                        StatusCode = StatusCodes.Status404NotFound,
                        Data = null
                    };
                }

                await this._context.SaveChangesAsync();

                return new ResponseModel
                {
                    Data = $"{res} report deleted with Id {id}",
                    Title = "Report deleted Successfully!",
                    StatusCode = StatusCodes.Status200OK
                };
            }
            catch (Exception ex)
            {
                return new ResponseModel
                {
                    StatusCode = StatusCodes.Status500InternalServerError,
                    Title = "Some Error Occured! Please try in a while!"
                };
            }
        }

        public Task<bool> SendReportGenerationEmail(Guid userId, string baseFileName, List<string> reportTypes, string generatedAt)
        {
            throw new NotImplementedException();
        }
    }
}
