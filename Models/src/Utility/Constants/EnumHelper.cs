/*
 * Extension and query helpers that turn enum values into the Name of their DisplayAttribute,
 * falling back to the member name. They also filter queryables by matching search text against
 * those names.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Reflection;

namespace Models.Utility.Constants
{
    public static class EnumHelper
    {
        /// <summary>
        /// Maps each value to its display name; a value with no matching member, such as an
        /// undefined number, finds no member and falls back to its ToString text.
        /// </summary>
        public static List<string> ToDisplayNameList<TEnum>(this IEnumerable<TEnum> enumValues) where TEnum : Enum
        {
            return enumValues
                .Select(value =>
                {
                    var attribute = typeof(TEnum).GetMember(value.ToString())
                        .FirstOrDefault()?.GetCustomAttribute<DisplayAttribute>();
                    return attribute?.Name ?? value.ToString();
                })
                .ToList();
        }

        public static string GetDisplayName(this Enum enumValue)
        {
            // Null or undefined values, including combined flag values not declared as members,
            // give an empty string instead of a name.
            if (enumValue == null || !Enum.IsDefined(enumValue.GetType(), enumValue))
                return string.Empty;

            var member = enumValue.GetType().GetMember(enumValue.ToString()).FirstOrDefault();
            return member?.GetCustomAttribute<DisplayAttribute>()?.Name ?? enumValue.ToString();
        }

        /// <summary>
        /// Keeps rows whose enum property is among the members whose display name contains the
        /// search text, ignoring case; "act" would match members shown as "Active" and "Inactive".
        /// An empty search matches every member, and search must not be null.
        /// </summary>
        public static IQueryable<T> ApplyEnumFilter<T, TEnum>(
            IQueryable<T> query,
            string search,
            Expression<Func<T, TEnum>> enumPropertySelector,
            Type enumType) where T : class where TEnum : struct, Enum
        {
            var upperSearch = search.ToUpperInvariant();

            var matchingEnumValues = Enum.GetValues(enumType).Cast<TEnum>()
                .Where(e =>
                    (enumType.GetMember(e.ToString())[0].GetCustomAttribute<DisplayAttribute>()?.Name ?? e.ToString())
                        .ToUpperInvariant().Contains(upperSearch))
                .ToList();

            if (matchingEnumValues.Any())
            {
                // Builds list.Contains(selector body) as an expression tree that reuses the
                // selector's parameter, so the filter stays part of the query.
                var parameter = enumPropertySelector.Parameters[0];
                var containsMethod = typeof(List<TEnum>).GetMethod("Contains", [typeof(TEnum)]);
                var constantList = Expression.Constant(matchingEnumValues);
                var containsCall = Expression.Call(constantList, containsMethod, enumPropertySelector.Body);
                var lambda = Expression.Lambda<Func<T, bool>>(containsCall, parameter);
                return query.Where(lambda);
            }

            // Return no results if no match is found
            return query.Where(p => false);
        }
    }
}
