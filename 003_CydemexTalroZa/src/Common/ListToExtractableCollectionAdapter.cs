/*
 * Exposes a generic List as an IExtractableCollection. Enumeration walks the list itself, and new
 * entities come from a factory delegate the caller supplies. Lookup by unique ID scans the list
 * for an element whose UniqueID matches.
 */
using System;
using System.Collections.Generic;

namespace Cydemex.TalroZa.Common
{
    /// <summary>
    /// Ger ExtraherbartIndexerat interface till en generisk lista, kräver interfacet IUniqueIdentifyingObject för eventuell referenskontroll.
    /// </summary>
    public class ListToExtractableCollectionAdapter<ENTITY> : IExtractableCollection<ENTITY>
    {
        public delegate T AddEntityDelegate<T>();
        /// <summary>
        /// Factory called by AddEntity; only the two-argument constructor sets it.
        /// </summary>
        private AddEntityDelegate<ENTITY> fAddDelegate;

        #region Construct/Destruct

        public ListToExtractableCollectionAdapter(List<ENTITY> List)
        {
            this.fList = List;
        }

        public ListToExtractableCollectionAdapter(List<ENTITY> List, AddEntityDelegate<ENTITY> AddDelegate)
            : this(List)
        {
            this.fAddDelegate = AddDelegate;
        }
        #endregion

        #region Implementation of IExtractableCollection

        /// <summary>
        /// Returns what fAddDelegate builds; this method adds nothing to fList.
        /// </summary>
        public ENTITY AddEntity(string UniqueID)
        {
            return (ENTITY)fAddDelegate();
        }

        public Type GetEntityClassDefinition()
        {
            return typeof(ENTITY);
        }

        public bool IncludeUnmarkedProperties
        {
            get { return false; }
        }

        #endregion 

        #region Implementation of IEnumerable
        public System.Collections.IEnumerator GetEnumerator()
        {
            return (System.Collections.IEnumerator)fList.GetEnumerator();
        }
        #endregion 

        private List<ENTITY> fList;

        #region Implementation of IUniqueIdentifyingCollection
        /// <summary>
        /// Returns the first element in list order whose UniqueID equals the argument, or the
        /// default (null for reference types) when none matches. An element that is not an
        /// IUniqueIdentifyingObject throws NotImplementedException if it is reached before a match.
        /// </summary>
        public IUniqueIdentifyingObject FindReferenceByUniqueID(string UniqueID)
        {
            return (IUniqueIdentifyingObject)fList.Find(delegate(ENTITY suspect)
            {
                if (suspect is IUniqueIdentifyingObject)
                {
                    return ((suspect as IUniqueIdentifyingObject).UniqueID == UniqueID);
                }
                else
                {
                    throw new NotImplementedException("{0} implementerar inte {1}, varför FindReferenceByUniqueID inte kan användas");
                }
            });
        }
        #endregion

    }

}
