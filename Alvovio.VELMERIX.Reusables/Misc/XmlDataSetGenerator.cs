/*
 * Serializes a sequence of T into DataSet XML. The columns are either every public instance
 * property of T or a caller-given list of names, and each becomes a column of a DataTable named
 * after T; each object becomes one row. The table goes into a DataSet named after T plus "s", and
 * GetXml produces the result. DateTime values are written as fixed-format invariant-culture
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvovio.VELMERIX.Reusables.Validation;
using System.Data;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Alvovio.VELMERIX.Reusables.Misc
{
    public static class XmlDataSetGenerator<T>
    {
        public static string Generate(IEnumerable<T> objects)
        {
            ArgumentValidator.NotNull("objects", objects);
            Type objectType = typeof(T);

            // Column order follows the order GetProperties returns.
            PropertyInfo[] properties = objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
            
            return GenerateXml(objectType, objects, properties);
        }

        public static string Generate(IEnumerable<T> objects, params object[] propNames)
        {
            ArgumentValidator.NotNull("objects", objects);
            ArgumentValidator.NotNull("propertyNames", propNames);
            // Each element is cast to string, so a non-string name throws InvalidCastException.
            string[] propertyNames = Array.ConvertAll(propNames, new Converter<object, string>(o => (string)o));
            Type objectType = typeof(T);

            PropertyInfo[] properties = GetProperties(objectType, propertyNames);

            return GenerateXml(objectType, objects, properties);
        }

        private static string GenerateXml(Type type, IEnumerable<T> objects, PropertyInfo[] properties)
        {
            DataTable dataTable = GetDataTable(type, properties);

            foreach (T obj in objects)
            {
                object[] dataRowValues = GetDataRowValues(obj, properties);
                dataTable.Rows.Add(dataRowValues);
            }

            DataSet dataSet = GetDataSet(type);

            dataSet.Tables.Add(dataTable);

            return dataSet.GetXml();
        }

        private static PropertyInfo[] GetProperties(Type type, string[] propertyNames)
        {
            List<PropertyInfo> properties = new List<PropertyInfo>();
            // An unknown name yields null, which makes GetDataTable throw a NullReferenceException
            // when it reads the name.
            Array.ForEach(propertyNames, name => properties.Add(type.GetProperty(name)));
            return properties.ToArray();
        }

        private static object[] GetDataRowValues(object obj, PropertyInfo[] publicProperties)
        {
            List<Object> dataRowValues = new List<object>();
            foreach (PropertyInfo propertyInfo in publicProperties)
            {
                // Returns only a public getter; a property without one gives null here and the
                // call fails.
                MethodInfo getMethod = propertyInfo.GetGetMethod();
                object value = getMethod.Invoke(obj, null);

                // Both DateTime and DateTime? are covered, since a boxed nullable with a value is
                // a boxed DateTime; a null value is added as it is.
                if (propertyInfo.PropertyType == typeof(DateTime) || propertyInfo.PropertyType == typeof(DateTime?))
                {
                    if (value != null)
                    {
                        // The format gives 23 characters for a four-digit year; the Remove only
                        // trims longer output.
                        value = ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
                        if (value.ToString().Length > 23) value = value.ToString().Remove(23);
                    }
                }
                dataRowValues.Add(value);
            }
            return dataRowValues.ToArray();
        }

        private static DataTable GetDataTable(Type type, PropertyInfo[] properties)
        {
            DataTable dataTable = new DataTable(type.Name);
            // Columns added by name are string columns, so every value is stored and written as
            // text.
            Array.ForEach(properties,
                          propertyInfo => dataTable.Columns.Add(propertyInfo.Name));

            return dataTable;
        }

        private static DataSet GetDataSet(Type type)
        {
            // Example: T named Person gives a DataSet "Persons" holding table "Person", so each
            // object appears as a Person element inside Persons.
            return new DataSet(string.Format("{0}s", type.Name));
        }
    }
}
