/*
 * Builds DataTable schemas from entity types by reflecting over their property attributes, caches
 * them per entity type, table type and criteria, and copies entity property values into rows of
 * such tables. CreateTableDefinitionCached turns each attributed property into one column and
 * stores key and identifying markers in the column's ExtendedProperties. GetTableDefinition caches
 * the result under SynchObject. ExtractRow reads those markers when filling a row and replaces
 * referenced objects with their UniqueID; the cache is static and shared by every converter.
 */
namespace Cydemex.TalroZa.Common
{

	using System;
	using System.Collections.Generic;
	using System.Data;

	using System.Reflection;
	using Cydemex.TalroZa.Server.Common;

	public abstract class EntityToTransportConverter : IDisposable
	{
		/// <summary>
		/// Cache key: Equals compares entity type, table type and criteria, while the hash uses
		/// criteria alone, so keys that differ only in type share a hash and are told apart by
		/// Equals.
		/// </summary>
		private class HashCodeCombo
		{
			private Type entityType;
			private Type targetType;
			private uint criteria;

			public HashCodeCombo(Type EntityType, Type TargetType, uint criteria)
			{
				entityType = EntityType;
				targetType = TargetType;
				this.criteria = criteria;
			}

			public override bool Equals(Object obj)
			{
				if (obj is HashCodeCombo) {
					HashCodeCombo other = (HashCodeCombo)obj;

					return entityType.Equals(other.entityType) && criteria.Equals(other.criteria) && targetType.Equals(other.targetType);
				} else {
					return false;
				}
			}

			public override Int32 GetHashCode()
			{
				return criteria.GetHashCode();
			}

		}
		private static Dictionary<HashCodeCombo, DataTable> definitionCache;
		/// <summary>
		/// Column name under which UpdateEntities reads and writes each entity's identifier.
		/// </summary>
		public const string UniqueID = "UniqueID";
		/// <summary>
		/// Stored as both key and value in a column's ExtendedProperties; ExtractRow compares the
		/// stored value with this string.
		/// </summary>
		public const string IDENTIFYING_EXTENDED_PROPERTY = "Identifying";
		public const string PRIMARYKEY_EXTENDED_PROPERTY = "IsPrimaryKey";
		public static Object SynchObject = new Object();
		/// <summary>
		/// Created on first use; GetTableDefinition reaches it only inside the lock on SynchObject.
		/// </summary>
		private static Dictionary<HashCodeCombo, DataTable> DefintionCache {
			get {
				if (definitionCache == null) {
					definitionCache = new Dictionary<HashCodeCombo, DataTable>();
				}
				return definitionCache;
			}
		}
		protected static Type GetEntityClassDefinition(IExtractableCollection Collection)
		{
			return Collection.GetEntityClassDefinition();
		}
		private static DataTable CreateTableDefinitionCached<DataTableTyp>(IExtractableCollection entityCollection, bool includeUnmarkedProperties, uint criteria) where DataTableTyp : DataTable, new()
		{
			DataTableTyp dataTableType = default(DataTableTyp);
			// The table name is the type name after its last dot, so "Cydemex.TalroZa.Customer"
			// gives "Customer".
			string entityTypeName = GetEntityClassDefinition(entityCollection).ToString();
			entityTypeName = entityTypeName.Substring(entityTypeName.LastIndexOf(".") + 1);

			dataTableType = new DataTableTyp();
			dataTableType.TableName = entityTypeName;
			dataTableType.RemotingFormat = SerializationFormat.Binary;

			// Non-public instance properties count too. A property without an
			// EntityConversionAttribute gets no column, whatever BaseFacadeAttributes it carries.
			PropertyInfo[] properties = GetEntityClassDefinition(entityCollection).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			for (int i = 0; i <= properties.Length - 1; i++) {
				Attribute[] attributes = Attribute.GetCustomAttributes(properties[i], typeof(EntityConversionAttribute), true);

				if (attributes != null && attributes.Length > 0) {
					DataColumn aDataColumn = null;

					// Conversion attributes are applied first and each may overwrite name, type
					// and caption; facade attributes then wrap that column and add a caption and
					// display hints.
					foreach (EntityConversionAttribute attribute in attributes) {
						aDataColumn = ExtractColumnDefinition(entityCollection, includeUnmarkedProperties, attribute as EntityConversionAttribute, aDataColumn, properties[i], criteria);
					}

					attributes = Attribute.GetCustomAttributes(properties[i], typeof(BaseFacadeAttribute), true);

					foreach (BaseFacadeAttribute attribute in attributes) {
						aDataColumn = ExtractColumnDefinition(entityCollection, attribute as BaseFacadeAttribute, aDataColumn, properties[i], criteria);
					}

					if (aDataColumn != null) {
						dataTableType.Columns.Add(aDataColumn);
						// Convert.ToBoolean of a missing entry (null) is false, so only columns
						// marked by a primary-key attribute enter this branch.
						bool primarkKey = Convert.ToBoolean(aDataColumn.ExtendedProperties[PRIMARYKEY_EXTENDED_PROPERTY]);

						if (primarkKey) {
							// The constraint name is entity name, underscore, column name, for
							// example "Customer_OrderId". A further key column joins the key
							// already set, so the key spans every key column.
							string constraintName = entityTypeName + "_" + aDataColumn.ColumnName;

							if (dataTableType.PrimaryKey.Length > 0) {
								List<DataColumn> keyColumns = new List<DataColumn>(dataTableType.PrimaryKey);
								keyColumns.Add(aDataColumn);
								dataTableType.PrimaryKey = keyColumns.ToArray();
							} else if (!dataTableType.Constraints.Contains(constraintName)) {
								dataTableType.Constraints.Add(constraintName, aDataColumn, true); //isPrimaryKey
							}
						}
					}
				}
			}

			return dataTableType;
		}

		/// <summary>
		/// Returns the cached table itself, not a copy, so callers clone it before renaming it,
		/// removing columns or adding rows, as ExtractTable and ExtractRow do.
		/// IncludeUnmarkedProperties is not part of the key, so only the first call for a key
		/// decides it.
		/// </summary>
		public static DataTableT GetTableDefinition<DataTableT>(IExtractableCollection Collection, bool IncludeUnmarkedProperties, uint criteria) where DataTableT : DataTable, new()
		{

			HashCodeCombo hashComb = new HashCodeCombo(Collection.GetEntityClassDefinition(), typeof(DataTableT), criteria);

			lock (SynchObject) {
				if (!DefintionCache.ContainsKey(hashComb)) {
					DefintionCache[hashComb] = (DataTable)(CreateTableDefinitionCached<DataTableT>(Collection, IncludeUnmarkedProperties, criteria));
				}

				return (DataTableT)(DefintionCache[hashComb]);
			}
		}

		protected static DataColumn ExtractColumnDefinition(IExtractableCollection Collection, BaseFacadeAttribute attribute, DataColumn column, PropertyInfo property, uint criteria)
		{
			try {
				// If the requested criteria have bits the mask lacks, the attribute is skipped and
				// column is returned as it came, possibly null.
				if (attribute != null && attribute.IsInIncludeCriteria(criteria)) {
					// With no column yet, a new one is named after the caption, typed T for a
					// Nullable<T> property. Otherwise the existing column is wrapped, and the
					// display hints are written into its ExtendedProperties.
					FacadeDataColumn templateColumn = column == null ? new FacadeDataColumn(attribute.Caption, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType) : new FacadeDataColumn(column);

					templateColumn.Caption = attribute.Caption;

					// Only attributes that also implement IFacadeDataColumn carry alignment,
					// sorting and visibility; a plain BaseFacadeAttribute sets only the caption.
					if (attribute is IFacadeDataColumn) {
						IFacadeDataColumn col = (IFacadeDataColumn)attribute;
						templateColumn.HorizontalAlign = col.HorizontalAlign;
						templateColumn.Sortable = col.Sortable;
						templateColumn.Visible = col.Visible;
					}

					// The wrapper writes into the same DataColumn instance, so the returned column
					// keeps the conversion settings and gains the hints.
					column = templateColumn.DataColumn;
				}

				return column;
			} catch (Exception exc) {
				throw exc;
			}
		}

		protected static DataColumn ExtractColumnDefinition(IExtractableCollection Collection, bool IncludeUnmarkedProperties, EntityConversionAttribute attribute, DataColumn column, PropertyInfo property, uint criteria)
		{
			try {
				// A null attribute, or one with Convert false, leaves column exactly as passed in.
				if (attribute != null && attribute.Convert) {
					// If the mask fails and unmarked properties are included, a plain column is
					// still made when no earlier attribute built one; it gets no key or
					// identifying marker.
					if (attribute.IsInIncludeCriteria(criteria)) {
						if (column == null) {
							column = new DataColumn();
						}

						// The column name must equal the property name, because ExtractRow finds
						// the property by column name.
						column.ColumnName = property.Name;

						Type propertyType = property.PropertyType;

						// For example, an int? property becomes an Int32 column that allows
						// DBNull.
						if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
							propertyType = Nullable.GetUnderlyingType(propertyType);
							column.AllowDBNull = true;
						}

						column.DataType = propertyType;

						// Identifying and primary key are exclusive here. An identifying column is
						// never marked as a key, even if IsPrimaryKey is set. It holds the
						// referenced object's UniqueID, so it is a string column.
						if (attribute.IdentifyingConversion) {
							column.DataType = typeof(string);
							column.ExtendedProperties.Add(IDENTIFYING_EXTENDED_PROPERTY, IDENTIFYING_EXTENDED_PROPERTY);
						} else if (attribute.IsPrimaryKey) {
							column.AllowDBNull = false;
							column.ExtendedProperties.Add(PRIMARYKEY_EXTENDED_PROPERTY, true);
						}
					} else if (IncludeUnmarkedProperties && column == null) {
						// As above, a column cannot be Nullable<T>, so it takes T and allows DBNull.
						column = new DataColumn(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
					}

					// A non-empty Name becomes the column caption, not its name.
					if (column != null && !String.IsNullOrEmpty(attribute.Name)) {
						column.Caption = attribute.Name;
					}
				}

				return column;
			} catch (Exception exc) {
				throw exc;
			}
		}

		/// <summary>
		/// Builds one row from an entity's property values and appends it. With Independent false
		/// and a Table given, the row goes into that table; otherwise it goes into a fresh clone of
		/// the cached definition, reachable only through the returned row's Table. The row is left
		/// in Added state.
		/// </summary>
		public static DataRow ExtractRow<DataTableTyp>(IExtractableCollection Collection, object Entity, uint criteria, DataTable Table, bool Independent) where DataTableTyp : DataTable, new()
		{

			DataRow row = null;
			int i;
			object value;
			PropertyInfo property;
			DataColumn column;
			DataTable dTable;
			if (!Independent && Table != null) {
				dTable = Table;
			} else {
				DataTableTyp tblDef = GetTableDefinition<DataTableTyp>(Collection, Collection.IncludeUnmarkedProperties, criteria);
				dTable = tblDef.Clone();
			}

			row = dTable.NewRow();

			for (i = 0; i <= dTable.Columns.Count - 1; i++) {
				column = dTable.Columns[i];

				// The property is looked up by column name on the runtime type; a column with no
				// matching property keeps its default value.
				property = Entity.GetType().GetProperty(column.ColumnName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

				if (property != null) {
					value = property.GetValue(Entity, null);

					if (value == null) {
						value = System.DBNull.Value;
					}

					// An identifying column stores the referenced object's UniqueID. A null
					// reference has become DBNull above, so it throws here like any value that is
					// not an IUniqueIdentifyingObject.
					if (IDENTIFYING_EXTENDED_PROPERTY.Equals(column.ExtendedProperties[IDENTIFYING_EXTENDED_PROPERTY])) {
						if (value is IUniqueIdentifyingObject) {
							value = ((IUniqueIdentifyingObject)value).UniqueID;
						} else {
							throw new Exception(string.Format("En identifierande kolumn måste vara av typen {0}", (typeof(IUniqueIdentifyingObject)).ToString()));
						}
					}

					row[column.ColumnName] = value;
				}
			}

			// Inserting at Rows.Count appends the row at the end.
			dTable.Rows.InsertAt(row, row.Table.Rows.Count);

			return row;
		}

		/// <summary>
		/// Copies a DataRow into Table by column name; the source needs every column of the target,
		/// since a DataRow indexer throws for an unknown column name.
		/// </summary>
		public static DataRow ExtractRow(DataRow Row, DataTable Table)
		{

			DataRow row = null;

			int i;
			object value;
			DataTable dTable = Table;

			row = dTable.NewRow();

			for (i = 0; i <= dTable.Columns.Count - 1; i++) {
				DataColumn column = dTable.Columns[i];

				if (Row[column.ColumnName] != null) {
					value = Row[column.ColumnName];

					if (value == null) {
						value = System.DBNull.Value;
					}

					row[column.ColumnName] = value;
				}
			}

			dTable.Rows.InsertAt(row, row.Table.Rows.Count);

			return row;
		}


		/// <summary>
		/// Same column-by-name copy, read through the DataRowView indexer.
		/// </summary>
		public static DataRow ExtractRow(DataRowView Row, DataTable Table)
		{

			DataRow row = null;

			int i;
			object value;
			DataTable dTable = Table;

			row = dTable.NewRow();

			for (i = 0; i <= dTable.Columns.Count - 1; i++) {
				DataColumn column = dTable.Columns[i];

				if (Row[column.ColumnName] != null) {
					value = Row[column.ColumnName];

					if (value == null) {
						value = System.DBNull.Value;
					}

					row[column.ColumnName] = value;
				}
			}

			dTable.Rows.InsertAt(row, row.Table.Rows.Count);

			return row;
		}

		/// <summary>
		/// The loop runs over the cached table while it removes columns from the clone, so the
		/// collection being enumerated never changes. The predicate must not be null, and the row
		/// lands in the filtered clone; criteria uint.MaxValue is passed on but unused because a
		/// table is given.
		/// </summary>
		public static DataRow ExtractRow<DataTableTyp>(IExtractableCollection Collection, object Entity, uint criteria, ColumnDefinitionPredicate columnpredicate) where DataTableTyp : DataTable, new()
		{
			DataTableTyp actTable = GetTableDefinition<DataTableTyp>(Collection, Collection.IncludeUnmarkedProperties, criteria);
			DataTableTyp actTableFilteredCols = (DataTableTyp)(actTable.Clone());

			foreach (DataColumn c in actTable.Columns) {
				if (!columnpredicate(c)) {
					actTableFilteredCols.Columns.Remove(c.ColumnName);
				}
			}

			return ExtractRow<DataTableTyp>(Collection, Entity, UInt32.MaxValue, actTableFilteredCols, false);
		}

		/// <summary>
		/// Empty, so disposing a converter releases nothing.
		/// </summary>
		void IDisposable.Dispose()
		{
		}
	}
}
