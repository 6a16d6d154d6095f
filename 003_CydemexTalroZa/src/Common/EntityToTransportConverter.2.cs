/*
 * Converts a collection of entities into rows of a typed DataTable and applies a changed DataTable
 * back onto those entities. Most ExtractTable overloads only fill in defaults (criteria
 * uint.MaxValue, no filters, no AcceptChanges, a new DataSet) and forward to the six-parameter
 * overload. That overload clones the cached definition from the base class, filters its columns,
 * places it in a DataSet and appends one row per accepted entity. UpdateEntities walks the row
 * states of a change set and adds, updates or deletes entities through the collection, and
 * filtering goes through the virtual AcceptColumn and AcceptEntity hooks.
 */
namespace Cydemex.TalroZa.Common
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using Cydemex.TalroZa.Common;
	using Cydemex.TalroZa.Server.Common;

	public class EntityToTransportConverter<ENTITY> : EntityToTransportConverter, IExtractTable<ENTITY>
	{

		private IExtractableCollection<ENTITY> collection;
		private bool includeUnmarkedProperties;
		public bool IncludeUnmarkedProperties {
			get { return includeUnmarkedProperties; }
		}

		public EntityToTransportConverter(IExtractableCollection<ENTITY> Collection)
		{
			collection = Collection;
		}

		/// <summary>
		/// A plain list is wrapped in ListToExtractableCollectionAdapter, which then serves both
		/// extraction and UpdateEntities.
		/// </summary>
		public EntityToTransportConverter(List<ENTITY> List)
		{
			collection = (new ListToExtractableCollectionAdapter<ENTITY>(List));
		}

		public EntityToTransportConverter(List<ENTITY> List, ListToExtractableCollectionAdapter<ENTITY>.AddEntityDelegate<ENTITY> AddDelegate)
		{
			collection = (new ListToExtractableCollectionAdapter<ENTITY>(List, AddDelegate));
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, false, (DataSet)null);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, DataSet CreateIn) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, false, CreateIn);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, bool AcceptRows) where DataTableTyp : DataTable, new()
		{
			// Criteria uint.MaxValue match only attributes that keep the all-bits default mask, so
			// a property whose attribute has mask 1 gets no column through this overload.
			return ExtractTable<DataTableTyp>(tableName, uint.MaxValue, AcceptRows);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, bool AcceptRows, DataSet CreateIn) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, uint.MaxValue, AcceptRows, CreateIn);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, uint criteria, bool AcceptRows) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, criteria, AcceptRows, (DataSet)null);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, ColumnDefinitionPredicate columnMatchFunction, bool AcceptRows, DataSet CreateIn, ExtractPredicate<ENTITY> rowMatchFunction) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, uint.MaxValue, columnMatchFunction, AcceptRows, CreateIn, rowMatchFunction);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, ExtractPredicate<ENTITY> rowMatchFunction) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, uint.MaxValue, null, false, null, rowMatchFunction);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, uint criteria, ExtractPredicate<ENTITY> rowMatchFunction) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, criteria, null, false, null, rowMatchFunction);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, uint criteria, DataSet ds, ExtractPredicate<ENTITY> rowMatchFunction) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, criteria, null, false, ds, rowMatchFunction);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, bool AcceptRows, ExtractPredicate<ENTITY> rowMatchFunction) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, uint.MaxValue, null, AcceptRows, null, rowMatchFunction);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, DataSet ds, bool AcceptRows, ExtractPredicate<ENTITY> rowMatchFunction) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, uint.MaxValue, null, AcceptRows, ds, rowMatchFunction);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, DataSet ds, ExtractPredicate<ENTITY> rowMatchFunction) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, uint.MaxValue, null, false, ds, rowMatchFunction);
		}

		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, uint criteria, bool AcceptRows, DataSet CreateIn) where DataTableTyp : DataTable, new()
		{
			return ExtractTable<DataTableTyp>(tableName, criteria, null, AcceptRows, CreateIn, (ExtractPredicate<ENTITY>)null);
		}


		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, uint criteria, ColumnDefinitionPredicate colldef, bool AcceptRows, DataSet CreateIn, ExtractPredicate<ENTITY> rowMatchFunction) where DataTableTyp : DataTable, new()
		{
			DataTableTyp tbl = default(DataTableTyp);

			// With no DataSet given, a new one with binary remoting format is made; the caller
			// reaches it only through the returned table's DataSet property.
			if (CreateIn == null) {
				CreateIn = new DataSet();
				CreateIn.RemotingFormat = SerializationFormat.Binary;
			}

			// The definition is the shared cached instance, so it is cloned (schema only, no rows)
			// before it is renamed or loses columns.
			DataTableTyp dftTbl = GetTableDefinition<DataTableTyp>(collection, collection.IncludeUnmarkedProperties, criteria);
			DataTableTyp actTableTyp = (DataTableTyp)(dftTbl.Clone());
			// An empty name keeps the definition's name, the entity type's short name such as
			// "Customer"; any other value replaces it.
			if (tableName != string.Empty) {
				actTableTyp.TableName = tableName;

			}

			// If the DataSet already holds a table of that name, that table is reused and rows are
			// appended to it. The column filter is then not applied again, and the cast throws if
			// the existing table is of another type.
			if (!CreateIn.Tables.Contains(actTableTyp.TableName)) {
				tbl = CreateTableAndFilteCols(actTableTyp, colldef);

				CreateIn.Tables.AddRange(new DataTable[] { tbl });
			} else {
				tbl = (DataTableTyp)(CreateIn.Tables[actTableTyp.TableName]);
			}

			// Independent false makes ExtractRow write into tbl itself; criteria is passed on but
			// only used when ExtractRow builds its own table.
			foreach (ENTITY itm in collection) {
				if (AcceptEntity(itm, rowMatchFunction)) {
					EntityToTransportConverter.ExtractRow<DataTableTyp>(collection, itm, criteria, tbl, false);
				}
			}

			// AcceptChanges turns the new rows from Added to Unchanged, so a later GetChanges no
			// longer returns them.
			if (AcceptRows) {
				tbl.AcceptChanges();
			}

			return tbl;
		}


		/// <summary>
		/// Unlike the overload above, this one uses no cached definition. The shallowCloneTemplate
		/// object itself, not a copy, is renamed, has columns removed and is added to the DataSet,
		/// so the caller's template changes.
		/// </summary>
		public virtual DataTableTyp ExtractTable<DataTableTyp>(string tableName, uint criteria, ColumnDefinitionPredicate colldef, bool AcceptRows, DataSet CreateIn, ExtractPredicate<ENTITY> rowMatchFunction, DataTable shallowCloneTemplate) where DataTableTyp : DataTable, new()
		{
			DataTableTyp tbl = default(DataTableTyp);

			if (CreateIn == null) {
				CreateIn = new DataSet();
				CreateIn.RemotingFormat = SerializationFormat.Binary;
			}

			DataTableTyp actTableTyp = (DataTableTyp)(shallowCloneTemplate);
			if (tableName != string.Empty) {
				actTableTyp.TableName = tableName;
			}

			if (!CreateIn.Tables.Contains(actTableTyp.TableName)) {
				tbl = CreateTableAndFilteCols(actTableTyp, colldef);

				CreateIn.Tables.AddRange(new DataTable[] { tbl });
			} else {
				tbl = (DataTableTyp)(CreateIn.Tables[actTableTyp.TableName]);
			}

			foreach (ENTITY itm in collection) {
				if (AcceptEntity(itm, rowMatchFunction)) {
					// DataRow and DataRowView entities are copied column by column by name; any
					// other entity is read through reflection on its properties.
					if (typeof(ENTITY) == typeof(DataRow)) {
						EntityToTransportConverter.ExtractRow((object)itm as DataRow, (DataTable)(tbl));
					} else if (typeof(ENTITY) == typeof(DataRowView)) {
						EntityToTransportConverter.ExtractRow((object)itm as DataRowView, (DataTable)(tbl));
					} else {
						EntityToTransportConverter.ExtractRow<DataTableTyp>(collection, itm, criteria, tbl, false);
					}
				}
			}

			if (AcceptRows) {
				tbl.AcceptChanges();
			}

			return tbl;
		}

		public void UpdateEntities(DataTable EntityChanges)
		{

			UpdateEntities(EntityChanges, true);

		}

		/// <summary>
		/// Expects a change set such as the result of GetChanges. Each Added or Modified row is
		/// matched to an entity through its UniqueID column and then passed to that entity's
		/// UpdateEntity, while a Deleted row calls DeleteEntity instead.
		/// </summary>
		public virtual void UpdateEntities(DataTable EntityChanges, bool AddDeletedModifieds)
		{
			// The check is on the type parameter, so it throws before any row is touched.
			if (!typeof(IValueTypeVisible).IsAssignableFrom(typeof(ENTITY))) {
				throw new Exception("Det går inte att göra update entities ifall ENTITY inte är en IValueTypeVisible");
			}

			IValueTypeVisible entity;
			IValueTypeVisible entityInCollection;
			object value;

			foreach (DataRow row in EntityChanges.Rows) {
				entity = null;

				switch (row.RowState) {
					case DataRowState.Added:
						value = row[EntityToTransportConverter.UniqueID];

						// A DBNull UniqueID marks a row created on the table side, so a new entity
						// is added with a generated ID.
						if (value == System.DBNull.Value)
						{
							entity = (IValueTypeVisible)(collection.AddEntity((string)null));
						}
						else
						{
							// An ID not found in the collection creates an entity with that ID,
							// and an ID already present reuses that entity instead of adding a
							// duplicate.
							entityInCollection = (IValueTypeVisible)(collection.FindReferenceByUniqueID(Convert.ToString(value)));

							if (entityInCollection == null) {
								entity = (IValueTypeVisible)(collection.AddEntity(value.ToString()));
							} else {
								entity = entityInCollection;
							}
						}
						// After this the row carries the entity's actual UniqueID, including a
						// newly generated one.
						row[EntityToTransportConverter.UniqueID] = entity.UniqueID;
						break;
					case DataRowState.Modified:
						value = row[EntityToTransportConverter.UniqueID];
						// The "as string" cast gives null for an ID that is not a string, so such
						// a row is looked up with null.
						entityInCollection = (IValueTypeVisible)(collection.FindReferenceByUniqueID(value as string));

						if (entityInCollection == null) {
							// A modified row whose entity is no longer in the collection is
							// re-added under the same ID when AddDeletedModifieds is true, which
							// is what the one-argument overload passes.
							if (AddDeletedModifieds) {
								entity = (IValueTypeVisible)(collection.AddEntity(value.ToString()));

								row[EntityToTransportConverter.UniqueID] = entity.UniqueID;
							} else {
								uCommonFunctions.ErrorTraceStart("Det går inte att lägga till modifierade poster som har tagits bort innan denna operation utförts (AddDeletedModifieds = True löser detta).");
							}
						} else {
							entity = entityInCollection;
						}
						break;
					case DataRowState.Deleted:
						// A Deleted row's current values cannot be read, so RejectChanges restores
						// them to get the UniqueID. The later Delete marks the now Unchanged row
						// Deleted again rather than removing it, so the change set keeps the row.
						row.RejectChanges();
						entityInCollection = (IValueTypeVisible)(collection.FindReferenceByUniqueID(Convert.ToString(row[EntityToTransportConverter.UniqueID])));

						if (entityInCollection == null) {
							row.Delete();
							// continue skips UpdateEntity at the end of the loop, since no values
							// are copied onto a deleted entity.
							continue;
						} else {
							entity = entityInCollection;
							entity.DeleteEntity();
							row.Delete();
							continue;
						}
					// Unchanged and other states start an error trace, which throws, so UpdateEntity
					// is never reached with a null entity.
					case DataRowState.Unchanged:

					default:
						uCommonFunctions.ErrorTraceStart("DataRowState värdet är ej applicerbart på uppdateringar.\nDenna metod hanterar bara Added, Modified och Deleted och det fås genom att anropa GetChanges() på DataSet.\nVid frågor kontakta PQ eller RS.\n");
						break;
				}

				entity.UpdateEntity(row);
			}
		}

		protected virtual bool AcceptColumn(DataColumn c, ColumnDefinitionPredicate ColumnDefinition)
		{
			// A null predicate accepts every column; subclasses may override the rule.
			return (ColumnDefinition == null || ColumnDefinition(c));
		}

		/// <summary>
		/// Removes the rejected columns from the given table in place and returns that same
		/// instance; with a null predicate the table comes back unchanged.
		/// </summary>
		private DataTableTyp CreateTableAndFilteCols<DataTableTyp>(DataTableTyp tableDefiniton, ColumnDefinitionPredicate colldef) where DataTableTyp : DataTable
		{

			if (colldef != null) {
				//The IIterable can't modify the list it iterates on, so we bild a temporary list up containing the columns that we need to fix
				List<DataColumn> cols_to_remove = new List<DataColumn>(tableDefiniton.Columns.Count);
				foreach (DataColumn c in tableDefiniton.Columns) {
					if (!AcceptColumn(c, colldef)) {
						cols_to_remove.Add(c);
					}
				}
				cols_to_remove.ForEach((c) => tableDefiniton.Columns.Remove(c));
			}
			return tableDefiniton;
		}

		protected virtual bool AcceptEntity(ENTITY entity, ExtractPredicate<ENTITY> activeRowMatchFunction)
		{
			// A null predicate accepts every entity; subclasses may override the rule.
			return (activeRowMatchFunction == null || activeRowMatchFunction(entity));
		}

	}

}
