/*
 * Builds inbound and outbound referral reports for a date range, exports them to CSV or PDF,
 * stores a Report row for each generated file, and lets a user list, rename and delete those rows.
 * Each report method loads referrals through UnitOfWork and maps them to InOutBoundDto. It then
 * fills in assignee names, referrer or target categories and the admin tenant's name, projects the
 * results into table rows, and hands the rows to the CSV or PDF generator. The path the generator
 * returns is saved by AddReportRecord through a DbContext from a new scope. Listing, renaming and
 * deleting use the injected _context and find their target reports by the given user's id. Every
 * displayed date is converted with the timezone, date format and time format read from
 * _jwtService.
 */
using AutoMapper;
using Data.Services.BaseServices;
using Data.Services.Contract.Reports;
using Microsoft.EntityFrameworkCore;
using Models;
using Models.Dto.CustomFields;
using Models.Dto.Dashboard;
using Models.Dto.Reports;
using Models.DB;
using Models.Utility.Constants;
using Models.VM.Reports;
using Models.Dto.User;
using Models.Dto.CategoriesSpecialty;
using Models.Dto;
using Data.Services.Contract;
using static Data.Utility.Constants.EnumConstants;
using Data.Utility.Constants;
using Data.Utility.EnumModels;
using Data.Utility.Helpers;
using Database;
using Models.DB.Users;
using Microsoft.Extensions.DependencyInjection;

namespace Data.Services.Implementation.Reports
{
    /// <summary>
    /// Referral data is read through UnitOfWork and mapped with Mapper, which this class uses but
    /// does not declare. Report rows go through ApplicationDbContext instances: the generators
    /// insert through a scoped context, and the other methods use the request's _context.
    /// </summary>
    public class InOutBoundReferralService : BaseService, IInOutBoundReferralService
    {
        #region constructor

        /// <summary>
        /// Request-scoped context used by GetAllReports, UpdateReportName and DeleteReport; the two
        /// generators do not save through it.
        /// </summary>
        ApplicationDbContext _context;
        /// <summary>
        /// Renames the stored report object when a report's title changes in UpdateReportName.
        /// </summary>
        IGoogleCloudStorageService _objectStorageService;
        /// <summary>
        /// Source of the timezone, date format and time format used for file names and for every
        /// formatted date in this class.
        /// </summary>
        IJwtService _jwtService;

        /// <summary>
        /// Writes the table rows to a CSV file and returns the path that becomes the Report URL.
        /// </summary>
        ICsvReportGenerator _csvReportGenerator;
        /// <summary>
        /// Writes the table rows to a PDF file and returns the path that becomes the Report URL.
        /// </summary>
        IPdfReportGenerator _pdfReportGenerator;

        /// <summary>
        /// Used to open a new DI scope so that AddReportRecord gets its own ApplicationDbContext.
        /// </summary>
        IServiceProvider _serviceProvider;

        /// <summary>
        /// Called with the custom field type and user id on each table before its Data is assigned.
        /// </summary>
        ITableConfigurationService _tableService;

        public InOutBoundReferralService(
            ApplicationDbContext _context,
            IUnitOfWork unitOfWork,
            ICustomerService customerService,
            IGoogleCloudStorageService _objectStorageService,
            IJwtService jwtService,
            ICsvReportGenerator _csvReportGenerator,
            IPdfReportGenerator _pdfReportGenerator,
            IServiceProvider serviceProvider,
            IReferService referralService,
            ITableConfigurationService tableConfigurationService)
        {
            this._context = _context;
            this._objectStorageService = _objectStorageService;
            this._jwtService = jwtService;
            this._csvReportGenerator = _csvReportGenerator;
            this._pdfReportGenerator = _pdfReportGenerator;
            this._serviceProvider = serviceProvider;
            this._tableService = tableConfigurationService;
        }
        #endregion

        ///<inheritdoc/>
        public async Task<ResponseModel> GenerateInboundReport(InOutBoundReferralsVM request, string userId, string adminId, string timezone)
        {
            // The caller's entity record decides the filter below. Admin staff match referrals
            // assigned to their user Id, and everyone else matches referrals whose ReferToId
            // equals userId.
            var user = await UnitOfWork.UserEntity.Get(x => x.EntityId.Equals(userId));
            // The timezone argument is replaced with the token's timezone, so the value passed in
            // has no effect.
            timezone = _jwtService.ExtractTimezone();
            string dateFormat = _jwtService.ExtractDateFormat();
            string timeFormat = _jwtService.ExtractTimeFormat();
            GeneratedFile generatedFiles = new GeneratedFile();
            // Slashes produced by the date format become dashes so the dates can appear in a file
            // name. The extension is appended later, once the format branch is known.
            string baseFileName = "InboundReferral_Report_" + request.From.ToString(dateFormat).Replace('/', '-') + "_" + request.To.ToString(dateFormat).Replace('/', '-');
            // Counts the formats produced; at most one branch runs, so the value is 0 or 1.
            int formatsDone = 0;
            // title keeps "InboundReferrals" only if neither the CSV nor the PDF branch runs.
            string localpath = string.Empty, uploadedFilePath = string.Empty, title = "InboundReferrals";
            // Nothing in this method sets this flag, so it is returned as false.
            bool isEmailSent = false;

            TableDisplayFieldsDto<InboundDto> table = new TableDisplayFieldsDto<InboundDto>();
            IQueryable<InOutBound> query = null;
            // A missing user record also falls into the else branch, which matches on ReferToId.
            if (user != null && user.EntityType == (int)UserTypes.AdminStaff)
            {
                // Cancelled and Rejected referrals are left out. Customer, ReferBy and ReferTo are
                // loaded because the mapped DTOs and the row projection read them.
                query = UnitOfWork.InOutBound.GetQueryable(x => x.Status != (int)BoundStatus.Cancelled && x.Status != (int)BoundStatus.Rejected
                && x.AssignToId.Equals(user.Id)
                ).Include(x => x.Customer).Include(x => x.ReferBy).Include(x => x.ReferTo)
                    .AsQueryable();
            }
            else
            {
                query = UnitOfWork.InOutBound.GetQueryable(x => x.Status != (int)BoundStatus.Cancelled && x.Status != (int)BoundStatus.Rejected
                && x.ReferToId.Equals(userId)).Include(x => x.Customer).Include(x => x.ReferBy).Include(x => x.ReferTo).AsQueryable();
            }
            // Both ends are inclusive, so a referral created exactly at request.To is included.
            query = query.Where(x => x.Created_at >= request.From && x.Created_at <= request.To);

            // Runs on the table before its Data is set further down.
            await _tableService.Get<InboundDto, InOutBound>(CustomFieldsTypes.Inbound, userId, table);
            // Loaded newest first; the whole result is materialised before the expiry check and
            // mapping.
            var referralList = await query.OrderByDescending(x => x.Created_at).ToListAsync();

            // A referral created more than 72 hours ago is shown as Expired. This changes only the
            // loaded entities before they are mapped, so the report's Status column shows Expired.
            // A referral exactly 72 hours old keeps its stored status.
            foreach (var referral in referralList.Where(x => x.Created_at.AddHours(72) < DateTime.UtcNow).ToArray())
            {
                referral.Status = (int)BoundStatus.Expired;
            }
            var referralsDto = Mapper.Map<List<InOutBoundDto>>(referralList);
            foreach (var item in referralsDto)
            {
                // Runs one query per referral. The assignee's entity first and last name are
                // joined by a space and trimmed, and an empty string is used when no user or
                // entity matches AssignToId.
                item.AssignToName = UnitOfWork.UserEntity.GetQueryable(x => x.Id == item.AssignToId)
                            .Include(x => x.Entity).Select(x => x.Entity != null ? string.Format("{0} {1}", x.Entity.FirstName ?? "", x.Entity.LastName ?? "").Trim() : "")
                            .FirstOrDefault() ?? "";
            }
            // Referrer categories are fetched in a single query by matching each ReferById against
            // UserEntity.EntityId.
            List<string> entityIds = referralsDto.Select(x => x.ReferById).ToList();
            List<UserEntity> entityUsers = await UnitOfWork.UserEntity.GetAll(x => entityIds.Contains(x.EntityId));

            // Both lookups read the same admin user: the first returns only its Tenant, and the
            // second returns the user with Tenant loaded.
            var referralAdmin = UnitOfWork.User.GetQueryable(x => x.Id.Equals(adminId)).Select(x => x.Tenant).FirstOrDefault();
            var adminUser = UnitOfWork.User.GetQueryable(x => x.Id.Equals(adminId)).Include(x => x.Tenant).FirstOrDefault();

            foreach (var item in referralsDto)
            {
                // A referral whose ReferBy did not map skips this whole block, so its
                // EnumStatusModel and category stay unset.
                if (item.ReferBy != null)
                {
                    // When the admin made the referral, the referrer is shown under the tenant's
                    // name with an empty last name.
                    if (adminUser != null && adminUser.Tenant != null && item.ReferById.Equals(adminId))
                    {
                        item.ReferBy.FirstName = adminUser.Tenant.Name;
                        item.ReferBy.LastName = string.Empty;
                    }

                    // Filled only when the admin is the referral's target; the inbound row
                    // projection does not read ReferToAddress.
                    if (item.ReferToId.Equals(adminId) && referralAdmin != null)
                    {
                        item.ReferToAddress = new EntityAddressDto()
                        {
                            AddressLine1 = referralAdmin.Address,
                            Latitude = referralAdmin.Latitude,
                            Longitude = referralAdmin.Longitude,
                            AddressLine2 = null,
                            Index = -1
                        };
                    }


                    // Inbound rows still export the integer Status, whereas outbound rows export
                    // the EnumStatusModel name.
                    item.EnumStatusModel = new EnumStatusModel((BoundStatus)item.Status);
                    // If several UserEntity rows share the EntityId, the first category wins. With
                    // no category, the Admin label is used only when the admin is the referrer,
                    // and the category is otherwise left as mapped.
                    var category = entityUsers.Where(x => x.EntityId.Equals(item.ReferById)).Select(x => x.Category).FirstOrDefault();
                    if (item.ReferBy != null)
                    {
                        if (category != null)
                        {
                            item.ReferBy.Category = Mapper.Map<CategoryDto>(category);
                        }
                        else if (item.ReferById.Equals(adminId))
                        {
                            item.ReferBy.Category = new CategoryDto()
                            {
                                Name = "Admin",
                                Color = ColorConstant.AdminColor
                            };
                        }
                    }
                }
            }
            // Sorts newest first again after enrichment, so rows go out in creation order, latest
            // at the top.
            referralsDto = referralsDto.OrderByDescending(x => x.Created_at).ToList();
            // Names are first and last name joined by a space and trimmed, so a missing last name
            // leaves no trailing space. Date is Created_at converted to the token's timezone and
            // formatted as date format, a space, then time format.
            table.Data = referralsDto.Select(x => new InboundDto()
            {
                Id = x.Id,
                CustomerId = x.CustomerId.ToString(),
                Name = x.Customer != null ? (x.Customer.FirstName + " " + (x.Customer.LastName ?? string.Empty)).Trim() : string.Empty,
                Referred_by = x.ReferBy != null ? (x.ReferBy.FirstName + " " + (x.ReferBy.LastName ?? string.Empty)).Trim() : string.Empty,
                Date = TimeZoneConverter.ConvertToTimezone(x.Created_at, timezone).ToString(dateFormat + " " + timeFormat),
                Note = x.Notes ?? string.Empty,
                Expiration = string.Empty,
                Status = x.Status,
                Assigned_to = x.AssignToName,
                Assigned_To_Id = x.AssignToId.ToString() ?? string.Empty
            }).ToList();

            // With no rows, the method returns 500 and "No data found." titled with the
            // extension-less base name, before any file or Report row is created.
            if (table.Data.Count == 0)
            {
                return new ResponseModel()
                {
                    Title = baseFileName,
                    StatusCode = 500,
                    Errors = "No data found."
                };
            }
            InOutBoundReferralReport reports = new InOutBoundReferralReport();
            // At most one of the CSV and PDF branches runs. Any other format skips file creation
            // and still reaches AddReportRecord with an empty path and no extension on the name.
            if (request.ReportFormat == ReportFormat.CSV && table.Data.Count > 0)
            {
                #region csv format

                // title, and baseFileName just below, gain the ".csv" extension, so the response
                // and the stored record both carry it.
                title = baseFileName + ".csv";
                reports.Title = title;
                reports.GeneratedAt = DateTime.UtcNow.ConvertToTimezone(timezone).ToString(dateFormat + " " + timeFormat);
                try
                {
                    baseFileName += ".csv";
                    localpath = AppContext.BaseDirectory + "/" + baseFileName;
                    // The generator receives the rows, the local path, the file name, the
                    // requested headings and the display names of the chosen columns. Its return
                    // value is stored as the report's URL.
                    uploadedFilePath = await _csvReportGenerator.ExportToCsvFile(table.Data.AsEnumerable(), localpath, baseFileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), true);
                }
                catch (Exception ex)
                {
                    // A generator failure returns 500 with the exception message, and no Report
                    // row is written.
                    return new ResponseModel()
                    {
                        Title = title,
                        StatusCode = 500,
                        Errors = ex.Message
                    };
                }

                generatedFiles = new GeneratedFile()
                {
                    Name = baseFileName,
                    Path = uploadedFilePath,
                    Type = "csv"
                };
                #endregion
                formatsDone++;
            }
            else if (request.ReportFormat == ReportFormat.PDF && table.Data.Count > 0)
            {
                #region pdf format
                // Same steps as the CSV branch, but with the ".pdf" extension, the PDF generator
                // and a report heading string.
                title = baseFileName + ".pdf";
                reports.Title = title;
                reports.GeneratedAt = DateTime.UtcNow.ConvertToTimezone(timezone).ToString(dateFormat + " " + timeFormat);

                try
                {
                    baseFileName += ".pdf";
                    localpath = AppContext.BaseDirectory + baseFileName;
                    uploadedFilePath = await _pdfReportGenerator.ExportToPdf(table.Data.AsEnumerable(), localpath, baseFileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), "Ïnbound Referrals Report");
                }
                catch (Exception ex)
                {
                    // A PDF export failure returns 500 with the message and skips the Report row.
                    return new ResponseModel()
                    {
                        Title = title,
                        StatusCode = 500,
                        Errors = ex.Message
                    };
                }
                generatedFiles = new GeneratedFile()
                {
                    Name = baseFileName,
                    Path = uploadedFilePath,
                    Type = "pdf"
                };
                #endregion
                formatsDone++;
            }

            try
            {
                // The scope and its context are disposed once AddReportRecord returns.
                using (var scope = _serviceProvider.CreateScope())
                {
                    var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                    // The report record is written through a DbContext from a new DI scope, which
                    // is a different instance from the request's context. Changes tracked in the
                    // request's context, such as the Expired statuses set above, are not saved by
                    // this call. A userId that is not a GUID is stored as Guid.Empty.
                    await AddReportRecord(uploadedFilePath, string.Join('|', request.ColumnHeadings), Report_Types.InboundReferrals.GetDisplayName(), baseFileName, Guid.TryParse(userId, out var userGuid) ? userGuid : Guid.Empty, dbContext);
                }
            }
            catch (Exception e)
            {
                // A failed save returns 500 even though the file has already been produced by the
                // generator.
                return new ResponseModel()
                {
                    Title = title,
                    StatusCode = 500,
                    Errors = e.Message
                };
            }
            // On success, status 200 carries the single generated file, the file name with its
            // extension and formatsDone.
            return new ResponseModel()
            {
                Data = new ReportGenerationData()
                {
                    GeneratedFiles = [generatedFiles],
                    IsEmailSent = isEmailSent,
                    formatsDone = formatsDone,
                    baseFileName = baseFileName
                },
                StatusCode = 200,
                Title = title
            };
        }

        ///<inheritdoc/>
        public async Task<ResponseModel> GenerateOutboundReport(InOutBoundReferralsVM request, string userId, string adminId, string timezone)
        {
            // As in the inbound method, the timezone argument is overridden by the token's value.
            timezone = _jwtService.ExtractTimezone();
            string dateFormat = _jwtService.ExtractDateFormat();
            string timeFormat = _jwtService.ExtractTimeFormat();
            GeneratedFile generatedFiles = new GeneratedFile();
            // Same file naming as inbound, with the OutboundReferral prefix.
            string baseFileName = "OutboundReferral_Report_" + request.From.ToString(dateFormat).Replace('/', '-') + "_" + request.To.ToString(dateFormat).Replace('/', '-');
            int formatsDone = 0;
            string localpath = string.Empty, uploadedFilePath = string.Empty;
            bool isEmailSent = false;
            string title = "OutboundReferral";

            TableDisplayFieldsDto<OutboundDto> table = new TableDisplayFieldsDto<OutboundDto>();
            // Only referrals for customers in this user's client list are kept; an empty client
            // list yields no rows and the "No data found." response.
            var clientList = await UnitOfWork.Client.GetAll(x => x.UserId.Equals(userId));
            List<Guid> clientIds = clientList.Select(x => x.Id).ToList();

            // Unlike inbound, Requested referrals are excluded and Rejected ones are kept. No
            // 72-hour Expired rewrite is applied here.
            int[] outboundExcludeStatuses = { (int)BoundStatus.Cancelled, (int)BoundStatus.Requested };
            // Only referrals sent by this user within the range whose status is not in
            // outboundExcludeStatuses are included.
            IQueryable<InOutBound> query = UnitOfWork.InOutBound.GetQueryable(x => !outboundExcludeStatuses.Contains(x.Status) && x.ReferById.Equals(userId) && x.Created_at >= request.From && x.Created_at <= request.To)
                                                                .Include(x => x.Customer).Include(x => x.ReferBy).Include(x => x.ReferTo).AsQueryable().Where(x => clientIds.Contains(x.CustomerId));
            // Runs before table.Data is assigned, as in the inbound method.
            await _tableService.Get<OutboundDto, InOutBound>(CustomFieldsTypes.Outbound, userId, table);
            // Loaded unordered; the ordering comes from the sort after enrichment.
            var referralList = await query.ToListAsync();
            var referralsDto = Mapper.Map<List<InOutBoundDto>>(referralList);

            // Categories here belong to the referral targets, matched by ReferToId against
            // UserEntity.EntityId.
            List<string> entityIds = referralsDto.Select(x => x.ReferToId).ToList();
            List<UserEntity> entityUsers = await UnitOfWork.UserEntity.GetAll(x => entityIds.Contains(x.EntityId));

            // Same two admin lookups as inbound: tenant alone, then the user with its tenant.
            var referralAdmin = UnitOfWork.User.GetQueryable(x => x.Id.Equals(adminId)).Select(x => x.Tenant).FirstOrDefault();
            var adminUser = UnitOfWork.User.GetQueryable(x => x.Id.Equals(adminId)).Include(x => x.Tenant).FirstOrDefault();

            foreach (var item in referralsDto)
            {
                // Mirrors the inbound loop on ReferTo. A referral whose ReferTo did not map gets
                // no status model, name override or category.
                if (item.ReferTo != null)
                {
                    // When the admin is the target, the target is shown under the tenant's name
                    // with an empty last name.
                    if (adminUser != null && adminUser.Tenant != null && item.ReferToId.Equals(adminId))
                    {
                        item.ReferTo.FirstName = adminUser.Tenant.Name;
                        item.ReferTo.LastName = string.Empty;
                    }

                    if (item.ReferToId.Equals(adminId) && referralAdmin != null)
                    {
                        item.ReferToAddress = new EntityAddressDto()
                        {
                            AddressLine1 = referralAdmin.Address,
                            Latitude = referralAdmin.Latitude,
                            Longitude = referralAdmin.Longitude,
                            AddressLine2 = null,
                            Index = -1
                        };
                    }


                    item.EnumStatusModel = new EnumStatusModel((BoundStatus)item.Status);
                    // The first matching category is used; with none, the Admin label applies only
                    // when the target is the admin.
                    var category = entityUsers.Where(x => x.EntityId.Equals(item.ReferToId)).Select(x => x.Category).FirstOrDefault();
                    if (item.ReferTo != null)
                    {
                        if (category != null)
                        {
                            item.ReferTo.Category = Mapper.Map<CategoryDto>(category);
                        }
                        else if (item.ReferToId.Equals(adminId))
                        {
                            item.ReferTo.Category = new CategoryDto()
                            {
                                Name = "Admin",
                                Color = ColorConstant.AdminColor
                            };
                        }
                    }
                }
            }
            referralsDto = referralsDto.OrderByDescending(x => x.Created_at).ToList();
            // Status holds the EnumStatusModel name, so rows skipped by the ReferTo check get an
            // empty Status.
            table.Data = referralsDto.Select(x => new OutboundDto()
            {
                CustomerId = x.CustomerId.ToString(),
                Name = x.Customer != null ? (x.Customer.FirstName + " " + (x.Customer.LastName ?? string.Empty)).Trim() : string.Empty,
                Referred_to = x.ReferTo != null ? (x.ReferTo.FirstName + " " + (x.ReferTo.LastName ?? string.Empty)).Trim() : string.Empty,
                Date = TimeZoneConverter.ConvertToTimezone(x.Created_at, timezone).ToString(dateFormat + " " + timeFormat),
                Note = x.Notes ?? string.Empty,
                Expiration = "",
                Status = x.EnumStatusModel is EnumStatusModel status ? status.Name : string.Empty,
            }).ToList();

            // An empty result returns 500 with "No data found." before any file or record is made.
            if (table.Data.Count == 0)
            {
                return new ResponseModel()
                {
                    Title = baseFileName,
                    StatusCode = 500,
                    Errors = "No data found."
                };
            }
            InOutBoundReferralReport reports = new InOutBoundReferralReport();
            // No count check is needed here because an empty table has already returned above.
            if (request.ReportFormat == ReportFormat.CSV)
            {
                #region csv format

                title = baseFileName + ".csv";
                reports.Title = title;
                reports.GeneratedAt = DateTime.UtcNow.ConvertToTimezone(timezone).ToString(dateFormat + " " + timeFormat);
                try
                {
                    baseFileName += ".csv";
                    localpath = AppContext.BaseDirectory + "/" + baseFileName;
                    uploadedFilePath = await _csvReportGenerator.ExportToCsvFile(table.Data.AsEnumerable(), localpath, baseFileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), true);
                }
                catch (Exception ex)
                {
                    return new ResponseModel()
                    {
                        Title = title,
                        StatusCode = 500,
                        Errors = ex.Message
                    };
                }

                generatedFiles = new GeneratedFile()
                {
                    Name = baseFileName,
                    Path = uploadedFilePath,
                    Type = "csv"
                };
                #endregion
                formatsDone++;
            }
            else if (request.ReportFormat == ReportFormat.PDF)
            {
                #region pdf format
                title = baseFileName + ".pdf";
                reports.Title = title;
                reports.GeneratedAt = DateTime.UtcNow.ConvertToTimezone(timezone).ToString(dateFormat + " " + timeFormat);

                try
                {
                    baseFileName += ".pdf";
                    localpath = AppContext.BaseDirectory + baseFileName;
                    // The PDF gets the outbound heading; the CSV branch passes true to its
                    // generator instead.
                    uploadedFilePath = await _pdfReportGenerator.ExportToPdf(table.Data.AsEnumerable(), localpath, baseFileName, request.ColumnHeadings, request.ReportColumns.ToDisplayNameList(), "Outbound Referrals Report");
                }
                catch (Exception ex)
                {
                    return new ResponseModel()
                    {
                        Title = title,
                        StatusCode = 500,
                        Errors = ex.Message
                    };
                }
                generatedFiles = new GeneratedFile()
                {
                    Name = baseFileName,
                    Path = uploadedFilePath,
                    Type = "pdf"
                };
                #endregion
                formatsDone++;
            }

            try
            {
                using (var scope = _serviceProvider.CreateScope())
                {
                    var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                    // Records the report as the OutboundReferrals display type. A userId that is
                    // not a GUID is stored as Guid.Empty.
                    await AddReportRecord(uploadedFilePath, string.Join('|', request.ColumnHeadings), Report_Types.OutboundReferrals.GetDisplayName(), baseFileName, Guid.TryParse(userId, out var userGuid) ? userGuid : Guid.Empty, dbContext);
                }
            }
            catch (Exception e)
            {
                return new ResponseModel()
                {
                    Title = title,
                    StatusCode = 500,
                    Errors = e.Message
                };
            }
            return new ResponseModel()
            {
                Data = new ReportGenerationData()
                {
                    GeneratedFiles = [generatedFiles],
                    IsEmailSent = isEmailSent,
                    formatsDone = formatsDone,
                    baseFileName = baseFileName
                },
                StatusCode = 200,
                Title = title
            };
        }

        ///<inheritdoc/>
        public async Task<bool> AddReportRecord(string filePath, string columns, string reportType, string title, Guid userId, ApplicationDbContext dbContext)
        {
            // GeneratedAt is stored in UTC, and the list and rename methods convert it for
            // display. UserId is stored as the Guid's string form, which is what the other methods
            // compare against.
            Report dbReport = new Report()
            {
                GeneratedAt = DateTime.UtcNow,
                Id = Guid.NewGuid(),
                ReportTypes = reportType,
                Title = title,
                URL = filePath,
                UserId = userId.ToString(),
                Columns = columns
            };
            // Uses the context passed in rather than _context, so the caller's scope owns the
            // insert.
            dbContext.Reports.Add(dbReport);
            int res = await dbContext.SaveChangesAsync();
            // A failed save reaches the caller as its exception; false means no rows were written.
            return res != 0;
        }

        ///<inheritdoc/>
        public async Task<ResponseModel> GetAllReports(Guid userId, string reportType, int pageNo = 1, int pageSize = 10, int filterBy = (int)FilterType.None, string searchTerm = "")
        {
            try
            {
                var timezone = _jwtService.ExtractTimezone();
                var dateFormat = _jwtService.ExtractDateFormat();
                var timeFormat = _jwtService.ExtractTimeFormat();
                // For example, pageNo 3 with pageSize 10 skips 20 reports and returns the 21st to
                // 30th.
                int skipAmount = (pageNo - 1) * pageSize;
                // User is included so the projection can build FullName.
                IQueryable<Report> query = _context.Reports.Include(x => x.User).Where(x => x.UserId == userId.ToString()).AsQueryable();
                // An empty or all-whitespace reportType lists every type. A null reportType throws
                // at Trim, which the catch turns into the 500 response.
                if (reportType.Trim().Length > 0)
                    query = query.Where(x => x.ReportTypes == reportType);

                // Search applies only with a non-empty term and a filter set. Both cases match
                // substrings, and any other filterBy value leaves the query unchanged.
                if (!string.IsNullOrEmpty(searchTerm) && filterBy != (int)FilterType.None)
                {
                    switch (filterBy)
                    {
                        case (int)FilterType.Title:
                            query = query.Where(q => q.Title.Contains(searchTerm));
                            break;
                        case (int)FilterType.FileType:
                            query = query.Where(q => q.ReportTypes.Contains(searchTerm));
                            break;
                    }
                }
                // Sorted newest first before paging, so page 1 holds the latest reports. Each
                // row's GeneratedAt is converted to the token's timezone and formatted.
                var reports = await query.OrderByDescending(q => q.GeneratedAt).Skip(skipAmount).Take(pageSize).Select(q => new
                        {
                            q.Id,
                            q.Title,
                            q.ReportTypes,
                            q.Columns,
                            FullName = string.Format("{0} {1}", q.User.FirstName, q.User.LastName),
                            GeneratedAt = TimeZoneConverter.ConvertToTimezone(q.GeneratedAt, timezone).ToString(dateFormat + " " + timeFormat),
                            q.URL
                        }).ToListAsync();
                // Counts the filtered query without Skip and Take, so it covers every matching
                // report.
                var totalRecords = await query.CountAsync();
                // For example, 25 reports with pageSize 10 on pageNo 2 skip 10, so hasNext is true
                // because 25 > 20, and pages is ceil(2.5) = 3.
                var hasNext = totalRecords > (skipAmount + pageSize);
                var hasPrev = pageNo > 1;
                var pages = (int)Math.Ceiling(totalRecords / (double)pageSize);

                return new ResponseModel()
                {
                    Data = new
                    {
                        hasNext,
                        hasPrev,
                        page = pageNo,
                        totalRecords,
                        pages,
                        pageSize,
                        reports
                    },
                    StatusCode = 200,
                    Title = "Success"
                };
            }
            catch (Exception ex)
            {
                // Any exception gives 500 with a generic title and no detail.
                return new ResponseModel() { Data = null, StatusCode = 500, Title = "Some Error Occured!" };
            }
        }

        ///<inheritdoc/>
        public async Task<ResponseModel> UpdateReportName(UpdateReportDto updateReportDto, Guid userId)
        {
            try
            {
                var timezone = _jwtService.ExtractTimezone();
                var dateFormat = _jwtService.ExtractDateFormat();
                var timeFormat = _jwtService.ExtractTimeFormat();
                // Only a report belonging to the given user can be renamed; anything else returns
                // 404.
                Report report = await _context.Reports.FirstOrDefaultAsync(r => r.Id == updateReportDto.Id && r.UserId == userId.ToString());
                if (report == null)
                {
                    return new ResponseModel()
                    {
                        Title = "No report found against given Id",
                        StatusCode = 404,
                        Data = null
                    };
                }
                // The new title keeps the old title's extension. The check looks at every user's
                // reports and also finds this report itself when the name is unchanged, which
                // returns 409.
                var dupReport = await _context.Reports.Where(r => r.Title == updateReportDto.Title + Path.GetExtension(report.Title)).FirstOrDefaultAsync();
                if (dupReport != null)
                {
                    return new ResponseModel()
                    {
                        Title = "This name is already being used by another report! Please choose a different name.",
                        StatusCode = 409,
                        Data = null
                    };
                }
                // The storage object is looked up by the stored Title and renamed to the new title
                // with the stored title's extension, so the report keeps its file type.
                var renameResponse = await _objectStorageService.RenameObject(string.Empty, report.Title, updateReportDto.Title + Path.GetExtension(report.Title), true);

                // A null or non-200 rename response returns 500 before the database is touched, so
                // the stored title and URL stay unchanged.
                if (renameResponse == null || renameResponse.StatusCode != 200)
                    return new ResponseModel()
                    {
                        Title = "Some Error Occured! please try again later!",
                        StatusCode = 500,
                        Data = null
                    };
                string url = "";
                // The response is read as a dictionary. Without a "Url" entry, or when it is not a
                // string, the stored URL becomes an empty string.
                IDictionary<string, object> renameValues = renameResponse;
                if (renameValues.ContainsKey("Url"))
                {
                    url = renameValues["Url"] as string ?? "";
                }
                report.URL = url;
                // Builds the same name that was passed to RenameObject, taking the extension from
                // the old title before it is overwritten.
                report.Title = updateReportDto.Title + Path.GetExtension(report.Title);
                // The report was loaded through _context and is still tracked, so this saves the
                // new URL and Title.
                await _context.SaveChangesAsync();
                // GeneratedAt is returned converted to the token's timezone with the token's date
                // and time formats.
                var result = new
                {
                    report.Id,
                    report.Title,
                    report.ReportTypes,
                    GeneratedAt = TimeZoneConverter.ConvertToTimezone(report.GeneratedAt, timezone).ToString(dateFormat + " " + timeFormat),
                    report.URL
                };
                return new ResponseModel()
                {
                    Data = result,
                    Title = "Report Name updated Successfully!",
                    StatusCode = 200
                };
            }
            catch (Exception ex)
            {
                return new ResponseModel() { StatusCode = 500, Title = "Some Error Occured! Please try in a while!" };
            }
        }

        ///<inheritdoc/>
        public async Task<ResponseModel> DeleteReport(Guid id, Guid userId)
        {
            try
            {
                // ExecuteDeleteAsync removes the matching row directly in the database and returns
                // the number deleted; the UserId condition limits it to the caller's own report.
                int res = await _context.Reports.Where(r => r.Id == id && r.UserId == userId.ToString()).ExecuteDeleteAsync();
                // Zero rows means the id does not exist or belongs to another user, and both cases
                // return 404.
                if (res == 0)
                {
                    return new ResponseModel()
                    {
                        Title = "No report found against given Id to delete",
                        StatusCode = 404,
                        Data = null
                    };
                }
                await _context.SaveChangesAsync();
                // The response text includes the deleted count and the id.
                return new ResponseModel()
                {
                    Data = $"{res} report deleted with Id {id}",
                    Title = "Report deleted Successfully!",
                    StatusCode = 200
                };
            }
            catch (Exception ex)
            {
                // Any exception gives 500 with a generic title.
                return new ResponseModel() { StatusCode = 500, Title = "Some Error Occured! Please try in a while!" };
            }
        }
    }
}
