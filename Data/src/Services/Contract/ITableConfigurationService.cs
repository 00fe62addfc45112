/*
 * Declares a generic table configuration lookup that returns customer custom fields, authorized
 * custom fields and column preferences as one tuple.
 */
using Models;
using Models.Dto.CustomFields;
using Microsoft.EntityFrameworkCore;
using Models.DB.CustomFields;
using Models.Utility.Constants;

namespace Data.Services.Contract
{
    public interface ITableConfigurationService
    {
        /// <summary>
        /// The query and includeCustomFields default to null and false, so callers can skip custom
        /// field querying.
        /// </summary>
        Task<(List<CustomerCustomFields> customerCustomFields, List<Models.DB.CustomFields.CustomFields> authorizedCustomFields, List<TableDisplayFieldsColumnDto> preferences)> Get<TDynamic, TEntity>(CustomFieldsTypes targetType, string userId, TableDisplayFieldsDto<TDynamic> table, IQueryable<TEntity> query = null, bool includeCustomFields = false) where TDynamic : class where TEntity : class;
    }
}
