/*
 * Builds service-location reports as CSV or PDF files and keeps a per-user register of the reports
 * it generates, which can then be listed, renamed and deleted. GenerateReport reads the addresses
 * of the admin's user entities and turns their ids into place names. It also converts timestamps
 * to the caller's timezone and formats, hands the rows to a CSV or PDF generator, and then stores
 * the returned URL through AddReportRecord. GetAllReports, UpdateReportName and DeleteReport list,
 * rename and remove those Report rows through the injected context, matching them on the owner's
 * user id. The timezone, date format and time format are read from the JWT service on each call,
 * so displayed times follow the caller's token.
 */
using AutoMapper;
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Services.Contract.Reports;
using Data.Utility.Helpers;
using Database;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Models;
using Models.Dto.Dashboard;
using Models.Dto.Reports;
using Models.DB;
using Models.DB.Users;
using Models.Utility.Constants;
using Models.VM;
using Models.VM.Reports;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;

namespace Data.Services.Implementation
{
    /// <summary>
    /// The service class for Service Locations.
    /// </summary>
    public class ServiceLocationService : BaseService, IServiceLocationService
    {
        /// <summary>
        /// Context used by GetAllReports, UpdateReportName and DeleteReport; GenerateReport saves
        /// through its own scoped context instead.
        /// </summary>
        private ApplicationDbContext _context;
        /// <summary>
        /// Used only by UpdateReportName, to rename the stored report object and obtain its new
        /// URL.
        /// </summary>
        private readonly IGoogleCloudStorageService _storageService;
        /// <summary>
        /// Source of the timezone, date format and time format applied to every timestamp this
        /// service returns.
        /// </summary>
        private readonly IJwtService jwtService;
        /// <summary>
        /// Writes the CSV file and returns the location that becomes the report's stored URL.
        /// </summary>
        private readonly ICsvReportGenerator _csvReportGenerator;
        /// <summary>
        /// Writes the PDF file and returns the location that becomes the report's stored URL.
        /// </summary>
        private readonly IPdfReportGenerator _pdfReportGenerator;
        /// <summary>
        /// Lets GenerateReport open its own dependency scope and resolve a separate
        /// ApplicationDbContext from it.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Resolves stored city, county and state ids into display names for each report row.
        /// </summary>
        private readonly ICityStateCountiesHelper _cityStateCountiesHelper;

        /// <summary>
        /// Initialize service layer for Service Locations
        /// </summary>
        /// <param name="_context"></param>
        /// <param name="unitOfWork"></param>
        /// <param name="customerService"></param>
        /// <param name="jwtService"></param>
        /// <param name="_objectStorageService"></param>
        /// <param name="env"></param>
        public ServiceLocationService(ApplicationDbContext _context, IUnitOfWork unitOfWork, ICustomerService customerService, IGoogleCloudStorageService _objectStorageService, IJwtService jwtService, ICsvReportGenerator _csvReportGenerator, IPdfReportGenerator _pdfReportGenerator, IServiceProvider serviceProvider, IHostingEnvironment _env, ICityStateCountiesHelper cityStateCountiesHelper)
        {
            // The parameters named with a leading underscore shadow the fields of the same name,
            // so the this. prefix is what makes the assignment target the field.
            this._context = _context; _storageService = _objectStorageService;
            this.jwtService = jwtService;
            this._csvReportGenerator = _csvReportGenerator;
            this._pdfReportGenerator = _pdfReportGenerator;
            this._serviceProvider = serviceProvider;
            this._cityStateCountiesHelper = cityStateCountiesHelper;
        }

        /// <summary>
        /// Generate the service locations report
        /// </summary>
        /// <param name="request"></param>
        /// <param name="adminId"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public async Task<ResponseModel> GenerateReport(ServiceLocationVM request, string adminId, string UserId, string statesJsonFilePath)
        {

            var response = new ResponseModel();
            // The context resolved from this scope is used only to save the report record, and it
            // is disposed when the using block ends, so it must not be kept beyond this method.
            using (var scope = this._serviceProvider.CreateScope())
            {
                var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

                // These three values are applied to every displayed time below: the row creation
                // times, the generation time and the file name dates.
                var timezone = jwtService.ExtractTimezone();
                var dateFormat = jwtService.ExtractDateFormat();
                var timeFormat = jwtService.ExtractTimeFormat();

                GeneratedFile generatedFile = new GeneratedFile();
                // Each '/' in the formatted From and To dates becomes '-', because this name is
                // later joined into a file path and used as the stored title.
                string baseFileName = "ServiceLocations_Report_" + request.From.ToString(dateFormat).Replace('/', '-') + "_" + request.To.ToString(dateFormat).Replace('/', '-');

                int formatsDone = 0;
                string fileUrl = String.Empty;
                string fullFilePath = String.Empty;
                bool isEmailSent = false;

                // ToArray runs the id query immediately, so the following filter receives a fixed
                // list of ids to match UserEntityId against.
                var userEntitiesIds = UnitOfWork.UserEntity.GetQueryable(x => x.UserId.Equals(adminId)).Select(x => x.Id).ToArray();

                // The helper lookups and the timezone conversion cannot become SQL, so EF Core
                // runs them in memory for each row of this final projection. The ! only silences
                // the compiler, so a lookup that returns null would throw when Name is read.
                // Created_by is empty when there is no creator, the first name alone when LastName
                // is empty, and "First Last" otherwise.
                var addresses = await UnitOfWork.EntityAddress.GetQueryable(x => userEntitiesIds.Contains(x.UserEntityId))
                    .Include(x => x.UserEntity)
                        .ThenInclude(x => x.CreatedBy)
                    .Select(x => new ServiceLocationDto()
                    {
                        City = _cityStateCountiesHelper.GetCityById(x.City)!.Name,
                        County = _cityStateCountiesHelper.GetCountyByStateIdAndCountyId(x.State, x.County)!.Name,
                        Created_at = TimeZoneConverter.ConvertToTimezone(x.Created_at, timezone).ToString(dateFormat + " " + timeFormat),
                        Created_by = x.UserEntity.CreatedBy != null ? (!string.IsNullOrEmpty(x.UserEntity.CreatedBy.LastName) ? string.Format("{0} {1}", x.UserEntity.CreatedBy.FirstName, x.UserEntity.CreatedBy.LastName) : string.Format("{0}", x.UserEntity.CreatedBy.FirstName)) : "",
                        Location = x.AddressLine1,
                        State = _cityStateCountiesHelper.GetStateById(x.State)!.Name ?? string.Empty,
                    })
                    .ToListAsync();


                // Check if service locations are found
                if (addresses.Count == 0)
                {
                    // Returns before any file or report record is created, with the date-based
                    // title and a "No data found." error.
                    response = new ResponseModel
                    {
                        Title = baseFileName,
                        StatusCode = 500,
                        Errors = "No data found."
                    };
                    return response;
                }

                var report = new ServiceLocationReport
                {
                    Servicelocations = addresses
                };

                report.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat);
                report.ReportTypes = EnumHelper.GetDisplayName(Report_Types.ServiceLocations);
                report.Title = baseFileName;

                // request.ReportFormat can match at most one of the CSV and PDF branches, so
                // formatsDone ends at 0 or 1. With any other format no file is produced, and the
                // report record is still saved with an empty URL.
                if (request.ReportFormat == ReportFormat.CSV)
                {
                    report.Title = baseFileName + ".csv";
                    report.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat);
                    try
                    {
                        // The extension is appended to baseFileName itself, so the generated file
                        // name, the saved record's title and the response title all carry ".csv".
                        // UpdateReportName later reads this extension back from the stored title.
                        baseFileName = baseFileName + ".csv";
                        fullFilePath = AppContext.BaseDirectory + "/" + baseFileName;
                        // The generator receives the chosen column headings and the display names
                        // of the selected columns, and whatever location it returns is kept as
                        // fileUrl.
                        fileUrl = await _csvReportGenerator.ExportToCsvFile(addresses.AsEnumerable(), fullFilePath, baseFileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), true);
                    }
                    catch (Exception ex)
                    {
                        // A generator failure returns its exception message with status 500, and
                        // no report record is saved.
                        response = new ResponseModel
                        {
                            Title = baseFileName,
                            StatusCode = 500,
                            Errors = ex.Message
                        };
                        return response;
                    }

                    generatedFile = new GeneratedFile()
                    {
                        Name = baseFileName,
                        Path = fileUrl,
                        Type = "csv"
                    };

                    formatsDone++;
                }

                // The PDF path mirrors the CSV one. The file name gains ".pdf", and the generator
                // also receives the heading text "Service Locations Report".
                if (request.ReportFormat == ReportFormat.PDF)
                {
                    report.Title = baseFileName + ".pdf";
                    report.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat);
                    try
                    {
                        baseFileName = baseFileName + ".pdf";
                        fullFilePath = AppContext.BaseDirectory + baseFileName;
                        fileUrl = await _pdfReportGenerator.ExportToPdf(addresses.AsEnumerable(), fullFilePath, baseFileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), "Service Locations Report");
                    }
                    catch (Exception ex)
                    {
                        // As with CSV, a generator failure returns here, before any database
                        // write.
                        response = new ResponseModel
                        {
                            Title = baseFileName,
                            StatusCode = 500,
                            Errors = ex.Message
                        };
                        return response;
                    }
                    generatedFile = new GeneratedFile()
                    {
                        Name = baseFileName,
                        Path = fileUrl,
                        Type = "pdf"
                    };

                    formatsDone++;
                }

                // The column headings are stored as one string joined by '|', so headings City and
                // State are saved as "City|State". A UserId that does not parse as a Guid is
                // stored as Guid.Empty instead of failing. The bool result of AddReportRecord is
                // not checked; only an exception changes the response.
                try
                {
                    // add to reports
                    await AddReportRecord(fileUrl, string.Join("|", request.ColumnHeadings), EnumHelper.GetDisplayName(Report_Types.ServiceLocations), baseFileName, Guid.TryParse(UserId, out Guid userGuid) ? userGuid : Guid.Empty, dbContext);
                }
                catch (Exception ex)
                {
                    response = new()
                    {
                        Title = baseFileName,
                        StatusCode = 500,
                        Errors = ex.Message,
                    };
                    return response;
                }

                // isEmailSent is never set to true in this method, so the result always reports
                // false, and GeneratedFiles holds the one file built above.
                response = new()
                {
                    Data = new ReportGenerationData
                    {
                        GeneratedFiles = [generatedFile],
                        IsEmailSent = isEmailSent,
                        formatsDone = formatsDone,
                        baseFileName = baseFileName
                    },
                    StatusCode = 200,
                    Title = baseFileName
                };

                return response;
            }
        }

        /// <summary>
        /// Add Report Record to db
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="columns"></param>
        /// <param name="reportType"></param>
        /// <param name="title"></param>
        /// <param name="userId"></param>
        /// <param name="dbContext"></param>
        /// <returns></returns>
        public async Task<bool> AddReportRecord(string filePath, string columns, string reportType, string title, Guid userId, ApplicationDbContext dbContext)
        {
            // add to registries
            Report report = new()
            {
                GeneratedAt = DateTime.UtcNow,
                Id = Guid.NewGuid(),
                ReportTypes = reportType,
                Title = title,
                URL = filePath,
                UserId = userId.ToString(),
                Columns = columns
            };

            // GeneratedAt is stored in UTC; GetAllReports and UpdateReportName convert it to the
            // caller's timezone when reading it.
            dbContext.Reports.Add(report);

            // Returns true when SaveChangesAsync reports at least one written row.
            return (await dbContext.SaveChangesAsync()) != 0;
        }

        /// <summary>
        /// Get All reports
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pageNo"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<ResponseModel> GetAllReports(Guid userId, string reportType, int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            var response = new ResponseModel();
            try
            {
                string timezone = jwtService.ExtractTimezone();
                string dateFormat = jwtService.ExtractDateFormat();
                string timeFormat = jwtService.ExtractTimeFormat();

                // calculate the number of records to skip based on the page number and page size
                int recordsToSkip = (pageNo - 1) * pageSize;

                // Only the reports owned by userId are considered; the User navigation supplies
                // the full name shown for each report.
                var reportsQuery = _context.Reports
                    .Include(x => x.User)
                    .Where(x => x.UserId == userId.ToString());
               
                // A blank or whitespace-only reportType keeps every type. A null reportType throws
                // here, and the catch below turns that into the 500 response.
                if (reportType.Trim().Length > 0)
                {
                    reportsQuery = reportsQuery.Where(x => x.ReportTypes == reportType);
                }

                // The search applies only when searchTerm is non-empty and filterBy is not All.
                // Filter values other than Title and ReportType match no case in the switch and
                // leave the query unfiltered.
                if (!String.IsNullOrEmpty(searchTerm) && filterBy != (int)ReportFilterBy.All)
                {
                    switch ((ReportFilterBy)filterBy)
                    {
                        case ReportFilterBy.Title:
                            reportsQuery = reportsQuery.Where(q => q.Title.Contains(searchTerm));
                            break;
                        case ReportFilterBy.ReportType:
                            reportsQuery = reportsQuery.Where(q => q.ReportTypes.Contains(searchTerm));
                            break;
                    }

                }

                // retrieve the reports with pagination applied
                var reports = await reportsQuery.OrderByDescending(q => q.GeneratedAt).Skip(recordsToSkip).Take(pageSize)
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

                // The count runs on the filtered query without Skip and Take, so it counts every
                // match, not just the current page. For example, pageNo 3 and pageSize 10 skip 20
                // records; with 25 matches, hasMoreRecords is false (25 > 30 fails) and totalPages
                // is Ceiling(2.5) = 3.
                var totalRecords = await reportsQuery.CountAsync();

                // check if there are any more records
                var hasMoreRecords = totalRecords > recordsToSkip + pageSize;
                var hasPrevMoreRecords = pageNo > 1;

                // calculate the total number of pages
                var totalPages = (int)Math.Ceiling((double)totalRecords / pageSize);

                response = new ResponseModel
                {
                    Data = new
                    {
                        hasMoreRecords,
                        hasPrevMoreRecords,
                        pageNo,
                        totalRecords,
                        totalPages,
                        pageSize,
                        reports
                    },
                    StatusCode = 200,
                    Title = "Service Locaitons"
                };
                return response;

            }
            catch (Exception ex)
            {
                // Any failure, including a null reportType, yields status 500 with no data and no
                // error text.
                response = new ResponseModel
                {
                    Data = null,
                    StatusCode = 500,
                    Title = "Service Locaitons"
                };
                return response;
            }
        }

        /// <summary>
        /// Rename the report
        /// </summary>
        /// <param name="renaming"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public async Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId)
        {
            try
            {
                var timezone = jwtService.ExtractTimezone();
                var dateFormat = jwtService.ExtractDateFormat();
                var timeFormat = jwtService.ExtractTimeFormat();
                // find the report with the provided reportId and specified 
                var report = await _context.Reports.FirstOrDefaultAsync(r => r.Id == updateReportDto.Id && r.UserId == userId.ToString());

                // A report owned by another user gives the same 404 as an id that does not exist.
                if (report == null)
                {
                    return new ResponseModel
                    {
                        Title = "Service Locaitons",
                        StatusCode = 404,
                        Data = null,
                        Errors = "No reports found for given id."
                    };
                }

                // The new title gets the old title's extension before the lookup, so renaming
                // "a.csv" to "b" checks for an existing "b.csv". This check matches reports of any
                // user, not only the caller's.
                if (await _context.Reports.Where(r => r.Title == updateReportDto.Title + Path.GetExtension(report.Title)).FirstOrDefaultAsync() != null)
                {
                    return new ResponseModel
                    {
                        Title = "Service Locaitons",
                        StatusCode = 409,
                        Data = null,
                    };
                }

                // The new object name gets the stored title's extension, so the report keeps its
                // type; the old object is found by the stored title, which already carries its
                // extension.
                var response = await _storageService.RenameObject("", report.Title, updateReportDto.Title + Path.GetExtension(report.Title), true);

                // Any status other than 200, or a null result, returns 500 before the database row
                // is changed, so the stored title and URL stay as they were.
                if (response?.StatusCode != 200)
                {
                    return new ResponseModel
                    {
                        Title = "Some Error Occured! please try again later!",
                        StatusCode = 500,
                        Data = null
                    };
                }

                string url = "";

                // The storage result is read as a string-keyed dictionary. If it has no "Url"
                // entry, or that entry is not a string, the report's URL is set to an empty
                // string.
                var responseDictionary = (IDictionary<string, object>)response;

                if (responseDictionary.ContainsKey("Url"))
                {
                    url = responseDictionary["Url"] as string ?? "";
                }

                report.URL = url;
                // The right-hand side still reads the old title, so the old extension is kept;
                // "ServiceLocations_Report_x.csv" renamed to "Q3" becomes "Q3.csv".
                report.Title = updateReportDto.Title + Path.GetExtension(report.Title);

                await _context.SaveChangesAsync();

                // The returned copy shows GeneratedAt in the caller's timezone and formats,
                // matching the layout of the rows from GetAllReports.
                var updatedReport = new
                {
                    Id = report.Id,
                    Title = report.Title,
                    ReportTypes = report.ReportTypes,
                    GeneratedAt = TimeZoneConverter.ConvertToTimezone(report.GeneratedAt, timezone).ToString(dateFormat + " " + timeFormat),
                    URL = report.URL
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
        /// Delete on report
        /// </summary>
        /// <param name="reportId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public async Task<ResponseModel> DeleteReport(Guid id, Guid userId)
        {
            try
            {
                // find the report with the provided reportId and specified 
                var deletedReportCount = await _context.Reports.Where(r => r.Id == id && r.UserId == userId.ToString()).ExecuteDeleteAsync();

                // Zero deleted rows covers both a missing id and a report owned by someone else.
                if (deletedReportCount == 0)
                {
                    return new ResponseModel
                    {
                        Title = "Service Locations",
                        StatusCode = 404,
                        Data = null,
                        Errors = "No reports found for given id"
                    };
                }

                await _context.SaveChangesAsync();

                // On success, Data carries a message with the deleted count, which is 1 for a
                // matching id.
                return new ResponseModel
                {
                    Data = $"{deletedReportCount} report deleted with Id {id}",
                    Title = "Report deleted Successfully!",
                    StatusCode = 200
                };

            }
            catch (Exception)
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
