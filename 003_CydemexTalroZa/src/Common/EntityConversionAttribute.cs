/*
 * Attribute that marks a property for conversion into a DataTable column. It carries flags for
 * inclusion, for storing a referenced object as its UniqueID string, for read-only and for primary
 * key, plus an include-criteria bitmask and an optional caption. Several may sit on one property,
 * and the table builder folds them into one column, with later ones overwriting earlier settings.
 */
using System;

namespace Cydemex.TalroZa.Common
{


	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
	public class EntityConversionAttribute : Attribute
	{
		private bool convert;
		private string name = string.Empty;
		private bool identifyingConversion;
		private bool readOnly;
		private bool isPrimaryKey;
		private uint includeCriteria;

		public string Name {
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// A property yields a column only through an attribute with Convert set; the parameterless
		/// and name-only constructors set it to true.
		/// </summary>
		public bool Convert {
			get { return convert; }
		}


		public bool IdentifyingConversion {
			get { return identifyingConversion; }
		}


		public bool ReadOnly {
			get { return readOnly; }
		}

		public bool IsPrimaryKey {
			get { return isPrimaryKey; }
		}

		public uint IncludeCriteria {
			get { return includeCriteria; }
		}

		public bool IsInIncludeCriteria(uint criteria)
		{
			// Every requested bit must be in the mask. Constructors without a mask use
			// UInt32.MaxValue, which matches any criteria, while a mask of 1 fails when criteria
			// UInt32.MaxValue are requested.
			return ((includeCriteria & criteria) == criteria);
		}

		public EntityConversionAttribute(uint includeCriteria, bool includeInConversion, bool convertReferenceToIdentifier, bool readOnly, bool isPrimayKey)
			: this(string.Empty, includeCriteria, includeInConversion, convertReferenceToIdentifier, readOnly, isPrimayKey)
		{
		}

		public EntityConversionAttribute(bool includeInConversion, bool convertReferenceToIdentifier, bool readOnly, bool isPrimayKey)
			: this(string.Empty, UInt32.MaxValue, includeInConversion, convertReferenceToIdentifier, readOnly, isPrimayKey)
		{

		}

		public EntityConversionAttribute()
			: this(string.Empty, true, false, false, false)
		{
		}

		/// <summary>
		/// Every other constructor chains here; includeInConversion becomes Convert and
		/// convertReferenceToIdentifier becomes IdentifyingConversion.
		/// </summary>
		public EntityConversionAttribute(string name, uint includeCriteria, bool includeInConversion, bool convertReferenceToIdentifier, bool readOnly, bool isPrimayKey)
		{
			this.name = name;
			convert = includeInConversion;
			identifyingConversion = convertReferenceToIdentifier;
			this.readOnly = readOnly;
			isPrimaryKey = isPrimayKey;
			this.includeCriteria = includeCriteria;
		}

		public EntityConversionAttribute(string name, bool includeInConversion, bool convertReferenceToIdentifier, bool readOnly, bool isPrimayKey)
			: this(name, UInt32.MaxValue, includeInConversion, convertReferenceToIdentifier, readOnly, isPrimayKey)
		{

		}

		public EntityConversionAttribute(string name)
			: this(name, true, false, false, false)
		{

		}


	}


}
