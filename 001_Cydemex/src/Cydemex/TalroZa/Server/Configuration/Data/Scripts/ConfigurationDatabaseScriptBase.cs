/*
 * Gives each database upgrade script a version parsed from its own class name, while each subclass
 * supplies the actual work in Run.
 */
using System;
using System.Data.Common;

namespace Cydemex.TalroZa.Server.Configuration.Data.Scripts
{
    /// <summary>
    /// Abstrakt basimplementation av databasubpgraderingsscripter
    /// </summary>
    internal abstract class ConfigurationDatabaseScriptBase
    {
        /// <summary>
        /// Stays null until a parse succeeds, so a bad class name throws again on every read
        /// instead of being cached.
        /// </summary>
        Version databaseVersion;

        /// <summary>
        /// Kör scriptet
        /// </summary>
        public abstract void Run(DbCommand dbCommand);

        /// <summary>
        /// Skapar en ny instans av <see cref="ConfigurationDatabaseScriptBase"/>
        /// </summary>
        public ConfigurationDatabaseScriptBase()
        {
        }

        /// <summary>
        /// Hämtar version från klassnamn
        /// </summary>
        public Version DatabaseVersion
        {
            get
            {
                if (databaseVersion == null)
                {
                    string className = this.GetType().Name;
                    try
                    {
                        // Ver_1_2_3_AddTable splits into Ver, 1, 2, 3 and AddTable, giving version
                        // 1.2.3; the first part is never checked.
                        string[] items = className.Split('_');
                        if (items.Length < 5)
                            throw new ConfigurationException("Ogiltigt klassnamn!");

                        this.databaseVersion = new Version(int.Parse(items[1]), int.Parse(items[2]), int.Parse(items[3]));
                    }
                    catch (Exception e)
                    {
                        // Also catches the too-few-parts error above, so every failure surfaces as
                        // this one exception naming the class, with the cause as inner exception.
                        throw new ConfigurationException(String.Format("Ogiltigt klassnamn {0}. Ett korrekt scriptnamn ska ha följande syntax: Ver_<majorversion>_<minorversion>_<buildversion>_<description>", className), e);
                    }
                }

                return this.databaseVersion;
            }
        }
    }
}
