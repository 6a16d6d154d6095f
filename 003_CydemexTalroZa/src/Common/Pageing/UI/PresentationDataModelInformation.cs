namespace Cydemex.TalroZa.Common.Pageing.UI
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    /// <summary>
    /// Represents the presentation model information. The model information describes the data model in
    /// a way that is usefull for a user interface. This means that each column/property has friendly name.
    /// </summary>
    [Serializable]
    public class PresentationDataModelInformation
    {
        private PresentationDataColumn[] _columns;

        /// <summary>
        /// The array is kept as given, not copied, so later changes to it show through Columns and
        /// every filtered property. It must not be null for any lookup below to work.
        /// </summary>
        public PresentationDataModelInformation(PresentationDataColumn[] columns)
        {
            _columns = columns;
        }

        /// <summary>
        /// Returns all columns for this model information
        /// </summary>
        public PresentationDataColumn[] Columns { get { return _columns; } }

        /// <summary>
        /// Filters the columns of the model information with the delegate.
        /// </summary>
        /// <param name="s">Delegate that does the filtering. Return true if the column should be kept.</param>
        /// <returns>A list with columns that was matched by the delegate.</returns>
        private List<PresentationDataColumn> SelectColumns(Predicate<PresentationDataColumn> s)
        {
            // Capacity is the full column count, so the list never has to grow. Matches keep the
            // order they have in the model.
            var res = new List<PresentationDataColumn>(_columns.Length);

            foreach (var column in _columns)
            {
                if (s(column))
                    res.Add(column);
            }
            return res;
        }

        /// <summary>
        /// Searches for a column in the model
        /// </summary>
        /// <param name="suspect">Delegate that matches the columns. Return true if the column was found</param>
        /// <returns>The first column, null if none.</returns>
        public PresentationDataColumn Find(Predicate<PresentationDataColumn> suspect)
        {
            // The first match in array order wins. An empty model or no match gives null.
            foreach (var column in _columns)
            {
                if (suspect(column))
                    return column;
            }
            return null;
        }

        /// <summary>
        /// Gets all columns that is a filter column.
        /// </summary>
        public PresentationDataColumn[] FilterColumns 
        { 
            get 
            {
                // Each read builds a new array. Callers may reorder or drop entries without
                // affecting the model, but the column objects themselves are shared.
                return SelectColumns((s) => s.IsFilterColumn).ToArray();
            } 
        }

        /// <summary>
        /// Gets all columns that is visible.
        /// </summary>
        public PresentationDataColumn[] VisibleColumns
        {
            get
            {
                return SelectColumns((s) => s.IsVisible).ToArray();
            }
        }

        /// <summary>
        /// Gets all columns that is results (aka data).
        /// </summary>
        public PresentationDataColumn[] ResultColumns
        {
            get
            {
                return SelectColumns((s) => s.IsResult).ToArray();
            }
        }

        /// <summary>
        /// Converts the columns to strings with the names of each column
        /// </summary>
        /// <param name="columns">The columns</param>
        /// <returns>Colum names</returns>
        public static string[] ToNameArray(PresentationDataColumn[] columns)
        {
            // Names come out in the same order as the given columns, so index i in the result
            // belongs to columns[i].
            var res = new string[columns.Length];
            for (int i = 0; i < columns.Length; i++)
            {
                res[i] = columns[i].Name;
            }
            return res;
        }

        /// <summary>
        /// Convertes the columns to their friendly names
        /// </summary>
        /// <param name="columns">The columns</param>
        /// <returns>List with friendly names</returns>
        public static string[] ToFriendlyNameArray(PresentationDataColumn[] columns)
        {
            // Keeps the input order, so the result lines up index by index with ToNameArray for
            // the same array.
            return columns.Select((s) => s.FriendlyName).ToArray();
        }
    }
}
