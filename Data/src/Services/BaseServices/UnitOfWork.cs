/*
 * Builds every repository on the one ApplicationDbContext this object receives. Changes staged
 * through any of them therefore sit in a single change tracker, and one SaveChangesAsync writes
 * them all. Each repository property creates a new Repository every time it is read. The instances
 * hold nothing but the context's DbSet, so separate reads of the same property still see the same
 * tracked entities.
 */
using Database;
using Models.DB;
using Models.DB.CategoriesSpecialty;
using Models.DB.Clients;
using Models.DB.Organizations;
using Models.DB.Users;

namespace Data.Services.BaseServices
{
    /// <summary>
    /// The repositories over one ApplicationDbContext, saved together.
    /// </summary>
    public class UnitOfWork : IUnitOfWork
    {
        private readonly ApplicationDbContext context;

        public UnitOfWork(ApplicationDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// A fresh instance on each access costs little, since its constructor only asks the
        /// context for its set.
        /// </summary>
        public IRepository<User> User => new Repository<User>(context);
        public IRepository<UserEntity> UserEntity => new Repository<UserEntity>(context);
        public IRepository<InOutBound> InOutBound => new Repository<InOutBound>(context);
        public IRepository<Customer> Client => new Repository<Customer>(context);
        public IRepository<EntitySpecialty> EntitySpecialty => new Repository<EntitySpecialty>(context);
        public IRepository<SPLinkedEntityAddress> SPLinkedEntityAddress => new Repository<SPLinkedEntityAddress>(context);
        public IRepository<SPLinkedEntityAddressSpecialty> SPLinkedEntityAddressSpecialty => new Repository<SPLinkedEntityAddressSpecialty>(context);
        public IRepository<Notes> Notes => new Repository<Notes>(context);
        public IRepository<Notification> Notification => new Repository<Notification>(context);
        public IRepository<Organization> Organization => new Repository<Organization>(context);
        public IRepository<OTPValidation> OTPValidation => new Repository<OTPValidation>(context);
        public IRepository<CoverImages> CoverImages => new Repository<CoverImages>(context);
        public IRepository<UserSocialLinks> UserSocialLinks => new Repository<UserSocialLinks>(context);
        public IRepository<Category> Category => new Repository<Category>(context);
        public IRepository<EntityAddress> EntityAddress => new Repository<EntityAddress>(context);

        /// <summary>
        /// The context returns how many rows it wrote. Any count above zero gives true, and a save
        /// with nothing pending writes 0 rows and gives false. A failed save throws from the
        /// context rather than returning false.
        /// </summary>
        public async Task<bool> SaveChangesAsync() => await context.SaveChangesAsync() > 0;
    }
}
