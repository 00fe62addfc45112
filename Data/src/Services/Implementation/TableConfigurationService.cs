/*
 * Assembles a table's column layout for one user and one target type. It loads the user's active
 * custom fields and turns the user's active display-field rows into ordered columns labelled with
 * those fields' names. It writes the columns into the caller's table and, when asked, also returns
 * the fields with every stored customer value for them.
 */
using Data.Services.Contract;
using Database;
using Microsoft.EntityFrameworkCore;
using Models.DB.CustomFields;
using Models.Dto.CustomFields;
using Models.Utility.Constants;

namespace Data.Services.Implementation
{
    public class TableConfigurationService : ITableConfigurationService
    {
        private readonly ApplicationDbContext context;

        public TableConfigurationService(ApplicationDbContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The user's column choices for a table of the target type, set as the table's columns, and, when asked,
        /// the user's active custom fields for that type with the customers' values of them.
        /// </summary>
        public async Task<(List<CustomerCustomFields> customerCustomFields, List<CustomFields> authorizedCustomFields, List<TableDisplayFieldsColumnDto> preferences)> Get<TDynamic, TEntity>(CustomFieldsTypes targetType, string userId, TableDisplayFieldsDto<TDynamic> table, IQueryable<TEntity> query = null, bool includeCustomFields = false) where TDynamic : class where TEntity : class
        {
            var customFields = await context.CustomFields
                .Where(x => x.TargetType == (int)targetType && x.UserId == userId && x.Active)
                .OrderBy(x => x.OrderNo)
                .ToListAsync();
            // Labels come from this map, so a column whose id is not an active custom field of the
            // user gets an empty label.
            var names = customFields.ToDictionary(x => x.Id, x => x.Name ?? "");
            var preferences = (await context.CustomFieldTableDisplayFields
                    .Where(x => x.ParentId == userId && x.TargetType == (int)targetType && x.IsActive)
                    .OrderBy(x => x.OrderNo)
                    .ToListAsync())
                .Select(x => new TableDisplayFieldsColumnDto { Id = x.ColumnId, Key = x.ColumnId.ToString(), Label = names.GetValueOrDefault(x.ColumnId, "") })
                .ToList();
            // Set on the passed table in both branches below.
            table.Columns = preferences;

            // Without custom fields the first two results are empty lists, never null.
            if (!includeCustomFields)
                return (new List<CustomerCustomFields>(), new List<CustomFields>(), preferences);
            var ids = customFields.Select(x => x.Id).ToList();
            // Values of every customer that has one of these fields, not only the customers shown
            // in the table.
            var values = await context.CustomerCustomFields.Where(x => ids.Contains(x.CustomFieldsId)).ToListAsync();
            return (values, customFields, preferences);
        }
    }
}
