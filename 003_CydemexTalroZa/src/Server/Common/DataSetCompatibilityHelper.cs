using System;
using System.Collections.Generic;
using System.Data;

namespace Cydemex.TalroZa.Server.Common
{
	/// <summary>
	/// A class that helps in the rough transition from .NET 2.0 to .NET 3.5
	/// </summary>
	public class DataSetCompatibilityHelper
	{
		/// <summary>
		/// Temporary automatic generated column postfix
		/// </summary>
		/// <param name="OriginalName">The original name</param>
		/// <returns>The new name</returns>
		private string getTemporaryDuplicateColumnName(string OriginalName)
		{
			return String.Concat(OriginalName, "_duplicate");
		}

		/// <summary>
		/// Duplicates the specified column
		/// </summary>
		/// <param name="table">The table to duplicate in</param>
		/// <param name="originalName">The original name</param>
		public void DuplicateColumn(DataTable table, string originalName)
		{
			// True when the table holds pending changes. AcceptChanges runs only when it held
			// none, so the copied values don't leave every row Modified.
			bool acceptedChanges = table.GetChanges() != null;
			
			Type originalDataType = table.Columns[originalName].DataType;
			
			string duplicateName = getTemporaryDuplicateColumnName(originalName);
			
			// Add throws if the _duplicate column already exists, so a column can be duplicated
			// again only after DropDuplicateColumn.
			table.Columns.Add(duplicateName, originalDataType);
			
			foreach (DataRow row in table.Rows)
			{
				// Deleted rows are skipped because reading their current values throws.
				if (row.RowState != DataRowState.Deleted)
					row[duplicateName] = row[originalName];
			}

			if (acceptedChanges)
			{
				
			}
			else
			{
				table.AcceptChanges();
			}
		}

		/// <summary>
		/// Drops the duplicate column
		/// </summary>
		/// <param name="table">The table</param>
		/// <param name="originalName">The original name of the column</param>
		public void DropDuplicateColumn(DataTable table, string originalName)
		{
			bool acceptedChanges = table.GetChanges() != null;
			string duplicateName = getTemporaryDuplicateColumnName(originalName);			
			table.Columns.Remove(duplicateName);

			if (acceptedChanges)
			{
				
			}
			else
			{
				table.AcceptChanges();
			}
		}

		/// <summary>
		/// Determines whether a text field has been modified or not, and if the stored text has been change or not
		/// After the operation, the temporary duplicate column will be deleted
		/// </summary>
		/// <param name="table">The table with the datasource</param>
		/// <param name="columnName">The original column</param>
		/// <param name="temporaryDataType">The temporary datatype of the</param>
		public void RestoreUnchangedValuesFromDuplicateColumn(DataTable table, string columnName, Type temporaryDataType)
		{
			// The duplicate column is left in place; DropDuplicateColumn removes it.
			bool acceptedChanges = table.GetChanges() != null;

			string duplicateColumnName = getTemporaryDuplicateColumnName(columnName);

			object currentValue, duplicateValue, typeOfDate;

			foreach (DataRow row in table.Rows)
			{
				// Only Modified rows are compared. Added, unchanged and deleted rows keep their
				// values.
				switch (row.RowState)
				{
					case DataRowState.Modified:

						currentValue = row[columnName];
						duplicateValue = row[duplicateColumnName];

						// DBNull passes through unconverted. Other values are converted to
						// temporaryDataType and compared by ToString text, so formatting follows
						// the current culture.
						typeOfDate = duplicateValue == DBNull.Value ? duplicateValue : Convert.ChangeType(duplicateValue, temporaryDataType);

						if (typeOfDate.ToString() == currentValue.ToString())
						{
							// The texts match, so the value from the duplicate column is written
							// back.
							row[columnName] = row[duplicateColumnName];
						}
						break;
				}
			}

			if (acceptedChanges)
			{
				
			}
			else
			{
				table.AcceptChanges();
			}
		}

		/// <summary>
		/// Changes the datatype of a datatable column
		/// </summary>
		/// <param name="table">The table to change the column in</param>
		/// <param name="column">The column to change the datatype for</param>
		/// <param name="newDataType">The new datatype</param>
		public void ChangeDataType(DataTable table, string column, Type newDataType)
		{
			bool acceptedChanges = table.GetChanges() != null;
			
			string NewColumnName = column + "_temp";
			
			// The new column is added as column + _temp, then the original is removed and the new
			// one renamed. The column therefore ends up last in the table.
			table.Columns.Add(NewColumnName, newDataType);
			
			foreach (DataRow row in table.Rows)
			{
				switch (row.RowState)
				{
					// Deleted rows get no converted value.
					case DataRowState.Deleted: break;
					default:
						object oldValue = row[column];
						row[NewColumnName] = oldValue == DBNull.Value ? oldValue : Convert.ChangeType(oldValue, newDataType);
						break;
				}
			}
			
			table.Columns.Remove(column);
			table.Columns[NewColumnName].ColumnName = column;

			if (acceptedChanges)
			{
				
			}
			else
			{
				table.AcceptChanges();
			}
		}
	}
}
