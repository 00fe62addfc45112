/*
 * Defines an organization with address, network id, rating, phone, float coordinates, an optional
 * attachment, a required category and location, and two distinct user links.
 */
using Models.DB.CategoriesSpecialty;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Organizations
{
    public class Organization : BaseModel<int>
    {
        public required string AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        public required string NetworkId { get; set; }
        public int Rating { get; set; }
        public required string CountryCode { get; set; }
        public required string Phone { get; set; }
        public float? Latitude { get; set; }
        public float? Longitude { get; set; }
        /// <summary>
        /// The attribute sits on the key here and points to the Attachments navigation; a null
        /// AttachmentId means no attachment.
        /// </summary>
        [ForeignKey(nameof(Attachments))]
        public long? AttachmentId { get; set; }
        public virtual Attachments? Attachments { get; set; }
        public required int CategoryId { get; set; }
        public virtual Category Category { get; set; }
        public required int LocationId { get; set; }
        public virtual Location Location { get; set; }
        /// <summary>
        /// UserId and OrganizationEntityId both point to User, so each carries an explicit
        /// ForeignKey attribute; without them EF Core could not tell which navigation each key
        /// belongs to.
        /// </summary>
        [ForeignKey(nameof(User))]
        public required string UserId { get; set; }
        [ForeignKey("OrganizationEntity")]
        public required string OrganizationEntityId { get; set; }
        public virtual User OrganizationEntity { get; set; }
        public virtual User User { get; set; }
        /// <summary>
        /// Virtual navigations let EF Core lazy-loading proxies override them when that feature is
        /// enabled.
        /// </summary>
        public virtual ICollection<EntitySpecialty> EntitySpecialties { get; set; }

        public virtual ICollection<Materials> Materials { get; set; }
        public virtual ICollection<Notes> Notes { get; set; }

    }
}
