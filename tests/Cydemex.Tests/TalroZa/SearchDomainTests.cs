/*
 * Covers the search domain model. A SelectionDefinition holds Selection entries added by
 * LaggTillUrval, each with a display name, a numeric mapping key and a value, plus a Sortering
 * array. It can be searched by key or name and deep-copied. The model-information classes turn a
 * column list into filtered views by the flags each column was built with.
 */
using System;
using Cydemex.TalroZa.Common.Pageing.SearchDomain;
using Cydemex.TalroZa.Common.Pageing.UI;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class SearchDomainTests
    {
        [Fact]
        public void BuildsASelectionDefinitionFindsAndCopiesIt()
        {
            var definition = new SelectionDefinition();
            definition.LaggTillUrval("Namn", 1, "A");
            Selection ort = definition.LaggTillUrval("Ort", 2, "Umeå");
            definition.Sortering = new[] { new Sorting("Namn", 1) { Ascending = false } };

            // FindByMappingKey returns the very Selection that LaggTillUrval returned, not a copy
            // of it.
            Assert.Same(ort, definition.FindByMappingKey(2));
            Assert.Equal(1, definition.FindByDisplayName("Namn").MappingKey);

            // DeepCopy copies the selections and the sortings. Editing the copy's first value
            // leaves the original at A, while the values and the sort direction carry over.
            var copy = (SelectionDefinition)definition.DeepCopy();
            copy.Urval[0].Value = "B";
            Assert.Equal("A", definition.Urval[0].Value);
            Assert.Equal("Umeå", copy.FindByMappingKey(2).Value);
            Assert.False(copy.Sortering[0].Ascending);

            // Mapping keys must be unique: a second entry with key 2 throws and is not added, so
            // Urval keeps two entries.
            Assert.Throws<Exception>(() => definition.LaggTillUrval("Annat", 2, "x"));
            Assert.Equal(2, definition.Urval.Length);
        }

        [Fact]
        public void LookupsAreExactAndCopiesKeepTheSubclass()
        {
            var definition = new ForetagsOvergripandeSelectionDefinition { AktuelltForetag = 7 };
            definition.LaggTillUrval("Namn", 1, "A");
            definition.LaggTillUrval("Ort", 2, "B");

            // Lookups are exact: a name that differs only in case, or an unused key, gives null
            // instead of throwing.
            Assert.Null(definition.FindByDisplayName("namn"));
            Assert.Null(definition.FindByMappingKey(3));

            // DeepCopy returns the subclass, with AktuelltForetag copied and AktuellPerson left
            // null as in the source.
            var copy = (ForetagsOvergripandeSelectionDefinition)definition.DeepCopy();
            Assert.Equal(7, copy.AktuelltForetag);
            Assert.Null(copy.AktuellPerson);

            // Here RensaUrval sets the first entry's value to an empty string while the second
            // keeps B, and the copy made earlier still reads A.
            definition.RensaUrval();
            Assert.Equal(string.Empty, definition.Urval[0].Value);
            Assert.Equal("B", definition.Urval[1].Value);
            Assert.Equal("A", copy.Urval[0].Value);
        }

        [Fact]
        public void ModelInformationSelectsColumnsByTheirFlags()
        {
            // The flag arguments line up with the views asserted below: id and namn are filter
            // columns, namn and ort are visible, and id and namn are result columns. Only the
            // constructor given a number sets a SQL column.
            var presentation = new PresentationDataModelInformation(new[]
            {
                new PresentationDataColumn("id", null, 0, true, false, true),
                new PresentationDataColumn("namn", "Namn", true, true, true),
                new PresentationDataColumn("ort", "Ort", false, true, false),
            });
            Assert.Equal(new[] { "id", "namn" }, PresentationDataModelInformation.ToNameArray(presentation.FilterColumns));
            Assert.Equal(new[] { "Namn", "Ort" }, PresentationDataModelInformation.ToFriendlyNameArray(presentation.VisibleColumns));
            // A column without a friendly name reports its plain name instead, so id appears as
            // id.
            Assert.Equal(new[] { "id", "Namn" }, PresentationDataModelInformation.ToFriendlyNameArray(presentation.ResultColumns));
            // Columns built without a number get SqlColumn -1, and Find returns null when no
            // column matches.
            Assert.Equal(-1, presentation.Find(c => c.Name == "ort").SqlColumn);
            Assert.Null(presentation.Find(c => c.Name == "x"));

            var dialog = new SearchDialogModelInformation(new[]
            {
                new SearchDialogColumn("id", null, 0, true, false, true),
                new SearchDialogColumn("namn", "Namn", true, true, true),
                new SearchDialogColumn("ort", "Ort", false, true, false),
            });
            // Flags can be changed after construction; setting IsVisible on id adds it to
            // VisibleColumns.
            dialog.Columns[0].IsVisible = true;
            Assert.Equal(new[] { "id", "Namn", "Ort" }, SearchDialogModelInformation.ToFriendlyNameArray(dialog.VisibleColumns));
            Assert.Equal(new[] { "id", "namn" }, SearchDialogModelInformation.ToNameArray(dialog.FilterColumns));
            Assert.Equal(2, dialog.ResultColumns.Length);
            // Only ort has no SQL column and is not a result column, so Find lands on it.
            Assert.Equal("Ort", dialog.Find(c => c.SqlColumn == -1 && !c.IsResult).FriendlyName);
        }
    }
}
