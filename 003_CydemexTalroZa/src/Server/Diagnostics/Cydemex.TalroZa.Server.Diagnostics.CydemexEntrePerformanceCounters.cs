/*
 * Describes the "Cydemex Entre" performance counter category and its two 32-bit item counters, one
 * for memory usage and one for logged-in users, and leaves creating and caching them to
 * PerformanceCounterBase. Each counter name comes from the CounterNames enum's ToString, so the
 * names registered in CreateCounters always match the names the properties look up. The properties
 * ask the base indexer for writable instances, so callers can set the values.
 */
namespace Cydemex.TalroZa.Server.Diagnostics
{
    using System;
    using System.Diagnostics;

    public class CydemexEntrePerformanceCounters : PerformanceCounterBase
    {
        public enum CounterNames : int
        {
            RealMemoryUsage,
            NumberOfLoggedInUsers
        }

        public PerformanceCounter RealMemoryUsage
        {
            get
            {
                return this[CounterNames.RealMemoryUsage.ToString(), false];
            }
        }

        public PerformanceCounter NumberOfLoggedInUsers
        {
            get
            {
                return this[CounterNames.NumberOfLoggedInUsers.ToString(), false];
            }
        }

        public override string CategoryName
        {
            get { return "Cydemex Entre"; }
        }

        public override string CategoryHelp
        {
            get { return "n/a"; }
        }

        /// <summary>
        /// Called by the base class only while it creates the category. The collection filled here
        /// is passed to PerformanceCounterCategory.Create and then set back to null.
        /// </summary>
        protected override void CreateCounters()
        {
            CounterCreationData counter = new CounterCreationData();
            counter.CounterName = CounterNames.RealMemoryUsage.ToString();
            counter.CounterHelp = "Returns the total memory (after GC.Collect) when e page has finnished its execution.";
            counter.CounterType = PerformanceCounterType.NumberOfItems32;
            this.Counters.Add(counter);

            counter = new CounterCreationData();
            counter.CounterName = CounterNames.NumberOfLoggedInUsers.ToString();
            counter.CounterHelp = "Returns the total number of logged in users.";
            counter.CounterType = PerformanceCounterType.NumberOfItems32;
            this.Counters.Add(counter);

        }
    }
}
