using System;
using System.Collections.Generic;
using System.Threading;
using System.Data.SqlClient;
using Cydemex.TalroZa.Server.Diagnostics;
using System.Globalization;
using System.Diagnostics;
using System.Net.NetworkInformation;

namespace Cydemex.TalroZa.Common.Threading
 { 
    /// <summary>
    /// Hanterar hur många samtidiga bakgrundsjobb som tillåts köras mot en given systemdel. 
    /// </summary>
    public class ThreadPoolManager
    {
        /// <summary>
        /// Används då det är helt ok att komma igång med jobbet oavsett kostnad. Exempel, rutiner som 
        /// tar i princip ingen memory.
        /// </summary>
        public const int IGNORE_COST = int.MinValue;

        /// <summary>
        /// Anger hur många trådar som köade program kommer att använda för att utföra sitt arbete.
        /// </summary>
        private int NumberOfThreadsToUtilizeTheMost = -1;
        
        /// <summary>
        /// Hur många trådar som faktiskt utnyttjas nu.
        /// </summary>
        private int NumberOfActualThreadsUtilized = 0;

        /// <summary>
        /// Hur många resurser som är allokerade av startade jobb.
        /// </summary>
        private int NumberOfAllocatedResources = 0;

        /// <summary>
        /// Vad den köade tråden heter
        /// </summary>
        private string queueName;

        
        /// <summary>
        /// Kultur och UI-kultur som jobben i kön körs med.
        /// </summary>
        public class CultureSetting
        {
            public CultureInfo Culture;
            public CultureInfo UICulture;

            public CultureSetting(CultureInfo culture, CultureInfo uiCulture)
            {
                Culture = culture;
                UICulture = uiCulture;
            }
        }

        /// <summary>
        /// Lagrar referenser till alla task som väntar på att startas respektive som har startats.
        /// </summary>
        private LinkedList<Task> taskToDO = new LinkedList<Task>();
        private LinkedList<Task> taskStarted = new LinkedList<Task>();
        
        
        
        private CultureSetting CultureOption;
        
        
        public ThreadPoolManager(string QueueName, int NumberOfThreadsToUtilizeTheMost, CultureSetting culture)
            {
            queueName = QueueName;
            Culture = culture;
            int workerThreads = 0;
            int completionPorts = 0;
            ThreadPool.GetMaxThreads(out workerThreads,out completionPorts);
            // The cap is the requested count but never more than a third of the pool's worker
            // threads; with 1023 workers and a request of 500 the cap is 341.
            this.NumberOfThreadsToUtilizeTheMost =  Math.Min(NumberOfThreadsToUtilizeTheMost, workerThreads/3);
            }


        public CultureSetting Culture
        {
            get 
            {
                return CultureOption;
            }
            set 
            {
                CultureOption = value;
            }
        }

        static bool falloverFound = false;

       /// <summary>
       /// Hämtar hur mycket resurser med avseende på minne som finns att tillgå. Eftersom den underliggande 
       /// implementationen kan komma att variera kan denna metod behöva överlagras. 
       /// </summary>
       /// <returns></returns>
        protected virtual int GetGlobalResourcesCount()
        {
            try
                {
                // Available memory is converted to megabytes and half of it is offered to jobs;
                // 4,000,000,000 available bytes gives 4000 MB and a capacity of 2000.
                PerformanceCounter ramCounter = new PerformanceCounter("Memory", "Available Bytes");
                Double availableMemory = ramCounter.NextValue() / 1000000.0;
                return (int) (availableMemory / 2.0);
                }
            catch (Exception ex)
                {
                // The static flag makes the estimate warning appear once per process, not once per
                // call.
                if (!falloverFound)
                    {
                    falloverFound = true;
                    CydemexEventLog.EventLogWriteWarning("Ett estimat används för att avgöra tillgänglig mängd minne. ");
                    }
                // Vi antar en uppskattning helt godtyckligt som gissas är bättre än inget.
                double totalAvailableMemory = (1000 - NumberOfAllocatedResources );
                return (int) (totalAvailableMemory);
                }
        }

        /// <summary>
        /// Hämtar värdet på hur många trådar manager-klassen ska använda sig av för att utföra sina jobb. 
        /// Overloadas av behov.
        /// </summary>
        /// <returns>Antalet trådar</returns>
        public virtual int GetNumberOfThreadsToUtilizeTheMost()
            {
            return NumberOfThreadsToUtilizeTheMost;
            }

        /// <summary>
        /// Avgör om angivet task kan startas just nu.
        /// </summary>
        /// <param name="taskToDO"></param>
        /// <returns></returns>
        private bool OkToStartThisTaskNow(Task taskToDO)
            {
            lock (this)
                {
                // The thread cap is checked before cost, so a job with no cost still waits when
                // every thread slot is taken.
                if ( NumberOfActualThreadsUtilized >= NumberOfThreadsToUtilizeTheMost)
                    {
                    // Vi har inte ens den trådkapaciteten ledig som krävs 
                    return false;
                    }
                else
                    {
                    // Jobs marked IGNORE_COST skip the memory check and only need a free thread
                    // slot.
                    if (taskToDO.Cost() != IGNORE_COST)
                        {
                        // Capacity is reread on every check, so the same job can fit at one moment
                        // and not at the next. With 300 allocated, a cost of 200 and a capacity of
                        // 500, the job waits, because the test uses >=.
                        if (NumberOfAllocatedResources + taskToDO.Cost() >= GetGlobalResourcesCount())
                            {
                            // Kostnaden ryms inte i tillgängligt minne så taskToDO måste vänta.
                            return false;
                            }
                        }
                    // Ja det verkar ok att ge loss jobbet genast
                    return true;
                    }
                }
            }
        
        /// <summary>
        /// Bryter angivet arbetes exekverande. Arbetet kan antingen vara i kö eller redan startat.
        /// </summary>
        /// <param name="Work">Det arbete som ska brytas</param>
        public void AbortWork(IEnumerable<Guid> Work)
            {
            // Running jobs are only collected here. They are aborted after the lock is released,
            // because Abort can call back into UnregisterWork, which takes the same lock.
            List<Task> tasks = new List<Task>();
            lock (this)
                {
                Task t;
                foreach (Guid WorkID in Work)
                    {
                    // Kolla i toDoList först
                    t = taskToDO.Find(workMatch => workMatch.UniqueID == WorkID);
                    // A queued job is simply dropped from the queue. Its thread count and
                    // resources were never allocated, so nothing has to be released.
                    if (t != null)
                        {
                        taskToDO.Remove(t);
                        t.ExecutionDone = true;
                        }
                    else
                        {
                        t = taskStarted.Find(workMatch => workMatch.UniqueID == WorkID);
                        if (t != null)
                            {
                            // Körningen avbryts först när låset är släppt för att undvika dödlig låsning
                            tasks.Add(t);
                            }
                        }
                    }
                }
            // Avbryt arbetet
            foreach (Task t in tasks)
                {
                t.Abort();
                }
            }
        
        /// <summary>
        /// Avregistrerar angivet startat arbete.
        /// </summary>
        /// <param name="t"></param>
        /// <returns>sant om tasken avregistrerades.</returns>
        public bool UnregisterWork(Task t)
            {
            lock (this)
                {
                // A started job is dropped from the started list and a queued job from the queue;
                // a queued job never runs, so it is done at once. Returns false when the job is in
                // neither list, so a job that already stopped is reported as not unregistered.
                bool ACTION = WorkerThreadFinnished(t);
                if (ACTION)
                    {
                    taskStarted.Remove(t);
                    }
                else if (taskToDO.Remove(t))
                    {
                    t.ExecutionDone = true;
                    ACTION = true;
                    }
                return ACTION;
                }
            }
        
        public Task RunWorkNoBlocking(
            string Name, 
            string Description, 
            ThreadPoolManager.WorkToDo work,
            TaskCostDelegate costdelegate,
            Server.Tools.Common.TaskInformationLogLevel logLevel)
            {
            Task work2Do = new Task(Name, Description, work, this, costdelegate, logLevel);
            lock (this)
                {
                taskToDO.AddLast(work2Do);
                }
            // Starts at most one job per call; further jobs start when a running job stops.
            Invoke_Work();
            return work2Do;
            }
        
        /// <summary>
        /// Hämtar det task som är det optimala att göra just nu.
        /// </summary>
        /// <returns>null om inget arbete ska göras just nu.</returns>
        Task FindOptimalTaskByCostCriteria()
            {
            lock (this)
                {
                // The count is taken up front because candidates are moved to the back of the
                // list. Each job is looked at once and the original order is kept when nothing
                // fits.
                int tasksToLoop = taskToDO.Count;

                Task bestCandidate = null;
                // Ta ut första tasket i kön och lägg det sist igen om det inte kan startas nu.
                for (int i = 0; i < tasksToLoop; i++)
                    {
                    bestCandidate = taskToDO.First.Value;
                    taskToDO.Remove(bestCandidate);
                    if (OkToStartThisTaskNow(bestCandidate))
                        {
                        break;
                        }
                    else
                        {
                        taskToDO.AddLast(bestCandidate);
                        bestCandidate = null;
                        }
                    }
                // Null means no queued job fits within the current thread and memory limits.
                return bestCandidate;
                }
            }
        
        Task FindOptimalFIFOTaskByCostCriteria(bool reducePostPonedJobs)
            {
            lock (this)
                {
                Task Optimal = null;
                double smallestSoFar = double.MaxValue;
                foreach (Task t in taskToDO)
                    {
                    // A job's cost is divided by how many times it was postponed plus one, so
                    // long-waiting jobs rank as cheaper; a job costing 600 and postponed twice
                    // counts as 200. IGNORE_COST is int.MinValue and always wins.
                    double cost = t.Cost() / (reducePostPonedJobs? t.PostponedCount + 1: 1d);
                    if (cost  < smallestSoFar)
                        {
                        Optimal = t;
                        smallestSoFar = cost;
                        }
                    }
                // On an empty queue Optimal stays null and Remove(null) is called.
                taskToDO.Remove(Optimal);
                return Optimal;
                }
            }
        
        bool Invoke_Work()
            {
            Task Work2Do = null;
            lock (this)
                {
                if (taskToDO.Count > 0)
                    {
                    bool forced = false;
                    // Försök hitta ett lämpligt jobb.
                    Work2Do = FindOptimalTaskByCostCriteria();
                    // With nothing running and nothing that fits, one job is started anyway so the
                    // queue can never stall forever.
                    if (Work2Do == null && NumberOfActualThreadsUtilized == 0)
                        {
                        // Inget jobb ryms inom resurserna och inget körs, så billigaste jobbet startas ändå.
                        forced = true;
                        Work2Do = FindOptimalFIFOTaskByCostCriteria(true);
                        }
                    // Fortsätter endast om fortsatt arbete tillåts
                    if (Work2Do != null)
                        {
                        // Höj postponedCount på alla jobb i kön.
                        foreach (Task t in taskToDO)
                            {
                            t.Postpone();
                            }
                        // Inkrementera antal trådar
                        NumberOfActualThreadsUtilized++;

                        // Inkrementera antalet allokerade resurser
                        if (Work2Do.Cost() != IGNORE_COST)
                            {
                            NumberOfAllocatedResources += Work2Do.Cost();
                            }
                        // Skriv till loggen med lite information.
                        string message = string.Format(
                            "Kö {0} - Startar bakgrundsjobb {1}. Allokerad kostnad: ({2}/{3}). Antalet trådar: {4}/{5}. Ytterligare information: {6}.",
                            queueName,
                            Work2Do.ToString(),
                            NumberOfAllocatedResources,
                            GetGlobalResourcesCount(),
                            NumberOfActualThreadsUtilized,
                            NumberOfThreadsToUtilizeTheMost,
                            Work2Do.Description);
                        if (forced)
                            {
                            CydemexEventLog.EventLogWriteWarning(
                                string.Format("Kö {0} - Systemet startar ett bakgrundsjobb trots att den uppskattade totalkostnaden överskrids. ",
                                    queueName) + message);
                            }
                        else
                            {
                            WriteInfoIfApplicable(message, Work2Do, Server.Tools.Common.TaskInformationLogLevel.medium);
                            }
                        // Lägg till jobbet så att det kan avbrytas via AbortWork
                        taskStarted.AddLast(Work2Do);
                        }
                    }
                }                
            if (Work2Do != null)
                {
                // Queued outside the lock so the pool thread never waits on the manager while this
                // thread still holds it.
                ThreadPool.QueueUserWorkItem(Work2Do.ActualWork);
                return true;
                }
            return false;
            }
        
        /// <summary>
        /// Bestämmer om angivet meddelande ska loggas. Detta baseras på jobbets loggnivå.
        /// </summary>
        /// <param name="message">Det meddelande som ska skrivas.</param>
        /// <param name="Work2Do">Arbetets informationsnivå.</param>
        private void WriteInfoIfApplicable(string message, Task Work2Do, Server.Tools.Common.TaskInformationLogLevel info_level)
            {
            // Logs only when the job's own level is at or above the level of the message.
            if (Convert.ToInt32(Work2Do.LogLevel) >= Convert.ToInt32(info_level))
                {
                CydemexEventLog.EventLogWriteInformation(message);
                }
            }
        
        internal void WorkStopped(Task work2stop)
            {
            lock (this)
                {
                // Counters are released here for every finished job, including aborted and failed
                // ones, because the caller runs this from a finally block.
                taskStarted.Remove(work2stop);
                // Deallokera de resurser avseende minne som jobbet använde
                if (work2stop.Cost() != IGNORE_COST)
                    {
                    NumberOfAllocatedResources -= work2stop.Cost();
                    }
                NumberOfActualThreadsUtilized--;
                string message = string.Format("Kö {0} - Bakgrundsjobb {1} avslutat. Antalet använda trådar: {2}/{3}. Minne: {4}/{5}.",
                    queueName,
                    work2stop.ToString(),
                    NumberOfActualThreadsUtilized,
                    NumberOfThreadsToUtilizeTheMost,
                    NumberOfAllocatedResources,
                    GetGlobalResourcesCount());
                WriteInfoIfApplicable(message, work2stop, Server.Tools.Common.TaskInformationLogLevel.medium);
                }
            // Starta så många köade jobb som nu får plats.
            bool OK = false;
            // Keeps starting jobs until Invoke_Work finds nothing more that fits, since a finished
            // job may free room for several.
            do
                {
                OK = Invoke_Work();
                }while(OK);
            }

        /// <summary>
        /// Avgör om angivet arbete finns bland de startade arbetena.
        /// </summary>
        /// <param name="t">Den thread som arbetar som worker</param>
        /// <returns></returns>
        internal bool WorkerThreadFinnished(Task t)
            {
            lock (this)
                {
                // Uses Equals, so the match is by the task's UID.
                return taskStarted.Find(t) != null;
                }
            }

        public class Task
            {
            private Guid UID = Guid.NewGuid();
            private WorkToDo work2DO;
            Object myLock = new Object();
            private int cost = 0;
            int postponedCounter = 0;
            private Thread CurrentWorkThread = null;
            string name;
            private DateTime dateStarted = DateTime.MinValue;
            private DateTime dateFinnished = DateTime.MinValue;
            
            
            /// <summary>
            /// Används bland annat för att köra jobbet med angivet språk och locale inställning.
            /// </summary>
            private ThreadPoolManager poolManager;

            private Server.Tools.Common.TaskInformationLogLevel logLevel;
            private string description;
            

            /// <summary>
            /// Taskets namn.
            /// </summary>            
            public string Name
                {
                get
                    {
                    return name;
                    }
                set
                    {
                    name = value;
                    }
                }

            /// <summary>
            /// Ger ytterligare information om tasket.
            /// </summary>
            public string Description
            {
                get { return description; }
                set { description = value; }
            }

            /// <summary>
            /// Används för att hämta eventuellt exceptionsobjekt som uppstod under exekveringen, för att som exempel
            /// i ett loggningsförfarande vidarebefordra informationen till loggningssystemet. 
            /// </summary>
            public Exception Error
            {
                get { return threadHasDied; }
            }

            DateTime dateCreated_;
            public DateTime DateCreated
                {
                get
                    {
                    lock (myLock)
                        {
                        return dateCreated_;
                        }
                    }
                private set
                    {
                    lock (myLock)
                        {
                        dateCreated_ = value;
                        }
                    }
                }
            public DateTime DateStarted
                {
                get
                    {
                    lock (myLock)
                        {
                        return dateStarted;
                        }
                    }
                private set
                    {
                    lock (myLock)
                        {
                        dateStarted = value;
                        }
                    }
                }
            public DateTime DateFinnished
                {
                get
                    {
                    lock (myLock)
                        {
                        return dateFinnished;
                        }
                    }
                private set
                    {
                    lock (myLock)
                        {
                        dateFinnished = value;
                        }
                    }
                }
            
            bool executionDone;
            public bool ExecutionDone
                    {
                    get
                        {
                        lock (myLock)
                            {
                            return executionDone;
                            }
                        }
                    set
                        {
                        lock (myLock)
                            {
                            executionDone = value;
                            }
                        }
                    }
            
            


            #region Unika identifierare för tasket
            /// <summary>
            /// Någon unik identifierare.
            /// </summary>
            public Guid UniqueID
                {
                get
                    {
                    return UID;
                    }
                }
            #endregion unika identifierare för tasket

            /// <summary>
            /// Hämtar hur många gånger detta tasket ej fått resurser. 
            /// </summary>
            public int PostponedCount
                {
                get
                    {
                    lock (myLock)
                        {
                        return postponedCounter;
                        }
                    }
                }

            /// <summary>
            /// Noterar att detta tasket blivit uppskjutet.
            /// </summary>
            public void Postpone()
                {
                lock (myLock)
                    {
                    postponedCounter++;
                    }
                }

            /// <summary>
            /// Hämtar hur mycket tasket kostar resursmässigt. 
            /// </summary>
            /// <returns></returns>
            public int Cost()
                {
                return cost;
                }




            public Server.Tools.Common.TaskInformationLogLevel LogLevel
                {
                get
                    {
                    lock (myLock)
                        {
                        return logLevel;
                        }
                    }
                set
                    {
                    lock (myLock)
                        {
                        logLevel = value;
                        }
                    }
                }
            
            public Task(string Name, string Description, WorkToDo work, ThreadPoolManager Manager, TaskCostDelegate costdelegate)
                : this( Name,  Description,  work,  Manager,  costdelegate, Server.Tools.Common.TaskInformationLogLevel.medium)
                {}

            public Task(string Name, string Description, WorkToDo work, ThreadPoolManager Manager, TaskCostDelegate costdelegate, Server.Tools.Common.TaskInformationLogLevel logLevel)
                {
                DateCreated = DateTime.Now;
                work2DO = work;
                poolManager = Manager;
                // The cost is computed once at creation and never changes, so starting and
                // releasing a job always add and subtract the same amount.
                cost = costdelegate.Invoke();
                this.Name = Name;
                this.Description = Description;
                LogLevel = logLevel;
                }
            
            private Thread CurrentThread
                {
                get 
                    {
                    lock (myLock)
                        {
                        return CurrentWorkThread;
                        }
                    }
                set
                    {
                    lock (myLock)
                        {
                        CurrentWorkThread = value;
                        // Every job thread gets the manager's culture so work in the pool runs
                        // with the configured locale; the manager's Culture must be set before any
                        // job starts.
                        if (CurrentWorkThread != null)
                            {
                            CurrentWorkThread.CurrentCulture = poolManager.Culture.Culture;
                            CurrentWorkThread.CurrentUICulture = poolManager.Culture.UICulture;
                            }
                        }
                    }
                }

            static WaitCallback AbortMethod;

            /// <summary>
            /// Stoppar eventuellt arbete tasket startat. Om tasket ej har startats tas det endast bort från manager klassen
            /// </summary>
            /// <returns></returns>
            public bool Abort()
                {
                // A running job is aborted from another pool thread. A job that has not started is
                // only unregistered, and false is returned.
                if (CurrentThread != null)
                    {
                    // Tråden avbryts från en annan tråd i poolen.
                    if (AbortMethod == null)
                        {
                        AbortMethod = WorkingThreadAbort;
                        }
                    ThreadPool.QueueUserWorkItem(AbortMethod, this); 
                    return true;
                    }
                else
                    {
                    poolManager.UnregisterWork(this);
                    return false;
                    }
                }

            /// <summary>
            /// Väntar tills jobbet är klart.
            /// </summary>
            /// <returns></returns>
            public bool Join()
                {
                // A job still in the queue is waited for too; an aborted queued job is done.
                while (!ExecutionDone)
                    {
                    Thread.Sleep(100);
                    }
                return true;
                }

            /// <summary>
            /// Väntar tills jobbet är klart eller angiven tid har gått.
            /// </summary>
            /// <returns>sant om timeout tidpunkten inte hade förflutit när jobbet var klart</returns>
            public bool Join(int millisecondsTimeout)
                {
                int milliseconds = 0;
                do
                    {
                    // Time is counted in 100 ms steps rather than measured, so a timeout below 100
                    // still gets one check.
                    milliseconds += 100;
                    bool go = !ExecutionDone;
                    if  (go)
                        {
                        Thread.Sleep(100);
                        }
                    else
                        {
                        // Klart, timeouten hann inte utgå
                        return true;
                        }
                    }while (milliseconds < millisecondsTimeout);
                // Tyvärr inte klart inom angiven tidpunkt
                return false;
                }

            /// <summary>
            /// Jobbet som ska utföras. 
            /// </summary>
            /// <param name="state"></param>
            public void ActualWork(object state)
                {
                DateStarted = DateTime.Now;
                WorkingThreadMethod();
                DateFinnished = DateTime.Now;
                TimeSpan duration = DateFinnished - DateStarted;
                // Runs of one minute or more are logged as warnings with their duration.
                if (duration >= TimeSpan.FromMinutes(1))
                    {
                    // Skriv en varning i eventloggen...
                    CydemexEventLog.EventLogWriteWarning(string.Format("Ett bakgrundsjobb vid namn {0}, tog {1}. Startade: {2}. Avslutade {3}",
                        Name,
                        string.Format("{0:hh\\:mm\\:ss}", duration),
                        DateStarted, 
                        DateFinnished));
                    }
                }

            private Exception threadHasDied = null;
            /// <summary>
            /// Utför arbetet i aktuell tråd.
            /// </summary>
            private void WorkingThreadMethod()
                {
                CurrentThread = Thread.CurrentThread;
                ThreadPriority prio = CurrentThread.Priority;
                try
                    {
                    try
                        {
                        try
                            {
                            // Work runs only if the job is still registered as started, so a job
                            // unregistered before its thread picked it up is skipped.
                            if (poolManager.WorkerThreadFinnished(this))
                                {
                                CurrentThread.Priority = ThreadPriority.BelowNormal;

                                work2DO();
                                }
                            }
                        catch (AsyncTaskAbortException atae)
                            {
                            threadHasDied = atae;
                            CydemexEventLog.EventLogWriteWarning(string.Format("Bakgrundsjobb {0} avbröts efter {1}.\nSkapad: {2}\nStartad: {3}",
                                    this.ToString(), DateTime.Now.Subtract(DateCreated), DateCreated, DateStarted));
                            }
                        catch (Exception ex)
                            {
                            threadHasDied = ex;
                            CydemexDebug.WriteDebugOutput(string.Format("Bakgrundsjobb {0} kastade ett exception: {1}\n{2}",
                                    ToString(), ex.Message, ex.StackTrace));
                            }
                        }
                    catch (ThreadAbortException threadAbortException)
                        {
                        // ResetAbort stops the abort from tearing down the pool thread, so the
                        // finally block and later pool work still run.
                        Thread.ResetAbort();
                        CydemexEventLog.EventLogWriteWarning(string.Format("Bakgrundsjobb {0} avbröts efter {1}.\nSkapad: {2}\nStartad: {3}",
                                this.ToString(), DateTime.Now.Subtract(DateCreated), DateCreated, DateStarted));
                        }
                    }
                finally
                    {
                    // WorkStopped is called before CurrentThread is cleared, so Join keeps waiting
                    // until the counters have been released.
                    DateTime now = DateFinnished = DateTime.Now;
                    poolManager.WorkStopped(this);
                    // The priority is put back because the thread belongs to the shared pool.
                    CurrentThread.Priority = prio;
                    CurrentThread = null;
                    ExecutionDone = true;
                    }
                }

            /// <summary>
            /// Hämtar hashcoden för objektet. Vi vill ju inte ha samma hashkod för olika tasks...
            /// </summary>
            /// <returns></returns>
            public override int GetHashCode()
                {
                // Equality and hashing both rest on UID, so two tasks are the same only when their
                // UID is the same.
                return UID.GetHashCode();
                }


            /// <summary>
            /// För att vi ska veta vad som avbryts
            /// </summary>
            /// <param name="obj">En annan task med samma guid.</param>
            /// <returns></returns>
            public override bool Equals(object obj)
                {
                if (obj is Task)
                    {
                    return UID.Equals((obj as Task).UniqueID);
                    }
                return false;
                }

            public override string ToString()
                {
                return string.Format("{0}:{1}", Name, UID);
                }

            /// <summary>
            /// för att kunna avbryta tasket
            /// </summary>
            /// <param name="s"></param>
            private static void WorkingThreadAbort(object s)
                {
                // The thread is read when the abort runs: a job that has finished meanwhile has
                // none, and its former thread may already run other work.
                Thread thread = (s as Task).CurrentThread;
                if (thread != null)
                    {
                    thread.Abort();
                    }
                }
            }

        /// <summary>
        /// Detta är arbetet som ett task utför i sin exekveringsmetod. 
        /// </summary>
        public delegate void WorkToDo();

        /// <summary>
        /// Returnerar hur dyrt det är för systemet att utföra ett task.
        /// </summary>
        /// <returns></returns>
        public delegate int TaskCostDelegate();
        
        class LinkedList<T0> : System.Collections.Generic.LinkedList<T0>
        {
            public T0 Find(EnumerationMatchHandler<T0> match)
            {
                foreach (T0 value in this)
                {
                    if (match(value))
                    {
                        return value;
                    }
                }
                return default(T0);
            }

            public delegate Boolean EnumerationMatchHandler<T1>(T1 match);
        }



        }    
}
