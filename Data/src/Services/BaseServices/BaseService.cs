using AutoMapper;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Data.Services.BaseServices
{
    /// <summary>
    /// Base of the services: the unit of work and the mapper of the request the service runs in.
    /// </summary>
    public class BaseService
    {
        private readonly IHttpContextAccessor httpContextAccessor = new HttpContextAccessor();
        private IUnitOfWork? unitOfWork;
        private IMapper? mapper;

        private IServiceProvider Services => httpContextAccessor.HttpContext?.RequestServices
            ?? throw new InvalidOperationException("A service runs inside a request.");

        protected IUnitOfWork UnitOfWork => unitOfWork ??= Services.GetRequiredService<IUnitOfWork>();

        protected IMapper Mapper => mapper ??= Services.GetRequiredService<IMapper>();
    }
}
