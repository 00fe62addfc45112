/*
 * Loads tenants by key and saves an edited tenant, stamping its update time.
 */
using Data.Services.Contract;
using Database;
using Models.DB.Users;

namespace Data.Services.Implementation
{
    public class TenantService : ITenantService
    {
        private readonly ApplicationDbContext context;

        public TenantService(ApplicationDbContext context)
        {
            this.context = context;
        }

        public async Task<Guid> Update(Tenant model)
        {
            model.Updated_at = DateTime.UtcNow;
            // Update marks every property modified, so all columns are written from the model.
            context.Tenants.Update(model);
            await context.SaveChangesAsync();
            return model.Id;
        }

        /// <summary>
        /// Null when no tenant has this id.
        /// </summary>
        public async Task<Tenant?> Get(Guid id) => await context.Tenants.FindAsync(id);
    }
}
