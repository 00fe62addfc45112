/*
 * Pairs a customer with referral users and notes. Because ReferralUsers is required, every
 * initializer must set it, which replaces the empty list the constructor makes.
 */
using Models.DB.Clients;
using Models.Dto.User;

namespace Models.Dto.Clients
{
    public class CustomerReferralDto
    {
        public CustomerReferralDto()
        {
            ReferralUsers = new List<UserEntityBasicDetails>();
        }
        public required CustomerDto Customer { get; set; }
        public required List<UserEntityBasicDetails> ReferralUsers { get; set; }
        public string? CustomerNotes { get; set; }

    }
}
