/*
 * Links a Specialty to a UserEntity, to a Customer or to both, since both of those keys are
 * nullable, and flags whether the link is tied to an address.
 */
using Models.DB.Clients;
using Models.DB.Users;
using System.ComponentModel.DataAnnotations.Schema;

namespace Models.DB.CategoriesSpecialty
{
    public class EntitySpecialty:BaseModel<long>
    {
        public int SpecialtyId { get; set; }
        public Specialty Specialty { get; set; }
        public long? UserEntityId { get; set; }
        public UserEntity? UserEntity { get; set; }
        public bool IsLinkedToAddress { get; set; }
        public Guid? CustomerId { get; set; }
        public Models.DB.Clients.Customer? Customer { get; set; }

    }
}
