/*
 * Stores, finds and deletes OTPValidation rows through the UnitOfWork; the lookup returns the
 * user-entity row whose Data equals the given entity id.
 */
using Data.Services.BaseServices;
using Data.Services.Contract;
using Models.DB;
namespace Data.Services.Implementation
{
    public class OtpValidationService : BaseService, IOtpValidationService
    {
        public async Task<bool> Add(OTPValidation model)
        {
            UnitOfWork.OTPValidation.Add(model);
            return await UnitOfWork.SaveChangesAsync();
        }
        public async Task<OTPValidation> GetEntityOTP(string entityId)
        {
            return await UnitOfWork.OTPValidation.Get(x => x.Data.Equals(entityId) && x.Type == (int)Utility.Constants.OTPValidationTypes.UserEntity);
        }
        public async Task<bool> Delete(int id)
        {
            // The row is loaded by id first, and the removal takes effect only with the save that
            // follows.
            var record = await  UnitOfWork.OTPValidation.Get(id);
            UnitOfWork.OTPValidation.Delete(record);
            return await UnitOfWork.SaveChangesAsync();
        }
    }
}
