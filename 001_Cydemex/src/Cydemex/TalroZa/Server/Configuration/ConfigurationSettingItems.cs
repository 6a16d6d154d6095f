/*
 * Keeps one setting object per registered type for a configuration item and moves them to and from
 * the ConfigurationsSettings rows of that item's Configurations row. Add creates default
 * instances. LoadSettings or ApplySettings replace them with instances deserialized from rows
 * matched by ClassID. SaveSettings serializes every instance back, inserting or updating rows in a
 * single save. Each instance is handed the owning ConfigurationItem, and database reads run
 * through RunWithDeadlockRepeat with five retries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Objects;
using Cydemex.TalroZa.Server.Configuration.Utilities;
using Cydemex.TalroZa.Server.Configuration.Data.Model;
using Cydemex.TalroZa.Server.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;


namespace Cydemex.TalroZa.Server.Configuration
{
    [Serializable]
    public sealed class ConfigurationSettingItems : ConfigurationBase
    {
        /// <summary>
        /// Keyed by the exact runtime type of each setting. ClassID is what links an entry to a
        /// stored row, so two registered types sharing a ClassID make ApplySettings throw while it
        /// builds its lookup.
        /// </summary>
        private Dictionary<Type, IConfigurationSetting> mItems;
        private ConfigurationItem mConfigurationItem;

        public ConfigurationSettingItems(ConfigurationItem setting)
        {
            this.ConfigurationItem = setting;
            this.mItems = new Dictionary<Type, IConfigurationSetting>();
        }

        [Browsable(false)]
        [XmlIgnore()]
        internal ConfigurationItem ConfigurationItem
        {
            get { return mConfigurationItem; }
            set { mConfigurationItem = value; }
        }

        public int Count
        {
            get { return this.mItems.Count; }
        }

        /// <summary>
        /// The lookup uses typeof(T) exactly, so a base type or interface finds nothing unless an
        /// entry was stored under that very type. A missing key or a failed cast becomes a
        /// ConfigurationException naming T and the item type.
        /// </summary>
        public T GetSetting<T>() where T : IConfigurationSetting
        {
            try
            {
                return (T)mItems[typeof(T)];
            }
            catch (Exception e)
            {
                throw new ConfigurationException(String.Format("{0} är inte registrerad till {1} ConfigurationSettings", 
                                                                typeof(T), 
                                                                this.ConfigurationItem.GetType().Name), 
                                                                e);
            }
        }
        /// <summary>
        /// Stores under the setting's runtime type and replaces any entry of that type. A null
        /// setting throws before anything is stored.
        /// </summary>
        public void SetSetting(IConfigurationSetting setting)
        {
            this.mItems[setting.GetType()] = setting;
        }
        /// <summary>
        /// Each type is built with its public parameterless constructor. A type that cannot be
        /// created, does not implement IConfigurationSetting or is already registered is skipped
        /// without notice, and the remaining types are still added.
        /// </summary>
        public void Add(params Type[] type)
        {
            foreach (Type t in type)
            {
                try
                {
                    IConfigurationSetting s = Activator.CreateInstance(t) as IConfigurationSetting;
                    if (s == null)
                        throw new ConfigurationException(String.Format("{0} implementerar inte interfacet {1}",
                                                        t.FullName,
                                                        typeof(IConfigurationSetting).FullName));
                    s.ConfigurationItem = this.ConfigurationItem;
                    this.mItems.Add(t, s);
                }
                catch (Exception)
                {
                    // ignore exception;
                }
            }
        }
        private bool Remove(Type t)
        {
            return this.mItems.Remove(t);
        }
        /// <summary>
        /// ClassContext holds the whole serialized setting. ClassID and ClassName are copied
        /// alongside it so rows can be matched without deserializing.
        /// </summary>
        private void CopyFromModelObject(ConfigurationsSettings target, IConfigurationSetting source)
        {
            target.ClassContext = SerializeUtilities.Serialize(source);
            target.ClassID = source.ClassID;
            target.ClassName = source.ClassName;
        }

        internal void SaveSettings()
        {
            using (ConfigurationDatabase db = new ConfigurationDatabase())
            {
                Configurations dbConfiguration = null;
                // Loads the item's row and its settings collection up front, so each setting below
                // is matched in memory instead of by one query per setting.
                db.RunWithDeadlockRepeat(5, () =>
                {
                    dbConfiguration = CompiledQueries.ConfigurationsById(db, this.ConfigurationItem.ID).FirstOrDefault();
                    dbConfiguration.ConfigurationsSettings.Load();
                });

                foreach (IConfigurationSetting setting in this.mItems.Values)
                {
                    ConfigurationsSettings dbSetting = null;

                    db.RunWithDeadlockRepeat(5, () =>
                        {
                            dbSetting = (dbConfiguration.ConfigurationsSettings.FirstOrDefault((item) => item.ClassID == setting.ClassID));

                        });

                    // There is no row with this ClassID yet, so a new row with a fresh ID is added
                    // to the collection and is inserted on Save.
                    if (dbSetting == null)
                    {
                        // spara nytt inställnings objekt
                        dbSetting = new ConfigurationsSettings();
                        dbSetting.ID = Guid.NewGuid();
                        this.CopyFromModelObject(dbSetting, setting);
                        dbConfiguration.ConfigurationsSettings.Add(dbSetting);
                    }
                    else
                    {
                        // uppdatera befintligt Inställnings objekt.
                        ConfigurationsSettings copy = SerializeUtilities.Copy<ConfigurationsSettings>(dbSetting);
                        // The tracked row is copied and the copy is overwritten.
                        // ApplyPropertyChanges then marks as modified only the properties whose
                        // values differ, so a setting that serializes to the same text leaves its
                        // row Unchanged.
                        this.CopyFromModelObject(copy, setting);
                        db.ApplyPropertyChanges(dbSetting.EntityKey.EntitySetName, copy);
                    }
                    // Only added rows and rows with real changes get a new DateChanged. For
                    // example, a setting whose serialized text is unchanged keeps its old date.
                    if (dbSetting.EntityState != EntityState.Unchanged)
                        dbSetting.DateChanged = DateTime.Now;
                }
                db.Save();
            }
        }
        /// <summary>
        /// Replaces the instance for type t with one deserialized from the row. With no row, or if
        /// loading throws, the current instance stays and the failure is logged as a warning. t
        /// must already be registered, because the indexer throws for unknown keys.
        /// </summary>
        private void FillIConfigurationSetting(ConfigurationsSettings dbConfigurationsSettings, Type t)
        {
            if (dbConfigurationsSettings != null && this.mItems[t] != null)
            {
                try
                {
                    IConfigurationSetting tmp = ConfigurationItemSetting.LoadSetting(dbConfigurationsSettings, t);
                    tmp.ConfigurationItem = this.ConfigurationItem;
                    this.mItems[t] = tmp;
                }
                catch (Exception e)
                {
                    CydemexEventLog.EventLogWriteWarning(e.Message, e);
                }
            }
        }
        internal void ApplySettings(IEnumerable<ConfigurationsSettings> queryResult)
        {
            // Maps each ClassID to its registered type-and-instance pair. A row with ClassID X
            // fills the type whose instance reports X, and rows with unregistered ClassIDs are
            // skipped.
            var v = this.mItems.ToDictionary((t) => t.Value.ClassID);
            foreach (ConfigurationsSettings dbConf in queryResult)
            {
                if (v.ContainsKey(dbConf.ClassID))
                {
                    Type t = v[dbConf.ClassID].Key;
                    if (t != null)
                        this.FillIConfigurationSetting(dbConf, t);
                }
            }
        }
        /// <summary>
        /// Does not touch the database when no types are registered. Otherwise all rows of the item
        /// are fetched in one query and matched to each type by ClassID.
        /// </summary>
        internal void LoadSettings()
        {
            if (this.mItems.Keys.Count > 0)
            {
                ConfigurationsSettings[] dbConfigurationSettings = null;
                using (ConfigurationDatabase db = new ConfigurationDatabase())
                {
                    db.RunWithDeadlockRepeat(5, () =>
                    {
                        dbConfigurationSettings = CompiledQueries.ConfigurationSettingsByParent(db, this.ConfigurationItem.ID).ToArray();

                    });

                    // Keys are copied first because FillIConfigurationSetting assigns into the
                    // dictionary, which would invalidate an enumeration over its live key
                    // collection.
                    Type[] types = this.mItems.Keys.ToArray();
                    foreach (Type t in types)
                    {
                        Guid settingID = this.mItems[t].ClassID;
                        ConfigurationsSettings s = dbConfigurationSettings.FirstOrDefault((item) => item.ClassID == settingID);
                        this.FillIConfigurationSetting(s, t);
                    }
                }
            }
        }

        /// <summary>
        /// The queries are compiled once in static fields and reused by every context.
        /// ConfigurationSettingsByParent reaches the settings through the parent row's navigation
        /// collection.
        /// </summary>
        internal static class CompiledQueries
        {
            internal static Func<ConfigurationDatabase, Guid, IQueryable<Configurations>> ConfigurationsById =
                CompiledQuery.Compile<ConfigurationDatabase, Guid, IQueryable<Configurations>>(
                    (db, id) => from c in db.Configurations
                                where c.ID == id
                                select c);

            internal static Func<ConfigurationDatabase, Guid, IQueryable<ConfigurationsSettings>> ConfigurationSettingsByParent =
                CompiledQuery.Compile<ConfigurationDatabase, Guid, IQueryable<ConfigurationsSettings>>(
                    (db, parentID) => from c in db.Configurations
                                      from cs in c.ConfigurationsSettings
                                      where c.ID == parentID
                                      select cs);
        }
    }
}
