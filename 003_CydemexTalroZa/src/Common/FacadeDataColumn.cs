/*
 * Wraps a DataColumn and keeps display hints for alignment, visibility and sorting in that
 * column's own ExtendedProperties, so the hints live on the column and not in the wrapper.
 * Conversions to and from DataColumn share the same column instance, and the table-definition
 * builder uses this wrapper to apply facade attributes.
 */
using System.Data;

namespace Cydemex.TalroZa.Common
{

	public class FacadeDataColumn : IFacadeDataColumn
	{
		private DataColumn refDataColumn;


		public const string SPLIT_DELIMITER = "\t";
		public const string EP_HALIGN = "EP_HALIGN";
		public const string EP_VISIBLE = "EP_VISIBLE";
		public const string EP_SORTABLE = "EP_SORTABLE";

		#region "enum"

		public enum EnumHorizontalAlign
		{
			Left = 0,
			Right = 1,
			Center = 2
		}

		#endregion


		public FacadeDataColumn(string name)
			: this(name, typeof(string))
		{
		}

		/// <summary>
		/// The name-only constructor makes a string column.
		/// </summary>
		public FacadeDataColumn(string name, System.Type type)
		{
			refDataColumn = new DataColumn();
			DataColumn.ColumnName = name;
			DataColumn.DataType = type;
		}

		public FacadeDataColumn(DataColumn item)
		{
			refDataColumn = item;
		}

		private PropertyCollection ExtendedProperties {
			get { return DataColumn.ExtendedProperties; }
		}

		public DataColumn DataColumn {
			get { return this.refDataColumn; }
		}

		public string Caption {
			get { return DataColumn.Caption; }
			set { DataColumn.Caption = value; }
		}

		/// <summary>
		/// An unset hint reads as true; Sortable works the same way.
		/// </summary>
		public bool Visible {
			get {
				object v = ExtendedProperties[EP_VISIBLE];
				bool retval = true;

				if (v != null) {
					retval = System.Convert.ToBoolean(v);
				}

				return retval;
			}
			set { ExtendedProperties[EP_VISIBLE] = value; }
		}

		public bool Sortable {
			get {
				object v = ExtendedProperties[EP_SORTABLE];
				bool retval = true;

				if (v != null) {
					retval = System.Convert.ToBoolean(v);
				}

				return retval;
			}
			set { ExtendedProperties[EP_SORTABLE] = value; }
		}

		public FacadeDataColumn.EnumHorizontalAlign HorizontalAlign {
			get {
				object retval = ExtendedProperties[EP_HALIGN];

				if (retval != null) {
					// The stored enum is read back by parsing its text without regard to case, so
					// a stored Right gives Right; an unset hint gives Left.
					return (FacadeDataColumn.EnumHorizontalAlign)(System.Enum.Parse(typeof(FacadeDataColumn.EnumHorizontalAlign), ExtendedProperties[EP_HALIGN].ToString(), true));
				} else {
					return FacadeDataColumn.EnumHorizontalAlign.Left;
				}
			}
			set { ExtendedProperties[EP_HALIGN] = value; }
		}

		/// <summary>
		/// Returns the wrapped instance itself, so a change made through either reference is seen
		/// by both.
		/// </summary>
		public static implicit operator DataColumn(FacadeDataColumn item)
		{
			return item.refDataColumn;
		}

		public static explicit operator FacadeDataColumn(DataColumn item)
		{
			return new FacadeDataColumn(item);
		}
	}
}
