/*
 * Holds a serializable search definition: an array of selections, an array of sortings, and single
 * selections used as status selection, default selection and default alphanumeric selection.
 * Selections are looked up by display name or mapping key, and LaggTillUrval appends a new
 * selection while keeping mapping keys unique. DeepCopy produces an independent copy through
 * binary serialization, and a derived class adds optional company and person ids.
 */
namespace Cydemex.TalroZa.Common.Pageing.SearchDomain
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.IO;
    
    [Serializable]
    public class SelectionDefinition  
    {
        private Selection[] _urval;
        private Sorting[] _sortering;
        private Selection _aktivtStatusurval;
        private AlphaNumericSelection _defaultAlphaNumericSelection;
        private Selection _defaultSelection;

        #region General constructors

        public SelectionDefinition() { }


        #endregion

        #region Public Properties
        /// <summary>
        /// Urvalskriterierna för selektionen
        /// </summary>
        public Selection[] Urval
        {
            get { return _urval; }
            set { _urval = value; }
        }
        /// <summary>
        /// Sorteringskriterierna för selektionen
        /// </summary>
        public Sorting[] Sortering
        {
            get { return _sortering; }
            set { _sortering = value; }
        }
        /// <summary>
        /// Urvalsinställning för status (och typ) för selektionen
        /// </summary>
        public Selection AktivtStatusUrval
        {
            get { return _aktivtStatusurval; }
            set { _aktivtStatusurval = value; }
        }
        /// <summary>
        /// Default-aktivering av alfanumeriskt urval
        /// </summary>
        public AlphaNumericSelection DefaultAlphaNumericSelection
        {
            get { return _defaultAlphaNumericSelection; }
            set { _defaultAlphaNumericSelection = value; }
        }
        /// <summary>
        /// Vilken urvalskategori som ska vara default-aktiv
        /// </summary>
        public Selection DefaultSelection
        {
            get { return _defaultSelection; }
            set { _defaultSelection = value; }
        }
        #endregion

        /// <summary>
        /// Scans the selections in order and returns the first whose display name equals the given
        /// string with ordinal comparison, or null if none does.
        /// </summary>
        public Selection FindByDisplayName(string name)
        {
            foreach (Selection selection in Urval)
            {
                if (selection.DisplayNamn == name)
                    return selection;
            }
            return null;
        } 

        /// <summary>
        /// Returns the first selection with the given mapping key, or null; if keys repeat, only
        /// the earliest match is returned.
        /// </summary>
        public Selection FindByMappingKey(int mappingkey)
        {
            foreach (Selection selection in Urval)
            {
                if (selection.MappingKey == mappingkey)
                    return selection;
            }
            return null;
        }

        public Selection LaggTillUrval(string columnName, int mappingKey, string value)
        {
            // The array is copied into a list so that appending leaves the current array alone;
            // the new array replaces it only after the duplicate check passes.
            var urval = _urval == null ? new List<Selection>() : new List<Selection>(_urval);
            
            // The lookup is skipped while there are no selections, since FindByMappingKey iterates
            // Urval. With keys 1 and 2 present, adding key 2 throws and the array stays as it was.
            var sel = _urval == null ? null : FindByMappingKey(mappingKey);
            if (sel != null)
                throw new Exception("Det finns redan ett urval med denna mappning.");
            
            sel = new Selection(columnName, mappingKey, value);
            urval.Add(sel);
            _urval = urval.ToArray();
            return sel;
        }

        /// <summary>
        /// Only the value of the first selection is cleared; all other selections keep their
        /// values.
        /// </summary>
        public void RensaUrval()
        {
            Urval[0].Value = string.Empty;
        }

        #region DeepCopy
        /// <summary>
        /// Serializes this instance into a memory stream and reads it back, so the result gets its
        /// own arrays and selections; every object reachable from the fields must be serializable.
        /// </summary>
        public object DeepCopy()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(ms, this);
                ms.Seek(0, SeekOrigin.Begin);
                return formatter.Deserialize(ms);
            }
        }
        #endregion
    }

    [Serializable]
    public class ForetagsOvergripandeSelectionDefinition : SelectionDefinition
    {
        private int? _aktuelltForetag = null;
        /// <summary>
        /// Företagsägarens id.
        /// </summary>
        public int? AktuelltForetag
        {
            get { return _aktuelltForetag; }
            set { _aktuelltForetag = value; }
        }

        private int? _aktuellPerson = null;
        /// <summary>
        /// Aktiv personid i klienten som använder selektionen.
        /// </summary>
        public int? AktuellPerson
        {
            get { return _aktuellPerson; }
            set { _aktuellPerson = value; }
        }
    }
}
