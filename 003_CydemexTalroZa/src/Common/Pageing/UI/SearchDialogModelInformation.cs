namespace Cydemex.TalroZa.Common.Pageing.UI
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a column
    /// </summary>
    [Serializable]
    public class SearchDialogColumn
    {
        private string _friendlyName;
        private string _name;
        /// <summary>
        /// -1 means no SQL column is bound. The constructor without sqlColumn passes this value
        /// explicitly.
        /// </summary>
        private int _sqlColumn = -1;

        private bool _isFilterColumn;
        private bool _isVisible;
        private bool _isResult;

        /// <summary>
        /// Creates a new column
        /// </summary>
        /// <param name="name">The name of the column. Used to bind in the UI backend.</param>
        /// <param name="friendlyName">The friendly name of the column. Can be anything and it's used in the UI frontend.</param>
        /// <param name="sqlColumn">The SQL column id for the column.</param>
        /// <param name="isFilterColumn">True if it's a filtercolumn.</param>
        /// <param name="isVisible">True if it's a visible column (in the user interface)</param>
        /// <param name="isResult">True if this column is a data column.</param>
        public SearchDialogColumn(string name, string friendlyName, int sqlColumn, bool isFilterColumn, bool isVisible, bool isResult)
        {
            _name = name;
            // May be null. FriendlyName then returns Name, so the UI still gets a caption.
            _friendlyName = friendlyName;
            _sqlColumn = sqlColumn;
            
            _isFilterColumn = isFilterColumn;
            _isVisible = isVisible;
            _isResult = isResult;
        }

        /// <summary>
        /// Creates a new column
        /// </summary>
        /// <param name="name">The name of the column. Used to bind in the UI backend.</param>
        /// <param name="friendlyName">The friendly name of the column. Can be anything and it's used in the UI frontend.</param>
        /// <param name="isFilterColumn">True if it's a filtercolumn.</param>
        /// <param name="isVisible">True if it's a visible column (in the user interface)</param>
        /// <param name="isResult">True if this column is a data column.</param>
        public SearchDialogColumn(string name, string friendlyName, bool isFilterColumn, bool isVisible, bool isResult)
            : this(name, friendlyName, -1, isFilterColumn, isVisible, isResult)
        {
            
        }

        /// <summary>
        /// Gets the name of the column
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// The friendly name of the column
        /// </summary>
        public string FriendlyName { get { return _friendlyName ?? _name; } set { _friendlyName = value; } }

        /// <summary>
        /// Gets the id of the sql column.
        /// </summary>
        public int SqlColumn { get { return _sqlColumn; } set { _sqlColumn = value; } }
        
        /// <summary>
        /// Returns true if this column is a filter column.
        /// </summary>
        public bool IsFilterColumn { get { return _isFilterColumn; } set { _isFilterColumn = value; } }
        
        /// <summary>
        /// Returns true if this column is visible.
        /// </summary>
        public bool IsVisible { get { return _isVisible; } set { _isVisible = value; } }
        
        /// <summary>
        /// Returns true if this column is a data column.
        /// </summary>
        public bool IsResult { get { return _isResult; } set { _isResult = value; } }
    }

    /// <summary>
    /// Represents the presentation model information. The model information describes the data model in
    /// a way that is usefull for a user interface. This means that each column/property has friendly name.
    /// </summary>
    [Serializable]
    public class SearchDialogModelInformation
    {
        private SearchDialogColumn[] _columns;

        /// <summary>
        /// The array is kept as given, not copied, so later changes to it show through Columns and
        /// every filtered property. It must not be null for any lookup below to work.
        /// </summary>
        public SearchDialogModelInformation(SearchDialogColumn[] columns)
        {
            _columns = columns;
        }

        /// <summary>
        /// Returns all columns for this model information
        /// </summary>
        public SearchDialogColumn[] Columns { get { return _columns; } }

        /// <summary>
        /// Filters the columns of the model information with the delegate.
        /// </summary>
        /// <param name="s">Delegate that does the filtering. Return true if the column should be kept.</param>
        /// <returns>A list with columns that was matched by the delegate.</returns>
        private List<SearchDialogColumn> SelectColumns(Predicate<SearchDialogColumn> s)
        {
            // Capacity is the full column count, so the list never has to grow. Matches keep the
            // order they have in the model.
            var res = new List<SearchDialogColumn>(_columns.Length);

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
        public SearchDialogColumn Find(Predicate<SearchDialogColumn> suspect)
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
        public SearchDialogColumn[] FilterColumns 
        { 
            get 
            {
                // Each read builds a new array, so callers may change it freely. The
                // SearchDialogColumn objects are shared, and setting IsFilterColumn on one changes
                // what this property returns next time.
                return SelectColumns((s) => s.IsFilterColumn).ToArray();
            } 
        }

        /// <summary>
        /// Gets all columns that is visible.
        /// </summary>
        public SearchDialogColumn[] VisibleColumns
        {
            get
            {
                // Visibility can be changed through the setter after construction, so this result
                // reflects the flags at the time of the call.
                return SelectColumns((s) => s.IsVisible).ToArray();
            }
        }

        /// <summary>
        /// Gets all columns that is results (aka data).
        /// </summary>
        public SearchDialogColumn[] ResultColumns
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
        public static string[] ToNameArray(SearchDialogColumn[] columns)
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
        public static string[] ToFriendlyNameArray(SearchDialogColumn[] columns)
        {
            var res = new string[columns.Length];
            for (int i = 0; i < columns.Length; i++)
            {
                // FriendlyName falls back to Name when no friendly name was set. An entry is null
                // here only if both are null.
                res[i] = columns[i].FriendlyName;
            }
            return res;
        }
    }
}
