/*
 * Builds entity and service-provider reports from an admin's user-entity records, writes them as a
 * CSV or PDF file through the injected generators, and saves a Report row for each generated file;
 * it also lists, renames and deletes those rows. Both generate methods follow the same path: read
 * the date and time formats from the JWT, load the matching UserEntity rows with their related
 * data, load linked records by entity type, map the rows to EntityReportDto, export, then call
 * AddReportRecord with a DbContext taken from a fresh DI scope. GetAllReports, UpdateReportName
 * and DeleteReport use the injected _context and match reports on the caller's id stored as a
 * string. Export and record-saving failures, and any failure in the three report-management
 * methods, come back as a ResponseModel with status 500.
 */
using AutoMapper;
using Database;
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Services.Contract.Reports;
using Data.Utility.Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Data;
using System.IO;
using System.Linq.Expressions;
using Models;
using Models.Dto.CategoriesSpecialty;
using Models.Dto.CustomFields;
using Models.Dto.Dashboard;
using Models.Dto.Reports;
using Models.Dto.User;
using Models.DB;
using Models.VM;
using Models.DB.CategoriesSpecialty;
using Models.DB.CustomFields;
using Models.DB.Surveys;
using Models.DB.Users;
using Models.Utility.Constants;

namespace Data.Services.Implementation
{
    /// <summary>
    /// Report service that reads through UnitOfWork and maps with Mapper, both used here but not
    /// declared in this class, and writes Report rows either through a scoped context or through
    /// _context.
    /// </summary>
    public class EntityReportService : BaseService, IEntityReportService, IReportsBaseService
    {
        /// <summary>
        /// Context used by the list, rename and delete methods. The generate methods save their
        /// Report row through a context resolved from a new scope instead.
        /// </summary>
        private readonly ApplicationDbContext _context;
        private readonly IGoogleCloudStorageService _objectStorageService;
        private readonly IJwtService _jwtService;
        private readonly ICsvReportGenerator _csvReportGenerator;
        private readonly IPdfReportGenerator _pdfReportGenerator;
        /// <summary>
        /// Used to open a DI scope per generation call, so the Report row is saved through a
        /// separately resolved ApplicationDbContext.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Turns the numeric city, state and county ids stored on addresses into display names for
        /// report rows.
        /// </summary>
        private readonly ICityStateCountiesHelper _cityStateCountiesHelper;
        /// <summary>
        /// Used only by GenerateReportServiceProvider, which hands it the UserEntity query together
        /// with the custom-field type.
        /// </summary>
        private readonly ITableConfigurationService _tableConfigurationService;

        /// <summary>
        /// Stores the collaborators in fields. unitOfWork and customerService are accepted but not
        /// assigned in this constructor.
        /// </summary>
        public EntityReportService(ApplicationDbContext _context, IUnitOfWork unitOfWork, ICustomerService customerService, IGoogleCloudStorageService _objectStorageService, IJwtService jwtService, ICsvReportGenerator _csvReportGenerator, IPdfReportGenerator _pdfReportGenerator, IServiceProvider serviceProvider, ICityStateCountiesHelper cityStateCountiesHelper, ITableConfigurationService tableConfigurationService)
        {
            this._context = _context;
            this._objectStorageService = _objectStorageService;
            this._jwtService = jwtService;
            this._csvReportGenerator = _csvReportGenerator;
            this._pdfReportGenerator = _pdfReportGenerator;
            this._serviceProvider = serviceProvider;
            this._cityStateCountiesHelper = cityStateCountiesHelper;
            this._tableConfigurationService = tableConfigurationService;
        }

        /// <summary>
        /// Builds an entity report for the UserEntity rows owned by adminId of the requested
        /// EntityType. UserId is parsed as a Guid for the saved Report row and falls back to
        /// Guid.Empty when it does not parse. Returns 200 with the generated file, or 500 with an
        /// error text when nothing matches or export or saving fails.
        /// </summary>
        public async Task<ResponseModel> GenerateReport(EntityReportVM request, string adminId, string UserId)
        {
            var response = new ResponseModel();

            // The scope is disposed when the method returns. Its context is passed to
            // AddReportRecord so the record is saved through it.
            using var scope = _serviceProvider.CreateScope();

            // Access a scoped service (ApplicationDbContext)
            var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

            // Extract date format from JWT token
            string timezone = _jwtService.ExtractTimezone();
            string dateFormat = _jwtService.ExtractDateFormat();
            string timeFormat = _jwtService.ExtractTimeFormat();

            GeneratedFile generatedFile = new();
            // Slashes in the formatted dates become dashes so they can sit in a file name. With a
            // format such as dd/MM/yyyy the name takes the form
            // Entity_Report_dd-MM-yyyy_dd-MM-yyyy, with the day, month and year filled in.
            string baseFileName = "Entity_Report_" + request.From.ToString(dateFormat).Replace('/', '-') + "_" + request.To.ToString(dateFormat).Replace('/', '-');


            // Counts the export branches that ran. Both branches compare ReportFormat with a
            // single value, so at most one runs and the count ends at 0 or 1.
            int formatsDone = 0;

            string localFilePath = string.Empty;
            string url = string.Empty;
            // Nothing in this method changes this flag, so the response always reports false.
            bool isEmailSent = false;


            TableDisplayFieldsDto<EntityReportDto> displayFieldsDto = new();
            // Keeps rows owned by adminId whose Entity is not Inactive and whose EntityType equals
            // the requested type. AsSplitQuery loads each collection Include in its own SQL query
            // instead of one joined result that multiplies rows, and AsNoTracking fits the
            // read-only use.
            var query = UnitOfWork.UserEntity
                .GetQueryable(x => x.UserId == adminId && x.Entity.Status != (int)Data.Utility.Constants.UserStatus.Inactive && x.EntityType == (int)request.EntityType)
                .Include(x => x.Entity).Include(x => x.EntityAddresses).ThenInclude(x => x.EntityAddressSpecialties)
                .ThenInclude(x => x.EntitySpecialty).Include(x => x.Category).Include(x => x.CreatedBy).Include(x => x.EntitySpecialties)
                .ThenInclude(x => x.Specialty).Include(x => x.CustomerSurvey).ThenInclude(x => x.CustomerSurveyQuestions).AsSplitQuery().AsNoTracking();



            List<EntitySpecialty> entitySpecialties = await UnitOfWork.EntitySpecialty.GetQueryable(x => x.UserEntityId != null).AsNoTracking().Include(x => x.Specialty).ToListAsync();

            // Empty defaults, so that the Entity-only lookups further down find nothing when the
            // request is for individuals.
            long[] serviceProviders = Array.Empty<long>();
            SPLinkedEntityAddress[] spLinkedEntityAddress = Array.Empty<SPLinkedEntityAddress>();
            SPLinkedEntityAddressSpecialty[] serviceProviderSpecialty = Array.Empty<SPLinkedEntityAddressSpecialty>();


            List<UserEntity> spEntitiesSlim = new List<UserEntity>();
            List<UserEntity> spEntitiesLinkedSlim = new List<UserEntity>();

            // The query runs here. The loaded rows then supply the id lists for the follow-up
            // queries.
            List<UserEntity> entities = await query.ToListAsync();

            // For individuals, loads the rows whose EntityLinkId matches any loaded EntityId. EF
            // translates Contains over the in-memory id list into an SQL IN clause.
            if (request.EntityType == Entity_Types.Individual)
            {
                // Collect the EntityIds from the query
                var entityIds = entities.Select(x => x.EntityId);

                // Query UserEntity where EntityLinkId exists in the collected EntityIds
                spEntitiesSlim = UnitOfWork.UserEntity
                    .GetQueryable(x => entityIds.Contains(x.EntityLinkId))
                    .AsNoTracking()
                    .Include(x => x.Entity) // Include related data
                    .ToList();
            }
            else if (request.EntityType == Entity_Types.Entity)
            {
                // Ids of loaded rows whose type is Individual. They select the linked-address rows
                // loaded next.
                serviceProviders = entities.Where(x => x.EntityType == (int)Entity_Types.Individual).Select(x => x.Id).ToArray();

                // Linked-address rows for those ids, with their EntityAddress loaded. ToArray runs
                // the query synchronously.
                spLinkedEntityAddress = UnitOfWork.SPLinkedEntityAddress.GetQueryable(x => serviceProviders.Contains(x.ServiceProviderId))
                .AsNoTracking()
                .Include(x => x.EntityAddress)
                .ToArray();

                // Specialty links for the linked addresses just loaded, with the specialty itself
                // loaded. It filters on the id list taken from the array above, so it must run
                // after that query.
                serviceProviderSpecialty = UnitOfWork.SPLinkedEntityAddressSpecialty.GetQueryable(x => spLinkedEntityAddress.Select(y => y.Id).Contains(x.SPLinkedEntityAddressId))
                    .AsNoTracking()
                    .Include(x => x.ServiceProviderSpecialty)
                    .ThenInclude(x => x.Specialty)
                    .ToArray();

                // Collect the linked EntityIds from the query
                var spEntitiesLinkedIds = entities.Select(x => x.EntityLinkId);

                // Query UserEntity where EntityId exists in the collected linked EntityIds
                spEntitiesLinkedSlim = UnitOfWork.UserEntity
                    .GetQueryable(x => spEntitiesLinkedIds.Contains(x.EntityId))
                    .AsNoTracking()
                    .Include(x => x.Entity) // Include related data
                    .ToList();
            }


            // Return early when nothing matches
            if (entities.Count == 0)
            {
                // An empty result is reported as 500 with "No data found." before any file is
                // written, so no Report row is saved. The check comes after the linked lookups,
                // which have already run.
                response.Title = baseFileName;
                response.StatusCode = 500;
                response.Errors = "No data found.";
                return response;
            }
            else
            {
                // Convert to DTO list


                var entitiesDto = Mapper.Map<List<EntityReportDto>>(entities);

                // Format the mapped values
                foreach (var item in entitiesDto)
                {
                    // Created_At is a string on the DTO. It is parsed with Convert.ToDateTime,
                    // which uses the current culture and returns DateTime.MinValue for null,
                    // shifted into the caller's timezone, and re-formatted as date format, a
                    // space, then time format.
                    item.Created_At = TimeZoneConverter.ConvertToTimezone(Convert.ToDateTime(item.Created_At), timezone).ToString(dateFormat + " " + timeFormat);

                    if (request.EntityType == Entity_Types.Individual)
                    {
                        // TryParse leaves the out value at 0 when parsing fails. County, city and
                        // state therefore fall back to id 0 for non-numeric text.
                        int.TryParse(item.County, out int county);
                        int city = int.TryParse(item.City, out int cit) ? cit : 0;
                        int state = int.TryParse(item.State, out int sta) ? sta : 0;
                        // City and State are overwritten with names here. The county lookup below
                        // still gets the numeric state id, because it was parsed into state before
                        // State was replaced.
                        item.City = _cityStateCountiesHelper.GetCityById(city).Name;
                        item.State = _cityStateCountiesHelper.GetStateById(state).Name;
                        // County ids are resolved within a state, so both the state id and the
                        // county id are passed.
                        item.County = _cityStateCountiesHelper.GetCountyByStateIdAndCountyId(state, county).Name;
                    }
                    else if (request.EntityType == Entity_Types.Entity)
                    {
                        // EntityServiceProviders is read as a single numeric provider id.
                        // Convert.ToInt64 returns 0 for null and throws FormatException for
                        // non-numeric text.
                        var linkedItems = spLinkedEntityAddress.Where(x => x.ServiceProviderId == Convert.ToInt64(item.EntityServiceProviders));

                        List<SPEntityAddressSpecialtyVM> spEntityAddressSpecialtyVMs = new List<SPEntityAddressSpecialtyVM>();

                        foreach (var linkedItem in linkedItems)
                        {
                            // Collects the Specialty ids attached to this one linked address
                            // through its specialty links.
                            int[] eachEntityAddressSpecialties = serviceProviderSpecialty.Where(y => y.SPLinkedEntityAddressId == linkedItem.Id)
                                .Select(y => y.ServiceProviderSpecialty)
                                .Select(i => i.Specialty.Id)
                                .ToArray();

                            // Pairs each linked address id with the specialty ids found for it.
                            spEntityAddressSpecialtyVMs.Add(new SPEntityAddressSpecialtyVM()
                            {
                                LinkEntityAddressId = linkedItem.EntityAddressId,
                                SpecialtyId = eachEntityAddressSpecialties
                            });
                        }
                    }
                }

                // Rows are ordered on the formatted CreatedAt strings read back as dates, so they
                // sort by time rather than as text.
                var allEntities = entitiesDto.OrderByDescending(x => DateTime.ParseExact(x.Created_At, dateFormat + " " + timeFormat, null)).ToList();

                // Groups the sorted rows, the generation time in the caller's timezone and the
                // title. Each export branch then updates Title and GeneratedAt.
                EntityReport report = new()
                {
                    EtitiesReportData = allEntities,
                    GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat),
                    ReportTypes = "Entity Report",
                    Title = baseFileName
                };

                // CSV export. On success the file details and count are recorded. On failure the
                // method returns 500 without saving a Report row.
                if (request.ReportFormat == ReportFormat.CSV)
                {
                    report.Title = baseFileName + ".csv";
                    report.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat);
                    try
                    {
                        // baseFileName now keeps the extension, so the saved Report title and the
                        // response title both end in .csv.
                        baseFileName = baseFileName + ".csv";
                         // Local path for the CSV file, built from the application base directory
                         // and the file name joined with "/".
                         localFilePath = AppContext.BaseDirectory + "/" + baseFileName;
                        // Generate CSV using extracted headers and data
                        url = await _csvReportGenerator.ExportToCsvFile<EntityReportDto>(allEntities.AsEnumerable(), localFilePath, baseFileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), true);
                    }
                    catch (Exception ex)
                    {
                        // The exception message is returned as the error, and the method ends here
                        // without saving a Report row.
                        response.Title = baseFileName;
                        response.StatusCode = 500;
                        response.Errors = ex.Message;
                        return response;
                    }

                    // Replaces the empty placeholder from the start of the method with the
                    // uploaded file's name, returned path and type.
                    generatedFile = new();
                    generatedFile.Name = baseFileName;
                    generatedFile.Path = url;
                    generatedFile.Type = "csv";
                    formatsDone += 1;
                }

                // PDF export. It follows the same pattern as the CSV branch, with a .pdf
                // extension.
                if (request.ReportFormat == ReportFormat.PDF)
                {
                    report.Title = baseFileName + ".pdf";
                    report.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat);
                    // Generate PDF
                    try
                    {
                        baseFileName = baseFileName + ".pdf";
                        // No separator is inserted here. AppContext.BaseDirectory normally ends
                        // with a directory separator.
                        localFilePath = AppContext.BaseDirectory + baseFileName;
                        // Passes the rows, the local path, the file name, the requested headings
                        // and column display names, plus the heading text "Entity Report".
                        url = await _pdfReportGenerator.ExportToPdf(allEntities.AsEnumerable(), localFilePath, baseFileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), "Entity Report");

                    }
                    catch (Exception ex)
                    {
                        response.Title = baseFileName;
                        response.StatusCode = 500;
                        response.Errors = ex.Message;
                        return response;
                    }

                    generatedFile = new();
                    generatedFile.Name = baseFileName;
                    generatedFile.Path = url;
                    generatedFile.Type = "pdf";
                    formatsDone += 1;
                }

                try
                {
                    // Saves a Report row with the export URL and the headings joined by '|'; for
                    // example, Name and Email give "Name|Email". The Entities report type is used,
                    // and a UserId that does not parse becomes Guid.Empty.
                    await AddReportRecord(url, String.Join('|', request.ColumnHeadings), Report_Types.Entities.GetDisplayName(), baseFileName, Guid.TryParse(UserId, out Guid id) ? id : Guid.Empty, dbContext);
                }
                catch (Exception ex)
                {
                    response.Title = baseFileName;
                    response.StatusCode = 500;
                    response.Errors = ex.Message;
                    return response;
                }
            }

            // Wraps the single generatedFile in the response. If neither export branch ran, it is
            // the empty instance created at the start and url is empty.
            response.Data = new ReportGenerationData()
            {
                GeneratedFiles = [generatedFile],
                IsEmailSent = isEmailSent,
                formatsDone = formatsDone,
                baseFileName = baseFileName
            };

            response.StatusCode = 200;
            response.Title = baseFileName;
            return response;
        }

        /// <summary>
        /// Builds the service-provider report. Here the timezone comes in as a parameter, and
        /// userId comes before adminId. Rows are mapped through UserEntityBasicDetails, with
        /// address, linked-provider, specialty and rating details, before being flattened into
        /// EntityReportDto rows for export.
        /// </summary>
        public async Task<ResponseModel> GenerateReportServiceProvider(EntityReportVM request, string userId, string adminId, string timezone)
        {
            var response = new ResponseModel();

            using var scope = _serviceProvider.CreateScope();

            // Access a scoped service (ApplicationDbContext)
            var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

            // Extract date format from JWT token
            string dateFormat = _jwtService.ExtractDateFormat();
            string timeFormat = _jwtService.ExtractTimeFormat();

            GeneratedFile generatedFile = new();
            string baseFileName = "ServiceProvider_Report_" + request.From.ToString(dateFormat).Replace('/', '-') + "_" + request.To.ToString(dateFormat).Replace('/', '-');


            int formatsDone = 0;

            string localFilePath = string.Empty;
            string url = string.Empty;
            bool isEmailSent = false;

            // Entity maps to "1" and any other type to "2". The value is passed as a string to the
            // table configuration call.
            int type = request.EntityType == Entity_Types.Entity ? 1 : 2;
            TableDisplayFieldsDto<UserEntityBasicDetails> displayFieldsDto = new();
            var query = UnitOfWork.UserEntity
                .GetQueryable(x => x.UserId == adminId && x.Entity.Status != (int)Data.Utility.Constants.UserStatus.Inactive && x.EntityType == (int)request.EntityType)
                .Include(x => x.Entity).Include(x => x.EntityAddresses).ThenInclude(x => x.EntityAddressSpecialties)
                .ThenInclude(x => x.EntitySpecialty).Include(x => x.Category).Include(x => x.CreatedBy).Include(x => x.EntitySpecialties)
                .ThenInclude(x => x.Specialty).Include(x => x.CustomerSurvey).ThenInclude(x => x.CustomerSurveyQuestions).AsSplitQuery().AsNoTracking();

            // Passes the custom-field type matching the request, the type string, displayFieldsDto
            // and the query. The local query is not reassigned afterwards, so the rows come from
            // the query as built above.
            await _tableConfigurationService.Get<UserEntityBasicDetails, UserEntity>(request.EntityType == Entity_Types.Individual ? CustomFieldsTypes.Individual : CustomFieldsTypes.Entity, type.ToString(), displayFieldsDto, query, true);


            List<UserEntity> userEntities = await query.ToListAsync();

            // Unlike GenerateReport, the empty check comes before the linked lookups, so those
            // lookups are skipped when nothing matches.
            if (userEntities.Count == 0)
            {
                response.Title = baseFileName;
                response.StatusCode = 500;
                response.Errors = "No data found.";
                return response;
            }

            List<UserEntityBasicDetails> entitiesDto = new List<UserEntityBasicDetails>();

            var userEntityIds = userEntities.Select(x => x.Id);

            // Limits specialties to the loaded rows. The null test comes before the cast to long
            // in the same predicate.
            List<EntitySpecialty> entitySpecialties = await UnitOfWork.EntitySpecialty.GetQueryable(x => x.UserEntityId != null && userEntityIds.Contains((long)x.UserEntityId)).AsNoTracking().Include(x => x.Specialty).ToListAsync();

            long[] serviceProviders = Array.Empty<long>();
            SPLinkedEntityAddress[] spLinkedEntityAddress = Array.Empty<SPLinkedEntityAddress>();
            SPLinkedEntityAddressSpecialty[] serviceProviderSpecialty = Array.Empty<SPLinkedEntityAddressSpecialty>();

            List<UserEntity> spEntitiesSlim = new List<UserEntity>();
            List<UserEntity> spEntitiesLinkedSlim = new List<UserEntity>();
            // Same linked lookups as in GenerateReport: linked rows for individuals, and linked
            // addresses, specialty links and linked rows for entities.
            if (request.EntityType == Entity_Types.Individual)
            {
                // Collect the EntityIds from the query
                var entityIds = userEntities.Select(x => x.EntityId);

                // Query UserEntity where EntityLinkId exists in the collected EntityIds
                spEntitiesSlim = UnitOfWork.UserEntity
                    .GetQueryable(x => entityIds.Contains(x.EntityLinkId))
                    .AsNoTracking()
                    .Include(x => x.Entity) // Include related data
                    .ToList();
            }
            else if (request.EntityType == Entity_Types.Entity)
            {
                serviceProviders = userEntities.Where(x => x.EntityType == (int)Entity_Types.Individual).Select(x => x.Id).ToArray();

                spLinkedEntityAddress = UnitOfWork.SPLinkedEntityAddress.GetQueryable(x => serviceProviders.Contains(x.ServiceProviderId))
                .AsNoTracking()
                .Include(x => x.EntityAddress)
                .ToArray();

                serviceProviderSpecialty = UnitOfWork.SPLinkedEntityAddressSpecialty.GetQueryable(x => spLinkedEntityAddress.Select(y => y.Id).Contains(x.SPLinkedEntityAddressId))
                    .AsNoTracking()
                    .Include(x => x.ServiceProviderSpecialty)
                    .ThenInclude(x => x.Specialty)
                    .ToArray();

                // Collect the linked EntityIds from the query
                var spEntitiesLinkedIds = userEntities.Select(x => x.EntityLinkId);

                // Query UserEntity where EntityId exists in the collected linked EntityIds
                spEntitiesLinkedSlim = UnitOfWork.UserEntity
                    .GetQueryable(x => spEntitiesLinkedIds.Contains(x.EntityId))
                    .AsNoTracking()
                    .Include(x => x.Entity) // Include related data
                    .ToList();
            }


            // Maps each loaded row to a details object and then fills in the fields that depend on
            // its type.
            foreach (var item in userEntities)
            {
                var entityDetails = Mapper.Map<UserEntityBasicDetails>(item);
                // Created_at is a DateTime on UserEntity. It is shifted into the timezone
                // parameter and stored as formatted text.
                entityDetails.Created_at = TimeZoneConverter.ConvertToTimezone(item.Created_at, timezone).ToString(dateFormat + " " + timeFormat);

                // Entity rows copy their addresses in Index order. The address with Index 0
                // supplies the flat address fields.
                if (item.EntityType == (int)Entity_Types.Entity)
                {
                    entityDetails.EntityAddresses = item.EntityAddresses.OrderBy(x => x.Index).Select(x => new EntityAddressDto()
                    {
                        AddressLine1 = x.AddressLine1,
                        AddressLine2 = x.AddressLine2,
                        Id = x.Id,
                        Index = x.Index,
                        Latitude = x.Latitude,
                        Longitude = x.Longitude,
                        City = x.City,
                        State = x.State,
                        County = x.County
                    }).ToArray();

                    // Access the first item of the array
                    entityDetails.AddressLine1 = entityDetails.EntityAddresses.FirstOrDefault(x => x.Index == 0)?.AddressLine1;
                    entityDetails.AddressLine2 = entityDetails.EntityAddresses.FirstOrDefault(x => x.Index == 0)?.AddressLine2;
                    entityDetails.Latitude = entityDetails.EntityAddresses.FirstOrDefault(x => x.Index == 0)?.Latitude;
                    entityDetails.Longitude = entityDetails.EntityAddresses.FirstOrDefault(x => x.Index == 0)?.Longitude;
                    // When no address has Index 0, the text fields become null and the numeric
                    // city, state and county ids fall back to 0.
                    entityDetails.City = entityDetails.EntityAddresses.FirstOrDefault(x => x.Index == 0)?.City ?? 0;
                    entityDetails.State = entityDetails.EntityAddresses.FirstOrDefault(x => x.Index == 0)?.State ?? 0;
                    entityDetails.County = entityDetails.EntityAddresses.FirstOrDefault(x => x.Index == 0)?.County ?? 0;


                    // Names of the linked rows whose EntityLinkId is this entity, as the first
                    // name, a space, then the last name, or an empty string when the last name is
                    // null.
                    entityDetails.EntityServiceProviders = spEntitiesSlim.Where(x => x.EntityLinkId == item.EntityId).Select(x => x.Entity).Select(x => x.FirstName + " " + (x.LastName ?? String.Empty)).ToArray();
                }
                else if (item.EntityType == (int)Entity_Types.Individual)
                {
                    // Individual rows collect, for each of their linked addresses, the specialty
                    // ids attached to that address.
                    entityDetails.EntityLinkId = item.EntityLinkId;
                    List<SPEntityAddressSpecialtyVM> spEntityAddressSpecialtyVMs = new List<SPEntityAddressSpecialtyVM>();
                    
                    foreach (var linkedItem in spLinkedEntityAddress.Where(x => x.ServiceProviderId == item.Id))
                    {
                        int[] eachEntityAddressSpecialties = serviceProviderSpecialty.Where(y => y.SPLinkedEntityAddressId == linkedItem.Id)
                                .Select(y => y.ServiceProviderSpecialty)
                                .Select(i => i.Specialty.Id)
                                .ToArray();
                        
                        spEntityAddressSpecialtyVMs.Add(new SPEntityAddressSpecialtyVM()
                        {
                            LinkEntityAddressId = linkedItem.EntityAddressId,
                            SpecialtyId = eachEntityAddressSpecialties
                        });
                    }
                    // One entry per linked address of this provider. The array is empty when there
                    // are none.
                    entityDetails.LinkEntityAddressesIds = spEntityAddressSpecialtyVMs.ToArray();

                    // The first linked address supplies the flat address fields. When there is
                    // none, the mapped values stay as they are.
                    var entityAddress = spLinkedEntityAddress.FirstOrDefault(x => x.ServiceProviderId == item.Id)?.EntityAddress;

                    if (entityAddress != null)
                    {
                        entityDetails.AddressLine1 = entityAddress?.AddressLine1 ?? string.Empty;
                        entityDetails.AddressLine2 = entityAddress?.AddressLine2;
                        entityDetails.Latitude = entityAddress?.Latitude;
                        entityDetails.Longitude = entityAddress?.Longitude;
                        entityDetails.City = entityAddress?.City ?? 0;
                        entityDetails.State = entityAddress?.State ?? 0;
                        entityDetails.County = entityAddress?.County ?? 0;
                    }

                    // The linked entity's display name. SingleOrDefault throws if more than one
                    // loaded row has that EntityId and returns null when none does, despite the
                    // null-forgiving operator.
                    entityDetails.ServiceProviderEntity = spEntitiesLinkedSlim.Where(x => x.EntityId == item.EntityLinkId)
                        .Select(x => x.Entity)
                        .Select(x => x.FirstName + " " + (x.LastName ?? String.Empty)).SingleOrDefault()!;
                }


                // When there is no profile image, an avatar URL is built from the name. For Entity
                // rows, spaces in the first name become '+', and a last name is appended after
                // '+'. When FirstName is null, the part of the email before '@' is used.
                if (string.IsNullOrEmpty(item.Entity.ProfileImage))
                {
                    var firstName = item.EntityType == (int)Entity_Types.Entity ? item?.Entity?.FirstName?.Replace(" ", "+") : item.Entity.FirstName;
                    var lastName = item?.Entity.LastName != null ? "+" + item?.Entity.LastName : string.Empty;
                    var name = item.Entity.FirstName != null ? firstName + lastName : item?.Entity.Email?.Split('@')[0];

                    // This writes to the loaded entity after entityDetails was mapped from it.
                    item.Entity.ProfileImage = $"https://ui-avatars.com/api/?name={name}&size=330";
                }

                entityDetails.Category = Mapper.Map<CategoryDto>(item.Category);

                // Only specialties linked to an address count. When none do, EntitySpecialties
                // keeps whatever the mapper set.
                var relatedSpecialties = entitySpecialties.Where(x => x.UserEntityId == item.Id && x.IsLinkedToAddress);

                if (relatedSpecialties.Any())
                {
                    entityDetails.EntitySpecialties = Mapper.Map<EntitySpecialtyDto[]>(relatedSpecialties);
                }

                // Takes, for each survey, the first question of the service-provider survey type,
                // or null when the survey has none.
                var reviews = item.CustomerSurvey?.Select(x => x.CustomerSurveyQuestions.Where(z => z.SurveyType == (int)Data.Utility.Constants.SurveyType.ServiceProviderSurvey).FirstOrDefault()).ToList();
                // Null questions and null review values are dropped, leaving only actual review
                // numbers.
                var reviewsArray = reviews?.Select(z => z?.Reviews).Where(r => r.HasValue).Select(r => r.Value).ToList();

                // The average is capped at 5. For example, reviews 3 and 4 give 3.5, and 4, 5 and
                // 6 give 5. With no reviews the rating is 0.
                var averageReview = reviewsArray != null && reviewsArray.Any() ? Math.Min(reviewsArray.Average(), 5) : 0;
                var totalRatings = reviewsArray == null || !reviewsArray.Any() ? 0 : reviewsArray.Count();

                entityDetails.Rating = averageReview;
                entityDetails.TotalRating = totalRatings;

                entitiesDto.Add(entityDetails);
            }

            
            // Flattens the details into export rows. City, state and county ids become names, and
            // list fields become comma-joined text.
            List<EntityReportDto> reportRows = new List<EntityReportDto>();

            foreach (var item in entitiesDto)
            {
                

                // Created_At is already formatted text. Service-provider and specialty lists are
                // joined with ',' for Entity rows and left empty for others.
                reportRows.Add(new EntityReportDto()
                {
                    Addressline1 = item.AddressLine1,
                    Category = item.Category.Name,
                    City = _cityStateCountiesHelper.GetCityById(item.City).Name,
                    State = _cityStateCountiesHelper.GetStateById(item.State).Name,
                    County = _cityStateCountiesHelper.GetCountyByStateIdAndCountyId(item.State, item.County).Name,
                    Created_At = item.Created_at.ToString(),
                    CreatedBy = item.CreatedBy.FirstName + " " + item.CreatedBy.LastName,
                    Email = item.Email,
                    Entity = item.Entity.FirstName + " " + item.Entity.LastName,
                    EntityServiceProviders = item.EntityType == (int)Entity_Types.Entity ? string.Join(',', item.EntityServiceProviders) : string.Empty,
                    EntitySpecialties = item.EntityType == (int)Entity_Types.Entity ? string.Join(',', item.EntitySpecialties.Select(y => y.Specialty.Name).ToList()) : string.Empty,
                    Phone = item.Phone
                });
            }
            // Same report wrapper as in GenerateReport, holding the rows in ServiceProviderData.
            EntityReport report = new()
            {
                ServiceProviderData = reportRows,
                GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat),
                ReportTypes = "Entity Report",
                Title = baseFileName
            };

            // CSV export, matching GenerateReport. The extension is appended to baseFileName, and
            // a failure returns 500 without a Report row.
            if (request.ReportFormat == ReportFormat.CSV)
            {
                report.Title = baseFileName + ".csv";
                report.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat);
                try
                {
                    baseFileName = baseFileName + ".csv";
                    localFilePath = AppContext.BaseDirectory + "/" + baseFileName;
                    // Generate CSV using extracted headers and data
                    url = await _csvReportGenerator.ExportToCsvFile<EntityReportDto>(reportRows.AsEnumerable(), localFilePath, baseFileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), true);
                }
                catch (Exception ex)
                {
                    response.Title = baseFileName;
                    response.StatusCode = 500;
                    response.Errors = ex.Message;
                    return response;
                }

                generatedFile = new();
                generatedFile.Name = baseFileName;
                generatedFile.Path = url;
                generatedFile.Type = "csv";
                formatsDone += 1;
            }

            // PDF export, matching GenerateReport. The path relies on the trailing separator of
            // the base directory.
            if (request.ReportFormat == ReportFormat.PDF)
            {
                report.Title = baseFileName + ".pdf";
                report.GeneratedAt = TimeZoneConverter.ConvertToTimezone(DateTime.UtcNow, timezone).ToString(dateFormat + " " + timeFormat);
                // Generate PDF
                try
                {
                    baseFileName = baseFileName + ".pdf";
                    localFilePath = AppContext.BaseDirectory + baseFileName;
                    // Same export call as in GenerateReport, with the heading text "Service
                    // Provider Report".
                    url = await _pdfReportGenerator.ExportToPdf(reportRows.AsEnumerable(), localFilePath, baseFileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), "Service Provider Report");

                }
                catch (Exception ex)
                {
                    response.Title = baseFileName;
                    response.StatusCode = 500;
                    response.Errors = ex.Message;
                    return response;
                }

                generatedFile = new();
                generatedFile.Name = baseFileName;
                generatedFile.Path = url;
                generatedFile.Type = "pdf";
                formatsDone += 1;
            }

            try
            {
                // Saved with the ServiceProvider report type. A userId that does not parse becomes
                // Guid.Empty.
                await AddReportRecord(url, String.Join('|', request.ColumnHeadings), Report_Types.ServiceProvider.GetDisplayName(), baseFileName, Guid.TryParse(userId, out Guid id) ? id : Guid.Empty, dbContext);
            }
            catch (Exception ex)
            {
                response.Title = baseFileName;
                response.StatusCode = 500;
                response.Errors = ex.Message;
                return response;
            }

            // Returns the single generated file, or the empty placeholder when neither format
            // branch ran.
            response.Data = new ReportGenerationData()
            {
                GeneratedFiles = [generatedFile],
                IsEmailSent = isEmailSent,
                formatsDone = formatsDone,
                baseFileName = baseFileName
            };

            response.StatusCode = 200;
            response.Title = baseFileName;
            return response;
        }

        /// <summary>
        /// Adds a Report row with a new Guid and the current UTC time, then saves it through the
        /// given context, not _context. Returns true when the save reports at least one written
        /// row.
        /// </summary>
        public async Task<bool> AddReportRecord(string filePath, string columns, string reportType, string title, Guid userId, ApplicationDbContext dbContext)
        {
            Report newReport = new Report()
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
        /// Lists one page of the user's reports, newest first, with optional type and search
        /// filters. pageNo counts from 1. The final projection formats GeneratedAt in the caller's
        /// timezone.
        /// </summary>
        public async Task<ResponseModel> GetAllReports(Guid userId, string reportType, int pageNo = 1, int pageSize = 10, int filterBy = 0, string searchTerm = "")
        {
            try
            {
                string timezone = _jwtService.ExtractTimezone();
                string dateFormat = _jwtService.ExtractDateFormat();
                string timeFormat = _jwtService.ExtractTimeFormat();

                // Rows to skip before this page. For example, pageNo 3 with pageSize 10 skips 20.
                int skip = (pageNo - 1) * pageSize;

                // Access reports with their associated user
                var reportsQuery = _context.Reports.Include(x => x.User).Where(x => x.UserId == userId.ToString()).AsQueryable();

                // A blank reportType applies no type filter. A null reportType makes Trim throw,
                // which the catch turns into a 500 response.
                if (reportType.Trim().Length > 0)
                    reportsQuery = reportsQuery.Where(x => x.ReportTypes == reportType);

                // The search applies only when both a term and a nonzero filter are given. Filter
                // values other than Title or ReportType ignore the term.
                if (!string.IsNullOrEmpty(searchTerm) && filterBy != 0)
                {
                    if (filterBy == (int)ReportsSearchFilters.Title)
                    {
                        // Substring match on the title, which EF translates into SQL for the
                        // database.
                        reportsQuery = reportsQuery.Where(q => q.Title.Contains(searchTerm));
                    }
                    else if (filterBy == (int)ReportsSearchFilters.ReportType)
                    {
                        reportsQuery = reportsQuery.Where(q => q.ReportTypes.Contains(searchTerm));
                    }
                }

                // paginate the results
                var pagedQuery = reportsQuery.OrderByDescending(q => q.GeneratedAt).Skip(skip).Take(pageSize);

                // Projection
                var reports = await pagedQuery
                    .Select(q => new
                    {
                        q.Id,
                        q.Title,
                        q.ReportTypes,
                        q.Columns,
                        FullName = $"{q.User.FirstName} {q.User.LastName}",
                        GeneratedAt = TimeZoneConverter.ConvertToTimezone(q.GeneratedAt, timezone).ToString(dateFormat + " " + timeFormat),
                        q.URL,
                    })
                    .ToListAsync();

                // Counts the filtered but unpaged query, so the total covers every page.
                var totalItems = await reportsQuery.CountAsync();

                // For example, 25 items with pageNo 2 and pageSize 10 skip 10: 25 > 20 gives a
                // next page, and Ceiling(2.5) gives 3 pages.
                bool nextPage = totalItems > (skip + pageSize);
                var previousPage = pageNo > 1;
                var totalPages = (int)Math.Ceiling((double)totalItems / pageSize);


                // The page of reports is returned under the key Customers, together with the
                // paging details.
                return new ResponseModel()
                {
                    Data = new
                    {
                        NextPage = nextPage,
                        PreviousPage = previousPage,
                        pageNo = pageNo,
                        totalItems = totalItems,
                        totalPages = totalPages,
                        pageSize = pageSize,
                        Customers = reports
                    },
                    StatusCode = 200,
                    Title = "Entities"
                };
            }
            catch (Exception ex)
            {
                // Any failure in the query or the paging math becomes a 500 response carrying the
                // exception message.
                return new ResponseModel()
                {
                    Data = null,
                    StatusCode = 500,
                    Title = "Entites!",
                    Errors = ex.Message
                };
            }
        }

        /// <summary>
        /// Renames one of the caller's reports in object storage and in the database. The old file
        /// extension is kept, so renaming "a.csv" to "b" gives "b.csv".
        /// </summary>
        public async Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId)
        {
            try
            {
                // Extract date format from JWT token
                string timezone = _jwtService.ExtractTimezone();
                string dateFormat = _jwtService.ExtractDateFormat();
                string timeFormat = _jwtService.ExtractTimeFormat();

                // Retrieve the report
                var record = await _context.Reports.FirstOrDefaultAsync(r => r.Id == updateReportDto.Id && r.UserId == userId.ToString());

                // A missing id and a report owned by another user both give 404.
                if (record == null)
                {
                    return new ResponseModel
                    {
                        Title = "No report found against given Id",
                        StatusCode = 404,
                        Data = null
                    };
                }
                else
                {
                    // Check if title already exists in the database
                    var existingRecord = await _context.Reports.Where(r => r.Title == updateReportDto.Title + Path.GetExtension(record.Title)).FirstOrDefaultAsync();
                    // The duplicate check compares against the titles of all reports, whoever owns
                    // them, using the new name plus the kept extension. A match gives 409.
                    if (existingRecord != null)
                    {
                        return new ResponseModel
                        {
                            Title = "This name is already being used by another report! Please choose a different name.",
                            StatusCode = 409,
                            Data = null
                        };
                    }

                    // The storage object is renamed from the old title to the new one before the
                    // database row changes, so a failed rename leaves the row untouched.
                    var renameResponse = await _objectStorageService.RenameObject(string.Empty, record.Title, updateReportDto.Title + Path.GetExtension(record.Title), true);

                    // A null response or any status other than 200 gives 500, and the database is
                    // not updated.
                    if (renameResponse?.StatusCode != 200)
                    {
                        return new ResponseModel
                        {
                            Title = "Some Error Occured! please try again later!",
                            StatusCode = 500,
                            Data = null
                        };
                    }

                    // Use a default empty string
                    string url = "";

                    // The rename result is read as a dictionary. If the cast fails, the exception
                    // is caught below and a 500 response is returned.
                    IDictionary<string, object> dictionary = (IDictionary<string, object>)renameResponse;
                    if (dictionary.ContainsKey("Url"))
                    {
                        // A missing or non-string Url leaves the stored URL empty.
                        url = dictionary["Url"] as string ?? "";
                    }

                    record.URL = url;
                    // The extension is taken from the old title on the right-hand side before
                    // Title is overwritten.
                    record.Title = updateReportDto.Title + Path.GetExtension(record.Title);

                    // Save changes
                    await _context.SaveChangesAsync();

                    // Return Ok response with the updated report
                    var updatedData = new
                    {
                        record.Id,
                        record.Title,
                        record.ReportTypes,
                        GeneratedAt = TimeZoneConverter.ConvertToTimezone(record.GeneratedAt, timezone).ToString(dateFormat + " " + timeFormat),
                        record.URL,
                    };

                    // Returns the updated fields, with GeneratedAt shown in the caller's timezone
                    // and formats.
                    return new ResponseModel
                    {
                        Data = updatedData,
                        Title = "Report Name updated Successfully!",
                        StatusCode = 200
                    };
                }
            }
            catch (Exception)
            {
                // Any exception, including a failed cast or save, gives a generic 500 without the
                // exception text.
                return new ResponseModel
                {
                    StatusCode = 500,
                    Title = "Some Error Occured! Please try in a while!",
                };
            }
        }

        /// <summary>
        /// Deletes a report only when both the id and the owner match. ExecuteDeleteAsync runs the
        /// delete directly in the database and returns the number of rows removed.
        /// </summary>
        public async Task<ResponseModel> DeleteReport(Guid id, Guid userId)
        {
            try
            {
                // Delete the report of the given user
                var res = await _context.Reports.Where(r => r.Id == id && r.UserId == userId.ToString())
                       .ExecuteDeleteAsync();

                // Zero rows means the id does not exist or belongs to another user, and both give
                // 404.
                if (res == 0)
                {
                    return new ResponseModel
                    {
                        Title = "Entites",
                        StatusCode = 404,
                        Data = null,
                        Errors = "No report found for given id."
                    };
                }

                // Save changes to the database
                await _context.SaveChangesAsync();

                // The message includes the deleted row count and the id.
                return new ResponseModel
                {
                    Data = $"{res} report deleted with Id {id}",
                    Title = "Report deleted Successfully!",
                    StatusCode = 200
                };

            }
            catch (Exception ex)
            {
                // A database failure during the delete becomes a 500 response carrying the
                // exception message.
                return new ResponseModel
                {
                    StatusCode = 500,
                    Title = "Entities!",
                    Errors = ex.Message
                };
            }
        }
    }
}
