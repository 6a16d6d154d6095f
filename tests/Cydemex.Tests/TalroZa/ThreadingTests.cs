/*
 * Tests the background task machinery. A task is built with a name, a description, a body, an
 * optional callback and a cost delegate; Start hands it to a thread pool, and Join waits for it to
 * finish. The cost delegate decides whether a task may run beside others, and Free returns
 * IGNORE_COST for tasks that should not be held back by cost. Bodies block on ManualResetEvent
 * gates that are opened in finally blocks, so no worker stays stuck if an assertion fails, and
 * Wait caps each wait at ten seconds.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Cydemex.TalroZa.Common.Threading;
using Cydemex.TalroZa.Server.Tools.Common;
using Cydemex.TalroZa.Tools.Settings;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class ThreadingTests
    {
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        static readonly ThreadPoolManager.TaskCostDelegate Free = () => ThreadPoolManager.IGNORE_COST;

        [Fact]
        public void BackgroundTaskHandsItsResultToTheCallback()
        {
            // A short task must still hand the callback the task that Start queued.
            for (int i = 0; i < 20; i++)
            {
                // Each round uses fresh locals, and error starts non-null, so a callback that
                // never runs cannot pass the Null check.
                var done = new ManualResetEvent(false);
                int result = 0;
                Guid calledBack = Guid.Empty;
                Exception error = new Exception("not called");
                var task = new BackgroundTask<int, int>("dubbla", "test", a => a * 2,
                    (t, r, e) => { calledBack = t == null ? Guid.Empty : t.UniqueID; result = r; error = e; done.Set(); }, Free);

                // Start returns the id of the task it queued, and the callback must receive a task
                // with that same UniqueID.
                Guid started = task.Start(21);

                Assert.True(done.WaitOne(Wait));
                Assert.Equal(started, calledBack);
                Assert.Equal(42, result);
                Assert.Null(error);
                // Join returns true when the task finished within the given milliseconds, and the
                // status then reads Completed.
                Assert.True(task.Join(5000));
                Assert.Equal(AsyncTaskStatus.Completed, task.Status);
            }
        }

        [Fact]
        public void AQueuedTaskIsWaitedForByJoinAndNeverRunsOnceAborted()
        {
            // Costed tasks that do not fit the memory estimate run one after another.
            ThreadPoolManager.TaskCostDelegate cost = () => 1000000;
            var gate = new ManualResetEvent(false);
            var started = new ManualResetEvent(false);
            bool bRan = false, cRan = false;
            // a holds its thread until gate opens, so b and c have to queue behind it because
            // their cost does not fit beside a.
            var a = new BackgroundTask("a", "blockerar", () => { started.Set(); gate.WaitOne(Wait); }, cost);
            var b = new BackgroundTask("b", "köad", () => bRan = true, cost);
            var c = new BackgroundTask("c", "avbryts i kön", () => cRan = true, cost);
            try
            {
                a.Start();
                Assert.True(started.WaitOne(Wait));
                b.Start();
                c.Start();
                // b is still Queued, and Join with a timeout returns false instead of blocking
                // until b runs.
                Assert.Equal(AsyncTaskStatus.Queued, b.Status);
                Assert.False(b.Join(300));
                // Aborting c while it is still queued marks it Completed at once, and its body
                // never runs, as cRan shows after the gate opens.
                c.Abort();
                Assert.Equal(AsyncTaskStatus.Completed, c.Status);
            }
            finally
            {
                gate.Set();
            }
            // Once a finishes the queue drains: b runs, and Join on c returns true without c's
            // body having run.
            Assert.True(b.Join(10000));
            Assert.True(bRan);
            Assert.True(c.Join(10000));
            Assert.False(cRan);
        }

        [Fact]
        public void AbortingARunningTaskReportsAnAbortToTheCallback()
        {
            var started = new ManualResetEvent(false);
            var done = new ManualResetEvent(false);
            Exception error = null;
            // The body sleeps for the full Wait, so it is still Running when Abort is called.
            var task = new BackgroundTask("lång", "avbryts", () => { started.Set(); Thread.Sleep(Wait); },
                (t, e) => { error = e; done.Set(); }, Free);

            task.Start();
            Assert.True(started.WaitOne(Wait));
            Assert.Equal(AsyncTaskStatus.Running, task.Status);
            // Aborting a running task reaches the callback with an AsyncTaskAbortException, not a
            // normal finish.
            task.Abort();

            Assert.True(done.WaitOne(TimeSpan.FromSeconds(5)));
            Assert.IsType<AsyncTaskAbortException>(error);
            Assert.True(task.Join(5000));
        }

        [Fact]
        public void ABodyThatThrowsOrCreatesATaskFails()
        {
            Exception nested = null, error = null;
            var done = new ManualResetEvent(false);
            var task = new BackgroundTask("fel", "kastar", () =>
            {
                // Creating a task inside a task's body throws AsyncTaskException, which the body
                // catches and records in nested.
                try { new BackgroundTask("inre", "", () => { }, Free); }
                catch (AsyncTaskException e) { nested = e; }
                // The thrown exception reaches the callback wrapped in an AsyncTaskException as
                // its InnerException, and that same wrapper is kept in task.Error.
                throw new InvalidOperationException("trasig");
            }, (t, e) => { error = e; done.Set(); }, Free);

            task.Start();

            Assert.True(done.WaitOne(Wait));
            Assert.NotNull(nested);
            Assert.IsType<AsyncTaskException>(error);
            Assert.IsType<InvalidOperationException>(error.InnerException);
            Assert.Same(error, task.Error);
            // A null cost delegate is refused when the task is built, with a plain Exception.
            Assert.Throws<Exception>(() => new BackgroundTask("x", "", () => { }, null));
        }

        [Fact]
        public void SystemForegroundAndSqlTasksRunInTheirOwnPools()
        {
            var connection = Guid.NewGuid();
            var gate = new ManualResetEvent(false);
            int ran = 0;
            AsyncTaskBase.OnTaskStartDelegate body = () => { Interlocked.Increment(ref ran); gate.WaitOne(Wait); };
            // The three SQL tasks share one connection id and the Test system, while the system
            // task and the foreground task run in pools of their own.
            var sql = Enumerable.Range(0, 3).Select(i => new SqlIntensiveAsyncTask("sql" + i, EnumAktivtSystem.Test, connection, "", body, Free)).ToArray();
            AsyncTaskBase[] all = sql.Concat(new AsyncTaskBase[]
            {
                new SystemAsyncTask("system", "", body, Free, TaskInformationLogLevel.low),
                new ForegroundTask("förgrund", EnumAktivtSystem.Test, connection, "", body, Free),
            }).ToArray();
            try
            {
                foreach (var t in all)
                    t.Start();
                // A Test system gives a connection's SQL pool two threads, so the third SQL task waits.
                Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref ran) == 4, Wait));
                // For 300 ms the count stays at four, two SQL tasks plus the system and foreground
                // tasks; the final count of 5 shows the third SQL task runs only after the gate
                // opens.
                Assert.False(SpinWait.SpinUntil(() => Volatile.Read(ref ran) == 5, 300));
            }
            finally
            {
                gate.Set();
            }
            // Every task must finish within ten seconds once the gate is open.
            Assert.All(all, t => Assert.True(t.Join(10000)));
            Assert.Equal(5, ran);
        }

        [Fact]
        public void ThreadPoolManagerKeepsToItsThreadCapAndCulture()
        {
            var english = new CultureInfo("en-US");
            // The manager is capped at one thread with an en-US culture setting: first holds that
            // thread, so second and third queue behind it.
            var manager = new ThreadPoolManager("test", 1, new ThreadPoolManager.CultureSetting(english, english));
            var gate = new ManualResetEvent(false);
            string culture = null;
            var first = manager.RunWorkNoBlocking("first", "", () => { culture = Thread.CurrentThread.CurrentCulture.Name; gate.WaitOne(Wait); }, Free, TaskInformationLogLevel.low);
            var second = manager.RunWorkNoBlocking("second", "", () => { throw new InvalidOperationException(); }, Free, TaskInformationLogLevel.low);
            var third = manager.RunWorkNoBlocking("third", "", () => { }, Free, TaskInformationLogLevel.low);
            try
            {
                Assert.False(second.Join(300));
                // AbortWork on the queued third job ends it quickly, so its Join succeeds within
                // 100 ms while first still holds the thread.
                manager.AbortWork(new[] { third.UniqueID });
                Assert.True(third.Join(100));
            }
            finally
            {
                gate.Set();
            }
            Assert.True(second.Join(10000));
            // The worker thread ran with the manager's culture setting, not the culture of the
            // thread running the tests.
            Assert.Equal("en-US", culture);
            // Here the body's exception is kept unwrapped in Error, unlike the AsyncTaskException
            // wrapper a BackgroundTask hands its callback.
            Assert.IsType<InvalidOperationException>(second.Error);
            // UnregisterWork returns false for second once it has finished.
            Assert.False(manager.UnregisterWork(second));
        }

        [Fact]
        public void AJobStartedAboveItsCostKeepsBracesInItsName()
        {
            // Nothing runs and the cost does not fit, so the job is started anyway with a warning.
            var manager = new ThreadPoolManager("kostsam", 1, new ThreadPoolManager.CultureSetting(CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture));
            bool ran = false;
            // The name contains braces and the description a {0} placeholder; the over-cost
            // warning must not fail on them, so the job still starts and its body runs.
            var job = manager.RunWorkNoBlocking("{rapport}", "mall {0}", () => ran = true, () => 1000000, TaskInformationLogLevel.low);

            Assert.True(job.Join(10000));
            Assert.True(ran);
        }
    }
}
