/*
 * Declares adding, fetching by entity id and deleting OTP validation records.
 */
using Models.DB;

namespace Data.Services.Contract
{
    public interface IOtpValidationService
    {
        Task<bool> Add(OTPValidation model);
        /// <summary>
        /// Returns null-capable, so an entity with no record yields null.
        /// </summary>
        Task<OTPValidation?> GetEntityOTP(string entityId);
        Task<bool> Delete(int id);
    }
}
