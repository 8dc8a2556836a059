/*
 * Provides thin wrappers over Newtonsoft.Json and a reflection mapper that turns a DataTable into
 * a list of typed objects. The controllers pass DBHelper results to ToObject to get model objects
 * back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace IxneNia.CommonUtility
{
    public static class Common
    {
        public static string JSONSerialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T JSONDeSerialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Maps each row to a new T, setting the properties named as the columns.
        /// </summary>
        public static List<T> ToObject<T>(DataTable table) where T : new()
        {
            List<T> list = new List<T>();
            // Properties are looked up once per column, ignoring case, so a column "UserID" fills
            // a property userid. A column with no matching property leaves a null slot, which the
            // loop below skips.
            PropertyInfo[] props = table.Columns.Cast<DataColumn>()
                .Select(col => typeof(T).GetProperty(col.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)).ToArray();
            foreach (DataRow row in table.Rows)
            {
                T item = new T();
                for (int i = 0; i < props.Length; i++)
                {
                    // A DBNull value leaves the property at its default. Strings go through
                    // Convert.ToString and all other types through Convert.ChangeType, which
                    // throws when the value cannot convert, such as text into an int.
                    if (props[i] != null && props[i].CanWrite && row[i] != DBNull.Value)
                        props[i].SetValue(item, props[i].PropertyType == typeof(string) ? Convert.ToString(row[i]) : Convert.ChangeType(row[i], props[i].PropertyType));
                }
                list.Add(item);
            }
            return list;
        }
    }
}
