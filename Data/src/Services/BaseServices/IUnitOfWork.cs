/*
 * Groups one repository per stored entity kind behind a single object, with one save for whatever
 * changes the repositories have staged. Services take a repository from it, stage their changes
 * through it, then call SaveChangesAsync once to write them together.
 */
using Models.DB;
using Models.DB.CategoriesSpecialty;
using Models.DB.Clients;
using Models.DB.Organizations;
using Models.DB.Users;

namespace Data.Services.BaseServices
{
    public interface IUnitOfWork
    {
        IRepository<User> User { get; }
        IRepository<UserEntity> UserEntity { get; }
        IRepository<InOutBound> InOutBound { get; }
        /// <summary>
        /// The Customer repository goes by the name Client, and the customer service queries
        /// customers through it.
        /// </summary>
        IRepository<Customer> Client { get; }
        IRepository<EntitySpecialty> EntitySpecialty { get; }
        IRepository<SPLinkedEntityAddress> SPLinkedEntityAddress { get; }
        IRepository<SPLinkedEntityAddressSpecialty> SPLinkedEntityAddressSpecialty { get; }
        IRepository<Notes> Notes { get; }
        IRepository<Notification> Notification { get; }
        IRepository<Organization> Organization { get; }
        IRepository<OTPValidation> OTPValidation { get; }
        IRepository<CoverImages> CoverImages { get; }
        IRepository<UserSocialLinks> UserSocialLinks { get; }
        IRepository<Category> Category { get; }
        IRepository<EntityAddress> EntityAddress { get; }

        /// <summary>
        /// True when the save wrote at least one row.
        /// </summary>
        Task<bool> SaveChangesAsync();
    }
}
