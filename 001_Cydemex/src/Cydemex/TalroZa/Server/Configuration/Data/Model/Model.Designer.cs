#pragma warning disable 1591

namespace Cydemex.TalroZa.Server.Configuration.Data.Model
{
    #region Entities
    
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="Cydemex.TalroZa.Server.Configuration.Data.Model", Name="CustomConfigurations")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public class CustomConfigurations : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new CustomConfigurations object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="className">Initial value of the ClassName property.</param>
        public static CustomConfigurations CreateCustomConfigurations(global::System.Guid id, global::System.String className)
        {
            CustomConfigurations customConfigurations = new CustomConfigurations();
            customConfigurations.ID = id;
            customConfigurations.ClassName = className;
            return customConfigurations;
        }
        #endregion
        #region Primitive Properties
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Guid ID
        {
            get
            {
                return _ID;
            }
            set
            {
                this.ReportPropertyChanging("ID");
                _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ID");
            }
        }
        private global::System.Guid _ID;
        
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String ClassName
        {
            get
            {
                return _ClassName;
            }
            set
            {
                this.ReportPropertyChanging("ClassName");
                _ClassName = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ClassName");
            }
        }
        private global::System.String _ClassName;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute()]
        public global::System.Nullable<global::System.DateTime> DateChanged
        {
            get
            {
                return _DateChanged;
            }
            set
            {
                this.ReportPropertyChanging("DateChanged");
                _DateChanged = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DateChanged");
            }
        }
        private global::System.Nullable<global::System.DateTime> _DateChanged;
        #endregion

        #region Navigation Properties
        
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_CustomConfigurations_Configurations", "Configurations")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Configurations Configurations
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_CustomConfigurations_Configurations", "Configurations").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_CustomConfigurations_Configurations", "Configurations").Value = value;
            }
        }
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<Configurations> ConfigurationsReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_CustomConfigurations_Configurations", "Configurations");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_CustomConfigurations_Configurations", "Configurations", value);
                }
            }
        }

        #endregion
    }
    
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="Cydemex.TalroZa.Server.Configuration.Data.Model", Name="Customers")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public class Customers : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Customers object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        public static Customers CreateCustomers(global::System.Guid id, global::System.String name)
        {
            Customers customers = new Customers();
            customers.ID = id;
            customers.Name = name;
            return customers;
        }
        #endregion
        #region Primitive Properties
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public global::System.Guid ID
        {
            get
            {
                return _ID;
            }
            set
            {
                this.ReportPropertyChanging("ID");
                _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ID");
            }
        }
        private global::System.Guid _ID;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute()]
        public global::System.String CustomerNR
        {
            get
            {
                return _CustomerNR;
            }
            set
            {
                this.ReportPropertyChanging("CustomerNR");
                _CustomerNR = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("CustomerNR");
            }
        }
        private global::System.String _CustomerNR;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        public global::System.String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                this.ReportPropertyChanging("Name");
                _Name = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Name");
            }
        }
        private global::System.String _Name;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute()]
        public global::System.String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                this.ReportPropertyChanging("Description");
                _Description = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Description");
            }
        }
        private global::System.String _Description;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute()]
        public global::System.Nullable<global::System.DateTime> DateChanged
        {
            get
            {
                return _DateChanged;
            }
            set
            {
                this.ReportPropertyChanging("DateChanged");
                _DateChanged = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DateChanged");
            }
        }
        private global::System.Nullable<global::System.DateTime> _DateChanged;
        #endregion

        #region Navigation Properties
        
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_Customers_Configurations", "Configurations")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Configurations Configurations
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Customers_Configurations", "Configurations").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Customers_Configurations", "Configurations").Value = value;
            }
        }
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityReference<Configurations> ConfigurationsReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Customers_Configurations", "Configurations");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Configurations>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Customers_Configurations", "Configurations", value);
                }
            }
        }
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("Cydemex.TalroZa.Server.Configuration.Data.Model", "FK_Connections_Customers", "Connections")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<Connections> Connections
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Connections>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Customers", "Connections");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Connections>("Cydemex.TalroZa.Server.Configuration.Data.Model.FK_Connections_Customers", "Connections", value);
                }
            }
        }

        #endregion
    }
    
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="Cydemex.TalroZa.Server.Configuration.Data.Model", Name="DatabaseVersion")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public class DatabaseVersion : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new DatabaseVersion object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        /// <param name="major">Initial value of the Major property.</param>
        /// <param name="minor">Initial value of the Minor property.</param>
        /// <param name="build">Initial value of the Build property.</param>
        public static DatabaseVersion CreateDatabaseVersion(global::System.Guid id, global::System.Int32 major, global::System.Int32 minor, global::System.Int32 build)
        {
            DatabaseVersion databaseVersion = new DatabaseVersion();
            databaseVersion.ID = id;
            databaseVersion.Major = major;
            databaseVersion.Minor = minor;
            databaseVersion.Build = build;
            return databaseVersion;
        }
        #endregion
        #region Primitive Properties
        
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid ID
        {
            get
            {
                return _ID;
            }
            set
            {
                this.ReportPropertyChanging("ID");
                _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ID");
            }
        }
        private global::System.Guid _ID;
        
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 Major
        {
            get
            {
                return _Major;
            }
            set
            {
                this.ReportPropertyChanging("Major");
                _Major = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Major");
            }
        }
        private global::System.Int32 _Major;
        
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 Minor
        {
            get
            {
                return _Minor;
            }
            set
            {
                this.ReportPropertyChanging("Minor");
                _Minor = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Minor");
            }
        }
        private global::System.Int32 _Minor;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(IsNullable=false)]
        public global::System.Int32 Build
        {
            get
            {
                return _Build;
            }
            set
            {
                this.ReportPropertyChanging("Build");
                _Build = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Build");
            }
        }
        private global::System.Int32 _Build;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute()]
        public global::System.Nullable<global::System.Guid> ScripterID
        {
            get
            {
                return _ScripterID;
            }
            set
            {
                this.ReportPropertyChanging("ScripterID");
                _ScripterID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ScripterID");
            }
        }
        private global::System.Nullable<global::System.Guid> _ScripterID;
        #endregion

    }
    
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="Cydemex.TalroZa.Server.Configuration.Data.Model", Name="RekrytFiles")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public class RekrytFiles : global::System.Data.Objects.DataClasses.EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new RekrytFiles object.
        /// </summary>
        /// <param name="id">Initial value of the ID property.</param>
        public static RekrytFiles CreateRekrytFiles(global::System.Guid id)
        {
            RekrytFiles rekrytFiles = new RekrytFiles();
            rekrytFiles.ID = id;
            return rekrytFiles;
        }
        #endregion
        #region Primitive Properties
        
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid ID
        {
            get
            {
                return _ID;
            }
            set
            {
                this.ReportPropertyChanging("ID");
                _ID = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ID");
            }
        }
        private global::System.Guid _ID;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute()]
        public global::System.String Path
        {
            get
            {
                return _Path;
            }
            set
            {
                this.ReportPropertyChanging("Path");
                _Path = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Path");
            }
        }
        private global::System.String _Path;
        
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String Data
        {
            get
            {
                return _Data;
            }
            set
            {
                this.ReportPropertyChanging("Data");
                _Data = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Data");
            }
        }
        private global::System.String _Data;
        
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> DateCreated
        {
            get
            {
                return _DateCreated;
            }
            set
            {
                this.ReportPropertyChanging("DateCreated");
                _DateCreated = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DateCreated");
            }
        }
        private global::System.Nullable<global::System.DateTime> _DateCreated;
        
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> DateChanged
        {
            get
            {
                return _DateChanged;
            }
            set
            {
                this.ReportPropertyChanging("DateChanged");
                _DateChanged = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("DateChanged");
            }
        }
        private global::System.Nullable<global::System.DateTime> _DateChanged;
        #endregion

    }
    #endregion
    
}

#pragma warning restore 1591
