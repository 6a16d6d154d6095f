/*
 * Checks flag-enum helpers, a DataTable column type changer with its duplicate-and-restore
 * companions, and photo resizing. Navigator steps through an enum's declared values in order and
 * stops at the ends and at given bounds. DataSetCompatibilityHelper changes a column's type while
 * rows keep their values, nulls and states. DuplicateColumn keeps a name_duplicate copy so that
 * RestoreUnchangedValuesFromDuplicateColumn can refill unedited rows from it before
 * DropDuplicateColumn removes it. ReSizePhoto is fed generated PNGs and measured by decoding its
 * result.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Common.Utilities;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class UtilitiesTests
    {
        /// <summary>
        /// Flag values 1, 2 and 4 plus Ingen at zero, so each named member is one bit and unions
        /// form unnamed combinations.
        /// </summary>
        [Flags]
        public enum Rattighet { Ingen = 0, Las = 1, Skriv = 2, Radera = 4 }

        [Fact]
        public void EnumFlagSetsAndNavigatorStepping()
        {
            Assert.Equal(Rattighet.Las | Rattighet.Skriv, EnumUtilities.Union(Rattighet.Las, Rattighet.Skriv));
            Assert.Equal(Rattighet.Skriv, EnumUtilities.Intersect(Rattighet.Las | Rattighet.Skriv, Rattighet.Skriv | Rattighet.Radera));
            // Diff returns an int: removing Skriv and Radera from Las|Skriv leaves Las, 1.
            Assert.Equal((int)Rattighet.Las, EnumUtilities.Diff(Rattighet.Las | Rattighet.Skriv, Rattighet.Skriv, Rattighet.Radera));
            Assert.True(EnumUtilities.In(Rattighet.Las | Rattighet.Radera, Rattighet.Las, Rattighet.Radera));
            Assert.False(EnumUtilities.In(Rattighet.Skriv, Rattighet.Las, Rattighet.Radera));
            // Exclude also returns an int: removing Las and the absent Skriv from Las|Radera
            // leaves Radera, 4.
            Assert.Equal((int)Rattighet.Radera, EnumUtilities.Exclude(Rattighet.Las | Rattighet.Radera, Rattighet.Las, Rattighet.Skriv));

            // Next and Previous step to the adjacent declared member: Las (1) goes to Skriv (2),
            // and Skriv goes back to Las.
            Assert.Equal(Rattighet.Skriv, EnumUtilities.Navigator<Rattighet>.Next(Rattighet.Las));
            Assert.Equal(Rattighet.Las, EnumUtilities.Navigator<Rattighet>.Previous(Rattighet.Skriv));
            // Enumerating a navigator built from Las|Radera yields the zero member Ingen as well
            // as the two set flags, in ascending order.
            Assert.Equal(new[] { Rattighet.Ingen, Rattighet.Las, Rattighet.Radera },
                new EnumUtilities.Navigator<Rattighet>(Rattighet.Las | Rattighet.Radera).ToArray());
        }

        [Fact]
        public void EnumSetsKeepTheEnumTypeAndNavigationStopsAtItsBounds()
        {
            Assert.IsType<Rattighet>(EnumUtilities.Or(Rattighet.Las, Rattighet.Radera));
            Assert.Equal(Rattighet.Ingen, EnumUtilities.And(Rattighet.Las, Rattighet.Skriv));
            // Parsing ignores case: skriv gives Skriv.
            Assert.Equal(Rattighet.Skriv, EnumUtilities.Parse<Rattighet>("skriv"));
            // A type argument that is not an enum is refused with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => EnumUtilities.Parse<int>("1"));

            // Stepping past the last member or before the first returns the value unchanged.
            Assert.Equal(Rattighet.Radera, EnumUtilities.Navigator<Rattighet>.Next(Rattighet.Radera));
            Assert.Equal(Rattighet.Ingen, EnumUtilities.Navigator<Rattighet>.Previous(Rattighet.Ingen));
            // A combined value that is not a declared member steps back to Ingen.
            Assert.Equal(Rattighet.Ingen, EnumUtilities.Navigator<Rattighet>.Previous(Rattighet.Las | Rattighet.Radera));
            // The bounded forms stop at the bound. Next from Skriv with bound Skriv stays put, and
            // Previous from Skriv with bound Ingen reaches Las. Previous from Las with the higher
            // bound Skriv returns Skriv.
            Assert.Equal(Rattighet.Skriv, EnumUtilities.Navigator<Rattighet>.NextBounded(Rattighet.Skriv, Rattighet.Skriv));
            Assert.Equal(Rattighet.Las, EnumUtilities.Navigator<Rattighet>.PreviousBounded(Rattighet.Skriv, Rattighet.Ingen));
            Assert.Equal(Rattighet.Skriv, EnumUtilities.Navigator<Rattighet>.PreviousBounded(Rattighet.Las, Rattighet.Skriv));
        }

        [Fact]
        public void ChangeDataTypeKeepsValuesNullsAndAcceptedState()
        {
            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Belopp", typeof(string));
            // The string 12 must become the int 12, and the DBNull in the second row must stay
            // DBNull.
            table.Rows.Add(1, "12");
            table.Rows.Add(2, DBNull.Value);
            // Accepting first lets the final GetChanges check prove that the conversion left no
            // pending changes.
            table.AcceptChanges();

            new DataSetCompatibilityHelper().ChangeDataType(table, "Belopp", typeof(int));

            Assert.Equal(typeof(int), table.Columns["Belopp"].DataType);
            Assert.Equal(12, table.Rows[0]["Belopp"]);
            Assert.Equal(DBNull.Value, table.Rows[1]["Belopp"]);
            Assert.Null(table.GetChanges());
        }

        [Fact]
        public void PendingChangesAndDeletedRowsSurviveATypeChangeWithADuplicateColumn()
        {
            var helper = new DataSetCompatibilityHelper();
            var table = new DataTable();
            table.Columns.Add("Datum", typeof(DateTime));
            table.Rows.Add(new DateTime(2020, 6, 15));
            table.Rows.Add(new DateTime(2020, 6, 16));
            table.Rows.Add(new DateTime(2020, 6, 17));
            table.AcceptChanges();

            // DuplicateColumn adds Datum_duplicate without marking any row changed.
            helper.DuplicateColumn(table, "Datum");
            Assert.Null(table.GetChanges());
            // A deleted row and a modified row are made before the type change, so both states
            // have to survive it.
            table.Rows[2].Delete();
            table.Rows[1]["Datum"] = new DateTime(2021, 1, 1);
            helper.ChangeDataType(table, "Datum", typeof(string));
            // After the change the column holds strings, so the edit is written as text.
            table.Rows[1]["Datum"] = "2021-01-01";
            // Unedited row 0 is refilled from the duplicate and ends up as that DateTime's
            // ToString() text. The edited row keeps its string, and the deleted row stays deleted.
            helper.RestoreUnchangedValuesFromDuplicateColumn(table, "Datum", typeof(DateTime));
            helper.DropDuplicateColumn(table, "Datum");

            Assert.Equal(DataRowState.Deleted, table.Rows[2].RowState);
            Assert.Equal(DataRowState.Modified, table.Rows[1].RowState);
            Assert.Equal("2021-01-01", table.Rows[1]["Datum"]);
            Assert.Equal(new DateTime(2020, 6, 15).ToString(), table.Rows[0]["Datum"]);
            Assert.False(table.Columns.Contains("Datum_duplicate"));
        }

        [Fact]
        public void DuplicateAndRestoreTakeDeletedRowsAndNullDates()
        {
            var helper = new DataSetCompatibilityHelper();
            var table = new DataTable();
            table.Columns.Add("Datum", typeof(DateTime));
            table.Rows.Add(new DateTime(2020, 6, 15));
            table.Rows.Add(DBNull.Value);
            table.AcceptChanges();
            // Here the row is deleted before duplicating, and row 1 holds a null date.
            table.Rows[0].Delete();

            helper.DuplicateColumn(table, "Datum");
            helper.ChangeDataType(table, "Datum", typeof(string));
            table.Rows[1]["Datum"] = "2021-01-01";
            helper.RestoreUnchangedValuesFromDuplicateColumn(table, "Datum", typeof(DateTime));

            Assert.Equal(DataRowState.Deleted, table.Rows[0].RowState);
            Assert.Equal("2021-01-01", table.Rows[1]["Datum"]);
            // The duplicate of the null date is DBNull, and the restore leaves the edited row's
            // string in place.
            Assert.Equal(DBNull.Value, table.Rows[1]["Datum_duplicate"]);
        }

        /// <summary>
        /// Builds a PNG of the given size, filled with one colour, as test input.
        /// </summary>
        private static byte[] Photo(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.SteelBlue);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Decodes image bytes and returns their pixel size.
        /// </summary>
        private static Size SizeOf(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            using (Image image = Image.FromStream(stream))
                return image.Size;
        }

        [Fact]
        public void ReSizePhotoFitsTheLimitingSideKeepingTheRatio()
        {
            // The second argument bounds width and the third bounds height. 600x800 under 1000x400
            // scales by 400/800 = 0.5 to 300x400, and 800x400 under 500x400 scales by 500/800 =
            // 0.625 to 500x250.
            Assert.Equal(new Size(300, 400), SizeOf(ImageUtilities.ReSizePhoto(Photo(600, 800), 1000, 400)));
            Assert.Equal(new Size(500, 250), SizeOf(ImageUtilities.ReSizePhoto(Photo(800, 400), 500, 400)));

            byte[] fits = Photo(60, 80);
            // An image already within both bounds comes back as the very same array, not a
            // re-encoded copy.
            Assert.Same(fits, ImageUtilities.ReSizePhoto(fits, 100, 100));
        }
    }
}
