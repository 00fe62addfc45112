/*
 * Links an owning user to an entity user, with an optional second linked user, a category, a
 * rating, a phone, an integer entity type and a creator. It is the hub for that entity's
 * addresses, location, specialties, notes, materials, requests, custom field values, surveys and
 * service-provider address links.
 */
using Models.DB.Auth;
using Models.DB.CategoriesSpecialty;
using Models.DB.Clients;
using Models.DB.Organizations;
using Models.DB.Surveys;
using Models.Utility.Constants;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Users
{
    public class UserEntity : BaseModel<long>
    {
        public int Rating { get; set; }
        public required string CountryCode { get; set; }
        public required string Phone { get; set; }
        public int EntityType { get; set; }
        [ForeignKey(nameof(User))]
        public required string UserId { get; set; }
        public User? User { get; set; }
        /// <summary>
        /// UserId, EntityId, EntityLinkId and CreatedById all point to User; three use explicit
        /// ForeignKey attributes, and EntityLinkId is paired with EntityLink by naming convention.
        /// </summary>
        [ForeignKey(nameof(Entity))]
        public required string EntityId { get; set; } //used as foreign key
        public User? Entity { get; set; }
        public string? EntityLinkId { get; set; }
        public User? EntityLink { get; set; }
        public required int CategoryId { get; set; }
        public Category? Category { get; set; }

        [ForeignKey(nameof(CreatedBy))]
        public string? CreatedById { get; set; }
        public User? CreatedBy { get; set; }

        /// <summary>
        /// This is a single navigation despite its plural name, so each entity has at most one
        /// EntityLocation.
        /// </summary>
        public EntityLocation? EntityLocations { get; set; }
        public ICollection<EntityAddress>? EntityAddresses { get; set; }
        public ICollection<InOutBound>? InOutBounds { get; set; }
        public ICollection<EntitySpecialty>? EntitySpecialties { get; set; }

        public ICollection<Materials>? Materials { get; set; }
        public ICollection<Notes>? Notes { get; set; }
        public ICollection<EntityRequest>? EntityRequests { get; set; }
        public ICollection<Models.DB.CustomFields.EntityCustomFields>? NetworkCustomFields { get; set; }
        public ICollection<CustomerSurvey>? CustomerSurvey { get; set; }

        public ICollection<SPLinkedEntityAddress>? SPLinkedEntityAddresses { get; set; }

    }
}
