/*
 * Extends the generic CRUD contract for organizations with int keys, adding view-model add and
 * update.
 */
using Models.VM;
using Models.DB.Organizations;
using Models.Dto;

namespace Data.Services.Contract
{
    public interface IOrganizationService : ICrudService<Organization, OrganizationDto, int>
    {
        Task<int> Add(OrganizationVM vm, string userId, string organizationId);
        /// <summary>
        /// Returns int?, so update can report no result as null.
        /// </summary>
        Task<int?> Update(OrganizationVM vm, string userId, string entityId);
    }
}
