/*
 * Defines three change-tracked entity classes that map a configuration model onto tables and link
 * to each other through named relationships. Each scalar setter wraps its store between
 * ReportPropertyChanging and ReportPropertyChanged, so the owning ObjectContext's state manager
 * records the edit. It also passes the value through StructuralObject.SetValidValue, which rejects
 * null for non-nullable strings. No navigation property has a field of its own: each one resolves
 * its target through the entity's RelationshipManager by a relationship name and a role name, so a
 * change at one end shows at the other. Configurations is the hub, holding a collection of
 * ConfigurationsSettings and single references to Connections, CustomConfigurations and Customers.
 */
namespace Cydemex.TalroZa.Server.Configuration.Data.Model {
    using System;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using System.Xml.Serialization;
    using Cydemex.TalroZa.Server.Diagnostics;
    using Cydemex.TalroZa.Utilities;
    

    /// <summary>
    /// Entity keyed by a Guid that ties one configuration to its settings rows and to at most one
    /// Connections, CustomConfigurations and Customers entity each. IsReference=true makes the data
    /// contract serializer write object ids instead of nested copies, which lets the cycle from
    /// Configurations to ConfigurationsSettings and back serialize without endless recursion.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="Cydemex.TalroZa.Server.Configuration.Data.Model", Name="Configurations")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    /// <summary>
    /// Representerar Configurations tabellen och alla dess egenskaper.
    /// </summary>
    public class Configurations : EntityObject {

        /// <summary>
        /// Skapar en ny Configurations.
        /// </summary>
        /// <param name="id">Initialvärde för Id.</param>
        /// <returns>En ny Configurations med initial värdena satta.</returns>
        public static Configurations CreateConfigurations(global::System.Guid id) {
            // Sets only the key, through the ID setter. Every navigation property starts empty,
            // and passing Guid.Empty yields an entity whose key is the empty Guid, because nothing
            // here checks Guids.
            return new Configurations() { 
                ID = id
            };
        }

        /// <summary>
        /// Backing store for the key; in this class only the ID setter writes it, so every change
        /// goes through the tracking calls.
        /// </summary>
        private global::System.Guid _ID;
        /// <summary>
        /// Marks ID as the entity key: once the object is attached to an ObjectContext, changing it
        /// throws InvalidOperationException, so assign the key before Add or Attach.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        /// <summary>
        /// ConfigurationsID
        /// </summary>
        public global::System.Guid ID {
            get {
                return _ID;
            }
            set {
                // Changing must be reported before the field is written and Changed after it,
                // because the state manager captures the original value on the first call.
                // Skipping or swapping either call leaves the entity's state or original values
                // wrong. The string must equal the model property name exactly.
                this.ReportPropertyChanging("ID");
                // For a Guid there is nothing to validate, so the value passes through unchanged.
                this._ID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ID");
            }
        }

        /// <summary>
        /// XmlIgnore and SoapIgnore keep the XML and SOAP serializers from walking into related
        /// settings, while DataMember still includes them for the data contract serializer, so only
        /// that serializer carries the related graph.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_ConfigurationsSettings_Configurations", "ConfigurationsSettings")]
        public EntityCollection<ConfigurationsSettings> ConfigurationsSettings {
            get {
                // Returns the same live collection for this entity and role on each call. Adding a
                // ConfigurationsSettings to it also sets that setting's Configurations end. The
                // qualified name here must equal the attribute's namespace plus relationship name,
                // or the lookup fails at run time.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<ConfigurationsSettings>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_ConfigurationsSettings_Configurations", "ConfigurationsSettings");
            }
            set {
                // A null assignment is ignored and the existing collection is kept. A non-null one
                // is grafted in with InitializeRelatedCollection, which is how a collection
                // rebuilt by deserialization is joined back to this entity.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<ConfigurationsSettings>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_ConfigurationsSettings_Configurations", "ConfigurationsSettings", value);
                }
            }
        }

        /// <summary>
        /// Both sides of FK_Connections_Configurations are references, so a Configurations and a
        /// Connections pair at most one to one. This property and Connections.Configurations are
        /// two views of the same link.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_Connections_Configurations", "Connections")]
        public Connections Connections {
            get {
                // Returns the Value of the underlying EntityReference, which is null when no
                // Connections is related.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Connections>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Configurations", "Connections").Value;
            }
            // Assigning replaces the current link and assigning null removes it; in either case
            // Connections.Configurations on the old and new partner changes with it.
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Connections>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Configurations", "Connections").Value = value;
            }
        }
        /// <summary>
        /// Exposes the EntityReference itself rather than its target, giving access to Load,
        /// IsLoaded and EntityKey. Browsable(false) hides it from property grids, while DataMember
        /// still serializes it.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Connections> ConnectionsReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Connections>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Configurations", "Connections");
            }
            set {
                // Null is ignored. Otherwise InitializeRelatedReference hooks the given reference
                // object into this entity's RelationshipManager under the same relationship and
                // role the getter uses, so a reference rebuilt by deserialization takes effect.
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Connections>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Configurations", "Connections", value);
                }
            }
        }

        /// <summary>
        /// Reference end of FK_CustomConfigurations_Configurations. It follows the same get and set
        /// pattern as Connections, with null meaning no CustomConfigurations is linked.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_CustomConfigurations_Configurations", "CustomConfigurations")]
        public CustomConfigurations CustomConfigurations {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CustomConfigurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_CustomConfigurations_Configurations", "CustomConfigurations").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CustomConfigurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_CustomConfigurations_Configurations", "CustomConfigurations").Value = value;
            }
        }
        /// <summary>
        /// Reference object behind CustomConfigurations; its setter likewise drops null and
        /// otherwise initialises the link from the given reference.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<CustomConfigurations> CustomConfigurationsReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<CustomConfigurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_CustomConfigurations_Configurations", "CustomConfigurations");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<CustomConfigurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_CustomConfigurations_Configurations", "CustomConfigurations", value);
                }
            }
        }

        /// <summary>
        /// Customers end of FK_Customers_Configurations. A Connections entity has a separate
        /// FK_Connections_Customers link, and nothing in these classes keeps a configuration's
        /// customer equal to its connection's customer.
        /// </summary>
        [SoapIgnore]
        [XmlIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_Customers_Configurations", "Customers")]
        public Customers Customers {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Customers>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Customers_Configurations", "Customers").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Customers>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Customers_Configurations", "Customers").Value = value;
            }
        }
        /// <summary>
        /// Lets callers load or inspect the Customers link without touching its Value; null
        /// assignments are dropped.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Customers> CustomersReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Customers>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Customers_Configurations", "Customers");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Customers>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Customers_Configurations", "Customers", value);
                }
            }
        }
    }

    /// <summary>
    /// One stored setting belonging to at most one Configurations through
    /// FK_ConfigurationsSettings_Configurations. Besides its key, it records a class Guid, a
    /// required class name, and an optional version, context text and change date.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="Cydemex.TalroZa.Server.Configuration.Data.Model", Name="ConfigurationsSettings")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    /// <summary>
    /// Representerar ConfigurationsSettings tabellen och alla dess egenskaper.
    /// </summary>
    public class ConfigurationsSettings : EntityObject {

        /// <summary>
        /// Skapar en ny ConfigurationsSettings.
        /// </summary>
        /// <param name="id">Initialvärde för Id.</param>
        /// <param name="classID">Initialvärde för ClassID.</param>
        /// <param name="className">Initialvärde för ClassName.</param>
        /// <returns>En ny ConfigurationsSettings med initial värdena satta.</returns>
        public static ConfigurationsSettings CreateConfigurationsSettings(global::System.Guid id, global::System.Guid classID, global::System.String className) {
            // Takes exactly the three values whose columns are non-nullable. Passing null for
            // className throws from the ClassName setter, because SetValidValue(value, false)
            // rejects null; for example, CreateConfigurationsSettings(id, classId, null) never
            // returns.
            return new ConfigurationsSettings() { 
                ID = id, 
                ClassID = classID,
                ClassName = className
            };
        }

        /// <summary>
        /// Only ID carries EntityKeyProperty, so several settings may share the same ClassID or
        /// ClassName.
        /// </summary>
        private global::System.Guid _ID;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        /// <summary>
        /// Id
        /// </summary>
        public global::System.Guid ID {
            get {
                return _ID;
            }
            set {
                this.ReportPropertyChanging("ID");
                this._ID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ID");
            }
        }

        /// <summary>
        /// Marked non-nullable in the model, but a Guid can never be null anyway, so an unset
        /// ClassID is stored as Guid.Empty.
        /// </summary>
        private global::System.Guid _ClassID;
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        /// <summary>
        /// ClassID
        /// </summary>
        public global::System.Guid ClassID {
            get {
                return _ClassID;
            }
            set {
                this.ReportPropertyChanging("ClassID");
                this._ClassID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ClassID");
            }
        }

        private global::System.String _ClassName;
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        /// <summary>
        /// Klassnamn
        /// </summary>
        public global::System.String ClassName {
            get {
                return _ClassName;
            }
            set {
                this.ReportPropertyChanging("ClassName");
                // Passing false tells SetValidValue that the column is not nullable, so a null
                // assignment throws ConstraintException and the field keeps its previous value.
                this._ClassName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ClassName");
            }
        }

        /// <summary>
        /// Optional decimal: null means no version is recorded, which is distinct from 0, and
        /// SetValidValue passes either one through.
        /// </summary>
        private Nullable<decimal> _ClassVersion;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// ClassVersion
        /// </summary>
        public Nullable<decimal> ClassVersion {
            get {
                return _ClassVersion;
            }
            set {
                this.ReportPropertyChanging("ClassVersion");
                this._ClassVersion = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ClassVersion");
            }
        }

        private global::System.String _ClassContext;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// ClassContext
        /// </summary>
        public global::System.String ClassContext {
            get {
                return _ClassContext;
            }
            set {
                this.ReportPropertyChanging("ClassContext");
                // Passing true allows null, so unlike ClassName this property may be cleared.
                this._ClassContext = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ClassContext");
            }
        }

        /// <summary>
        /// Stores whatever the caller assigns; nothing in this class sets it when other properties
        /// change, so it only reflects edits if callers set it.
        /// </summary>
        private Nullable<global::System.DateTime> _DateChanged;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// DateChanged
        /// </summary>
        public Nullable<global::System.DateTime> DateChanged {
            get {
                return _DateChanged;
            }
            set {
                this.ReportPropertyChanging("DateChanged");
                this._DateChanged = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DateChanged");
            }
        }

        /// <summary>
        /// Many-to-one end of the link whose other end is Configurations.ConfigurationsSettings.
        /// Setting it moves this setting into the new configuration's collection and out of any
        /// previous one.
        /// </summary>
        [SoapIgnore]
        [XmlIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_ConfigurationsSettings_Configurations", "Configurations")]
        public Configurations Configurations {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_ConfigurationsSettings_Configurations", "Configurations").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_ConfigurationsSettings_Configurations", "Configurations").Value = value;
            }
        }
        /// <summary>
        /// The reference object for Configurations; its EntityKey gives the owning configuration's
        /// key without needing the Configurations entity itself.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Configurations> ConfigurationsReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_ConfigurationsSettings_Configurations", "Configurations");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_ConfigurationsSettings_Configurations", "Configurations", value);
                }
            }
        }
    }

    /// <summary>
    /// Holds database server, database name and login strings, a host header, startup parameter
    /// text and several three-state flags, and links to at most one Configurations and one
    /// Customers.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="Cydemex.TalroZa.Server.Configuration.Data.Model", Name="Connections")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    /// <summary>
    /// Representerar Connections tabellen och alla dess egenskaper.
    /// </summary>
    public class Connections : EntityObject {

        /// <summary>
        /// Skapar en ny Connections.
        /// </summary>
        /// <param name="id">Initialvärde för Id.</param>
        /// <returns>En ny Connections med initial värdena satta.</returns>
        public static Connections CreateConnections(global::System.Guid id) {
            // Only the key is required; every string and flag starts as null, which the model
            // permits for all of them.
            return new Connections() { 
                ID = id
            };
        }

        private global::System.Guid _ID;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        /// <summary>
        /// Id
        /// </summary>
        public global::System.Guid ID {
            get {
                return _ID;
            }
            set {
                this.ReportPropertyChanging("ID");
                this._ID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ID");
            }
        }

        private global::System.String _Name;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// Name
        /// </summary>
        public global::System.String Name {
            get {
                return _Name;
            }
            set {
                this.ReportPropertyChanging("Name");
                // Passing true lets Name be null, and every string property of Connections is
                // nullable in the same way, so readers must handle null for each one.
                this._Name = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Name");
            }
        }

        private global::System.String _Description;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// Description
        /// </summary>
        public global::System.String Description {
            get {
                return _Description;
            }
            set {
                this.ReportPropertyChanging("Description");
                this._Description = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Description");
            }
        }

        private global::System.String _DatabaseServerName;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// DatabaseServerName
        /// </summary>
        public global::System.String DatabaseServerName {
            get {
                return _DatabaseServerName;
            }
            set {
                this.ReportPropertyChanging("DatabaseServerName");
                this._DatabaseServerName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("DatabaseServerName");
            }
        }

        private global::System.String _DatabaseName;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// DatabaseName
        /// </summary>
        public global::System.String DatabaseName {
            get {
                return _DatabaseName;
            }
            set {
                this.ReportPropertyChanging("DatabaseName");
                this._DatabaseName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("DatabaseName");
            }
        }

        private global::System.String _DatabaseUserName;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// DatabaseUserName
        /// </summary>
        public global::System.String DatabaseUserName {
            get {
                return _DatabaseUserName;
            }
            set {
                this.ReportPropertyChanging("DatabaseUserName");
                this._DatabaseUserName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("DatabaseUserName");
            }
        }

        private global::System.String _DatabaseUserPassword;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// DatabaseUserPassword
        /// </summary>
        public global::System.String DatabaseUserPassword {
            get {
                return _DatabaseUserPassword;
            }
            set {
                this.ReportPropertyChanging("DatabaseUserPassword");
                this._DatabaseUserPassword = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("DatabaseUserPassword");
            }
        }

        private global::System.String _HostHeader;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// HostHeader
        /// </summary>
        public global::System.String HostHeader {
            get {
                return _HostHeader;
            }
            set {
                this.ReportPropertyChanging("HostHeader");
                this._HostHeader = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("HostHeader");
            }
        }

        /// <summary>
        /// A nullable Boolean has three states: true, false and null for unset. GetValueOrDefault()
        /// turns null into false, if that is the meaning a caller wants.
        /// </summary>
        private Nullable<global::System.Boolean> _RunScheduler;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// RunScheduler
        /// </summary>
        public Nullable<global::System.Boolean> RunScheduler {
            get {
                return _RunScheduler;
            }
            set {
                this.ReportPropertyChanging("RunScheduler");
                this._RunScheduler = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("RunScheduler");
            }
        }

        private Nullable<global::System.Boolean> _UseAsRecruitAlias;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// UseAsRecruitAlias
        /// </summary>
        public Nullable<global::System.Boolean> UseAsRecruitAlias {
            get {
                return _UseAsRecruitAlias;
            }
            set {
                this.ReportPropertyChanging("UseAsRecruitAlias");
                this._UseAsRecruitAlias = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("UseAsRecruitAlias");
            }
        }

        private Nullable<global::System.Boolean> _UseAsTidterminalAlias;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// UseAsTidterminalAlias
        /// </summary>
        public Nullable<global::System.Boolean> UseAsTidterminalAlias {
            get {
                return _UseAsTidterminalAlias;
            }
            set {
                this.ReportPropertyChanging("UseAsTidterminalAlias");
                this._UseAsTidterminalAlias = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("UseAsTidterminalAlias");
            }
        }

        /// <summary>
        /// Free text with no parsing or validation in the setter; it is stored exactly as assigned.
        /// </summary>
        private global::System.String _TalroZaStartupParameters;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// TalroZaStartupParameters
        /// </summary>
        public global::System.String TalroZaStartupParameters {
            get {
                return _TalroZaStartupParameters;
            }
            set {
                this.ReportPropertyChanging("TalroZaStartupParameters");
                this._TalroZaStartupParameters = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("TalroZaStartupParameters");
            }
        }

        private Nullable<global::System.Boolean> _CircumventIEBug;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// CircumventIEBug
        /// </summary>
        public Nullable<global::System.Boolean> CircumventIEBug {
            get {
                return _CircumventIEBug;
            }
            set {
                this.ReportPropertyChanging("CircumventIEBug");
                this._CircumventIEBug = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("CircumventIEBug");
            }
        }

        private Nullable<global::System.Boolean> _ReportErrorToCydemex;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// ReportErrorToCydemex
        /// </summary>
        public Nullable<global::System.Boolean> ReportErrorToCydemex {
            get {
                return _ReportErrorToCydemex;
            }
            set {
                this.ReportPropertyChanging("ReportErrorToCydemex");
                this._ReportErrorToCydemex = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ReportErrorToCydemex");
            }
        }

        /// <summary>
        /// Change date of the connection; like ConfigurationsSettings.DateChanged, it holds only
        /// what callers assign.
        /// </summary>
        private Nullable<global::System.DateTime> _DateChanged;
        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        /// <summary>
        /// DateChanged
        /// </summary>
        public Nullable<global::System.DateTime> DateChanged {
            get {
                return _DateChanged;
            }
            set {
                this.ReportPropertyChanging("DateChanged");
                this._DateChanged = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DateChanged");
            }
        }

        /// <summary>
        /// Reverse end of FK_Connections_Configurations, paired with Configurations.Connections.
        /// Assigning here updates that property on both the old and the new configuration.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_Connections_Configurations", "Configurations")]
        public Configurations Configurations {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Configurations", "Configurations").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Configurations", "Configurations").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Configurations> ConfigurationsReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Configurations", "Configurations");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Configurations", "Configurations", value);
                }
            }
        }

        /// <summary>
        /// End of FK_Connections_Customers. This link is kept apart from Configurations.Customers,
        /// which uses FK_Customers_Configurations.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_Connections_Customers", "Customers")]
        public Customers Customers {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Customers>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Customers", "Customers").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Customers>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Customers", "Customers").Value = value;
            }
        }
        /// <summary>
        /// Reference object for the Customers link; null assignments are ignored, as in every
        /// Reference setter in this file.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Customers> CustomersReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Customers>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Customers", "Customers");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Customers>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Customers", "Customers", value);
                }
            }
        }
    }
}
