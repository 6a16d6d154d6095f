/*
 * Base for a performance counter category that a subclass describes through CategoryName,
 * CategoryHelp and CreateCounters. The first indexer access in the process deletes any existing
 * category of that name, has the subclass fill Counters, and registers the category as
 * single-instance. It then sets a static flag so this is not repeated. PerformanceCounter
 * instances are created on demand and kept in a static dictionary keyed by category and counter
 * name, so later requests for the same counter return the same object.
 */
namespace Cydemex.TalroZa.Server.Diagnostics
{
    using System.Diagnostics;

    using System.Collections.Generic;

    public abstract class PerformanceCounterBase
    {
        #region [ Fields ]
        /// <summary>
        /// Static, so it is set once per process and shared by every subclass.
        /// </summary>
        private static bool _isCountersCreated = false;
        private CounterCreationDataCollection _CounterCreationDataCollection;

        /// <summary>
        /// Static cache of opened counters keyed "CategoryName_counterName"; it lives as long as
        /// the process.
        /// </summary>
        private static Dictionary<string, PerformanceCounter> createdCounters = new Dictionary<string, PerformanceCounter>();

        #endregion

        #region [ CategoryName ]

        public abstract string CategoryName { get; }

        #endregion

        #region [ CategoryHelp ]

        public abstract string CategoryHelp { get; }

        #endregion

        #region [ CreateCounters ]

        protected abstract void CreateCounters();

        #endregion

        #region [ Counters ]
        /// <summary>
        /// Created lazily on first use and set back to null after the category is registered, so a
        /// later use starts with an empty collection.
        /// </summary>
        protected CounterCreationDataCollection Counters
        {
            get
            {
                if (_CounterCreationDataCollection == null)
                {
                    _CounterCreationDataCollection = new CounterCreationDataCollection();
                }
                return _CounterCreationDataCollection;
            }
        }

        #endregion

        #region [ IsCounterCreated ]
        protected virtual bool IsCountersCreated
        {
            get
            {
                return _isCountersCreated;
            }
        }

        #endregion

        #region [ Counter Item ]

        /// <summary>
        /// Returns the instance of the Performance counter matching the name passed
        /// </summary>
        /// <param name="counterName">Name of the counter</param>
        /// <param name="asReadOnly">sets if to be read only</param>
        /// <returns>The instance of the Performance counter matching the name passed</returns>
        protected virtual PerformanceCounter this[string counterName, bool asReadOnly]
        {
            get
            {
                if (IsCountersCreated == false)
                {
                    // PerformanceCounterCategory.Create fails if the category already exists, so
                    // an existing one is deleted first. Creating and deleting categories needs
                    // rights to register performance counters on the machine.
                    if (PerformanceCounterCategory.Exists(CategoryName))
                    {
                        PerformanceCounterCategory.Delete(CategoryName);
                    }

                    CreateCounters();
                    PerformanceCounterCategory.Create(CategoryName, CategoryHelp, PerformanceCounterCategoryType.SingleInstance, Counters);

                    this._CounterCreationDataCollection = null;
                    _isCountersCreated = true;
                }


                PerformanceCounter counter;
                // The first request fixes the read-only setting. A later request with a different
                // asReadOnly still gets the cached instance as it was first opened.
                string key = CategoryName + "_" + counterName;
                if (!createdCounters.ContainsKey(key))
                {
                    counter = new PerformanceCounter(CategoryName, counterName, asReadOnly);
                    createdCounters.Add(key, counter);
                }
                else
                {
                    counter = createdCounters[key];
                }
                return counter;
            }
        }

        /// <summary>
        /// Returns the instance of the Performance counter matching the name passed
        /// </summary>
        /// <param name="counterName">Name of the counter</param>
        /// <returns>The instance of the Performance counter matching the name passed</returns>
        protected virtual PerformanceCounter this[string counterName]
        {
            get
            {
                // This overload opens counters read-only.
                return this[counterName, true];
            }
        }

        #endregion

    }
}
