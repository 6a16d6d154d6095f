/*
 * Declares the contracts by which entity collections become DataTables and changed rows are
 * written back into entities. A collection reports its entity class and whether unmarked
 * properties are included, and it can add an entity under a UniqueID or find one by it. An entity
 * exposes its UniqueID and can delete itself or update itself from a DataRow. IExtractTable offers
 * overloads that combine a table name, criteria, column and row predicates, a target DataSet,
 * whether rows are accepted, and a template table.
 */
using System;
using System.Collections;
using System.Data;

namespace Cydemex.TalroZa.Common
{
	/// <summary>
	/// An object that can be found again by its UniqueID, for example in a DataRow sent to a client.
	/// </summary>
	public interface IUniqueIdentifyingObject
	{
		string UniqueID { get; }
	}

	/// <summary>
	/// Lookup by the same string that IUniqueIdentifyingObject.UniqueID returns.
	/// </summary>
	public interface IUniqueIdentifyingCollection
	{
		/// <summary>
		/// Returns null when no object has the id.
		/// </summary>
		IUniqueIdentifyingObject FindReferenceByUniqueID(string UniqueID);
	}

	/// <summary>
	/// A collection that EntityToTransportConverter can turn into a DataTable.
	/// </summary>
	public interface IExtractableCollection : IEnumerable
	{
		Type GetEntityClassDefinition();
		bool IncludeUnmarkedProperties { get; }
	}

	public interface IExtractableCollection<ENTITY> : IExtractableCollection, IUniqueIdentifyingCollection
	{
		/// <summary>
		/// Adds an entity under the given UniqueID and returns it typed as ENTITY.
		/// </summary>
		ENTITY AddEntity(string UniqueID);
	}

	/// <summary>
	/// An entity that a changed DataRow can be written back into.
	/// </summary>
	public interface IValueTypeVisible
	{
		/// <summary>
		/// This interface declares its own UniqueID rather than extending IUniqueIdentifyingObject,
		/// so a class implementing both satisfies both with one public property.
		/// </summary>
		string UniqueID { get; }
		void DeleteEntity();
		void UpdateEntity(DataRow row);
	}

	/// <summary>
	/// Display hints for a column: its alignment, whether it can be sorted and whether it is shown.
	/// </summary>
	public interface IFacadeDataColumn
	{
		FacadeDataColumn.EnumHorizontalAlign HorizontalAlign { get; }
		bool Sortable { get; }
		bool Visible { get; }
	}

	/// <summary>
	/// Passed as rowMatchFunction or as the last predicate argument of ExtractTable to test each
	/// entity.
	/// </summary>
	public delegate bool ExtractPredicate<ENTITY>(ENTITY entity);

	/// <summary>
	/// Tests a DataColumn, and is passed to ExtractTable as columnMatchFunction or colldef.
	/// </summary>
	public delegate bool ColumnDefinitionPredicate(DataColumn column);

	public interface IExtractTable<ENTITY>
	{
		/// <summary>
		/// Every overload returns a T that is a DataTable with a parameterless constructor, so the
		/// caller chooses a typed table class that the implementation can create.
		/// </summary>
		T ExtractTable<T>(string tableName) where T : DataTable, new();
		T ExtractTable<T>(string tableName, DataSet CreateIn) where T : DataTable, new();
		T ExtractTable<T>(string tableName, bool AcceptRows) where T : DataTable, new();
		T ExtractTable<T>(string tableName, bool AcceptRows, DataSet CreateIn) where T : DataTable, new();
		T ExtractTable<T>(string tableName, uint criteria, bool AcceptRows) where T : DataTable, new();
		T ExtractTable<T>(string tableName, ColumnDefinitionPredicate columnMatchFunction, bool AcceptRows, DataSet CreateIn, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new();
		T ExtractTable<T>(string tableName, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new();
		T ExtractTable<T>(string tableName, uint criteria, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new();
		T ExtractTable<T>(string tableName, uint criteria, DataSet ds, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new();
		T ExtractTable<T>(string tableName, bool AcceptRows, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new();
		T ExtractTable<T>(string tableName, DataSet ds, bool AcceptRows, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new();
		T ExtractTable<T>(string tableName, DataSet ds, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new();
		T ExtractTable<T>(string tableName, uint criteria, bool AcceptRows, DataSet CreateIn) where T : DataTable, new();
		T ExtractTable<T>(string tableName, uint criteria, ColumnDefinitionPredicate colldef, bool AcceptRows, DataSet CreateIn, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new();
		/// <summary>
		/// Takes every option the other overloads take, plus shallowCloneTemplate.
		/// </summary>
		T ExtractTable<T>(string tableName, uint criteria, ColumnDefinitionPredicate colldef, bool AcceptRows, DataSet CreateIn, ExtractPredicate<ENTITY> rowMatchFunction, DataTable shallowCloneTemplate) where T : DataTable, new();
	}
}
