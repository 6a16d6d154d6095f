/*
 * Abstract base for one page of entities: subclasses supply Count, the indexer, PageNumber and
 * IndexOf, and the base turns those into both enumerators. Every ExtractTable overload forwards
 * unchanged to one EntityToTransportConverter. The subclass builds that converter through
 * CreateTransportConverter the first time TransportConverter is read, and it is then reused for
 * the page's lifetime.
 */
using System.Collections.Generic;
using System.Data;

namespace Cydemex.TalroZa.Common.Pageing
{
	public abstract class BasePage<ENTITY> : IPage<ENTITY>
	{
		private EntityToTransportConverter<ENTITY> fTransportConverter;
		/// <summary>
		/// Built lazily on first access, so CreateTransportConverter runs once per page. If it
		/// returns null, it is called again on the next read.
		/// </summary>
		public EntityToTransportConverter<ENTITY> TransportConverter
		{
			get
			{
				if (fTransportConverter == null)
				{
					fTransportConverter = CreateTransportConverter();
				}
				return fTransportConverter;
			}
		}

		/// <summary>
		/// Factory hook for the converter, called only from the TransportConverter getter. A
		/// subclass's own fields are therefore set by the time it runs, as long as nothing reads
		/// TransportConverter during construction.
		/// </summary>
		protected abstract EntityToTransportConverter<ENTITY> CreateTransportConverter();

		public abstract ENTITY this[int index]
		{
			get;
		}

		/// <summary>
		/// Yields this[0] through this[Count - 1], so Count 3 gives indexes 0, 1, 2. Count is read
		/// again on each step, so a page that shrinks during enumeration stops early instead of
		/// indexing past its end.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			for (int i = 0; i < this.Count; i++)
			{
				yield return this[i];
			}
		}

		/// <summary>
		/// Generic twin of GetEnumerator with the same index walk, so both foreach styles see the
		/// same order.
		/// </summary>
		System.Collections.Generic.IEnumerator<ENTITY> System.Collections.Generic.IEnumerable<ENTITY>.GetEnumerator()
		{
			for (int i = 0; i < this.Count; i++)
			{
				yield return this[i];
			}
		}

		public abstract int IndexOf(ComparePredicate<ENTITY> suspect);

		public abstract int PageNumber
		{
			get;
		}

		public abstract int Count
		{
			get;
		}


		#region Implementation of IExtractTable

		/// <summary>
		/// Simplest overload. The others add a DataSet to create the table in, a uint criteria
		/// value, a column filter, a row filter, a row-accept flag or a shallow-clone template. All
		/// of them pass their arguments through untouched, so overriding one leaves the others
		/// unchanged.
		/// </summary>
		public virtual T ExtractTable<T>(string tableName) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName);
		}

		public virtual T ExtractTable<T>(string tableName, DataSet CreateIn) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, CreateIn);
		}

		public virtual T ExtractTable<T>(string tableName, bool AcceptRows) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, AcceptRows);
		}

		public virtual T ExtractTable<T>(string tableName, uint criteria, bool AcceptRows) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, criteria, AcceptRows);
		}

		public virtual T ExtractTable<T>(string tableName, ColumnDefinitionPredicate columnMatchFunction, bool AcceptRows, DataSet CreateIn, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, columnMatchFunction, AcceptRows, CreateIn, rowMatchFunction);
		}

		public virtual T ExtractTable<T>(string tableName, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, rowMatchFunction);
		}

		public virtual T ExtractTable<T>(string tableName, uint criteria, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, criteria, rowMatchFunction);
		}

		public virtual T ExtractTable<T>(string tableName, uint criteria, DataSet ds, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, criteria, ds, rowMatchFunction);
		}


		public virtual T ExtractTable<T>(string tableName, bool AcceptRows, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, AcceptRows, rowMatchFunction);
		}

		public virtual T ExtractTable<T>(string tableName, DataSet ds, bool AcceptRows, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, ds, AcceptRows, rowMatchFunction);
		}

		public virtual T ExtractTable<T>(string tableName, DataSet ds, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, ds, rowMatchFunction);
		}

		public virtual T ExtractTable<T>(string tableName, uint criteria, bool AcceptRows, DataSet CreateIn) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, criteria, AcceptRows, CreateIn);
		}

		public virtual T ExtractTable<T>(string tableName, uint criteria, ColumnDefinitionPredicate colldef, bool AcceptRows, DataSet CreateIn, ExtractPredicate<ENTITY> rowMatchFunction) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, criteria, colldef, AcceptRows, CreateIn, rowMatchFunction);
		}

		public virtual T ExtractTable<T>(string tableName, uint criteria, ColumnDefinitionPredicate colldef, bool AcceptRows, DataSet CreateIn, ExtractPredicate<ENTITY> rowMatchFunction, DataTable shallowCloneTemplate) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, criteria, colldef, AcceptRows, CreateIn, rowMatchFunction, shallowCloneTemplate);
		}

		public virtual T ExtractTable<T>(string tableName, bool AcceptRows, DataSet CreateIn) where T : DataTable, new()
		{
			return TransportConverter.ExtractTable<T>(tableName, AcceptRows, CreateIn);
		}

		#endregion

	}
}
