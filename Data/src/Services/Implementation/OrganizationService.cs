/*
 * Creates, reads and updates the organizations a user owns, and keeps their specialty links in
 * EntitySpecialty. Add first finds an unused network id, then saves the organization to obtain its
 * id, then adds one link per specialty id and saves again. Update replaces all specialty links
 * only when the request carries specialty ids, so an empty list keeps the existing links. Get and
 * GetAll filter by owner id, so a user reaches only their own rows.
 */
using Data.Services.BaseServices;
using Data.Services.Contract;
using Data.Utility.Helpers;
using Models.DB.CategoriesSpecialty;
using Models.DB.Organizations;
using Models.Dto;
using Models.VM;

namespace Data.Services.Implementation
{
    public class OrganizationService : BaseService, IOrganizationService
    {
        public async Task<int> Add(OrganizationVM vm, string userId, string organizationId)
        {
            // Each try builds "ERP" plus 5 random characters and queries for it, looping until no
            // organization already has that NetworkId.
            string networkId = string.Empty;
            bool isTaken = false;
            do
            {
                networkId = $"ERP{GeneralHelper.GenerateRandomAlphanumericString(5)}";
                var existingOrg = await UnitOfWork.Organization.Get(x => x.NetworkId.Equals(networkId));
                isTaken = existingOrg != null;
            }
            while (isTaken);

            var model = new Organization
            {
                AddressLine2 = vm.AddressLine2,
                AddressLine1 = vm.AddressLine1,
                CategoryId = vm.CategoryId,
                Rating = vm.Rating,
                OrganizationEntityId = organizationId,
                UserId = userId,
                Latitude = vm.Latitude,
                Longitude = vm.Longitude,
                AttachmentId = vm.attachmentId,
                LocationId = vm.LocationId,
                Phone = vm.Phone,
                CountryCode = vm.CountryCode,
                NetworkId = networkId
            };

            // The first save is needed so the new organization has an Id before the specialty rows
            // refer to it; that Id is read from the object Add returned.
            var userEntityId = UnitOfWork.Organization.Add(model);
            await UnitOfWork.SaveChangesAsync();
            // A null SpecialtyIds would throw here. An empty one adds no links, and the second
            // save then has no specialty rows to write.
            if (vm.SpecialtyIds.Any())
            {
                foreach (var item in vm.SpecialtyIds)
                {
                    UnitOfWork.EntitySpecialty.Add(new EntitySpecialty
                    {
                        UserEntityId = userEntityId.Id,
                        SpecialtyId = item,
                    });
                }
            }
            await UnitOfWork.SaveChangesAsync();
            return model.Id;
        }

        public async Task<OrganizationDto> Get(int id, string userId)
        {
            // Matching on owner as well as id means another user's organization is not returned.
            var record = await UnitOfWork.Organization.Get(x => x.UserId.Equals(userId) && x.Id == id);
            return Mapper.Map<OrganizationDto>(record);
        }

        public async Task<List<OrganizationDto>> GetAll(string userId)
        {
            var records = await UnitOfWork.Organization.GetAll(x => x.UserId.Equals(userId));
            return Mapper.Map<List<OrganizationDto>>(records);
        }

        public async Task<int?> Update(OrganizationVM vm, string userId, string entityId)
        {
           // The row is found by owner and OrganizationEntityId rather than by numeric id, and
           // null is returned when none matches. NetworkId, UserId and OrganizationEntityId are
           // left as they were.
           var model = await UnitOfWork.Organization.Get(x => x.UserId.Equals(userId) && x.OrganizationEntityId.Equals(entityId));
            if (model is null)
                return null;

            model.AddressLine1 = vm.AddressLine1;
            model.AddressLine2 = vm.AddressLine2;
            model.CategoryId = vm.CategoryId;
            model.Rating = vm.Rating;
            model.Latitude = vm.Latitude;
            model.Longitude = vm.Longitude;
            model.Phone = vm.Phone;
            model.CountryCode = vm.CountryCode;
            model.AttachmentId = vm.attachmentId;
            model.LocationId = vm.LocationId;

            UnitOfWork.Organization.Update(model);

            if (vm.SpecialtyIds.Any())
            {
                // Old links are deleted before the new ones are added, and both are committed with
                // the organization changes in the single save below.
                var existingSpecialties = await UnitOfWork.EntitySpecialty.GetAll(x => x.UserEntityId == model.Id);
                foreach (var item in existingSpecialties)
                {
                    UnitOfWork.EntitySpecialty.Delete(item);
                }

                foreach (var item in vm.SpecialtyIds)
                {
                    UnitOfWork.EntitySpecialty.Add(new EntitySpecialty
                    {
                        UserEntityId = model.Id,
                        SpecialtyId = item,
                    });
                }
            }
            await UnitOfWork.SaveChangesAsync();
            return model.Id;
        }
    }
}
