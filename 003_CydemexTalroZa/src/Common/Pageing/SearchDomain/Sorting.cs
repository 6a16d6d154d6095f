/*
 * Describes one sort criterion by display name and mapping key, ascending by default, and can be
 * deep-copied through binary serialization.
 */
namespace Cydemex.TalroZa.Common.Pageing.SearchDomain
{
	using System;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.IO;

	[Serializable]
	public class Sorting
	{
		public Sorting() { }

		public Sorting(string displayName, int mappingKey) : this()
		{
			DisplayNamn = displayName;
			MappingKey = mappingKey;
		}

		#region Public Properties and Fields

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
		/// <summary>
		/// Every new instance, including one from the parameterless constructor, sorts ascending
		/// until this is set to false.
		/// </summary>
		private bool _ascending = true;
		public bool Ascending
		{
			get { return _ascending; }
			set { _ascending = value; }
		}
		#endregion

		#region DeepCopy
		/// <summary>
		/// The copy is a separate Sorting instance, so changing it leaves the original unchanged;
		/// callers must cast the returned object.
		/// </summary>
		public object DeepCopy()
		{
			MemoryStream memoryStream = new MemoryStream();
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(memoryStream, this);
			memoryStream.Seek(0, SeekOrigin.Begin);
			return formatter.Deserialize(memoryStream);
		}
		#endregion
	}

}
