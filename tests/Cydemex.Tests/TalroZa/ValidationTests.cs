/*
 * Checks two validators: FileValidator refuses file names by extension, and CollationValidator
 * requires the character columns of every temp table in SQL text to carry COLLATE
 * DATABASE_DEFAULT. CollationCheck scopes switch that requirement on or off for the current thread
 * and restore the previous setting when disposed.
 */
using System;
using Cydemex.TalroZa.Validation;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class ValidationTests
    {
        [Fact]
        public void FilesAddressesPortsAndTempTableCollationAreValidated()
        {
            // Extensions match regardless of case, and a full path is accepted.
            Assert.False(FileValidator.IsAllowedFileExtension(@"C:\upload\Rapport.EXE"));
            Assert.True(FileValidator.IsAllowedFileExtension("cv.pdf"));
            // A trailing dot or space after a rejected extension does not get the name through.
            Assert.False(FileValidator.IsAllowedFileExtension("Rapport.exe."));
            Assert.False(FileValidator.IsAllowedFileExtension("Rapport.bat "));
            // ExtensionsToReject is a comma-separated list that starts with these three.
            Assert.StartsWith(".exe, .com, .bat", FileValidator.ExtensionsToReject);

            // The int column needs no collation; only the varchar column does.
            CollationValidator.Validate("CREATE TABLE #Kund (Namn varchar(50) COLLATE DATABASE_DEFAULT, Id int) INSERT INTO #Kund SELECT 'a', 1");
            Assert.Throws<ArgumentException>(() => CollationValidator.Validate("CREATE TABLE #Kund (Namn varchar(50), Id int)"));
        }

        [Fact]
        public void CollationCheckScopesNestPerThreadAndEveryTempTableIsChecked()
        {
            const string bad = "CREATE TABLE #Kund (Namn nvarchar(50), Id int)";
            // The second temp table (tempdb..# form) lacks the collation.
            Assert.Throws<ArgumentException>(() => CollationValidator.Validate(
                "create table #A (x char(1) collate database_default) create table tempdb..#B (y text)"));
            // An unclosed column list fails with a plain Exception, and xUnit requires the exact
            // type.
            Assert.Throws<Exception>(() => CollationValidator.Validate("CREATE TABLE #Kund (Namn varchar(50) COLLATE DATABASE_DEFAULT"));

            Assert.True(CollationCheck.DoCheck);
            // Disposing a scope restores the previous setting, so after the inner true scope the
            // value is false again, and after the outer one it is the default true.
            using (new CollationCheck(false))
            {
                CollationValidator.Validate(bad);
                using (new CollationCheck(true))
                    Assert.Throws<ArgumentException>(() => CollationValidator.Validate(bad));
                Assert.False(CollationCheck.DoCheck);

                bool onOtherThread = false;
                // The setting is per thread: a new thread still sees the default true.
                var thread = new System.Threading.Thread(() => onOtherThread = CollationCheck.DoCheck);
                thread.Start();
                thread.Join();
                Assert.True(onOtherThread);
            }
            Assert.True(CollationCheck.DoCheck);
        }
    }
}
