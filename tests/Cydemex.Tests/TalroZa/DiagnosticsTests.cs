/*
 * Tests the diagnostics code. Logged exceptions and CydemexEventLog calls write event log entries,
 * a severity setting on LoggedException filters them, and debug output goes through Trace
 * listeners. It also tests the per-thread performance tracker and the Entre performance counters.
 * The event log is sent to a temporary local directory through the MONO_EVENTLOG_TYPE variable,
 * and each entry is found by a marker text in its message. Shared state that a test changes, such
 * as the environment variable, the logging severity and the trace listener, is restored in finally
 * or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Threading;
using Cydemex.TalroZa.Server.Diagnostics;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class DiagnosticsTests
    {
        /// <summary>Points Mono's event log at a fresh directory (local:&lt;dir&gt;) while in use.</summary>
        private sealed class LocalEventLog : IDisposable
        {
            private readonly string dir = Path.Combine(Path.GetTempPath(), "cydemex-evl-" + Guid.NewGuid().ToString("N"));
            /// <summary>
            /// The earlier value, possibly null, is kept so that Dispose can put it back, and
            /// setting null removes the variable again.
            /// </summary>
            private readonly string previous = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");

            public LocalEventLog() { Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir); }

            public List<EventLogEntry> Entries(string marker)
            {
                // Reads the whole TalroZa Server log on this machine and keeps only the entries
                // whose message contains the marker.
                return new EventLog("TalroZa Server", Environment.MachineName).Entries.Cast<EventLogEntry>()
                    .Where(e => e.Message.Contains(marker)).ToList();
            }

            public void Dispose()
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", previous);
                // Directory.Delete throws for a missing directory, so the check covers the case
                // where nothing created it.
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LoggedExceptionsAndEventLogCallsWriteEntries()
        {
            using (var log = new LocalEventLog())
            {
                // Creating the exception without throwing it is enough to write an entry. The
                // assertions below show that the entry's message joins the outer and inner
                // messages with "; ".
                var error = new ErrorException("J7 kunde inte spara",
                    new InvalidOperationException("Disken är full", new IOException("Sektor 7")));
                new InformationException("J7 startad");
                // StackFrame(0, true) is the frame of this test method, and the warning's message
                // starts with that frame's type name.
                CydemexEventLog.EventLogWriteWarning("J7 kontrollera", new StackFrame(0, true));

                Assert.Equal(EventLogEntryType.Error, error.EntryType);
                EventLogEntry entry = Assert.Single(log.Entries("J7 kunde"));
                Assert.Equal(EventLogEntryType.Error, entry.EntryType);
                // Entries carry the source CydemexServer even though they are read from the log
                // named TalroZa Server.
                Assert.Equal("CydemexServer", entry.Source);
                Assert.StartsWith("J7 kunde inte spara; Disken är full; Sektor 7", entry.Message);
                Assert.Equal(EventLogEntryType.Information, Assert.Single(log.Entries("J7 startad")).EntryType);
                EventLogEntry warning = Assert.Single(log.Entries("J7 kontrollera"));
                Assert.Equal(EventLogEntryType.Warning, warning.EntryType);
                Assert.StartsWith(typeof(DiagnosticsTests).FullName, warning.Message);
            }

            // The debug output reaches Trace listeners. Its first line is the caller's type, its
            // third line names the calling method, and its fourth line is the text.
            var output = new StringWriter();
            var listener = new TextWriterTraceListener(output);
            Trace.Listeners.Add(listener);
            try
            {
                CydemexDebug.WriteDebugOutput("meddelande");
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(typeof(DiagnosticsTests).FullName, lines[0]);
            Assert.Contains(nameof(LoggedExceptionsAndEventLogCallsWriteEntries), lines[2]);
            Assert.Equal("meddelande", lines[3]);
        }

        [Fact]
        public void SeverityFilterStackTraceOptionAndDeserializationDecideWhatIsWritten()
        {
            // LoggingSeverity is static, so it is saved here and restored in finally, leaving the
            // other tests unaffected.
            EventLogEntryType saved = LoggedException.LoggingSeverity;
            using (var log = new LocalEventLog())
            {
                try
                {
                    // With only Error and Warning allowed, the InformationException below writes
                    // nothing.
                    LoggedException.LoggingSeverity = EventLogEntryType.Error | EventLogEntryType.Warning;
                    new InformationException("J7b filtrerad");
                    var error = new LoggedException("J7b en gång", EventLogEntryType.Error);
                    // The round trip keeps the message, and the single entry for "J7b en gång"
                    // shows that deserializing does not write a second entry.
                    var formatter = new BinaryFormatter();
                    using (var stream = new MemoryStream())
                    {
                        formatter.Serialize(stream, error);
                        stream.Position = 0;
                        Assert.Equal("J7b en gång", ((LoggedException)formatter.Deserialize(stream)).Message);
                    }

                    Exception thrown = null;
                    // Throwing gives the exception a stack trace. The full-trace call includes
                    // this method's name, while the plain call writes only the text and the
                    // exception message joined by "; ".
                    try { throw new InvalidOperationException("kastat"); } catch (Exception e) { thrown = e; }
                    CydemexEventLog.EventLogWriteErrorWithCompleteStackTrace("J7b spår", thrown);
                    CydemexEventLog.EventLogWriteError("J7b utan spår", thrown);

                    Assert.Empty(log.Entries("J7b filtrerad"));
                    Assert.Single(log.Entries("J7b en gång"));
                    Assert.Contains(nameof(SeverityFilterStackTraceOptionAndDeserializationDecideWhatIsWritten), Assert.Single(log.Entries("J7b spår")).Message);
                    Assert.Equal("J7b utan spår; kastat", Assert.Single(log.Entries("J7b utan spår")).Message);
                }
                finally
                {
                    LoggedException.LoggingSeverity = saved;
                }
            }

            // A log that cannot be written (its directory is a file) is swallowed.
            string file = Path.GetTempFileName();
            string previous = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
            try
            {
                // The local log path points at a file, not a directory, so the write cannot
                // succeed and the call must return without throwing.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + file);
                CydemexEventLog.EventLogWriteError("J7b omöjlig", new Exception("inre"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", previous);
                File.Delete(file);
            }
        }

        private static long Milliseconds(string report, string header)
        {
            // Finds a line of the form "header : N ms" anywhere in the report; Multiline makes ^
            // match at the start of each line. The report itself is given as the failure text.
            Match m = Regex.Match(report, "^" + header + " : (\\d+) ms", RegexOptions.Multiline);
            Assert.True(m.Success, report);
            return long.Parse(m.Groups[1].Value);
        }

        [Fact]
        public void TrackerTimesSectionsAndEntreCountersAreWritable()
        {
            // Start takes the ID of the thread to track, and only sections timed on that thread
            // are counted.
            CydemexPerformanceTracker.Start(Thread.CurrentThread.ManagedThreadId);
            CydemexPerformanceTracker.PerformanceTicksReportStart("Sida");
            Thread.Sleep(60);
            CydemexPerformanceTracker.PerformanceTicksReportEnd("Sida");
            // 60 ms of sleep must read as at least 50 ms to allow for timer granularity, with a
            // loose upper bound.
            Assert.InRange(Milliseconds(CydemexPerformanceTracker.GetReport(), "Sida"), 50, 5000);

            var counters = new CydemexEntrePerformanceCounters();
            // Setting 3 and then incrementing gives 4, and new instances read the same values, so
            // the values are not held per instance.
            counters.NumberOfLoggedInUsers.RawValue = 3;
            counters.NumberOfLoggedInUsers.Increment();
            counters.RealMemoryUsage.RawValue = 1000;
            Assert.Equal(4, new CydemexEntrePerformanceCounters().NumberOfLoggedInUsers.RawValue);
            Assert.Equal(1000, new CydemexEntrePerformanceCounters().RealMemoryUsage.RawValue);
        }

        [Fact]
        public void TrackerSumsPairsIgnoresOtherThreadsAndUnpairedEndsAndRestartsClean()
        {
            CydemexPerformanceTracker.Start(Thread.CurrentThread.ManagedThreadId);
            // Two pairs of about 30 ms each sum to about 60 ms. The 300 ms sleeps between pairs
            // would push the total over 290 if time outside the pairs were counted.
            for (int i = 0; i < 2; i++)
            {
                CydemexPerformanceTracker.PerformanceTicksReportStart("Två");
                Thread.Sleep(30);
                CydemexPerformanceTracker.PerformanceTicksReportEnd("Två");
                Thread.Sleep(300);
            }
            // An end with no matching start is reported with 0 ms.
            CydemexPerformanceTracker.PerformanceTicksReportEnd("Slut utan start");
            // Sections timed on another thread are left out of the report.
            var other = new Thread(() =>
            {
                CydemexPerformanceTracker.PerformanceTicksReportStart("Annan tråd");
                CydemexPerformanceTracker.PerformanceTicksReportEnd("Annan tråd");
            });
            other.Start();
            other.Join();

            string report = CydemexPerformanceTracker.GetReport();
            Assert.InRange(Milliseconds(report, "Två"), 55, 290);
            Assert.Equal(0, Milliseconds(report, "Slut utan start"));
            Assert.DoesNotContain("Annan tråd", report);

            // Calling Start again clears the earlier sections, leaving an empty report.
            CydemexPerformanceTracker.Start(Thread.CurrentThread.ManagedThreadId);
            Assert.Equal(string.Empty, CydemexPerformanceTracker.GetReport());
        }
    }
}
