/*
 * Stores a configuration item as a row in the custom configurations table, keyed by the item's
 * abstract ID, and detects when that row was changed by another writer. Load fetches the row,
 * inserts it on first use, and keeps its timestamp. Save writes the row with a fresh timestamp and
 * keeps that timestamp. CheckForDatabaseChanges compares the kept timestamp with the stored one.
 * Each lookup runs with a five-attempt deadlock retry, and settings are loaded or saved after the
 * row is handled.
 */
using System;
using System.Linq;
using System.Data.Objects;

namespace Cydemex.TalroZa.Server.Configuration
{
    public abstract class CustomConfigurationItem : ConfigurationItem
    {
        public abstract Guid ID { get; }

        public CustomConfigurationItem()
            : base()
        {
            // The abstract ID getter is called from this constructor before the subclass
            // constructor body runs, so an override must not rely on state assigned in that body.
            base.ID = this.ID;
        }

        public virtual string ClassName
        {
            get
            {
                return this.GetType().Name;
            }
        }

        internal virtual bool CheckForDatabaseChanges()
        {
            DateTime? lastDatabaseWrite = null;
            Action action = null;

            using (ConfigurationDatabase db = new ConfigurationDatabase())
            {
                db.RunWithDeadlockRepeat(5, action = () =>
                {
                    var query = CompiledQueries.DateChangedById(db, this.ID);
                    lastDatabaseWrite = query.FirstOrDefault();
                });
            }

            // A missing row or a null date becomes MinValue, so the result is false; a stored date
            // later than the kept DateChanged gives true.
            return this.DateChanged < (lastDatabaseWrite ?? DateTime.MinValue);
        }

        private Data.Model.CustomConfigurations GetEntity(ConfigurationDatabase db)
        {
            Data.Model.CustomConfigurations entity = null;

            db.RunWithDeadlockRepeat(5, () => { entity = CompiledQueries.CustomConfigurationsById(db, this.ID).FirstOrDefault(); });

            return entity;
        }

        private Data.Model.CustomConfigurations SaveToDatabase(ConfigurationDatabase db, Data.Model.CustomConfigurations entity)
        {
            // A null entity means no row exists for this ID, so a parent Configurations record
            // with the same ID is created and both are inserted on db.Save.
            if (entity == null)
            {
                var configurationEntity = Data.Model.Configurations.CreateConfigurations(this.ID);
                entity = new Data.Model.CustomConfigurations();
                configurationEntity.CustomConfigurations = entity;
                db.AddToConfigurations(configurationEntity);
            }

            entity.ClassName = this.ClassName;
            // Local time is stamped here and later compared against the kept DateChanged.
            entity.DateChanged = DateTime.Now;

            return entity;
        }

        protected internal virtual void Load()
        {
            using (ConfigurationDatabase db = new ConfigurationDatabase())
            {
                var entity = this.GetEntity(db);
                // A first load inserts the row, so later Save and change checks find it.
                if (entity == null)
                {
                    entity = this.SaveToDatabase(db, entity);
                    db.Save();
                }

                this.DateChanged = entity.DateChanged ?? DateTime.MinValue;
                ConfigurationSettings.LoadSettings();
            }
        }

        protected internal override void Save()
        {
            using (ConfigurationDatabase db = new ConfigurationDatabase())
            {
                var entity = this.GetEntity(db);
                entity = this.SaveToDatabase(db, entity);
                db.Save();
                // Takes the new timestamp, so this item's own save is not reported by
                // CheckForDatabaseChanges as a change made elsewhere.
                this.DateChanged = entity.DateChanged ?? DateTime.MinValue;
            }

            ConfigurationSettings.SaveSettings();
        }

        protected internal override void Delete()
        {
            // Deleting by this route always throws, and the row stays in the database.
            throw new NotImplementedException("En CustomConfiguration ska inte gå att tabort på detta vis.");
        }

        /// <summary>
        /// The queries are compiled once per process and reused with any context passed in.
        /// </summary>
        private static class CompiledQueries
        {
            public static readonly Func<ConfigurationDatabase, Guid, IQueryable<Data.Model.CustomConfigurations>> CustomConfigurationsById =
                CompiledQuery.Compile((ConfigurationDatabase db, Guid customConfigurationID)
                                        => db.CustomConfigurations.Where(c => c.ID == customConfigurationID));

            public static readonly Func<ConfigurationDatabase, Guid, IQueryable<DateTime?>> DateChangedById =
                CompiledQuery.Compile((ConfigurationDatabase db, Guid customConfigurationID)
                                        => db.CustomConfigurations.Where(c => c.ID == customConfigurationID)
                                                                    .Select(c => c.DateChanged));
        }
    }
}
