using Data.Services.BaseServices;
using Data.Services.Contract;

namespace Data.Services.Implementation
{
    public class CustomerService : BaseService, ICustomerService
    {
        public int Count(string userId) => UnitOfWork.Client.GetQueryable(x => x.UserId == userId).Count();
    }
}
