using System;
using System.Collections.Generic;
using System.Data;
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
            foreach (DataRow row in table.Rows)
            {
                T item = new T();
                foreach (DataColumn col in table.Columns)
                {
                    PropertyInfo prop = typeof(T).GetProperty(col.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (prop != null && prop.CanWrite && row[col] != DBNull.Value)
                        prop.SetValue(item, prop.PropertyType == typeof(string) ? Convert.ToString(row[col]) : Convert.ChangeType(row[col], prop.PropertyType));
                }
                list.Add(item);
            }
            return list;
        }
    }
}
