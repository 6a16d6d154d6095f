/*
 * Keeps a list of settings of type T that belong to one ConfigurationItem and mirrors that list to
 * the configuration database. Each database method opens its own ConfigurationDatabase. It loads
 * the Configurations row whose ID is the owning item's ID, together with all of its settings rows,
 * matches settings to rows by ID in memory, and commits with a single Save call. ConfigurationItem
 * must be set before any load, save or delete, because the row lookup reads its ID.
 */
namespace Cydemex.TalroZa.Server.Configuration
{
    using Cydemex.TalroZa.Server.Configuration.Data.Model;
    using Cydemex.TalroZa.Server.Configuration.Utilities;
    using Cydemex.TalroZa.Server.Diagnostics;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Xml.Serialization;

    [Serializable]
    public abstract class ConfigurationSettingCollection<T> : List<T>
        where T : IConfigurationSetting
    {
        private ConfigurationItem _configurationItem;

        public ConfigurationSettingCollection()
        {
        }

        internal ConfigurationSettingCollection(ConfigurationItem item)
        {
            ConfigurationItem = item;
        }

        /// <summary>
        /// Items passed here go through List&lt;T&gt;'s own constructor rather than the Add below,
        /// so their ConfigurationItem is left unchanged.
        /// </summary>
        internal ConfigurationSettingCollection(ConfigurationItem item, IEnumerable<T> collection)
            : base(collection)
        {
            ConfigurationItem = item;
        }

        [Browsable(false)]
        [XmlIgnore]
        public ConfigurationItem ConfigurationItem
        {
            get { return _configurationItem; }
            set { _configurationItem = value; }
        }

        /// <summary>
        /// This is declared without override, so it hides List&lt;T&gt;.Add: a call made through a
        /// List&lt;T&gt; or IList&lt;T&gt; reference skips the ConfigurationItem assignment.
        /// AddRange hides List&lt;T&gt;.AddRange in the same way.
        /// </summary>
        public void Add(T setting)
        {
            setting.ConfigurationItem = ConfigurationItem;
            base.Add(setting);
        }

        public void AddRange(IEnumerable<T> settings)
        {
            foreach (T setting in settings)
            {
                Add(setting);
            }
        }

        private Configurations GetDbConfiguration(ConfigurationDatabase db)
        {
            Configurations dbConfiguration = null;
            db.RunWithDeadlockRepeat(5, () =>
            {
                // A Configurations row with this ID must exist; if none does, FirstOrDefault
                // yields null and the Load call on the next line throws NullReferenceException.
                dbConfiguration = ConfigurationSettingItems.CompiledQueries.ConfigurationsById
                    .Invoke(db, ConfigurationItem.ID)
                    .FirstOrDefault();
                dbConfiguration.ConfigurationsSettings.Load();
            });

            return dbConfiguration;
        }

        private ConfigurationsSettings GetDbConfigurationSettingItem(
            Configurations dbConfiguration,
            IConfigurationSetting setting)
        {
            // Searches, in memory, the rows that GetDbConfiguration already loaded, so no extra
            // query is run; it returns null when no row has the setting's ID.
            return
                dbConfiguration.ConfigurationsSettings.FirstOrDefault(item => item.ID == setting.ID);
        }

        private void SaveConfigurationSettingItemProperties(ConfigurationsSettings dbConfigurationSettingItem, T setting)
        {
            // The serialized setting goes into ClassContext, and ClassID is the value that
            // BatchJobManager.GetAllJobs filters on.
            dbConfigurationSettingItem.ClassContext = SerializeUtilities.Serialize(setting);
            dbConfigurationSettingItem.ClassID = setting.ClassID;
            dbConfigurationSettingItem.ClassName = setting.ClassName;
        }

        private void SaveConfigurationSettings(params T[] items)
        {
            using (var db = new ConfigurationDatabase())
            {
                var dbConfiguration = GetDbConfiguration(db);

                foreach (var item in items)
                {
                    var setting = item;
                    ConfigurationsSettings entity = null;
                    db.RunWithDeadlockRepeat(5, () =>
                    {
                        entity = GetDbConfigurationSettingItem(dbConfiguration, setting);
                    });

                    // A new row gets a fresh Guid, which is written back to the setting further
                    // down.
                    if (entity == null)
                    {
                        entity = new ConfigurationsSettings
                                     {
                                         ID = Guid.NewGuid()
                                     };
                        SaveConfigurationSettingItemProperties(entity, setting);
                        dbConfiguration.ConfigurationsSettings.Add(entity);
                    }
                    else
                    {
                        // The tracked row is not edited directly: a copy receives the new values,
                        // and ApplyPropertyChanges copies them onto the tracked row, marking it
                        // Modified only where values differ.
                        var updateEntity = SerializeUtilities.Copy(entity);
                        SaveConfigurationSettingItemProperties(updateEntity, setting);
                        db.ApplyPropertyChanges(entity.EntityKey.EntitySetName, updateEntity);
                    }

                    // For example, a new row is Added and a changed row is Modified, so both get a
                    // new DateChanged; a setting saved again with identical content leaves its row
                    // Unchanged and keeps the old date.
                    if (entity.EntityState != EntityState.Unchanged)
                    {
                        entity.DateChanged = DateTime.Now;
                    }

                    // Gives a newly stored setting the row's ID, also when its old ID had no row, so
                    // the next save updates that row instead of adding a duplicate.
                    if (setting.ID != entity.ID)
                    {
                        setting.ID = entity.ID;
                    }
                }
                db.Save();
            }
        }

        private void LoadConfigurationSettings()
        {
            using (var db = new ConfigurationDatabase())
            {
                var dbConfiguration = GetDbConfiguration(db);

                // Rows are appended to the current list without clearing it first, so calling Load
                // a second time adds every setting again.
                foreach (var dbSetting in dbConfiguration.ConfigurationsSettings)
                {
                    // A row that LoadSetting or the cast to T rejects with an exception is logged
                    // as a warning and skipped, and the remaining rows still load.
                    try
                    {
                        T setting = (T)(object)ConfigurationItemSetting.LoadSetting(dbSetting, typeof(T));
                        setting.ConfigurationItem = ConfigurationItem;
                        Add(setting);
                    }
                    catch (Exception ex)
                    {
                        CydemexEventLog.EventLogWriteWarning(ex.Message, ex);

                        // ignore wrongly serialized settings.
                    }
                }
            }
        }

        private void DeleteConfigurationSettings(params T[] settings)
        {
            using (var db = new ConfigurationDatabase())
            {
                var dbConfiguration = GetDbConfiguration(db);

                // When Delete() calls this it passes ToArray(), a separate copy, so removing items
                // from the list inside the loop does not disturb the loop.
                for (var i = settings.Length - 1; i >= 0; i--)
                {
                    // A setting with no stored row is only removed from the list.
                    var dbSetting = GetDbConfigurationSettingItem(dbConfiguration, settings[i]);
                    if (dbSetting != null)
                        db.DeleteObject(dbSetting);
                    // Items are removed from the list before db.Save; if the save throws, these
                    // settings are already gone from the list while their rows remain in the
                    // database.
                    Remove(settings[i]);
                }
                db.Save();
            }
        }

        internal virtual void Save()
        {
            SaveConfigurationSettings(ToArray());
        }

        internal void SaveSettings(params T[] items)
        {
            SaveConfigurationSettings(items);
        }

        internal virtual void Load()
        {
            LoadConfigurationSettings();
        }

        internal virtual void Delete()
        {
            DeleteConfigurationSettings(ToArray());
        }

        internal virtual void Delete(params T[] settings)
        {
            DeleteConfigurationSettings(settings);
        }
    }
}
