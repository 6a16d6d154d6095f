/*
 * Holds the root of the server connection configuration, the management settings and the customer
 * list, and stores it in the configuration database or in an XML file, as
 * ConfigHelper.UsesDatabase(SettingsGuid) decides. LoadOrCreate picks the path: in database mode
 * Load records the newest change date and then fills the customers through CustomerLoader. In file
 * mode ReadFromFile migrates from the obsolete alias file or creates an initial configuration when
 * the file is missing, and raises an old ConfigVersion; the result is then saved item by item.
 * CheckForDatabaseChanges compares the recorded change date with the database's newest one.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Diagnostics;
using Cydemex.TalroZa.Server.Configuration.ServerMonitor;
using Cydemex.TalroZa.Server.Configuration.TalroZaServicesSettings;
using Cydemex.TalroZa.Server.Configuration.Data.Model;
using Cydemex.TalroZa.Server.Configuration.Management;
using System.Data.Objects;
using System.Linq;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    [Serializable()]
    public class CydemexServerConnectionSettings : CustomConfigurationItem
    {
        public const string FileName = "CydemexServerConnection.config";

        private List<CustomerSettings> customers;

        /// <summary>
        /// Adds the ManagementSettings type to ConfigurationSettings, which the Management property
        /// reads and writes through GetSetting and SetSetting; instances made by the serializer and
        /// by Clone also pass through here.
        /// </summary>
        public CydemexServerConnectionSettings()
        {
            customers = new List<CustomerSettings>();
            ConfigurationSettings.Add(new Type[] { typeof(ManagementSettings) });
        }

        /// <summary>
        /// Set to the file's last write time once ReadFromFile reads or WriteToFile writes the
        /// file; until then it keeps this fixed early value.
        /// </summary>
        public DateTime LastFileWrite { get; set; } = new DateTime(1601, 1, 1, 1, 0, 0);
        public int CurrentSequenceNumber { get; set; } = -1;
        [XmlAttribute]
        public int ConfigVersion { get; set; } = 1;
        public ManagementSettings Management
        {
            get { return ConfigurationSettings.GetSetting<ManagementSettings>(); }
            set { ConfigurationSettings.SetSetting(value); }
        }

        public List<CustomerSettings> Customers { get { return customers; } set { customers = value; } }

        /// <summary>
        /// Reads the newest DateChanged over all customer and connection rows and returns true only
        /// when it is later than the value Load stored. With no rows, or only null dates,
        /// GetValueOrDefault yields DateTime.MinValue and the result is false. Example: Load stored
        /// time T and a connection is later changed at a time after T, so the next call returns
        /// true.
        /// </summary>
        internal override bool CheckForDatabaseChanges()
        {
            DateTime? dateChanged = null;
            using (ConfigurationDatabase db = new ConfigurationDatabase())
            {
                db.RunWithDeadlockRepeat(5, () =>
                {
                    dateChanged = DateChangedQueries.DateChangedQuery(db).OrderByDescending(date => date).FirstOrDefault();
                });
            }
            return DateChanged < dateChanged.GetValueOrDefault();
        }

        /// <summary>
        /// Appends to the existing customer list rather than replacing it; LoadOrCreate calls this
        /// on a fresh instance whose list is empty.
        /// </summary>
        protected internal override void Load()
        {
            base.Load();
            using (ConfigurationDatabase db = new ConfigurationDatabase())
            {
                db.RunWithDeadlockRepeat(5, () =>
                {
                    IQueryable<DateTime?> cs = DateChangedQueries.DateChangedQuery(db);
                    // Records the newest DateChanged across customers and connections.
                    // CheckForDatabaseChanges later compares against this value, so the value must
                    // be read before the customers are, or a change in between would go unseen.
                    DateChanged = cs.OrderByDescending(date => date).FirstOrDefault().GetValueOrDefault();
                });
            }
            Customers.AddRange(CustomerLoader.LoadCustomers());
        }

        protected internal override void Delete() { throw new NotImplementedException("Denna item ska inte gå att tabort då den är root"); }

        /// <summary>
        /// Builds a root with fresh management settings and one customer that has a new Guid, no
        /// connections and new shared resources, stamps the current config version and calls Save
        /// before returning it.
        /// </summary>
        public static CydemexServerConnectionSettings CreateInitialConfig()
        {
            List<ConnectionSettings> connections = new List<ConnectionSettings>();
            CydemexServerConnectionSettings serverSettings = new CydemexServerConnectionSettings();
            serverSettings.Management = ManagementSettings.CreateInitialConfig();
            serverSettings.Customers.Add(new CustomerSettings(Guid.NewGuid(), "Kund1", "1", String.Empty, connections, new SharedResourcesSettings()));
            serverSettings.ConfigVersion = TalroZaServicesSettings.TalroZaServicesSettings.CurrentConfigVersion;
            serverSettings.Save();
            return serverSettings;
        }

        /// <summary>
        /// Genererar centraliserat nytt konfigurationsfile.
        /// BEGRÄNSNINGAR: Bara möjligt att genomföra uppgradering med hjälp av migrering från äldre format när
        /// centraliserad konfigurationsfile inte finns.
        /// </summary>
        private static CydemexServerConnectionSettings ConvertFromObsoleteMonitorConfiguration()
        {
            // Migration runs only while the obsolete alias file exists; otherwise null is returned
            // and ReadFromFile reads the given file instead.
            if (File.Exists(CoAliasManager.ConfigFilename))
            {
                CydemexServerConnectionSettings serverSettings = new CydemexServerConnectionSettings();
                serverSettings.Management = ManagementSettings.CreateInitialConfig();
                CoAliasManager aliasManager = new CoAliasManager();
                int count = aliasManager.AliasCount;
                EncryptionHelper encryptionHelper = EncryptionHelper.GetEncryptionHelper();
                for (int i = 0; i < count; ++i)
                {
                    string name = aliasManager.get_AliasName(i);
                    TAliasInfo aliasInfo = aliasManager.GetAliasInfo(name);
                    CustomerSettings customer = null;
                    // Finds a customer whose CustomerID equals the alias's KundNummer, with null
                    // and empty treated as the same empty string, so aliases with the same number
                    // become connections of one customer.
                    foreach (CustomerSettings customer1 in serverSettings.Customers)
                    {
                        if (String.Compare(String.IsNullOrEmpty(customer1.CustomerID) ? "" : customer1.CustomerID, String.IsNullOrEmpty(aliasInfo.KundNummer) ? "" : aliasInfo.KundNummer) == 0)
                        {
                            customer = customer1;
                            break;
                        }
                    }
                    if (customer == null)
                    {
                        // Without a KundNummer the ID is the customer count plus one; example:
                        // with two customers already added it is "3" and the name "Kund3".
                        String customerID = String.IsNullOrEmpty(aliasInfo.KundNummer) ? (serverSettings.Customers.Count + 1).ToString() : aliasInfo.KundNummer;
                        customer = new CustomerSettings("Kund" + customerID, customerID, "Konverterad från DatabasAlias.xml", null);
                        serverSettings.Customers.Add(customer);
                    }
                    // User name and password come encrypted from the alias file and are decrypted
                    // before they go into the connection.
                    ConnectionSettings connection = new ConnectionSettings(aliasInfo.Name,
                                                                           String.Empty,
                                                                           aliasInfo.ServerName,
                                                                           aliasInfo.DatabaseName,
                                                                           encryptionHelper.DeCrypt(aliasInfo.UserName),
                                                                           encryptionHelper.DeCrypt(aliasInfo.Password),
                                                                           DefaultInstanceConstraints.DefaultInstanceName);
                    // A missing flag means false; text that Boolean.Parse rejects throws, and
                    // ReadFromFile turns that into a ManagementException.
                    connection.ReportErrorToCydemex = !String.IsNullOrEmpty(aliasInfo.ReportErrorToCydemex) && Boolean.Parse(aliasInfo.ReportErrorToCydemex);
                    connection.CydemexTester = !String.IsNullOrEmpty(aliasInfo.CydemexTester) && Boolean.Parse(aliasInfo.CydemexTester);
                    connection.Guid = new Guid(aliasInfo.Guid);
                    connection.RunScheduler = true;
                    connection.HostHeader = String.IsNullOrEmpty(aliasInfo.AliasID) ? "" : aliasInfo.AliasID;
                    customer.Connections.Add(connection);
                }
                return serverSettings;
            }
            return null;
        }

        /// <summary>
        /// In file mode, after reading, Save is called on the root, then on each customer followed
        /// by each of its connections with that customer's ID, so a customer is saved before its
        /// connections.
        /// </summary>
        internal static CydemexServerConnectionSettings LoadOrCreate(string fileName)
        {
            CydemexServerConnectionSettings cfgFile = null;
            if (ConfigHelper.UsesDatabase(SettingsGuid))
            {
                cfgFile = new CydemexServerConnectionSettings();
                cfgFile.Load();
            }
            else
            {
                cfgFile = ReadFromFile(fileName);
                cfgFile.Save();
                foreach (var customerSetttings in cfgFile.Customers)
                {
                    customerSetttings.Save();
                    foreach (var c in customerSetttings.Connections)
                        c.Save(customerSetttings.ID, false);
                }
            }
            return cfgFile;
        }

        internal void SaveToFile(string filename, string root)
        {
            if (ConfigHelper.UsesDatabase(SettingsGuid))
                Save();
            else
                WriteToFile(filename, root);
        }

        /// <summary>
        /// Migration is tried only when the file is missing, and a migrated result is written to
        /// the file before the alias file is renamed to .obsolete, so the next read finds the new
        /// file. When neither file exists, opening the stream throws FileNotFoundException and the
        /// catch below creates an initial configuration.
        /// </summary>
        private static CydemexServerConnectionSettings ReadFromFile(string fileName)
        {
            CydemexServerConnectionSettings config = null;
            try
            {
                if (!File.Exists(fileName))
                {
                    //Test om det behöver göras migrering
                    config = ConvertFromObsoleteMonitorConfiguration();
                }
                if (config != null)
                {
                    config.SaveToFile(fileName, "AGDASERVERCONNECTION");
                    // File.Move throws if a file with the .obsolete name already exists, and that
                    // failure surfaces as a ManagementException.
                    File.Move(CoAliasManager.ConfigFilename, CoAliasManager.ConfigFilename + ".obsolete");
                }
                else
                {
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        // The serializer is shared, so it is locked, and the unknown-element
                        // handler is attached only for this read and removed in finally even when
                        // deserializing fails.
                        lock (serializer)
                        {
                            serializer.UnknownElement += OnDeserializationUnknownElement;
                            try
                            {
                                config = serializer.Deserialize(fileStream) as CydemexServerConnectionSettings;
                            }
                            finally
                            {
                                serializer.UnknownElement -= OnDeserializationUnknownElement;
                            }
                            FileInfo fileInfo = new FileInfo(fileName);
                            config.LastFileWrite = fileInfo.LastWriteTime;
                        }
                    }
                }

                // Uppgradering
                if (config.ConfigVersion < TalroZaServicesSettings.TalroZaServicesSettings.CurrentConfigVersion)
                {
                    // Upgrading only raises the number and rewrites the file; example: a file at
                    // version 1 read when the current version is 3 is saved again with version 3.
                    config.ConfigVersion = TalroZaServicesSettings.TalroZaServicesSettings.CurrentConfigVersion;
                    config.SaveToFile(fileName, "AGDASERVERCONNECTION");
                }

            }
            catch (FileNotFoundException)
            {
                // Exceptions thrown while creating the initial configuration here are not wrapped
                // in ManagementException.
                config = CreateInitialConfig();
                config.SaveToFile(fileName, "AGDASERVERCONNECTION");
            }
            catch (Exception e)
            {
                // Any other failure, migration and parsing included, becomes a ManagementException
                // carrying the file name and the original message text.
                throw new ManagementException("Inläsning av filen " + fileName + " misslyckades! " + e.Message);
            }

            return config;
        }

        private void WriteToFile(string filename, string root)
        {
            // Overwrites the file in ISO-8859-1; LastFileWrite is read after the writer is
            // disposed, so it reflects the finished write.
            using (StreamWriter writer = new StreamWriter(filename, false, Encoding.GetEncoding("iso-8859-1")))
            {
                lock (serializer)
                {
                    serializer.Serialize(writer, this);
                }
            }
            FileInfo fileInfo = new FileInfo(filename);
            LastFileWrite = fileInfo.LastWriteTime;
        }

        /// <summary>
        /// ConfigurationBase objects get the first chance to take an unknown element; only those
        /// they refuse are logged as a warning and reading continues. Unknown elements on other
        /// objects are dropped without a log entry.
        /// </summary>
        private static void OnDeserializationUnknownElement(object sender, XmlElementEventArgs e)
        {
            ConfigurationBase obj = e.ObjectBeingDeserialized as ConfigurationBase;
            if (obj != null && !obj.SerializerHandleUnknownElement(e.Element))
                CydemexEventLog.EventLogWriteWarning(String.Format("XML-elementet, {0}, läses inte in i objektet, {1} !", e.Element.LocalName, obj.GetType().FullName));
        }

        internal static readonly Guid SettingsGuid = new Guid("{C0FD89A1-5A0A-4F81-95EF-009CE5F63115}");

        private static XmlSerializer serializer = new XmlSerializer(typeof(CydemexServerConnectionSettings));
        public override Guid ID { get { return SettingsGuid; } }

        /// <summary>
        /// Goes through LoadOrCreate, so in file mode the file is read, possibly created or
        /// migrated, and saved before the settings are serialized to ISO-8859-1 bytes in memory.
        /// </summary>
        public static byte[] SerializeSettings(string filename)
        {
            CydemexServerConnectionSettings settings = LoadOrCreate(filename);
            byte[] config = null;
            using (StreamWriter stream = new StreamWriter(new MemoryStream(), Encoding.GetEncoding("iso-8859-1")))
            {
                serializer.Serialize(stream, settings);
                config = ((MemoryStream)stream.BaseStream).ToArray();
            }
            return config;
        }

        /// <summary>
        /// Copies only Management and each customer through their Clone methods; ConfigVersion,
        /// LastFileWrite and the other properties keep the constructor's defaults in the copy.
        /// </summary>
        public CydemexServerConnectionSettings Clone()
        {
            CydemexServerConnectionSettings newConfig = new CydemexServerConnectionSettings();
            newConfig.Management = (ManagementSettings)Management.Clone();
            newConfig.Customers = new List<CustomerSettings>();
            foreach (CustomerSettings customer in Customers)
                newConfig.Customers.Add(customer.Clone());

            return newConfig;
        }

        /// <summary>
        /// Collects the message of every connection that fails Validate instead of stopping at the
        /// first. All go to the event log; the exception shows at most three. Example: five
        /// failures give a log entry with five and an exception with the first three plus a pointer
        /// to the event log, while exactly three are all shown.
        /// </summary>
        internal static void ValidateConnections(CydemexServerConnectionSettings config)
        {
            List<String> messages = new List<String>();
            foreach( CustomerSettings customer in config.Customers.ToArray())
            {
                ConnectionSettings[] connections = customer.Connections.ToArray();
                foreach (ConnectionSettings connection in connections)
                {
                    try
                    {
                        connection.Validate();
                    }
                    catch (Exception ex)
                    {
                        // Each message is made to end in a newline, so joining with another
                        // newline leaves a blank line between messages.
                        messages.Add(ex.Message + (!ex.Message.EndsWith("\n") ? "\n" : ""));
                    }
                }
            }

            if (messages.Count > 0)
            {
                string message = "Föjlande fel har påträffats när konfigurationsinställningar granskades. Dessa bör åtgärdas!\n\n";
                CydemexEventLog.EventLogWriteWarning(message + String.Join("\n", messages.ToArray()));

                if (messages.Count > 3)
                {
                    message += String.Join("\n", messages.ToArray(), 0, 3);
                    message += "\n\n" +  "Fler konfigurationsinställningar har felaktigheter på sig, kontrollera evenloggen för en komplett lista av fel som bör åtgärdas.";
                }
                else
                    message += String.Join("\n", messages.ToArray());

                throw new ConfigurationException(message);
            }
        }

        /// <summary>
        /// Compiled once and shared by Load and CheckForDatabaseChanges: the DateChanged values of
        /// all customers followed by those of all connections, so sorting them descending gives the
        /// newest change in either table.
        /// </summary>
        private static class DateChangedQueries
        {
            internal static readonly Func<ConfigurationDatabase, IQueryable<DateTime?>> DateChangedQuery =
                CompiledQuery.Compile<ConfigurationDatabase, IQueryable<DateTime?>>(db => db.Customers.Select(con => con.DateChanged).Concat(db.Connections.Select(con => con.DateChanged)));
        }
    }
}
