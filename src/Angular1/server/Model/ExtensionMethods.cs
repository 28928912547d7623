/*
 * Converts DataTable rows into objects of a given view-model type by copying each column into the
 * public property with the same name. The controllers use it to turn raw query results into
 * CategoryView and ProductView lists before serializing them.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Angular1.server.Model
{
    public static class ExtensionMethods
    {
        /// <typeparam name="T"> Generic Type of the View Model</typeparam>
        public static List<T> DataTableToList<T>(this DataTable table) where T : class, new()
        {
            try
            {
                List<T> list = new List<T>();

                foreach (var row in table.AsEnumerable())
                {
                    T obj = new T();

                    // Each property is filled from the column with exactly its name and converted
                    // with Convert.ChangeType. If the column is missing or the conversion fails,
                    // the inner catch skips that property and leaves its default. For example, a
                    // row without a CategoryName column yields an object whose CategoryName is
                    // null.
                    foreach (var prop in obj.GetType().GetProperties())
                    {
                        try
                        {
                            prop.SetValue
                            (
                                obj, 
                                System.Convert.ChangeType(row[prop.Name], prop.PropertyType), 
                                null
                            );
                        }
                        catch 
                        {
                            continue;
                        }
                    }
                    list.Add(obj);
                }

                return list;
            }
            catch
            {
                // Any failure outside the per-property catch, such as a null table, returns null
                // rather than a partial list.
                return null;
            }
        }
    }
}
