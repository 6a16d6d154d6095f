/*
 * Serves remote create, read, update and delete calls on a customer, connection and user tree held
 * in the shared CydemexServerConnectionSettings, and on its management block. Every call except
 * the database-backed ReadConnection overload locks this instance. It then finds its target by
 * walking the tree with the private lookups, checks for duplicates or bad values, and persists at
 * once. Customers and connections use their own Save or Delete, users are stored through their
 * parent connection's Save, and management through the settings object's Save. Create methods only
 * build an object with a fresh Guid; it joins the tree only when the matching Add method succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cydemex.TalroZa.Server.Configuration.Data.Model;
using Cydemex.TalroZa.Server.CommonClasses;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections
{
    /// <summary>
    /// Delegerar saker till CydemexServerConnectionSettings, måste jag ha pga remoting
    /// </summary>
    public class CydemexServerConnectionCrudOperationManager : ReleasableMarshalByRefObject, ICydemexServerConnectionCrudOperations
    {
        /// <summary>
        /// The shared tree that every lookup walks; changes are made in place on the objects it
        /// holds.
        /// </summary>
        CydemexServerConnectionSettings m_cydemexServerConnectionSettings;
        CydemexServerSettings m_cydemexServerSettings;
        string m_SettingsFilePath;
        public CydemexServerConnectionCrudOperationManager(CydemexServerSettings cydemexServerSettings, CydemexServerConnectionSettings cydemexServerConnectionSettings, string settingsFilePath)
        {
            this.m_cydemexServerSettings = cydemexServerSettings;
            this.m_cydemexServerConnectionSettings = cydemexServerConnectionSettings;
            this.m_SettingsFilePath = settingsFilePath;
        }

        #region ICydemexServerConnectionCrudOperations Members

        /// <summary>
        /// Returns an unsaved customer with only a new Guid set; the caller fills it in and passes
        /// it to AddCustomer.
        /// </summary>
        public CustomerSettings CreateCustomer()
        {
            return new CustomerSettings() { Guid = Guid.NewGuid() };
        }

        public void AddCustomer(CustomerSettings settings)
        {
            // The lock makes the duplicate check and the insert one step, so two callers adding
            // the same customer number cannot both pass IsOkToAdd.
            lock (this)
            {
                if (!IsOkToAdd(settings))
                    throw new ManagementException("Kund med samma kundnummer eller kundnamn finns redan");

                // Save runs before the list insert, so if Save throws, the cached list does not
                // gain an unsaved customer.
                settings.Save();
                m_cydemexServerConnectionSettings.Customers.Add(settings);
            }
        }

        /// <summary>
        /// Returns the instance held in the tree, or null for an unknown Guid, unlike
        /// ReadManagement, which returns a clone.
        /// </summary>
        public CustomerSettings ReadCustomer(Guid guid)
        {
            CustomerSettings settings;
            lock (this)
            {
                settings = GetCustomerByGuid(guid);
            }

            return settings;
        }

        public void UpdateCustomer(CustomerSettings settings)
        {

            lock (this)
            {
                // An unknown Guid throws instead of adding, so an update never creates a customer.
                CustomerSettings customerSettings = GetCustomerByGuid(settings.Guid);
                if (customerSettings != null)
                {
                    customerSettings.DeepCopy(settings); //ggr inte replace. cw fortsätter att peka rätt.
                    customerSettings.Save();
                }
                else
                    throw new ManagementException("Kunde inte hitta kund");
            }
        }

        public void DeleteCustomer(Guid guid)
        {
            lock (this)
            {
                CustomerSettings customerSettings = GetCustomerByGuid(guid);
                if (customerSettings != null)
                {
                    // The stored record is deleted before the cached entry is removed; if Delete
                    // throws, the customer stays in the list and the call can be repeated.
                    customerSettings.Delete();
                    m_cydemexServerConnectionSettings.Customers.Remove(customerSettings);
                }
                else
                    throw new ManagementException("Kunde inte hitta kund");
            }
        }

        public ManagementSettings ReadManagement()
        {
            ManagementSettings settings;
            lock (this)
            {
                // Cloned under the lock, so the caller gets a snapshot that later UpdateManagement
                // calls do not change.
                settings = (ManagementSettings)m_cydemexServerConnectionSettings.Management.Clone();
            }

            return settings;
        }

        /// <summary>
        /// Uppdatera management med de inställningar som skickas in i settingsparametern
        /// </summary>
        /// <param name="settings">Settings som ska läsas in</param>
        public void UpdateManagement(ManagementSettings settings)
        {
            lock (this)
            {
                // Throws on bad email settings before anything is copied, so a rejected call
                // leaves Management unchanged and unsaved.
                IsOkCheckManagementSettings(settings);
                m_cydemexServerConnectionSettings.Management.DeepCopy(settings); //ggr inte replace. cw fortsätter att peka rätt.
                m_cydemexServerConnectionSettings.Save();
            }
        }

        public ConnectionSettings CreateConnection(Guid customerGuid)
        {
            // Links the new connection to its customer through ParentGuid, which AddConnection's
            // duplicate check reads.
            return new ConnectionSettings() { Guid = Guid.NewGuid(), ParentGuid = customerGuid };
        }

        public void AddConnection(ConnectionSettings settings, Guid customerGuid)
        {
            lock (this)
            {
                // IsOkToAdd reads settings.ParentGuid, not the customerGuid argument, so both
                // should name the same customer.
                if (!IsOkToAdd(settings))
                    throw new ManagementException("Alias med samma servernamn och databasnamn finns redan");

                CustomerSettings customerSettings = GetCustomerByGuid(customerGuid);
                if (customerSettings != null)
                {
                    // The connection is saved under the customer's ID before it is listed, so a
                    // failed save leaves the customer's list unchanged.
                    settings.Save(customerSettings.ID, true);
                    customerSettings.Connections.Add(settings);
                }
                else
                {
                    throw new ManagementException("Kunde inte hitta kund");
                }
            }
        }

        public ConnectionSettings ReadConnection(Guid guid)
        {
            ConnectionSettings settings;
            lock (this)
            {
                settings = GetConnectionByGuid(guid);
            }

            return settings;
        }

        /// <summary>
        /// Looks up the connection in the configuration database, not in the cached tree, and takes
        /// no lock. It returns null when no row matches, or when the stored user or password
        /// differs from the arguments; only the first matching row is checked.
        /// </summary>
        public ConnectionSettings ReadConnection(string serverName, string databaseName, string username, string password)
        {
            ConnectionSettings w_ConnectionSettings = null;
            using (ConfigurationDatabase db = new ConfigurationDatabase())
            {
                Cydemex.TalroZa.Server.Configuration.Data.Model.Connections m_dbConnection = null;
                // The query is handed to RunWithDeadlockRepeat with a count of 5, and the result
                // is written to the captured m_dbConnection.
                db.RunWithDeadlockRepeat(5, () =>
                {
                    // Server and database names match case-insensitively, as the database
                    // compares text. Below, the user name is also case-insensitive, but the
                    // password is compared ordinally, so it is case-sensitive.
                    m_dbConnection = db.Connections.FirstOrDefault(item => item.DatabaseServerName == serverName &&
                        item.DatabaseName == databaseName);
                });

                if (m_dbConnection != null)
                {
                    w_ConnectionSettings = new ConnectionSettings(m_dbConnection, true);
                    // For example, with stored user "Admin" and password "Pw1", the arguments
                    // "admin" and "Pw1" keep the settings, while "admin" and "pw1" yield null.
                    if (!w_ConnectionSettings.Authentication.User.Equals(username, StringComparison.CurrentCultureIgnoreCase) ||
                        !w_ConnectionSettings.Authentication.Password.Equals(password, StringComparison.Ordinal))
                        w_ConnectionSettings = null;
                }
            }
            return w_ConnectionSettings;
        }

        public void UpdateConnection(ConnectionSettings settings)
        {
            lock (this)
            {
                // GetConnectionByGuid also sets connSettings.ParentGuid to the customer the
                // connection was found under.
                ConnectionSettings connSettings = GetConnectionByGuid(settings.Guid);
                // The new values are checked before they are copied, so a rejected alias leaves the
                // cached one as it was.
                //Kolla behörighet
                if (settings.Server == string.Empty || settings.Database == string.Empty || settings.Authentication.User == string.Empty)
                    throw new ManagementException("Aliaset är felaktigt. Var god kontrollera servernamn, databas och användaruppgifter.");
                // Validate also runs before the copy, so an exception from it leaves the cached
                // alias as it was.
                settings.Validate();

                if (connSettings != null)
                    connSettings.DeepCopy(settings); //ggr inte replace. cw fortsätter att peka rätt.
                else
                    throw new ManagementException("Kunde inte hitta connection");

                // Reached only when connSettings was found, because the else branch throws.
                connSettings.Save();
            }
        }

        public void DeleteConnection(Guid guid)
        {
            lock (this)
            {
                ConnectionSettings connSettings = GetConnectionByGuid(guid);
                if (connSettings != null)
                {
                    // The customer is found through the ParentGuid that GetConnectionByGuid has
                    // just set, so it is the customer that holds this connection.
                    CustomerSettings customer = GetCustomerByGuid(connSettings.ParentGuid);
                    if (customer != null)
                    {
                        // Removed from storage first and from the customer's list second.
                        connSettings.Delete();
                        customer.Connections.Remove(connSettings);
                    }
                    else
                        throw new ManagementException("Kunde inte hitta kund");
                }
                else
                    throw new ManagementException("Kunde inte hitta connection");
            }
        }

        public UserSettings CreateUser(Guid connectionGuid)
        {
            // The new user points at its connection through ParentGuid, which the duplicate checks
            // in AddUser and UpdateUser read.
            return new UserSettings() { Guid = Guid.NewGuid(), ParentGuid = connectionGuid };
        }

        public void AddUser(UserSettings settings, Guid connectionGuid)
        {
            lock (this)
            {
                if (!IsOkToAdd(settings))
                    throw new ManagementException("Användare med samma namn eller sid finns redan");

                ConnectionSettings connSettings = GetConnectionByGuid(connectionGuid);
                if (connSettings != null)
                {
                    // Users are stored by saving their parent connection, so here the list changes
                    // first and the Save follows.
                    connSettings.Users.Add(settings);
                    connSettings.Save();
                }
                else
                {
                    throw new ManagementException("Kunde inte hitta användare");
                }
            }
        }

        public UserSettings ReadUser(Guid guid)
        {
            UserSettings settings;
            lock (this)
            {
                settings = GetUserByGuid(guid);
            }

            return settings;
        }

        public void UpdateUser(UserSettings settings)
        {
            lock (this)
            {
                // Reuses the AddUser duplicate check. Because that check skips a match with the
                // same Guid, a user can be saved without its own name or Sid counting as a clash.
                if (!IsOkToAdd(settings))
                    throw new ManagementException("Användare med samma namn eller sid finns redan");

                ConnectionSettings connSettings = GetConnectionByGuid(settings.ParentGuid);
                if (connSettings != null)
                {
                    // The user is searched for only within its parent connection, so a Guid that
                    // belongs to another connection is reported as not found.
                    UserSettings userSettings = connSettings.Users.FirstOrDefault(item => item.Guid == settings.Guid);
                    if (userSettings != null)
                    {
                        userSettings.DeepCopy(settings); //ggr inte replace. cw fortsätter att peka rätt.
                        connSettings.Save();
                    }
                    else
                        throw new ManagementException("Kunde inte hitta användare");
                }
                else
                    throw new ManagementException("Kunde inte hitta connection");
            }
        }

        public void DeleteUser(Guid guid)
        {
            lock (this)
            {
                UserSettings userSettings = GetUserByGuid(guid);
                if (userSettings != null)
                {
                    // GetUserByGuid has set ParentGuid to the connection the user was found in, so
                    // this finds the owning connection.
                    ConnectionSettings connSettings = GetConnectionByGuid(userSettings.ParentGuid);
                    if (connSettings != null)
                    {
                        // Removing the user and then saving the connection is what deletes the
                        // user; there is no per-user Delete.
                        connSettings.Users.Remove(userSettings);
                        connSettings.Save();
                    }
                    else
                        throw new ManagementException("Kunde inte hitta connection");
                }
                else
                    throw new ManagementException("Kunde inte hitta användare");
            }
        }

        /// <summary>
        /// Each mutating method persists before it returns, so nothing is left to write here.
        /// </summary>
        public void Save()
        {
            //Ignorera, allt som ska sparas, sparas direkt.
        }

        #endregion

        #region Kollar om det är okej att spara
        /// <summary>
        /// Throws instead of returning false, so the return value is true whenever the method
        /// returns.
        /// </summary>
        private bool IsOkCheckManagementSettings(ManagementSettings t)
        {
            if (!IsOkEmailSettings(t))
                throw new Exception("Felaktiga email inställningar.");
            return true;
        }

        /// <summary>
        /// All three checks must pass: Port must parse as an int, the sender address must pass
        /// EmailValidator, and the parsed port must pass HostValidator.IsValidPort. For example,
        /// Port "abc" fails at the parse and the address is never checked.
        /// </summary>
        private bool IsOkEmailSettings(ManagementSettings t)
        {
            int w_int;
            if (!int.TryParse(t.Email.Port, out w_int))
                return false;

            if (!Cydemex.TalroZa.Validation.EmailValidator.IsEmailValid(t.Email.SenderEmailAddress, true))
                return false;
            return Cydemex.TalroZa.Validation.HostValidator.IsValidPort(w_int);
        }


        /// <summary>
        /// The customer number and the customer name must each be unused. Both comparisons are
        /// exact and case-sensitive, so "Kund" and "kund" count as different names.
        /// </summary>
        private bool IsOkToAdd(CustomerSettings t)
        {
            if (GetCustomerByCustomerID(t.CustomerID) != null)
                return false;
            if (GetCustomerByName(t.CustomerName) != null)
                return false;

            return true;
        }

        /// <summary>
        /// A UniqueName clash only counts when the match belongs to the same parent, so the lookup
        /// searches that parent's connections only.
        /// </summary>
        private bool IsOkToAdd(ConnectionSettings t)
        {
            ConnectionSettings connSettings = GetConnectionByUniqueName(t.UniqueName, t.ParentGuid);
            if (connSettings != null && connSettings.ParentGuid == t.ParentGuid)
                return false;

            return true;
        }

        private bool IsOkToAdd(UserSettings t)
        {
            UserSettings userSettings = null;
            // The user being updated is no duplicate of itself.
            userSettings = GetUserByName(t.Name, t.ParentGuid);
            if (userSettings != null && userSettings.ParentGuid == t.ParentGuid && userSettings.Guid != t.Guid)
                return false;

            // Sid is checked separately, so a user is rejected if either its name or its Sid
            // clashes.
            userSettings = GetUserBySid(t.Sid, t.ParentGuid);
            if (userSettings != null && userSettings.ParentGuid == t.ParentGuid && userSettings.Guid != t.Guid)
                return false;

            return true;
        }

        #endregion

        #region Sökfunktioner
        /// <summary>
        /// Linear scan that returns the first customer with the Guid, or null.
        /// </summary>
        private CustomerSettings GetCustomerByGuid(Guid guid)
        {
            foreach (CustomerSettings item in m_cydemexServerConnectionSettings.Customers)
                if (item.Guid.Equals(guid))
                    return item;
            return null;
        }

        private CustomerSettings GetCustomerByName(string name)
        {
            foreach (CustomerSettings item in m_cydemexServerConnectionSettings.Customers)
                if (item.CustomerName.Equals(name))
                    return item;
            return null;
        }

        private CustomerSettings GetCustomerByCustomerID(string id)
        {
            foreach (CustomerSettings item in m_cydemexServerConnectionSettings.Customers)
                if (item.CustomerID.Equals(id))
                    return item;
            return null;
        }

        /// <summary>
        /// Searches every customer's connections. On a hit it also writes the owning customer's
        /// Guid into ParentGuid, which DeleteConnection and UpdateConnection rely on.
        /// </summary>
        private ConnectionSettings GetConnectionByGuid(Guid guid)
        {
            foreach (CustomerSettings cust in m_cydemexServerConnectionSettings.Customers)
            {
                foreach (ConnectionSettings item in cust.Connections)
                {
                    if (item.Guid.Equals(guid))
                    {
                        item.ParentGuid = cust.Guid;
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only the customer whose Guid is parentGuid is searched, and names compare with
        /// InvariantCultureIgnoreCase, so "Alias1" and "ALIAS1" clash.
        /// </summary>
        private ConnectionSettings GetConnectionByUniqueName(string uniqueName, Guid parentGuid)
        {
            foreach (CustomerSettings cust in m_cydemexServerConnectionSettings.Customers)
            {
                if (cust.Guid != parentGuid)
                    continue;
                foreach (ConnectionSettings item in cust.Connections)
                {
                    if (string.Equals(item.UniqueName, uniqueName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        item.ParentGuid = cust.Guid;
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks all three levels and, on a hit, sets the user's ParentGuid to its connection's
        /// Guid.
        /// </summary>
        private UserSettings GetUserByGuid(Guid guid)
        {
            foreach (CustomerSettings cust in m_cydemexServerConnectionSettings.Customers)
            {
                foreach (ConnectionSettings item in cust.Connections)
                {
                    foreach (UserSettings user in item.Users)
                    {
                        if (user.Guid.Equals(guid))
                        {
                            user.ParentGuid = item.Guid;
                            return user;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Limited to the connection whose Guid is parentGuid; names compare exactly with Equals.
        /// </summary>
        private UserSettings GetUserByName(string name, Guid parentGuid)
        {
            foreach (CustomerSettings cust in m_cydemexServerConnectionSettings.Customers)
            {
                foreach (ConnectionSettings item in cust.Connections)
                {
                    if (item.Guid != parentGuid)
                        continue;
                    foreach (UserSettings user in item.Users)
                    {
                        if (user.Name.Equals(name))
                        {
                            user.ParentGuid = item.Guid;
                            return user;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same scope as GetUserByName, matching the Sid exactly.
        /// </summary>
        private UserSettings GetUserBySid(string sid, Guid parentGuid)
        {
            foreach (CustomerSettings cust in m_cydemexServerConnectionSettings.Customers)
            {
                foreach (ConnectionSettings item in cust.Connections)
                {
                    if (item.Guid != parentGuid)
                        continue;
                    foreach (UserSettings user in item.Users)
                    {
                        if (user.Sid.Equals(sid))
                        {
                            user.ParentGuid = item.Guid;
                            return user;
                        }
                    }
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Returns true unconditionally, so the result carries no state; only whether the remote
        /// call succeeds tells the caller anything.
        /// </summary>
        public bool IsAlive()
        {
            return true;
        }
    }
}
