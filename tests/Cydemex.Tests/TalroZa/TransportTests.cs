/*
 * Exercises the round trip between entity lists and DataTables. A converter is built over a list,
 * optionally with a factory for new entities, and extracts a table whose columns come from
 * EntityConversion-marked properties and facade attributes. UpdateEntities then applies a changed
 * table's added, modified and deleted rows to the entities. The nested classes are fixtures whose
 * attributes drive column sets, keys, captions and criteria. Other tests cover list and page
 * adapters that find entities by UniqueID, paging, static table definitions and the
 * interface-driven ToDataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cydemex.TalroZa.Common;
using Cydemex.TalroZa.Common.Pageing;
using Cydemex.TalroZa.Server.Common.Exceptions;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class TransportTests
    {
        public class Owner : IUniqueIdentifyingObject
        {
            public string UniqueID { get; set; }
        }

        /// <summary>
        /// Facade attribute with fixed layout values: any column it marks is right-aligned, not
        /// sortable and not visible, and its caption is passed to the base attribute.
        /// </summary>
        public class AlignRightHiddenAttribute : BaseFacadeAttribute, IFacadeDataColumn
        {
            public AlignRightHiddenAttribute(string caption) : base(caption) { }
            public FacadeDataColumn.EnumHorizontalAlign HorizontalAlign { get { return FacadeDataColumn.EnumHorizontalAlign.Right; } }
            public bool Sortable { get { return false; } }
            public bool Visible { get { return false; } }
        }

        /// <summary>
        /// Fixture entity. Under the default criteria only its four marked properties become
        /// columns, while NotMarked, OnlyForCriteria2 and the public Deleted field stay out, as the
        /// second test checks.
        /// </summary>
        public class Person : IUniqueIdentifyingObject, IValueTypeVisible
        {
            [EntityConversion(true, false, false, true)]
            public string UniqueID { get; set; }
            [EntityConversion("Namn")]
            public string Name { get; set; }
            [EntityConversion, AlignRightHidden("Ålder")]
            public int? Age { get; set; }
            [EntityConversion(true, true, false, false)]
            public Owner Owner { get; set; }
            /// <summary>
            /// Absent from the default extraction and present when criteria 2u is passed.
            /// </summary>
            [EntityConversion(2u, true, false, false, false)]
            public string OnlyForCriteria2 { get; set; }
            public string NotMarked { get; set; }
            public bool Deleted;

            /// <summary>
            /// Marks the entity deleted; the third test reads Deleted to confirm that a deleted row
            /// reached this method.
            /// </summary>
            public void DeleteEntity() { Deleted = true; }

            /// <summary>
            /// Copies a row's Name and Age into the entity, turning a DBNull Age into null so the
            /// int? stays empty.
            /// </summary>
            public void UpdateEntity(DataRow row)
            {
                Name = (string)row["Name"];
                Age = row["Age"] == DBNull.Value ? null : (int?)row["Age"];
            }
        }

        /// <summary>
        /// Fixture with two identifying properties, Order and Nummer; Antal and Vikt carry 2u as
        /// their first attribute argument.
        /// </summary>
        public class Rad
        {
            [EntityConversion(true, false, false, true)]
            public string Order { get; set; }
            [EntityConversion(true, false, false, true)]
            public int Nummer { get; set; }
            [EntityConversion(2u, true, false, false, false)]
            public int? Antal { get; set; }
            [EntityConversion(2u, true, false, false, false), AlignRightHidden("Vikt")]
            public decimal? Vikt { get; set; }
        }

        /// <summary>
        /// Plain row type for InterfaceDefinedExtractor; its two properties become the columns of
        /// ToDataTable.
        /// </summary>
        public class Line : InterfaceDefinedExtractor.IExtractDefinition
        {
            public string Text { get; set; }
            public int Number { get; set; }
        }

        /// <summary>
        /// Subclass whose Extra property must not become a column when items are typed as Line.
        /// </summary>
        public class LongLine : Line
        {
            public string Extra { get; set; }
        }

        /// <summary>
        /// Three people: Anna and Bo share one Owner instance o1, Bo has no Age, and Cia has her
        /// own owner o2, giving a null cell and two distinct owner ids.
        /// </summary>
        static List<Person> People()
        {
            var owner = new Owner { UniqueID = "o1" };
            return new List<Person>
            {
                new Person { UniqueID = "p1", Name = "Anna", Age = 30, Owner = owner },
                new Person { UniqueID = "p2", Name = "Bo", Age = null, Owner = owner },
                new Person { UniqueID = "p3", Name = "Cia", Age = 50, Owner = new Owner { UniqueID = "o2" } },
            };
        }

        [Fact]
        public void ConvertsEntitiesToATableAndWritesAChangedRowBack()
        {
            List<Person> people = People();
            var converter = new EntityToTransportConverter<Person>(people);

            DataTable table = converter.ExtractTable<DataTable>("Personer", true);

            Assert.Equal(3, table.Rows.Count);
            // The Owner reference is flattened to a string column holding the owner's UniqueID, so
            // row 2 (Cia) reads o2.
            Assert.Equal(typeof(string), table.Columns["Owner"].DataType);
            Assert.Equal("o2", table.Rows[2]["Owner"]);
            // Bo's null Age appears as DBNull.Value.
            Assert.Equal(DBNull.Value, table.Rows[1]["Age"]);
            Assert.Equal("UniqueID", table.PrimaryKey.Single().ColumnName);

            // Only row 1 is edited, so GetChanges hands UpdateEntities that single row and Anna at
            // index 0 must stay untouched.
            table.Rows[1]["Name"] = "Bosse";
            table.Rows[1]["Age"] = 41;
            converter.UpdateEntities(table.GetChanges());

            Assert.Equal("Bosse", people[1].Name);
            Assert.Equal(41, people[1].Age);
            Assert.Equal("Anna", people[0].Name);
        }

        [Fact]
        public void ColumnsFollowTheAttributesAndCriteria()
        {
            var converter = new EntityToTransportConverter<Person>(People());

            // An empty name makes the converter pick a table name ending in Person.
            DataTable all = converter.ExtractTable<DataTable>(string.Empty);
            Assert.EndsWith("Person", all.TableName);
            Assert.Equal(new[] { "Age", "Name", "Owner", "UniqueID" }, all.Columns.Cast<DataColumn>().Select(c => c.ColumnName).OrderBy(n => n));
            // Without the true argument used in the other tests, extracted rows stay in the Added
            // state.
            Assert.Equal(DataRowState.Added, all.Rows[0].RowState);
            Assert.Equal("Namn", all.Columns["Name"].Caption);
            // Age is a FacadeDataColumn: its nullable int is stored as an int column that allows
            // DBNull, and its caption and layout come from AlignRightHidden.
            var age = (FacadeDataColumn)all.Columns["Age"];
            Assert.Equal("Ålder", age.Caption);
            Assert.Equal(typeof(int), age.DataColumn.DataType);
            Assert.True(age.DataColumn.AllowDBNull);
            Assert.False(age.Visible);
            Assert.False(age.Sortable);
            Assert.Equal(FacadeDataColumn.EnumHorizontalAlign.Right, age.HorizontalAlign);

            // Criteria 2u adds the OnlyForCriteria2 column left out of the default table.
            DataTable criteria2 = converter.ExtractTable<DataTable>("c2", 2u, false);
            Assert.True(criteria2.Columns.Contains("OnlyForCriteria2"));

            // Column and row filters apply to this table only, not to the cached definition.
            var ds = new DataSet();
            // Keeps every column but Age, and only rows with Age above 40. Bo's null Age compares
            // false, so only p3 (50) passes.
            DataTable filtered = converter.ExtractTable<DataTable>("f", c => c.ColumnName != "Age", false, ds, p => p.Age > 40);
            Assert.False(filtered.Columns.Contains("Age"));
            Assert.Equal("p3", filtered.Rows.Cast<DataRow>().Single()["UniqueID"]);
            // Reusing the name f in the same DataSet appends to that table. Age != 50 keeps p1 and
            // p2, since null != 50 is true, so the table ends with 1 + 2 = 3 rows.
            converter.ExtractTable<DataTable>("f", ds, p => p.Age != 50);
            Assert.Equal(3, ds.Tables["f"].Rows.Count);
            Assert.True(converter.ExtractTable<DataTable>("again").Columns.Contains("Age"));

            // An identifying property must hold an IUniqueIdentifyingObject.
            var orphan = new List<Person> { new Person { UniqueID = "p9", Name = "X" } };
            // xUnit's Assert.Throws needs the exact exception type, so a plain Exception is
            // expected here, not a subclass.
            Assert.Throws<Exception>(() => new EntityToTransportConverter<Person>(orphan).ExtractTable<DataTable>("o"));
        }

        [Fact]
        public void UpdateEntitiesAddsDeletesAndRejectsUnchangedRows()
        {
            List<Person> people = People();
            // The factory creates the entity for each added row. It gives the new entity the id p
            // plus the list count plus one, reuses the first person's owner and adds the entity to
            // the list.
            var converter = new EntityToTransportConverter<Person>(people, () =>
            {
                var p = new Person { UniqueID = "p" + (people.Count + 1), Owner = people[0].Owner };
                people.Add(p);
                return p;
            });
            DataTable table = converter.ExtractTable<DataTable>("t", true);
            // A client may send a new row without an id: the key is dropped to let it be empty.
            table.Constraints.Clear();
            table.Columns["UniqueID"].AllowDBNull = true;

            // Two added rows: one with a client-chosen id x and one with none.
            DataRow added = table.NewRow();
            added["UniqueID"] = "x";
            added["Name"] = "Dag";
            table.Rows.Add(added);
            DataRow withoutId = table.NewRow();
            withoutId["Name"] = "Eva";
            table.Rows.Add(withoutId);
            // Deleting p1's row keeps it in the changes as a Deleted row; the check below sees
            // Anna marked deleted.
            table.Rows[0].Delete();
            DataTable changes = table.GetChanges();
            converter.UpdateEntities(changes);

            Assert.True(people[0].Deleted);
            Assert.Equal(new[] { "Dag", "Eva" }, people.Skip(3).Select(p => p.Name));
            // The generated ids are written back into the added rows of the changes table,
            // replacing x. The count is 3 for the first row and 4 for the second, which gives p4
            // and then p5.
            Assert.Equal(new object[] { "p4", "p5" }, changes.Select("", "", DataViewRowState.Added).Select(r => r["UniqueID"]));

            // Once every row is accepted there is nothing to apply, and UpdateEntities rejects the
            // table with CydemexServerException.
            table.AcceptChanges();
            Assert.Throws<CydemexServerException>(() => converter.UpdateEntities(table));

            // A modified row whose entity is gone is added again only when asked to.
            DataTable stale = converter.ExtractTable<DataTable>("s", true);
            stale.Rows[0]["UniqueID"] = "gone";
            Assert.Throws<CydemexServerException>(() => converter.UpdateEntities(stale.GetChanges(), false));

            // A plain list adapter finds by UniqueID, and cannot add without a delegate.
            var adapter = new ListToExtractableCollectionAdapter<Person>(People());
            Assert.Equal("Bo", ((Person)adapter.FindReferenceByUniqueID("p2")).Name);
            Assert.Null(adapter.FindReferenceByUniqueID("p7"));
            // Without a factory delegate, AddEntity fails with NullReferenceException.
            Assert.Throws<NullReferenceException>(() => adapter.AddEntity("p7"));
            // A converter over Owner, which unlike Person does not implement IValueTypeVisible,
            // throws a plain Exception on update even for an empty table.
            Assert.Throws<Exception>(() => new EntityToTransportConverter<Owner>(new List<Owner>()).UpdateEntities(new DataTable()));
        }

        [Fact]
        public void TwoKeyPropertiesMakeOneKeyAndNullablePropertiesOutsideTheCriteriaGetColumns()
        {
            var rows = new List<Rad> { new Rad { Order = "o1", Nummer = 1 }, new Rad { Order = "o1", Nummer = 2 } };
            DataTable table = new EntityToTransportConverter<Rad>(rows).ExtractTable<DataTable>("rader");
            // The two identifying properties form one composite key, in declaration order.
            Assert.Equal(new[] { "Order", "Nummer" }, table.PrimaryKey.Select(c => c.ColumnName));
            Assert.Equal(2, table.Rows.Count);

            var adapter = new ListToExtractableCollectionAdapter<Rad>(rows);
            // Criteria 4u differs from the 2u on Rad's attributes, yet Antal still gets a column,
            // typed as the underlying int and allowing DBNull.
            DataTable unmarked = EntityToTransportConverter.GetTableDefinition<DataTable>(adapter, true, 4u);
            Assert.Equal(typeof(int), unmarked.Columns["Antal"].DataType);
            Assert.True(unmarked.Columns["Antal"].AllowDBNull);
            // With false and criteria 8u, Vikt, which also carries the AlignRightHidden facade
            // attribute, gets a decimal column.
            DataTable facadeOnly = EntityToTransportConverter.GetTableDefinition<DataTable>(adapter, false, 8u);
            Assert.Equal(typeof(decimal), facadeOnly.Columns["Vikt"].DataType);
        }

        [Fact]
        public void APageConvertsOnlyItsOwnEntities()
        {
            List<Person> people = People();
            // A page size of 2 over three people leaves page index 1 holding only p3.
            IPage<Person> page = new InMemoryPager<Person>(people, 2)[1];
            DataTable table = ((BasePage<Person>)page).ExtractTable<DataTable>("page", true);

            Assert.Equal("p3", table.Rows.Cast<DataRow>().Single()["UniqueID"]);

            var adapter = new PageToExtractableCollectionAdapter<Person>(page);
            // The page adapter finds only entities on its own page, so p1 on page 0 is not found,
            // and it cannot add.
            Assert.Null(adapter.FindReferenceByUniqueID("p1"));
            Assert.Throws<NotImplementedException>(() => adapter.AddEntity("p9"));

            table.Rows[0]["Name"] = "Cecilia";
            ((BasePage<Person>)page).TransportConverter.UpdateEntities(table.GetChanges());
            Assert.Equal("Cecilia", people[2].Name);
        }

        [Fact]
        public void ToDataTableTakesColumnsFromTheDeclaredType()
        {
            // The list is typed as Line, so LongLine's Extra is left out and the table has two
            // columns.
            var lines = new List<Line> { new Line { Text = "a", Number = 1 }, new LongLine { Text = "b", Number = 2, Extra = "e" } };

            DataTable table = InterfaceDefinedExtractor.ToDataTable(lines);

            Assert.Equal(2, table.Columns.Count);
            Assert.Equal(typeof(int), table.Columns["Number"].DataType);
            Assert.Equal("b", table.Rows[1]["Text"]);
            Assert.Equal(2, table.Rows[1]["Number"]);
        }
    }
}
