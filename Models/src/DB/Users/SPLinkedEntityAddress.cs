/*
 * Links a service provider UserEntity to an EntityAddress, and child rows attach that pairing to
 * EntitySpecialty records.
 */
using Models.DB.CategoriesSpecialty;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.Users
{
    public class SPLinkedEntityAddress:BaseModel<long>
    {
        public required long ServiceProviderId { get; set; }

        /// <summary>
        /// EF Core pairs this navigation with ServiceProviderId by the name-plus-Id convention.
        /// </summary>
        public UserEntity? ServiceProvider { get; set; }
        public required long EntityAddressId { get; set; }

        public EntityAddress? EntityAddress { get; set; } 
        public ICollection<SPLinkedEntityAddressSpecialty>? SPLinkedEntityAddressSpecialties { get; set; } 

    }
    /// <summary>
    /// Each row joins one SPLinkedEntityAddress to one EntitySpecialty, so a provider can carry a
    /// different subset of specialties at each linked address.
    /// </summary>
    public class SPLinkedEntityAddressSpecialty: BaseModel<long>
    {
        public long ServiceProviderSpecialtyId { get; set; }

        public EntitySpecialty ServiceProviderSpecialty { get; set; } = null!;
        public long SPLinkedEntityAddressId { get; set; }

        public SPLinkedEntityAddress SPLinkedEntityAddress { get; set; } = null!;
    }
}
