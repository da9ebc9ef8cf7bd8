/*
 * Extension helpers for enums and for the DataSourceUserAttributes collection. GetEnumDescription
 * turns an enum value into a display name. The two Convert methods flatten each attribute's
 * placeholder value, or its default value, into one comma-separated string. ExtractPrimaryKey and
 * IsPrimaryKeyExists both look for the attribute flagged primary: the first throws when it is
 * missing or has no value, the second returns false. The Convert methods and ExtractPrimaryKey log
 * any exception through the shared Logger and rethrow it, while IsPrimaryKeyExists logs it and
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LordeTro.Signatures.Common.Models;

namespace LordeTro.Signatures.Common.Classes
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Enum GetEnumDescription Extension method
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            // Get the Description attribute value for the enum value
            FieldInfo fi = value.GetType().GetField(value.ToString());
            var attributes =
                (System.ComponentModel.DescriptionAttribute[])fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            // Without a Description attribute the member's own identifier is returned.
            return attributes.Length > 0
                ? attributes[0].Description
                : value.ToString();
        }

        /// <summary>
        /// Converts the DataSourceUserAttributes contained within DataSourceUserAttributes to a string where properties are separated by a comma
        /// </summary>
        public static string ConvertDataSourceUserAttributesToString(this DataSourceUserAttributes userAttributes)
        {
            string convertDataSourceUserAttributesToString = string.Empty;
            try
            {
                // A null collection and an empty collection both give an empty string rather than
                // an error.
                if ((userAttributes == null) || (userAttributes.Count == 0))
                {
                    return convertDataSourceUserAttributesToString;
                }

                // Each placeholder value is appended with a trailing comma. Trim then strips
                // commas from both ends: values "A","","B" give "A,,B," and then "A,,B", but a
                // leading empty value loses its slot, so "","B" gives ",B," and then "B".
                convertDataSourceUserAttributesToString = userAttributes.Aggregate(convertDataSourceUserAttributesToString, (current, item) => current + $"{item.Value.PlaceHolderValue},");
                return convertDataSourceUserAttributesToString.Trim(',');
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "ConvertDataSourceUserAttributesToString: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Converts the value of for each DataSourceUserAttribute to a string where properties are separated by a comma
        /// </summary>
        public static string ConvertDataSourceUserAttributeValuesToString(this DataSourceUserAttributes userAttributes)
        {
            string convertDataSourceUserAttributeValuesToString = string.Empty;
            try
            {
                if ((userAttributes == null) || (userAttributes.Count == 0))
                {
                    return convertDataSourceUserAttributeValuesToString;
                }

                var sb = new System.Text.StringBuilder();
                foreach (var item in userAttributes)
                {
                    // Same format as above but built from the default values; an empty value still
                    // adds a comma, so positions are kept.
                    sb.Append($"{item.Value.PlaceHolderDefaultValue},");
                }
                convertDataSourceUserAttributeValuesToString = sb.ToString();
                // Count is above zero here, so the built string always ends with a comma, and
                // Substring removes exactly that one: defaults "x","" give "x,," and then "x,".
                return convertDataSourceUserAttributeValuesToString.Substring(0, convertDataSourceUserAttributeValuesToString.Length - 1);
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "ConvertDataSourceUserAttributeValuesToString", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Gets the primaryKey from the passed Dictionary
        /// </summary>
        /// <param name="userAttributes"></param>
        /// <returns></returns>
        public static KeyValuePair<string, string> ExtractPrimaryKey(this DataSourceUserAttributes userAttributes)
        {
            try
            {
                if (userAttributes == null)
                {
                    throw new DataSourceProviderNotConfiguredException();
                }

                // When no attribute is flagged primary, FirstOrDefault returns a default pair with
                // a null Key, which the next check catches. The returned Value is the attribute's
                // PlaceHolderValue, which callers use as the name of the source property.
                var kvp = userAttributes.FirstOrDefault(a => a.Value.PlaceHolderIsPrimary);
                if (string.IsNullOrEmpty(kvp.Key))
                {
                    throw new InvalidDataSourcePrimaryKeyException();
                }

                if (string.IsNullOrEmpty(kvp.Value.PlaceHolderValue))
                {
                    throw new InvalidDataSourcePrimaryKeyException();
                }

                return new KeyValuePair<string, string>(kvp.Key, kvp.Value.PlaceHolderValue);
            }
            catch (Exception pe)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(pe, "GetPrimaryKey: ", Shared.Infrastructure.EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        /// Check if a PrimaryKey exists within passed dictionary
        /// </summary>
        /// <param name="userAttributes"></param>
        /// <returns></returns>
        public static bool IsPrimaryKeyExists(this DataSourceUserAttributes userAttributes)
        {
            try
            {
                if (userAttributes == null)
                {
                    return false;
                }

                // This is the same lookup as in ExtractPrimaryKey, but each failing check returns
                // false instead of throwing.
                var kvp = userAttributes.FirstOrDefault(a => a.Value.PlaceHolderIsPrimary);
                if (string.IsNullOrEmpty(kvp.Key))
                {
                    return false;
                }

                return !string.IsNullOrEmpty(kvp.Value.PlaceHolderValue);
            }
            catch (Exception ex)
            {
                Shared.Infrastructure.Logger.Instance.WriteException(ex, "IsPrimaryKeyExists", Shared.Infrastructure.EventSeverity.Error);
                return false;
            }
        }
    }
}
