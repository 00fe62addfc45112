/*
 * Join row linking one EntityAddress to one EntitySpecialty. Both keys are non-nullable, so both
 * links are required.
 */
using Models.DB.CategoriesSpecialty;

namespace Models.DB.Users
{
    public class EntityAddressSpecialty : BaseModel<long>
    {
        public long EntityAddressId { get; set; }
        public EntityAddress? EntityAddress { get; set; }
        public long EntitySpecialtyId { get; set; }
        public EntitySpecialty? EntitySpecialty { get; set; }
    }
}
