using System;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Threading;
using Cydemex.TalroZa.Server.Common.Utilities;
using Cydemex.TalroZa.Server.Configuration.Data;
using Cydemex.TalroZa.Server.Diagnostics;

/// <summary>
/// En klass används för att om en deadlock i databasen uppstår, så kör 
/// metoden på nytt. 
/// </summary>
class DeadlockRetry {
    /// <summary>
    /// En statisk variabel som håller reda på om DeadlockRepeater är redan igång.
    /// </summary>
    [ThreadStatic]
    static bool isRunning;

    /// <summary>
    /// Kör metoden med deadlock tollerans. 
    /// </summary>
    /// <param name="maxAttempts">Maximal antalet försök innan operationen avbryts.</param>
    /// <param name="action">En metod som körs.</param>
    [DebuggerStepThrough]
    public static void RunWithRetry(int maxAttempts, Action action) {
        // The flag is [ThreadStatic], so only a nested call on the same thread is refused. It
        // throws before the flag is touched, which leaves the outer run's state intact.
        if (isRunning)
            throw new NotSupportedException("DeadlockRepeater tillåter inte nästalade DeadlockRepeater!");
        isRunning = true;
        int currentAttempt = 0;
        bool isActiun = false;
        Guid processID = Guid.NewGuid();
        Exception exception = null;

        try {
            // The post-increment lets the action run up to maxAttempts + 1 times; with 3 it runs
            // attempts 1 to 4. A negative value runs nothing and ends in DeadlockRepeaterException
            // with no inner exception.
            while (currentAttempt++ <= maxAttempts) {
                try {
                    action();
                    isActiun = true;
                    break;
                } catch (Exception ex) {
                    exception = ex;

                    //se att exception är/kommer av deadlockException
                    Exception deadlockException = ExceptionUtilities.FindDerivedExceptionType<Exception>(ex,
                        D => D.GetType().Equals(typeof(SqlCeLockTimeoutException)) ||
                        (D.GetType().Equals(typeof(SqlException)) && ((SqlException)D).Number == 1205));
                    if (deadlockException != null) {
                        CydemexEventLog.EventLogWriteWarning(
                            String.Format("DeadlockRepeater.ID: {0}\n" +
                                "En transaktionen har misslyckats pga hög belastning på systemet. " +
                                    "Försök {1} av {2} misslyckades.\n\n", processID, currentAttempt, maxAttempts + 1), ex);
                        CydemexDebug.WriteDebugOutput(String.Format("#{0}/{1}", currentAttempt, maxAttempts + 1));
                        Thread.Sleep(200);
                        continue;
                    }
                    // Inte deadlockException, så kasta
                    throw;
                }
            }
        } finally {
            // The flag is cleared on every exit path, including a rethrown exception.
            isRunning = false;
        }

        if (isActiun == false) {
            CydemexEventLog.EventLogWriteError(
                String.Format("DeadlockRepeater.ID: {0}\n" +
                "En transaktionen har misslyckats pga hög belastning på systemet. " +
                    "DeadlockRepeater avbröts efter {1} försök.\n\n", processID, maxAttempts), exception);
            throw new DeadlockRepeaterException("En transaktionen har misslyckats pga hög belastning på systemet.", exception);
        }
    }
}
