/*
 * Builds the application's AutoMapper mapper from one MapperConfiguration that registers
 * conversions between database entities, DTOs and view models. Most pairs go through AddMap, which
 * creates both the forward and the reverse map and applies optional member rules to each
 * direction. The rest call CreateMap directly and exist in one direction only. Those one-way maps
 * compute members by hand: full names joined from first and last names, enum values turned into
 * display names with an "Unknown" fallback, the first entry of an address collection, and joined
 * name lists. Some also read fields from the EntityRequestDto payload Obj after casting it to the
 * type each destination expects. InitMappings returns the resulting mapper, and nothing is cached
 * between calls.
 */
using System.Linq.Expressions;
using System.ComponentModel;
using System.Security.Claims;
using System.Security.Cryptography;
using AutoMapper;
using Data.Utility.Constants;
using Models;
using Models.Dto;
using Models.Dto.CategoriesSpecialty;
using Models.Dto.CategoriesSpeciality;
using Models.Dto.Clients;
using Models.Dto.CustomFields;
using Models.Dto.Reports;
using Models.Dto.Roles;
using Models.Dto.Surveys;
using Models.Dto.User;
using Models.DB;
using Models.DB.CategoriesSpecialty;
using Models.DB.Clients;
using Models.DB.Customers;
using Models.DB.CustomFields;
using Models.DB.Organizations;
using Models.DB.Surveys;
using Models.DB.Roles;
using Models.DB.Users;
using Models.VM;
using Models.Utility.Constants;
using Attachments = Models.DB.Attachments;

namespace TallaNo
{
    /// <summary>
    /// Holds only static members. InitMappings is the entry point, and AddMap is the shared helper
    /// behind most registrations.
    /// </summary>
    public class AutoMapperInit
    {
        /// <summary>
        /// Each call builds a fresh configuration and a fresh mapper, so separate calls share no
        /// compiled maps. Code that needs one mapper for its lifetime has to keep the returned
        /// instance.
        /// </summary>
        public static IMapper InitMappings()
        {
            // Every registration lives inside this lambda, which AutoMapper runs while
            // constructing the configuration. Pairs that are not declared here cannot be mapped by
            // the returned mapper.
            var config = new MapperConfiguration(cfg =>
            {
                #region UserProfile

                // AddMap registers both directions. Besides Location to LocationDto, this line
                // also lets a LocationDto be mapped back onto a Location by matching member names.
                AddMap<Location, LocationDto>(cfg);

                AddMap<Location, LocationVM>(cfg);

                AddMap<Category, CategoryDto>(cfg);

                AddMap<Specialty, SpecialtyDto>(cfg);

                AddMap<Specialty, SpecialtyVM>(cfg);


                AddMap<EmergencyContact, EmergencyContactDto>(cfg);

                AddMap<Customer, CustomerDto>(cfg);
                AddMap<Customer, CustomerVM>(cfg);

                // User is the source of many separate maps (Me, TeamDto, UserNameOnly,
                // UserBasicDetails and others). Mapping a User always requires naming the
                // destination type, and each of those types also gets a reverse map to User.
                AddMap<User, Me>(cfg);

                AddMap<UserSocialLinks, UserSocialLinksDto>(cfg);

                // The view model comes first here. The forward map fills a User from ProfileVM
                // input, and the reverse map produces a ProfileVM from a User.
                AddMap<ProfileVM, User>(cfg);

                AddMap<Category, CategoriesVM>(cfg);

                AddMap<UserEntity, UserEntityFullDetailsDto>(cfg);

                AddMap<EntitySpecialty, EntitySpecialtyDto>(cfg);

                // InOutBound

                cfg.CreateMap<InOutBound, InOutBoundDto>()
                   .ForMember(dest => dest.CustomerId, opt => opt.MapFrom(src => src.CustomerId))
                   .ForMember(dest => dest.AssignToName, opt => opt.MapFrom(src => $"{src.AssignTo.Entity.FirstName} {src.AssignTo.Entity.LastName}"));

                AddMap<Notification, NotificationDto>(cfg);

                AddMap<Attachments, AttachmentDto>(cfg);

                AddMap<Organization, OrganizationVM>(cfg);

                AddMap<Organization, OrganizationDto>(cfg);

                AddMap<Role, RoleDto>(cfg);

                AddMap<Role, RoleNameOnlyDto>(cfg);

                AddMap<User, TeamDto>(cfg);
                AddMap<User, UserNameOnly>(cfg);
                AddMap<Role, RolesWithDisplayNameDto>(cfg);

                // Note

                AddMap<Notes, NotesCustomerVM>(cfg);

                AddMap<Notes, NotesEntityVM>(cfg);

                // Unlike AddMap, this CreateMap registers only Notes to NotesDto, so no NotesDto
                // to Notes map exists. The nested User and CreatedBy values are converted with
                // whichever registered map fits their destination member types.
                cfg.CreateMap<Notes, NotesDto>()
                    .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
                    .ForMember(dest => dest.Note, opt => opt.MapFrom(src => src.Note))
                    .ForMember(dest => dest.NoteType, opt => opt.MapFrom(src => src.NoteType))
                    .ForMember(dest => dest.User, opt => opt.MapFrom(src => src.User))
                    .ForMember(dest => dest.CreatedBy, opt => opt.MapFrom(src => src.CreatedBy));

                AddMap<Notes, NotesVM>(cfg);

                AddMap<User, UserBasicDetails>(cfg);
                AddMap<User, UserMinimalDetails>(cfg);


                // User Entity

                AddMap<CoverImages, CoverImagesDto>(cfg);


                AddMap<Settings, SettingsDto>(cfg);

                // EntityRequestDto is the destination here and the source of the request maps
                // further down. An EntityRequest therefore reaches Entity_RequestDto,
                // Speciality_RequestDto and similar shapes in two mapping steps.
                AddMap<EntityRequest, EntityRequestDto>(cfg);

                AddMap<UserEntity, Request_UserEntityDto>(cfg);
                AddMap<User, Request_UserDto>(cfg);

                // Only the forward direction gets the Email rule. A UserEntity whose Entity is
                // null yields Email = "", and otherwise Entity.Email is copied. The reverse map
                // from UserEntityBasicDetails to UserEntity uses name matching only.
                AddMap<UserEntity, UserEntityBasicDetails>(cfg, map =>
                {
                    map.ForMember(dest => dest.Email, opt => opt.MapFrom(src => src.Entity != null ? src.Entity.Email : ""));
                });

                AddMap<Appointment, AppointmentVM>(cfg);

                AddMap<Visits, VisitVM>(cfg);

                // profile
                cfg.CreateMap<Trail, TrailDto>()
               .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
               .ForMember(dest => dest.Title, opt => opt.MapFrom(src => src.Title))
               .ForMember(dest => dest.Date, opt => opt.MapFrom(src => src.Date))
               .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.Type))
               .ForMember(dest => dest.Status, opt => opt.MapFrom(src => src.Status))
               .ForMember(dest => dest.Comments, opt => opt.MapFrom(src => src.Comments))
               .ForMember(dest => dest.Notes, opt => opt.MapFrom(src => src.Notes));

                AddMap<EntityRequest, RequestDto>(cfg);


                AddMap<User, UserReferDto>(cfg);

                AddMap<UserEntity, ReferralEntityDetails>(cfg);

                // Materials.CreatedBy feeds the differently named CreateBy member. The reverse map
                // gets no matching rule, so mapping back to Materials copies only members whose
                // names already agree.
                AddMap<Materials, MaterialDto>(cfg, map => map.ForMember(dest => dest.CreateBy, opt => opt.MapFrom(src => src.CreatedBy)));

                AddMap<Category, CategoriesReferralDto>(cfg);

                AddMap<Specialty, SpecialtyReferralDto>(cfg);

                AddMap<User, TrailReferUserDetail>(cfg);

                // The source type here is the destination of the UserEntity map above. A
                // UserEntity can reach TrailReferUserEntityDetails through two maps, with the
                // Email fallback applied in the first step.
                AddMap<UserEntityBasicDetails, TrailReferUserEntityDetails>(cfg);


                // Custom Fields
                AddMap<CustomFields, CustomFieldVM>(cfg);

                AddMap<CustomFields, CustomFieldActiveVM>(cfg);

                // This line and the next both use CustomFieldsValueDto as the destination, so
                // their reverse maps start from the same type. Mapping a CustomFieldsValueDto back
                // has to name CustomerCustomFields or EntityCustomFields explicitly.
                AddMap<CustomerCustomFields, CustomFieldsValueDto>(cfg);

                AddMap<EntityCustomFields, CustomFieldsValueDto>(cfg);

                AddMap<CustomFields, CustomFieldsDto>(cfg);

                AddMap<CustomerCustomFields, CustomerCustomFieldsDto>(cfg);

                AddMap<EntityCustomFields, NetworkCustomFieldsDto>(cfg);




                // Entity
                AddMap<EntityAddress, UserAddressVM>(cfg);

                AddMap<Entity_SPMapDetails, EntityMapDetails>(cfg);

                AddMap<EntityLocation, UserEntityLocationDto>(cfg);


                // Name comes from RoleAccessNameResolver, which AutoMapper instantiates and calls
                // for each mapped RoleAccess. The other members match by name, and no reverse map
                // is created.
                cfg.CreateMap<RoleAccess, RoleAccessDto>()
                         .ForMember(dest => dest.Name, opt => opt.MapFrom<RoleAccessNameResolver>());

                // This is a one-way, name-matched map, separate from the two-way EntityAddress to
                // UserAddressVM pair registered through AddMap above.
                cfg.CreateMap<EntityAddress, EntityAddressDto>();


                // Add this mapping for Customer and CustomerProfileDto
                cfg.CreateMap<Customer, CustomerProfileDto>()
                   .ForMember(dest => dest.Name, opt => opt.MapFrom(src => $"{src.FirstName} {src.MiddleName} {src.LastName}"))
                   .ForMember(dest => dest.Email, opt => opt.MapFrom(src => src.Email))
                   .ForMember(dest => dest.Phone, opt => opt.MapFrom(src => src.Phone))
                   .ForMember(dest => dest.Address, opt => opt.MapFrom(src => src.AddressLine1))// Assuming address is in first address line
                   .ForMember(dest => dest.Gender, opt => opt.MapFrom(src => src.Gender.HasValue && Enum.IsDefined(typeof(Gender), (int)src.Gender) ? EnumHelper.GetDisplayName(((Data.Utility.Constants.Gender)src.Gender)) : "Unknown"))
                   .ForMember(dest => dest.PreferredLanguage, opt => opt.MapFrom(src => src.PreferredLanguage.HasValue && Enum.IsDefined(typeof(PreferredLanguage), (int)src.PreferredLanguage) ? EnumHelper.GetDisplayName(((Models.Utility.Constants.PreferredLanguage)src.PreferredLanguage)) : "Unknown"))
                   .ForMember(dest => dest.PreferredContact, opt => opt.MapFrom(src => src.PreferredContact.HasValue && Enum.IsDefined(typeof(PreferredContact), (int)src.PreferredContact) ? EnumHelper.GetDisplayName(((Models.Utility.Constants.PreferredContact)src.PreferredContact)) : "Unknown"))
                   .ForMember(dest => dest.Inquiry_Date, opt => opt.MapFrom(src => src.InquiryDate))
                   .ForMember(dest => dest.ServiceIndustry, opt => opt.MapFrom(src => src.ServiceIndustry != null ? src.ServiceIndustry.Name : string.Empty))
                   .ForMember(dest => dest.ServiceSpecialty, opt => opt.MapFrom(src => src.ServiceSpecialty != null ? string.Join(", ", src.ServiceSpecialty.Select(s => s.Specialty.Name)) : null))
                   .ForMember(dest => dest.InquiryDetails, opt => opt.MapFrom(src => src.InquiryDetails))
                   .ForMember(dest => dest.Created_By, opt => opt.MapFrom(src => src.CreatedBy != null ? $"{src.CreatedBy.FirstName} {src.CreatedBy.LastName}" : null))
                   .ForMember(dest => dest.Created_At, opt => opt.MapFrom(src => src.Created_at))
                   .ForMember(dest => dest.ReferralSource, opt => opt.MapFrom(src => src.ReferralSource.Value)); ;







                //Service Cartegory





                cfg.CreateMap<Category, ServiceCategoryDto>()
                    .ForMember(dest => dest.Created_at, opt => opt.MapFrom(src => src.Created_at))
                    .ForMember(dest => dest.Created_by, opt => opt.MapFrom(src => $"{src.CreatedBy.FirstName} {src.CreatedBy.LastName}"))
                    .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.Name))
                    .ForMember(dest => dest.Specialties, opt => opt.MapFrom(src => string.Join(",", src.Specialties.Select(x => x.Name))));


                // ENTITY
                

                cfg.CreateMap<UserEntity, EntityReportDto>()
                    .ForMember(dest => dest.Created_At, opt => opt.MapFrom(src => src.Created_at))
                    .ForMember(dest => dest.CreatedBy, opt => opt.MapFrom(src => $"{src.CreatedBy.FirstName} {src.CreatedBy.LastName}"))
                    .ForMember(dest => dest.Addressline1, opt => opt.MapFrom(src => src.EntityAddresses.FirstOrDefault().AddressLine1))
                    .ForMember(dest => dest.City, opt => opt.MapFrom(src => src.EntityAddresses.FirstOrDefault().City.ToString()))
                    .ForMember(dest => dest.State, opt => opt.MapFrom(src => src.EntityAddresses.FirstOrDefault().State.ToString()))
                    .ForMember(dest => dest.County, opt => opt.MapFrom(src => src.EntityAddresses.FirstOrDefault().County.ToString()))
                    .ForMember(dest => dest.EntitySpecialties, opt => opt.Ignore())
                    .ForMember(dest => dest.Ratings, opt => opt.Ignore())
                    .ForMember(dest => dest.EntityServiceProviders, opt => opt.Ignore())
                    .ForMember(dest => dest.Category, opt => opt.MapFrom(src => src.Category.Name))
                    .ForMember(dest => dest.Phone, opt => opt.MapFrom(src => src.Phone))
                    .ForMember(dest => dest.Status, opt => opt.MapFrom(src => src.Entity.Status))
                    .ForMember(dest => dest.Email, opt => opt.MapFrom(src => src.Entity.Email))
                    .ForMember(dest => dest.Entity, opt => opt.MapFrom(src => src.EntityId))
                    .ForMember(dest => dest.ServiceProviderId, opt => opt.MapFrom(src => src.SPLinkedEntityAddresses.FirstOrDefault().ServiceProviderId))
                    .ForMember(dest => dest.Name, opt => opt.MapFrom(src => $"{src.Entity.FirstName} {src.Entity.LastName}"));



                // ENTITY Request

                cfg.CreateMap<EntityRequestDto, Entity_RequestDto>()
                     .ForMember(dest => dest.Name, opt => opt.MapFrom(src => $"{((RequestEntityVM)src.Obj).FirstName} {((RequestEntityVM)src.Obj).LastName}"))
                     .ForMember(dest => dest.Sender_name, opt => opt.MapFrom(src => $"{src.UserEntity.Entity.FirstName} {src.UserEntity.Entity.LastName}"))
                     .ForMember(dest => dest.Entity_email, opt => opt.MapFrom(src => ((RequestEntityVM)src.Obj).Email))
                     .ForMember(dest => dest.Entity_phone, opt => opt.MapFrom(src => ((RequestEntityVM)src.Obj).Phone))
                     .ForMember(dest => dest.Status, opt => opt.MapFrom(src => (EntityRequestStatus)src.Status))
                     .ForMember(dest => dest.Entity_address, opt => opt.MapFrom(src => ((RequestEntityVM)src.Obj).UserAddress.FirstOrDefault().AddressLine1))
                     ;

                // Each request map reads the same EntityRequestDto but casts Obj to a different
                // payload type, here AddSpecialtyRequestDto. The caller must pick the destination
                // whose cast matches what Obj actually holds, or the cast throws while mapping.
                // Specialty names are joined with a bare comma, so names "A" and "B" give "A,B".
                // The numeric Status is cast to EntityRequestStatus.
                cfg.CreateMap<EntityRequestDto, Speciality_RequestDto>()
                      .ForMember(dest => dest.Name, opt => opt.MapFrom(src => ((AddSpecialtyRequestDto)src.Obj).CategoryName))
                      .ForMember(dest => dest.Speciality, opt => opt.MapFrom(src => string.Join(",", ((AddSpecialtyRequestDto)src.Obj).Specialties.Select(p => p.Name))))
                      .ForMember(dest => dest.Sender_name, opt => opt.MapFrom(src => $"{src.UserEntity.Entity.FirstName} {src.UserEntity.Entity.LastName}"))
                      .ForMember(dest => dest.Status, opt => opt.MapFrom(src => (EntityRequestStatus)src.Status));





                // Obj must hold a CategoriesRequestDto, and only its Name is read. Sender_name
                // joins the sender entity's first and last names with one space, so "A" and "B"
                // give "A B".
                cfg.CreateMap<EntityRequestDto, Category_RequestDto>()
                      .ForMember(dest => dest.Name, opt => opt.MapFrom(src => ((CategoriesRequestDto)src.Obj).Name))
                      .ForMember(dest => dest.Sender_name, opt => opt.MapFrom(src => $"{src.UserEntity.Entity.FirstName} {src.UserEntity.Entity.LastName}"))
                      .ForMember(dest => dest.Status, opt => opt.MapFrom(src => (EntityRequestStatus)src.Status));


                // Obj must hold a RequestEntityVM, the same payload type the Entity_RequestDto map
                // reads. Address is the AddressLine1 of the first UserAddress entry, and Name
                // joins FirstName and LastName with a space.
                cfg.CreateMap<EntityRequestDto, Service_ProviderRequestDto>()
                      .ForMember(dest => dest.Name, opt => opt.MapFrom(src => $"{((RequestEntityVM)src.Obj).FirstName} {((RequestEntityVM)src.Obj).LastName}"))
                      .ForMember(dest => dest.Email, opt => opt.MapFrom(src => ((RequestEntityVM)src.Obj).Email))
                      .ForMember(dest => dest.Sender_name, opt => opt.MapFrom(src => $"{src.UserEntity.Entity.FirstName} {src.UserEntity.Entity.LastName}"))
                      .ForMember(dest => dest.Phone, opt => opt.MapFrom(src => ((RequestEntityVM)src.Obj).Phone))
                      .ForMember(dest => dest.Status, opt => opt.MapFrom(src => (EntityRequestStatus)src.Status))
                      .ForMember(dest => dest.Address, opt => opt.MapFrom(src => ((RequestEntityVM)src.Obj).UserAddress.FirstOrDefault().AddressLine1));


                // Surveys


                cfg.CreateMap<CustomerSurveyDto, SurveyReportDto>()
                    .ForMember(dest => dest.CustomerName, opt => opt.MapFrom(src => src.CustomerName))
                    .ForMember(dest => dest.Provider, opt => opt.MapFrom(src => src.Provider))
                    .ForMember(dest => dest.Reviews, opt => opt.MapFrom(src => src.Surveys.Count > 0 ? src.Surveys.FirstOrDefault().Reviews : 0))
                    .ForMember(dest => dest.Created_at, opt => opt.MapFrom(src => src.Created_at));


                #endregion
            });

            // The Mapper wraps the finished configuration. Its Map calls resolve only the pairs
            // registered in the lambda above.
            var mapper = new Mapper(config);

            return mapper;
        }

        /// <summary>
        /// Registers a pair in both directions and returns both mapping expressions.
        /// configureSource adjusts only TSource to TDest, and configureDestination adjusts only the
        /// reverse. A null callback leaves that direction on plain name matching.
        /// </summary>
        private static AddMapResult<TSource, TDest> AddMap<TSource, TDest>(IMapperConfigurationExpression cfg,
            Action<IMappingExpression<TSource, TDest>> configureSource = null,
            Action<IMappingExpression<TDest, TSource>> configureDestination = null)
        {
            // The forward map is created and configured before the reverse one, so each callback
            // receives the expression for its own direction.
            var sourceMapping = cfg.CreateMap<TSource, TDest>();
            if (configureSource != null)
            {
                configureSource(sourceMapping);
            }

            // The reverse map is always created, even without a configureDestination callback, so
            // every AddMap pair can be mapped both ways.
            var destinationMapping = cfg.CreateMap<TDest, TSource>();
            if (configureDestination != null)
            {
                configureDestination(destinationMapping);
            }

            // Both expressions are handed back so a caller can keep configuring either direction
            // after AddMap returns.
            return new AddMapResult<TSource, TDest>
            {
                Source = sourceMapping,
                Destination = destinationMapping
            };
        }
    }
}
