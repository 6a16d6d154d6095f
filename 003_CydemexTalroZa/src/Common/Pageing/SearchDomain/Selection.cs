/*
 * A serializable search selection that pairs a column's display name, an integer mapping key and
 * the chosen value.
 */
namespace Cydemex.TalroZa.Common.Pageing.SearchDomain
{
	using System;

	[Serializable]
	public class Selection
	{
		public Selection() { }

		/// <summary>
		/// The columnName argument is stored as DisplayNamn. The parameterless constructor leaves
		/// the strings null and MappingKey at zero.
		/// </summary>
		public Selection(string columnName, int mappingKey, string value) : this()
		{
			DisplayNamn = columnName;
			MappingKey = mappingKey;
			Value = value;
		}

		private string _displayNamn;
		public string DisplayNamn
		{
			get { return _displayNamn; }
			set { _displayNamn = value; }
		}
		private int _mappingKey;
		public int MappingKey
		{
			get { return _mappingKey; }
			set { _mappingKey = value; }
		}
		private string _value;
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}

	/// <summary>
	/// Urval på begynnelsebokstav.
	/// </summary>
	[Serializable]
	public class AlphaNumericSelection : Selection
	{
	}
}
