/*
 * Declares async get, add and update of a user's settings.
 */
using Models;
using Models.Dto;

namespace Data.Services.Contract
{
    public interface ISettingService
    {
        Task<SettingsDto> Get(string userId);
        Task<bool> Add(SettingsDto settingsDto, string userId);
        Task<bool> Update(SettingsDto settingsDto, string userId);
    }
}
