/*
 * Holds the options of a script-update batch job as properties that are shown and edited in a
 * PropertyGrid. DisplayName, Description and Category give each property its label, help text and
 * group, and DefaultValue names the value the grid treats as the default. Each Category string
 * starts with a number, so the grid's alphabetical sorting lists the groups in order from 1 to 4.
 * The constructor gives most properties their starting values; the rest keep the C# default of
 * false.
 */
using System.ComponentModel;

namespace Cydemex.TalroZa.Server.Configuration.Batch
{
    /// <summary>
    /// Installningar for Batchlaændaren
    /// </summary>
    public class JobSettings
    {
        /// <summary>
        /// Instaellningar foer uppskriptningsjobbet
        /// </summary>
        public JobSettings()
        {
            // These assignments repeat the values in the DefaultValue attributes below, because
            // those attributes only describe a default and never set the property. A changed
            // default has to be changed in both places, or the grid shows a new instance's value
            // as modified.
            ScriptBasePath = @"\\fileserver.example\apps\TalroZa_B\Script_MSSQL";
            VersionFilePath = @"\\fileserver.example\apps\TalroZa_B\CydemexServerVersions.xml";
            ReportPath = @"\\fileserver.example\apps\Logfiles\";
            LauncherSettingsPath = @"\\fileserver.example\apps\CydemexLauncher\";
            ExecutePost = true;
            ExecutePre = true;
            ExecuteUpdates = true;
            ExecuteSyncpoints = true;
            GenerateLauncherSettings = false;
            CheckOldVersionInfo = true;
            CheckScriptBaseIntegrity = true;
            CheckVersionGaps = true;
            ValidateCheckSum = true;
            PostScriptingInstructions = string.Empty;
        }

        /// <summary>
        /// This is not assigned in the constructor, so it starts as false, which matches its
        /// DefaultValue. The same holds for Simulate, CheckConnections, CheckLastBackupDate and
        /// StopOnFailure.
        /// </summary>
        [DisplayName("Spara efter varje huvudobjekt")]
        [DefaultValue(false)]
        [Category("2. Inställningar")]
        [Description("Sparar ändringar till databasen efter förbehandling, efterbehandling och vid synkroniseringspunkter. Vid fel återställs databasen till läget vid den senast sparade punkten.")]
        public bool CommitPerMajorItem { get; set; }

        /// <summary>
        /// The description is made of two string literals joined with +, which the compiler folds
        /// into one constant, as an attribute argument must be.
        /// </summary>
        [Description("Kör uppdateringsprocessen men sparar aldrig ändringar till databasen." +
                     " Kan användas för att säkert testköra om en uppdatering av den nya versionen går igenom utan problem. OBSERVERA att vid en simulering kan ingen synkroniseringspunkt testköras!")]
        [DisplayName("Simulera")]
        [DefaultValue(false)]
        [Category("2. Inställningar")]
        public bool Simulate { get; set; }

        /// <summary>
        /// The four path properties are plain strings with no checks on set, so an empty, relative
        /// or malformed path is stored exactly as given.
        /// </summary>
        [DisplayName("Sökväg till skriptmapp")]
        [Description("Anger sökvägen till mappen som innehåller alla för/efterbehandlingsfiler samt uppdateringsfiler.")]
        [DefaultValue(@"\\fileserver.example\apps\TalroZa_B\Script_MSSQL")]
        [Category("2. Inställningar")]
        public string ScriptBasePath { get; set; }

        [Category("2. Inställningar")]
        [Description("Anger sökvägen till xml filen som definierar hur långt de olika versionerna ska vara skriptade.")]
        [DefaultValue(@"\\fileserver.example\apps\TalroZa_B\CydemexServerVersions.xml")]
        [DisplayName("Sökväg till versionsfil")]
        public string VersionFilePath { get; set; }

        [Description("Anger sökvägen till var den automatgenererade rapporten ska sparas.")]
        [DisplayName("Sökväg till rapport")]
        [DefaultValue(@"\\fileserver.example\apps\Logfiles\")]
        [Category("2. Inställningar")]
        public string ReportPath { get; set; }

        [Category("2. Inställningar")]
        [Description("Anger sökvägen till var launchersettings filen ska sparas.")]
        [DefaultValue(@"\\fileserver.example\apps\CydemexLauncher\")]
        [DisplayName("Sökväg till launchersettingsmapp")]
        public string LauncherSettingsPath { get; set; }

        /// <summary>
        /// The four Execute flags in group 3 start as true, while GenerateLauncherSettings in the
        /// same group starts as false.
        /// </summary>
        [DefaultValue(true)]
        [Category("3. Objekt att exekvera")]
        [DisplayName("Efterbehandling")]
        [Description("Anger om efterbehandling skall köras. Efterbehandling genererar om dynamisk information i databasen såsom behörighetsinformation och triggers så att de stämmer överens med den senaste informationen i databasen.")]
        public bool ExecutePost { get; set; }
        [Category("3. Objekt att exekvera")]
        [DisplayName("Förbehandling")]
        [DefaultValue(true)]
        [Description("Anger om förbehandling skall köras. Förbehandlingen städar upp eventuell förekomst av felaktig data i databasen, deaktiverar triggers inför uppdateringen m.m.")]
        public bool ExecutePre { get; set; }

        [Description("Anger om uppdateringsobjekten (skript && dll'er) skall köras. Versionen i databasen kontrolleras och endast de uppdateringobjekt som inte redan blivit exekverade kommer att köras.")]
        [DisplayName("Uppdateringsobjekt")]
        [DefaultValue(true)]
        [Category("3. Objekt att exekvera")]
        public bool ExecuteUpdates { get; set; }

        [DisplayName("Synkroniseringspunkter")]
        [Category("3. Objekt att exekvera")]
        [Description("Anger om synkroniseringspunkter skall användas. VARNING! Stäng inte av dessa om du inte har speciella skäl. Synkroniseringspunkter används för att garantera att databasens läge är detsamma som leveransbasens i olika steg.")]
        [DefaultValue(true)]
        public bool ExecuteSyncpoints { get; set; }

        /// <summary>
        /// This starts as string.Empty rather than null, matching DefaultValue(""), so a new
        /// instance holds an empty string here.
        /// </summary>
        [DisplayName("Efterscript instruktion")]
        [DefaultValue("")]
        [Description("Möjlighet för instruktioner för post script körning.")]
        [Category("3. Objekt att exekvera")]
        public string PostScriptingInstructions { get; set; }

        [Category("3. Objekt att exekvera")]
        [DisplayName("Generera launchersettings")]
        [Description("Genererar launchersettings xml-fil.")]
        [DefaultValue(false)]
        public bool GenerateLauncherSettings { get; set; }

        /// <summary>
        /// Of the six checks in group 4, CheckOldVersionInfo, CheckScriptBaseIntegrity,
        /// CheckVersionGaps and ValidateCheckSum start as true, while CheckConnections and
        /// CheckLastBackupDate start as false.
        /// </summary>
        [DisplayName("Kontrollera versioner")]
        [Description("Kontrollerar om datbasens tidigare versioner är korrekt. Den nya databasen fungerar enbart från och med en korrekt uppskriptad bas till version 2007.1.9.0.")]
        [DefaultValue(true)]
        [Category("4. Kontroller")]
        public bool CheckOldVersionInfo { get; set; }

        [Description("Kontrollerar om det finns andra användare anslutna till databasen, om så är fallet så avbryts uppskriptningen.")]
        [DisplayName("Kontrollera aktiva anslutningar")]
        [DefaultValue(false)]
        [Category("4. Kontroller")]
        public bool CheckConnections { get; set; }

        [DisplayName("Kontrollera skriptbasens integritet")]
        [DefaultValue(true)]
        [Category("4. Kontroller")]
        [Description("Kontrollerar om skriptbasen innehåller alla nödvändiga objekt för att uppdatera databasen till versionen angiven i CydemexServerVersions.xml.")]
        public bool CheckScriptBaseIntegrity { get; set; }

        [Category("4. Kontroller")]
        [Description("Kontrollerar så att det inte finns hopp mellan versionerna i skriptbasen. Exempelvis ska inte version 1 följas av version 3.")]
        [DefaultValue(true)]
        [DisplayName("Kontrollera löpnummerordning")]
        public bool CheckVersionGaps { get; set; }

        [Description("Beräknar en checksumma på de uppdateringsobjekt som kommer att användas och jämför denna checksumman mot den medlevererade checksumman för att garantera att det är korrekt uppsättning objekt som körs.")]
        [DefaultValue(true)]
        [Category("4. Kontroller")]
        [DisplayName("Kontrollera checksumma")]
        public bool ValidateCheckSum { get; set; }

        [DisplayName("Kontrollera senaste säkerhetskopia")]
        [DefaultValue(false)]
        [Category("4. Kontroller")]
        [Description("Kontrollerar så att det finns en ny säkerhetskopia gjord på databasen innan uppdateringen påbörjas.")]
        public bool CheckLastBackupDate { get; set; }

        /// <summary>
        /// This is the only property in group 1, so the grid lists it first; it starts as false,
        /// like its DefaultValue.
        /// </summary>
        [Category("1. Batchjobbsinställningar")]
        [DisplayName("Avbryt vid fel")]
        [Description("Anger om jobbet ska fortsätta även om fel inträffar vid bearbetning av denna uppgiften.")]
        [DefaultValue(false)]
        public bool StopOnFailure { get; set; }
    }
}
