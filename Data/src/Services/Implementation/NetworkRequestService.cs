/*
 * Builds network-request reports as CSV or PDF files and keeps a per-user record of each generated
 * report, along with listing, renaming and deleting those records. GenerateReport fetches every
 * request of one type through the entity request service and narrows the results into typed rows
 * with GetEntityDataLists. It hands those rows to the CSV or PDF generator and then stores a
 * report row through AddReportRecord, using a context taken from a fresh service scope.
 * GetAllReports, UpdateReportName and DeleteReport work on the injected context and touch only
 * reports whose user id matches the caller. Errors during export, saving, listing, renaming and
 * deleting are caught and returned as status codes in a ResponseModel.
 */
using AutoMapper;
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Services.Contract.Reports;
using Data.Utility.Helpers;
using Database;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Models;
using Models.DB;
using Models.DB.Users;
using Models.Dto;
using Models.Dto.CustomFields;
using Models.Dto.Dashboard;
using Models.Dto.Reports;
using Models.Utility.Constants;
using Models.VM;
using Models.VM.Reports;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using static System.Int32;

namespace Data.Services.Implementation
{

    /// <summary>
    /// Implements both the network request contract and the shared report contract, so the listing,
    /// renaming and deletion methods here serve whatever report type string the caller passes.
    /// </summary>
    public class NetworkRequestService : BaseService, INetworkRequestService, IReportsBaseService
    {
        /// <summary>
        /// Injected context used by GetAllReports, UpdateReportName and DeleteReport.
        /// GenerateReport saves through its own scoped context instead.
        /// </summary>
        private ApplicationDbContext _context;
        private IGoogleCloudStorageService _objectStorageService;
        private IJwtService _jwtService;
        private ICsvReportGenerator _csvReportGenerator;
        private IPdfReportGenerator _pdfReportGenerator;
        /// <summary>
        /// Used only to open the scope from which GenerateReport resolves its own
        /// ApplicationDbContext.
        /// </summary>
        private IServiceProvider _serviceProvider;
        private IEntityRequestService _entityRequestService;
        public NetworkRequestService(ApplicationDbContext _context, IUnitOfWork unitOfWork, ICustomerService customerService, IGoogleCloudStorageService _objectStorageService, IJwtService jwtService,
            ICsvReportGenerator _csvReportGenerator, IPdfReportGenerator _pdfReportGenerator, IServiceProvider serviceProvider, IEntityRequestService entityRequestService)
        {
            this._context = _context;
            this._objectStorageService = _objectStorageService;
            _jwtService = jwtService;
            this._csvReportGenerator = _csvReportGenerator;
            this._pdfReportGenerator = _pdfReportGenerator;
            _serviceProvider = serviceProvider;
            _entityRequestService = entityRequestService;
        }

        public async Task<ResponseModel> GenerateReport(NetworkRequestsVM request, string userId, string roleName, string timezone, bool isEntity)
        {
            // The scope and the context resolved from it are disposed when the method returns, so
            // the report record must be saved before then, which AddReportRecord does by awaiting
            // SaveChangesAsync.
            using var scope = _serviceProvider.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

            var dateFormat = _jwtService.ExtractDateFormat();
            var timeFormat = _jwtService.ExtractTimeFormat();
            GeneratedFile generatedFile = new GeneratedFile();
            string filepath = string.Empty;
            int formatsDone = 0;

            string fileName = string.Empty;
            string generatedPath = string.Empty;
            // The base name joins the report kind with the From and To dates in the user's date
            // format. Slashes become dashes so the dates cannot add path separators; for example,
            // dd/MM/yyyy is written as dd-MM-yyyy.
            switch (request.RequestType)
            {
                case Entity_RequestType.Entity:
                    fileName = $"EntityRequest_Report_{request.From.ToString(dateFormat).Replace('/', '-')}_{request.To.ToString(dateFormat).Replace('/', '-')}"; // base name
                    break;
                case Entity_RequestType.Category:
                    fileName = $"CategoryRequest_Report_{request.From.ToString(dateFormat).Replace('/', '-')}_{request.To.ToString(dateFormat).Replace('/', '-')}"; // base name
                    break;
                case Entity_RequestType.Location:
                    fileName = $"LocationRequest_Report_{request.From.ToString(dateFormat).Replace('/', '-')}_{request.To.ToString(dateFormat).Replace('/', '-')}"; // base name
                    break;
                case Entity_RequestType.Speciality:
                    fileName = $"SpecialityRequest_Report_{request.From.ToString(dateFormat).Replace('/', '-')}_{request.To.ToString(dateFormat).Replace('/', '-')}"; // base name
                    break;
                default:
                    // filepath is still empty here, so an unknown request type gets an empty base
                    // name.
                    fileName = filepath; // fallback
                    break;
            }
            filepath = fileName;

            bool isEmailSent = false;
            // The search page has an empty search term. The data returned by GetAll is whatever
            // that service yields for this type, user, role and entity flag.
            var searchPage = new SearchPage<RequestFilter>() { Data = new object(), SearchTerm = "" };
            var requestsResponse = await _entityRequestService.GetAll(request.RequestType, userId, roleName, timezone, isEntity, searchPage);
            // The as-cast yields null when Data is not a TableDisplayFieldsDto of
            // EntityRequestDto. GetEntityDataLists then returns empty lists, and the method
            // answers with "No data found."
            var requestData = (requestsResponse.Data as TableDisplayFieldsDto<EntityRequestDto>)?.Data;
            string reportName = string.Empty;
            // Location requests are titled as a service provider report, and this same label is
            // passed to the PDF generator as the report name.
            switch (request.RequestType)
            {
                case Entity_RequestType.Entity:
                    reportName = "Entity Request Report";
                    break;
                case Entity_RequestType.Speciality:
                    reportName = "Speciality Request Report";
                    break;
                case Entity_RequestType.Category:
                    reportName = "Category Request Report";
                    break;
                case Entity_RequestType.Location:
                    reportName = "Service Provider Report";
                    break;
                default:
                    reportName = string.Empty;
                    break;
            }

            NetworkRequestReport model = new NetworkRequestReport()
            {
                EntityRequestData = requestData,
                GeneratedAt = DateTime.UtcNow.ToString(),
                ReportTypes = reportName,
                Title = filepath
            };

            // Destructuring follows the tuple's declared order: entity, category, service
            // provider, speciality. Only the list matching the request type can hold rows.
            var (entityData, categoryData, serviceProviderData, specialityData) = GetEntityDataLists(requestData, request.RequestType);

            // Request types outside the four handled cases also stop here, because
            // GetEntityDataLists adds nothing for them.
            if (!entityData.Any() && !categoryData.Any() && !serviceProviderData.Any() && !specialityData.Any())
            {
                return new ResponseModel
                {
                    Title = filepath,
                    StatusCode = StatusCodes.Status500InternalServerError,
                    Errors = "No data found."
                };
            }


            // ReportFormat is compared for equality in each block, so at most one of the CSV and
            // PDF blocks runs. If neither matches, no file is produced, generatedPath stays empty
            // and formatsDone stays 0.
            if (request.ReportFormat == ReportFormat.CSV)
            {
                model.Title = filepath + ".csv";
                // The timestamp is converted from UTC into the caller's timezone and formatted
                // with the caller's date and time formats.
                model.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString($"{dateFormat} {timeFormat}");
                try
                {
                    // The extension is appended before the export, so the error response below,
                    // the stored record and the final response all carry the full file name.
                    filepath += ".csv";
                    var filePath = AppContext.BaseDirectory + "/" + filepath;
                    switch (request.RequestType)
                    {
                        case Entity_RequestType.Category:
                            // The selected column enums are turned into display names, and each
                            // request type uses its own column set; the generator returns the path
                            // that is later stored as the report URL.
                            generatedPath = await _csvReportGenerator.ExportToCsvFile(categoryData.AsEnumerable(), filePath, filepath, request.ColumnHeadings, EnumHelper.ToDisplayNameList(request.CategoryRequestColumns), true);
                            break;
                        case Entity_RequestType.Location:
                            generatedPath = await _csvReportGenerator.ExportToCsvFile(serviceProviderData.AsEnumerable(), filePath, filepath, request.ColumnHeadings, EnumHelper.ToDisplayNameList(request.ServiceProviderRequestColumns), true);
                            break;
                        case Entity_RequestType.Speciality:
                            generatedPath = await _csvReportGenerator.ExportToCsvFile(specialityData.AsEnumerable(), filePath, filepath, request.ColumnHeadings, EnumHelper.ToDisplayNameList(request.SpecialityRequestColumns), true);
                            break;
                        case Entity_RequestType.Entity:
                            generatedPath = await _csvReportGenerator.ExportToCsvFile(entityData.AsEnumerable(), filePath, filepath, request.ColumnHeadings, EnumHelper.ToDisplayNameList(request.EntityRequestColumns), true);
                            break;
                        default:
                            // This is reached only for types the empty-data check has not already
                            // rejected. The exception is caught below and returned as a 500.
                            throw new SwitchExpressionException(request.RequestType);
                    }
                }
                catch (Exception ex)
                {
                    // The exception message is returned to the caller, and no report record is
                    // written.
                    return new ResponseModel
                    {
                        Title = filepath,
                        StatusCode = StatusCodes.Status500InternalServerError,
                        Errors = ex.Message
                    };
                }

                generatedFile = new GeneratedFile()
                {
                    Name = filepath,
                    Path = generatedPath,
                    Type = "csv",
                };
                // formatsDone can only end as 0 or 1, since just one format block can run.
                formatsDone++;
            }

            // Same flow as the CSV block, except the generator also receives the report name for
            // the document heading.
            if (request.ReportFormat == ReportFormat.PDF)
            {
                model.Title = filepath + ".pdf";
                model.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString($"{dateFormat} {timeFormat}");
                try
                {
                    filepath += ".pdf";
                    var filePath = AppContext.BaseDirectory + filepath;
                    switch (request.RequestType)
                    {
                        case Entity_RequestType.Category:
                            generatedPath = await _pdfReportGenerator.ExportToPdf(categoryData.AsEnumerable(), filePath, filepath, request.ColumnHeadings, EnumHelper.ToDisplayNameList(request.CategoryRequestColumns), reportName);
                            break;
                        case Entity_RequestType.Location:
                            generatedPath = await _pdfReportGenerator.ExportToPdf(serviceProviderData.AsEnumerable(), filePath, filepath, request.ColumnHeadings, EnumHelper.ToDisplayNameList(request.ServiceProviderRequestColumns), reportName);
                            break;
                        case Entity_RequestType.Speciality:
                            generatedPath = await _pdfReportGenerator.ExportToPdf(specialityData.AsEnumerable(), filePath, filepath, request.ColumnHeadings, EnumHelper.ToDisplayNameList(request.SpecialityRequestColumns), reportName);
                            break;
                        case Entity_RequestType.Entity:
                            generatedPath = await _pdfReportGenerator.ExportToPdf(entityData.AsEnumerable(), filePath, filepath, request.ColumnHeadings, EnumHelper.ToDisplayNameList(request.EntityRequestColumns), reportName);
                            break;
                        default:
                            throw new SwitchExpressionException(request.RequestType);
                    }
                }
                catch (Exception ex)
                {
                    return new ResponseModel
                    {
                        Title = filepath,
                        StatusCode = StatusCodes.Status500InternalServerError,
                        Errors = ex.Message
                    };
                }

                generatedFile = new GeneratedFile()
                {
                    Name = filepath,
                    Path = generatedPath,
                    Type = "pdf",
                };
                formatsDone++;
            }

            try
            {
                // Column headings are joined with '|', so Name and Status are stored as
                // "Name|Status". A userId that is not a valid Guid is stored as Guid.Empty.
                await AddReportRecord(generatedPath, string.Join('|', request.ColumnHeadings), Report_Types.NetworkRequests.GetDisplayName(), filepath, Guid.TryParse(userId, out var g) ? g : Guid.Empty, context);
            }
            catch (Exception ex)
            {
                return new ResponseModel
                {
                    Title = filepath,
                    StatusCode = StatusCodes.Status500InternalServerError,
                    Errors = ex.Message
                };
            }

            // The response holds the single generated file. IsEmailSent is always false on this
            // path, and baseFileName carries the name with its extension.
            return new ResponseModel { Data = new ReportGenerationData() { GeneratedFiles = [generatedFile], IsEmailSent = isEmailSent, formatsDone = formatsDone, baseFileName = filepath }, StatusCode = 200, Title = filepath };
        }

        /// <summary>
        /// Splits the fetched rows by request type and maps them with AutoMapper into the row DTO
        /// each report kind exports. Because requestType is the same for every item, all rows land
        /// in one list. For example, three Category items give three category rows and three empty
        /// lists.
        /// </summary>
        private (List<Entity_RequestDto> entityData, List<Category_RequestDto> categoryData, List<Service_ProviderRequestDto> serviceProviderData, List<Speciality_RequestDto> specialityData) GetEntityDataLists(List<EntityRequestDto> data, Entity_RequestType requestType)
        {
            var entityData = new List<EntityRequestDto>();
            var specialityData = new List<EntityRequestDto>();
            var categoryData = new List<EntityRequestDto>();
            var serviceProviderData = new List<EntityRequestDto>();

            // A null input gives four empty lists, so the caller's "No data found" check covers a
            // failed fetch as well.
            if (data == null)
            {
                return (new List<Entity_RequestDto>(), new List<Category_RequestDto>(), new List<Service_ProviderRequestDto>(), new List<Speciality_RequestDto>());
            }

            // Request types other than the four cases add nothing, which leaves every list empty.
            foreach (var item in data)
            {
                switch (requestType)
                {
                    case Entity_RequestType.Entity:
                        {
                            entityData.Add(item);
                            break;
                        }
                    case Entity_RequestType.Category:
                        {
                            categoryData.Add(item);
                            break;
                        }
                    case Entity_RequestType.Location:
                        {
                            serviceProviderData.Add(item);
                            break;
                        }
                    case Entity_RequestType.Speciality:
                        {
                            specialityData.Add(item);
                            break;
                        }
                }
            }

            // Each list is mapped even when it is empty, so every tuple element is a non-null
            // list.
            var entityRows = Mapper.Map<List<EntityRequestDto>, List<Entity_RequestDto>>(entityData);
            var categoryRows = Mapper.Map<List<EntityRequestDto>, List<Category_RequestDto>>(categoryData);
            var specialityRows = Mapper.Map<List<EntityRequestDto>, List<Speciality_RequestDto>>(specialityData);
            var serviceProviderRows = Mapper.Map<List<EntityRequestDto>, List<Service_ProviderRequestDto>>(serviceProviderData);

            return (entityRows, categoryRows, serviceProviderRows, specialityRows);
        }

        /// <summary>
        /// Writes one Report row on the context passed in, with a fresh Id and the current UTC
        /// time. Save errors are not caught here; they reach the caller's handler.
        /// </summary>
        public async Task<bool> AddReportRecord(string filePath, string columns, string reportType, string title, Guid userId, ApplicationDbContext dbContext)
        {

            var record = new Models.DB.Report()
            {
                GeneratedAt = DateTime.UtcNow,
                Id = Guid.NewGuid(),
                ReportTypes = reportType,
                Title = title,
                URL = filePath,
                UserId = userId.ToString(),
                Columns = columns
            };

            dbContext.Reports.Add(record);

            // Returns true when at least one row was written. GenerateReport ignores this value
            // and relies on exceptions for failure.
            return await dbContext.SaveChangesAsync() > 0;

        }



        /// <summary>
        /// Lists the caller's reports newest first, one page at a time, with optional filters by
        /// type and search term. Paging details are returned next to the rows.
        /// </summary>
        public async Task<ResponseModel> GetAllReports(Guid userId, string reportType, int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            try
            {
                var timezone = _jwtService.ExtractTimezone();
                var dateFormat = _jwtService.ExtractDateFormat();
                var timeFormat = _jwtService.ExtractTimeFormat();

                // pageNo is 1-based. Page 3 with a pageSize of 10 skips 20 rows.
                var skip = (pageNo - 1) * pageSize;

                IQueryable<Models.DB.Report> query = _context.Reports.Include(x => x.User)
                            .Where(x => x.UserId == userId.ToString()).AsQueryable();

                // A blank or whitespace-only reportType disables the type filter. A null one
                // throws, which the catch turns into a 500.
                if (reportType.Trim().Length > 0)
                {
                    query = query.Where(x => x.ReportTypes == reportType);
                }

                // Searching applies only when there is both a term and a non-zero filter. Filter
                // values other than Title and ReportType are ignored.
                if (!string.IsNullOrEmpty(searchTerm) && filterBy != 0)
                {
                    switch ((ReportsSearchFilters)filterBy)
                    {
                        case ReportsSearchFilters.Title:
                            query = query.Where(q => q.Title.Contains(searchTerm));
                            break;
                        case ReportsSearchFilters.ReportType:
                            query = query.Where(q => q.ReportTypes.Contains(searchTerm));
                            break;
                    }
                }

                // Ordering comes before Skip and Take so that pages stay stable across requests.
                var pagedData = query
                            .OrderByDescending(q => q.GeneratedAt)
                            .Skip(skip)
                            .Take(pageSize);
                // GeneratedAt is converted to the caller's timezone and formatted with the date
                // and time formats from the token. FullName joins the owner's first and last name.
                var result = await pagedData.Select(q => new
                {
                    Id = q.Id,
                    Title = q.Title,
                    ReportTypes = q.ReportTypes,
                    Columns = q.Columns,

                    FullName = string.Format("{0} {1}", q.User.FirstName, q.User.LastName),
                    GeneratedAt = TimeZoneConverter.ConvertToTimezone(q.GeneratedAt, timezone).ToString($"{dateFormat} {timeFormat}"),
                    URL = q.URL
                }).ToListAsync();
                // The count runs on the filtered query without paging, so it reflects every
                // matching report.
                var totalRecords = await query.CountAsync();
                // With 25 matching reports and a pageSize of 10, page 2 gives 25 > 20, so hasNext
                // is true. Page 3 gives 25 > 30, so hasNext is false, and pages is the ceiling of
                // 2.5, which is 3.
                var hasNext = totalRecords > (skip + pageSize);
                var hasPrevious = pageNo > 1;
                var pages = (int)Math.Ceiling((double)totalRecords / pageSize);

                return new ResponseModel { Data = new { next = hasNext, prev = hasPrevious, page = pageNo, totalRecords = totalRecords, pages = pages, pageSize = pageSize, result = result }, StatusCode = 200, Title = "Customer Profiles" };
            }
            catch (Exception ex)
            {
                return new ResponseModel { Data = null, StatusCode = StatusCodes.Status500InternalServerError, Title = "Customer Profiles!", Errors = ex.Message };
            }
        }

        /// <summary>
        /// Renames a report in storage and in the database while keeping its file extension. The
        /// new title is checked against every stored report's title, not just the caller's.
        /// </summary>
        public async Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId)
        {
            try
            {
                var timezone = _jwtService.ExtractTimezone();
                var dateFormat = _jwtService.ExtractDateFormat();
                var timeFormat = _jwtService.ExtractTimeFormat();

                // Filtering by both the report id and the user id means another user's report is
                // treated as not found.
                var record = await _context.Reports.FirstOrDefaultAsync(r => r.Id == updateReportDto.Id && r.UserId == userId.ToString());

                if (record == null)
                {
                    return new ResponseModel
                    {
                        Title = "No report found against given Id",
                        StatusCode = 404,
                        Data = null
                    };
                }

                // The candidate title reuses the current extension, so renaming "summary.pdf" to
                // "Q1" checks for "Q1.pdf". Any existing match returns a 409.
                var existingReport = await _context.Reports
                    .Where(o => o.Title == updateReportDto.Title + Path.GetExtension(record.Title))
                    .FirstOrDefaultAsync();

                if (existingReport != null)
                {
                    return new ResponseModel
                    {
                        Title = "This name is already being used by another report! Please choose a different name.",
                        StatusCode = 409,
                        Data = null
                    };
                }

                // The storage object is renamed from the old title to the new one. Only a status
                // code of exactly 200 counts as success, and a null response also leads to the 500
                // below.
                var response = await _objectStorageService.RenameObject(string.Empty, record.Title, updateReportDto.Title + Path.GetExtension(record.Title), true);
                if (response?.StatusCode != 200)
                {
                    return new ResponseModel()
                    {
                        Title = "Some Error Occured! please try again later!",
                        StatusCode = 500,
                        Data = null
                    };
                }

                string preSignedURL = "";
                // The response is read as a dictionary for its Url entry. If the entry is missing
                // or is not a string, the stored URL becomes an empty string. A response that
                // cannot be cast throws, and the catch handles it.
                var dict = (IDictionary<string, object>)response;
                if (dict.ContainsKey("Url"))
                {
                    preSignedURL = dict["Url"] as string ?? "";
                }

                record.URL = preSignedURL;
                // The extension is taken from the old title before this line overwrites it.
                record.Title = updateReportDto.Title + Path.GetExtension(record.Title);

                // The database is updated only after the storage rename has succeeded.
                await _context.SaveChangesAsync();

                var updatedDto = new
                {
                    record.Id,
                    record.Title,
                    record.ReportTypes,
                    GeneratedAt = TimeZoneConverter.ConvertToTimezone(record.GeneratedAt, timezone).ToString($"{dateFormat} {timeFormat}"),
                    record.URL
                };
                
                return new ResponseModel() { Data = updatedDto, Title = "Report Name updated Successfully!", StatusCode = 200 };
            }
            catch (Exception)
            {
                // The exception detail is not returned; only a generic message goes back to the
                // caller.
                return new ResponseModel
                {
                    StatusCode = StatusCodes.Status500InternalServerError,
                    Title = "Some Error Occured! Please try in a while!"
                };
            }
        }

        /// <summary>
        /// Deletes one of the caller's report rows by id and returns 404 when nothing matched.
        /// </summary>
        public async Task<ResponseModel> DeleteReport(Guid id, Guid userId)
        {
            try
            {
                // ExecuteDeleteAsync issues the DELETE directly in the database without loading
                // the entity, and it returns the number of rows removed. Matching on the user id
                // stops one user from deleting another user's report.
                int res = await _context.Reports
                    .Where(r => r.Id == id && r.UserId == userId.ToString())
                    .ExecuteDeleteAsync();

                // Zero rows means the id does not exist or belongs to someone else, and both cases
                // are reported the same way.
                if (res == 0)
                {
                    return new ResponseModel
                    {
                        Title = "Customer Profiles",
                        StatusCode = 404,
                        Data = null,
                        Errors = "No report found for given id."
                    };
                }

                await _context.SaveChangesAsync();

                return new ResponseModel() { Data = $"{res} report deleted with Id {id}", Title = "Report deleted Successfully!", StatusCode = 200 };
            }
            catch (Exception ex)
            {
                return new ResponseModel
                {
                    StatusCode = StatusCodes.Status500InternalServerError,
                    Title = "Customer Profiles!",
                    Errors = ex.Message
                };
            }
        }
    }
}
