/*
 * Attribute that gives a property a display caption and a bitmask of the include criteria it
 * belongs to. When a table definition is built, it names a new column or wraps an existing one.
 */
using System;

namespace Cydemex.TalroZa.Common
{

    public class BaseFacadeAttribute : Attribute
    {

        private string caption;
        private uint includeCriteria;

        /// <summary>
        /// Without a mask, UInt32.MaxValue is used, which has every bit set and so matches any
        /// requested criteria.
        /// </summary>
        public BaseFacadeAttribute(string name)
            : this(UInt32.MaxValue, name)
        {
        }

        public BaseFacadeAttribute(uint criteria, string name)
        {
            caption = name;
            includeCriteria = criteria;
        }

        public uint IncludeCriteria {
            get { return includeCriteria; }
        }

        public string Caption {
            get { return caption; }
            set { caption = value; }
        }

        /// <summary>
        /// True only when every requested bit is also in the mask: a mask of 0b0110 matches 0b0010
        /// but not 0b0011, and criteria 0 always match.
        /// </summary>
        public bool IsInIncludeCriteria(uint criteria)
        {
            return ((includeCriteria & criteria) == criteria);
        }

    }
}
