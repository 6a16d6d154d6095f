/*
 * Collects named start and end time marks for a single thread. Start picks the thread id and
 * clears earlier data, and the report calls ignore every other thread. Marks are kept in one
 * shared CydemexPerformanceTrackerInfos that is created lazily on first use. GetReport and
 * WriteReportToFile turn the collected totals into text.
 */
using System;
using System.IO;
using System.Threading;

namespace Cydemex.TalroZa.Server.Diagnostics
{
    /// <summary>
    /// Class for tracking code execution times.
    /// </summary>
    public static class CydemexPerformanceTracker
    {
        private static CydemexPerformanceTrackerInfos infos;

        /// <summary>
        /// Id of the only thread whose marks are recorded; set by Start.
        /// </summary>
        static int currentThreadId;

        private static void Init()
        {
            infos = new CydemexPerformanceTrackerInfos();
        }

        public static void PerformanceTicksReportStart(string header)
        {
            // Calls from other threads are dropped, so only the chosen thread's marks reach the
            // shared list.
            if (Thread.CurrentThread.ManagedThreadId != currentThreadId)
            {
                return;
            }

            if (infos == null)
            {
                Init();
            }

            infos.AddStart(header, DateTime.Now.Ticks);
        }

        public static void PerformanceTicksReportEnd(string header)
        {
            if (Thread.CurrentThread.ManagedThreadId != currentThreadId)
            {
                return;
            }

            if (infos == null)
            {
                Init();
            }

            infos.AddEnd(header, DateTime.Now.Ticks);
        }

        /// <summary>
        /// Start tracking for a thread with the given id.
        /// </summary>
        /// <param name="threadId">Id for the thread to track</param>
        public static void Start(int threadId)
        {
            currentThreadId = threadId;
            // Clearing here makes the next mark or report start a fresh, empty list.
            infos = null;
        }

        public static string GetReport()
        {
            if (infos == null)
            {
                Init();
            }

            return infos.GetReport();
        }

        public static void WriteReportToFile()
        {
            // The name carries the thread id and local time: thread 7 at 14:05:09 becomes
            // CydemexPerformanceTracker_7_14_05_09.txt in the temp folder. The ':' and '\'
            // characters are replaced because neither may appear in a file name.
            string fileName = "CydemexPerformanceTracker_" + currentThreadId.ToString() + "_" + DateTime.Now.ToLongTimeString() + ".txt";
            fileName = fileName.Replace(":", "_");
            fileName = fileName.Replace(@"\", "_");
            fileName = Path.GetTempPath() + fileName;
            string text = GetReport();

            File.WriteAllText(fileName, text);
        }
    }
}
