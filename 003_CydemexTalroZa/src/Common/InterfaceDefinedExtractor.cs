using System.ComponentModel;
using System.Web;
using System.Data.OleDb;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.DirectoryServices;
using Microsoft.Win32;

namespace Cydemex.TalroZa.Common
{
    public static partial class InterfaceDefinedExtractor
    {
        /// <summary>
        ///     Konverterar <see cref="IEnumerable&lt;T&gt;"/> till en <see cref="DataTable"/>
        /// </summary>
        /// <typeparam name="T">
        ///     Typen som implemterar <see cref="IExtractDefinition"/>, som till exempel t.ex skulle kunna vara en klass som representerar en cell
        ///     av varje kolumn i en databastabell
        /// </typeparam>
        public static DataTable ToDataTable<T>(IEnumerable<T> data) where T: IExtractDefinition
        {
            // Columns come from the declared type T, not each item's runtime type, so properties
            // that only a subclass adds are left out.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            DataTable returnedValue = new DataTable();
            foreach (PropertyDescriptor prop in properties)
            {
                returnedValue.Columns.Add(prop.Name, prop.PropertyType);
            }

            object[] values = new object[properties.Count];
            foreach (T item in data)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = properties[i].GetValue(item);
                }
                // Rows.Add copies the values into a new row, so one buffer serves every item.
                // Empty data gives columns but no rows.
                returnedValue.Rows.Add(values);
            }
            return returnedValue;
        }
    }
}
