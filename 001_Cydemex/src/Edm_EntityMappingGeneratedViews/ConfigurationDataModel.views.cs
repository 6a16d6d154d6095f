/*
 * Supplies the Entity Framework with ready-made Entity SQL views for the configuration data model,
 * so the framework need not build them from the mapping when the model first loads. The
 * constructor names the conceptual and store containers, records two hashes of the mapping and
 * declares the view count. The framework then calls GetViewAt for each index from 0 to ViewCount
 * minus 1. Each call returns a pair of an extent's full name and the Entity SQL that builds that
 * extent from the other side of the mapping: store tables from conceptual sets, or conceptual
 * entity and association sets from store tables.
 */
namespace Edm_EntityMappingGeneratedViews
{
    using System;
    using System.Data.Metadata.Edm;
    using System.Data.Mapping;
    
    /// <summary>
    /// Derives from EntityViewContainer, which serves views by index through GetViewAt; the class
    /// holds no state beyond what its constructor sets.
    /// </summary>
    public sealed class ViewsForBaseEntitySetsCF4645F027FBB41D04A000388C7BDBE1 : System.Data.Mapping.EntityViewContainer
    {
        /// <summary>
        /// Sets every value the framework reads before it uses these views; the container names,
        /// both hashes and the count all have to match the model and mapping the framework loads.
        /// </summary>
        public ViewsForBaseEntitySetsCF4645F027FBB41D04A000388C7BDBE1()
        {
            // The conceptual container is set first and the store container second; every view key
            // below starts with one of these two names, which tells whether that view builds store
            // table rows or a conceptual set.
            this.EdmEntityContainerName = "SqlServerCE35";
            this.StoreEntityContainerName = "CydemexTalroZaServerConfigurationDataModelStoreContainer";
            // Fingerprints of the mapping and of all the views, compared with ones the framework
            // computes from the mapping it loads; any change to the model, the mapping or a view
            // text makes them differ, and the framework then raises an error instead of using
            // these views, so the hashes and the view texts below must always be rebuilt together.
            this.HashOverMappingClosure = "28c4f48157f975d2cf6413217ed22c8b";
            this.HashOverAllExtentViews = "a47c36e23b51e17d5a13062262d24298";
            // Must equal the number of indexes GetViewAt answers, 0 through 18; raising it without
            // adding a branch makes the framework reach the exception at the end of GetViewAt.
            this.ViewCount = 19;
        }
        
        /// <summary>
        /// Gets specified view.
        /// </summary>
        protected override System.Collections.Generic.KeyValuePair<string, string> GetViewAt(int index)
        {
            // Indexes 0 to 4, 15 and 17 build store table rows from conceptual sets, which is the
            // route saved entity changes take to the tables. Configurations rows come straight
            // from the conceptual Configurations set with ID as their only column; the constant
            // True _from0 column, like the _from columns in later views, is not passed to the row
            // constructor.
            if ((index == 0))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("CydemexTalroZaServerConfigurationDataModelStoreContainer.Configurations", @"
    SELECT VALUE -- Constructing Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model.Store].Configurations(T1.Configurations_ID)
    FROM (
        SELECT 
            T.ID AS Configurations_ID, 
            True AS _from0
        FROM SqlServerCE35.Configurations AS T
    ) AS T1");
            }
            // A store ConfigurationsSettings row needs ConfigurationID, which the conceptual
            // entity does not hold as a property, so the view joins the
            // FK_ConfigurationsSettings_Configurations association set (for ConfigurationID) to
            // the entity set (for the other columns) on ID. Example: setting 7 linked to
            // configuration 3 gives a row with ID 7 and ConfigurationID 3. Because this is an
            // inner join, a setting with no association entry yields no row.
            if ((index == 1))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("CydemexTalroZaServerConfigurationDataModelStoreContainer.ConfigurationsSettings", @"
    SELECT VALUE -- Constructing ConfigurationsSettings
        [Cydemex.TalroZa.Server.Configuration.Data.Model.Store].ConfigurationsSettings(T3.ConfigurationsSettings_ID, T3.ConfigurationsSettings_ConfigurationID, T3.ConfigurationsSettings_ClassID, T3.ConfigurationsSettings_ClassName, T3.ConfigurationsSettings_ClassVersion, T3.ConfigurationsSettings_ClassContext, T3.ConfigurationsSettings_DateChanged)
    FROM (
        SELECT T1.ConfigurationsSettings_ID, T1.ConfigurationsSettings_ConfigurationID, T2.ConfigurationsSettings_ClassID, T2.ConfigurationsSettings_ClassName, T2.ConfigurationsSettings_ClassVersion, T2.ConfigurationsSettings_ClassContext, T2.ConfigurationsSettings_DateChanged, T2._from0, T1._from1
        FROM  (
            SELECT 
                Key(T.ConfigurationsSettings).ID AS ConfigurationsSettings_ID, 
                Key(T.Configurations).ID AS ConfigurationsSettings_ConfigurationID, 
                True AS _from1
            FROM SqlServerCE35.FK_ConfigurationsSettings_Configurations AS T) AS T1
            INNER JOIN (
            SELECT 
                T.ID AS ConfigurationsSettings_ID, 
                T.ClassID AS ConfigurationsSettings_ClassID, 
                T.ClassName AS ConfigurationsSettings_ClassName, 
                T.ClassVersion AS ConfigurationsSettings_ClassVersion, 
                T.ClassContext AS ConfigurationsSettings_ClassContext, 
                T.DateChanged AS ConfigurationsSettings_DateChanged, 
                True AS _from0
            FROM SqlServerCE35.ConfigurationsSettings AS T) AS T2
            ON T1.ConfigurationsSettings_ID = T2.ConfigurationsSettings_ID
    ) AS T3");
            }
            // Same pattern as the settings view: CustomerID comes from the
            // FK_Connections_Customers association set, while the remaining columns,
            // DatabaseUserPassword among them, come from the Connections entity set, joined on ID;
            // connection 5 linked to customer 2 gives a row with ID 5 and CustomerID 2.
            if ((index == 2))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("CydemexTalroZaServerConfigurationDataModelStoreContainer.Connections", @"
    SELECT VALUE -- Constructing Connections
        [Cydemex.TalroZa.Server.Configuration.Data.Model.Store].Connections(T3.Connections_ID, T3.Connections_CustomerID, T3.Connections_Name, T3.Connections_Description, T3.Connections_DatabaseServerName, T3.Connections_DatabaseName, T3.Connections_DatabaseUserName, T3.Connections_DatabaseUserPassword, T3.Connections_HostHeader, T3.Connections_RunScheduler, T3.Connections_UseAsRecruitAlias, T3.Connections_UseAsTidterminalAlias, T3.Connections_TalroZaStartupParameters, T3.Connections_CircumventIEBug, T3.Connections_ReportErrorToCydemex, T3.Connections_DateChanged)
    FROM (
        SELECT T1.Connections_ID, T1.Connections_CustomerID, T2.Connections_Name, T2.Connections_Description, T2.Connections_DatabaseServerName, T2.Connections_DatabaseName, T2.Connections_DatabaseUserName, T2.Connections_DatabaseUserPassword, T2.Connections_HostHeader, T2.Connections_RunScheduler, T2.Connections_UseAsRecruitAlias, T2.Connections_UseAsTidterminalAlias, T2.Connections_TalroZaStartupParameters, T2.Connections_CircumventIEBug, T2.Connections_ReportErrorToCydemex, T2.Connections_DateChanged, T2._from0, T1._from1
        FROM  (
            SELECT 
                Key(T.Connections).ID AS Connections_ID, 
                Key(T.Customers).ID AS Connections_CustomerID, 
                True AS _from1
            FROM SqlServerCE35.FK_Connections_Customers AS T) AS T1
            INNER JOIN (
            SELECT 
                T.ID AS Connections_ID, 
                T.Name AS Connections_Name, 
                T.Description AS Connections_Description, 
                T.DatabaseServerName AS Connections_DatabaseServerName, 
                T.DatabaseName AS Connections_DatabaseName, 
                T.DatabaseUserName AS Connections_DatabaseUserName, 
                T.DatabaseUserPassword AS Connections_DatabaseUserPassword, 
                T.HostHeader AS Connections_HostHeader, 
                T.RunScheduler AS Connections_RunScheduler, 
                T.UseAsRecruitAlias AS Connections_UseAsRecruitAlias, 
                T.UseAsTidterminalAlias AS Connections_UseAsTidterminalAlias, 
                T.TalroZaStartupParameters AS Connections_TalroZaStartupParameters, 
                T.CircumventIEBug AS Connections_CircumventIEBug, 
                T.ReportErrorToCydemex AS Connections_ReportErrorToCydemex, 
                T.DateChanged AS Connections_DateChanged, 
                True AS _from0
            FROM SqlServerCE35.Connections AS T) AS T2
            ON T1.Connections_ID = T2.Connections_ID
    ) AS T3");
            }
            // CustomConfigurations rows copy ID, ClassName and DateChanged one to one; nothing is
            // joined because this table has no foreign key column of its own.
            if ((index == 3))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("CydemexTalroZaServerConfigurationDataModelStoreContainer.CustomConfigurations", @"
    SELECT VALUE -- Constructing CustomConfigurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model.Store].CustomConfigurations(T1.CustomConfigurations_ID, T1.CustomConfigurations_ClassName, T1.CustomConfigurations_DateChanged)
    FROM (
        SELECT 
            T.ID AS CustomConfigurations_ID, 
            T.ClassName AS CustomConfigurations_ClassName, 
            T.DateChanged AS CustomConfigurations_DateChanged, 
            True AS _from0
        FROM SqlServerCE35.CustomConfigurations AS T
    ) AS T1");
            }
            // Customers rows copy ID, CustomerNR, Name, Description and DateChanged one to one
            // from the conceptual set, again with no join.
            if ((index == 4))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("CydemexTalroZaServerConfigurationDataModelStoreContainer.Customers", @"
    SELECT VALUE -- Constructing Customers
        [Cydemex.TalroZa.Server.Configuration.Data.Model.Store].Customers(T1.Customers_ID, T1.Customers_CustomerNR, T1.Customers_Name, T1.Customers_Description, T1.Customers_DateChanged)
    FROM (
        SELECT 
            T.ID AS Customers_ID, 
            T.CustomerNR AS Customers_CustomerNR, 
            T.Name AS Customers_Name, 
            T.Description AS Customers_Description, 
            T.DateChanged AS Customers_DateChanged, 
            True AS _from0
        FROM SqlServerCE35.Customers AS T
    ) AS T1");
            }
            // From here through index 14, and again at 16 and 18, the direction flips: keys start
            // with the conceptual container and the Entity SQL reads store tables, so these views
            // serve queries. Configurations entities are built from the table's ID alone, one
            // entity per row.
            if ((index == 5))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.Configurations", @"
    SELECT VALUE -- Constructing Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations(T1.Configurations_ID)
    FROM (
        SELECT 
            T.ID AS Configurations_ID, 
            True AS _from0
        FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.Configurations AS T
    ) AS T1");
            }
            // Each settings entity gets its scalar columns, but ConfigurationID is not among its
            // properties: the RELATIONSHIP clause turns it into a reference to the Configurations
            // entity with that key, so ConfigurationID 3 becomes a link to configuration 3.
            if ((index == 6))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.ConfigurationsSettings", @"
    SELECT VALUE -- Constructing ConfigurationsSettings
        [Cydemex.TalroZa.Server.Configuration.Data.Model].ConfigurationsSettings(T1.ConfigurationsSettings_ID, T1.ConfigurationsSettings_ClassID, T1.ConfigurationsSettings_ClassName, T1.ConfigurationsSettings_ClassVersion, T1.ConfigurationsSettings_ClassContext, T1.ConfigurationsSettings_DateChanged) WITH 
        RELATIONSHIP(CREATEREF(SqlServerCE35.Configurations, ROW(T1.[FK_ConfigurationsSettings_Configurations.Configurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations),[Cydemex.TalroZa.Server.Configuration.Data.Model].FK_ConfigurationsSettings_Configurations,ConfigurationsSettings,Configurations) 
    FROM (
        SELECT 
            T.ID AS ConfigurationsSettings_ID, 
            T.ClassID AS ConfigurationsSettings_ClassID, 
            T.ClassName AS ConfigurationsSettings_ClassName, 
            T.ClassVersion AS ConfigurationsSettings_ClassVersion, 
            T.ClassContext AS ConfigurationsSettings_ClassContext, 
            T.DateChanged AS ConfigurationsSettings_DateChanged, 
            True AS _from0, 
            T.ConfigurationID AS [FK_ConfigurationsSettings_Configurations.Configurations.ID]
        FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.ConfigurationsSettings AS T
    ) AS T1");
            }
            // Connections entities take every column except CustomerID as properties; CustomerID
            // becomes a reference to the Customers entity through FK_Connections_Customers, just
            // as ConfigurationID does in the settings view at index 6.
            if ((index == 7))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.Connections", @"
    SELECT VALUE -- Constructing Connections
        [Cydemex.TalroZa.Server.Configuration.Data.Model].Connections(T1.Connections_ID, T1.Connections_Name, T1.Connections_Description, T1.Connections_DatabaseServerName, T1.Connections_DatabaseName, T1.Connections_DatabaseUserName, T1.Connections_DatabaseUserPassword, T1.Connections_HostHeader, T1.Connections_RunScheduler, T1.Connections_UseAsRecruitAlias, T1.Connections_UseAsTidterminalAlias, T1.Connections_TalroZaStartupParameters, T1.Connections_CircumventIEBug, T1.Connections_ReportErrorToCydemex, T1.Connections_DateChanged) WITH 
        RELATIONSHIP(CREATEREF(SqlServerCE35.Customers, ROW(T1.[FK_Connections_Customers.Customers.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Customers),[Cydemex.TalroZa.Server.Configuration.Data.Model].FK_Connections_Customers,Connections,Customers) 
    FROM (
        SELECT 
            T.ID AS Connections_ID, 
            T.Name AS Connections_Name, 
            T.Description AS Connections_Description, 
            T.DatabaseServerName AS Connections_DatabaseServerName, 
            T.DatabaseName AS Connections_DatabaseName, 
            T.DatabaseUserName AS Connections_DatabaseUserName, 
            T.DatabaseUserPassword AS Connections_DatabaseUserPassword, 
            T.HostHeader AS Connections_HostHeader, 
            T.RunScheduler AS Connections_RunScheduler, 
            T.UseAsRecruitAlias AS Connections_UseAsRecruitAlias, 
            T.UseAsTidterminalAlias AS Connections_UseAsTidterminalAlias, 
            T.TalroZaStartupParameters AS Connections_TalroZaStartupParameters, 
            T.CircumventIEBug AS Connections_CircumventIEBug, 
            T.ReportErrorToCydemex AS Connections_ReportErrorToCydemex, 
            T.DateChanged AS Connections_DateChanged, 
            True AS _from0, 
            T.ID AS [FK_Connections_Configurations.Connections.ID], 
            T.CustomerID AS [FK_Connections_Customers.Customers.ID]
        FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.Connections AS T
    ) AS T1");
            }
            // CustomConfigurations entities carry the three table columns; unlike settings and
            // connections they get no RELATIONSHIP clause, so their link to Configurations comes
            // only from the association view at index 12.
            if ((index == 8))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.CustomConfigurations", @"
    SELECT VALUE -- Constructing CustomConfigurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model].CustomConfigurations(T1.CustomConfigurations_ID, T1.CustomConfigurations_ClassName, T1.CustomConfigurations_DateChanged)
    FROM (
        SELECT 
            T.ID AS CustomConfigurations_ID, 
            T.ClassName AS CustomConfigurations_ClassName, 
            T.DateChanged AS CustomConfigurations_DateChanged, 
            True AS _from0, 
            T.ID AS [FK_CustomConfigurations_Configurations.CustomConfigurations.ID]
        FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.CustomConfigurations AS T
    ) AS T1");
            }
            // Customers entities carry the five table columns; their link to Configurations
            // likewise comes only from the association view at index 13.
            if ((index == 9))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.Customers", @"
    SELECT VALUE -- Constructing Customers
        [Cydemex.TalroZa.Server.Configuration.Data.Model].Customers(T1.Customers_ID, T1.Customers_CustomerNR, T1.Customers_Name, T1.Customers_Description, T1.Customers_DateChanged)
    FROM (
        SELECT 
            T.ID AS Customers_ID, 
            T.CustomerNR AS Customers_CustomerNR, 
            T.Name AS Customers_Name, 
            T.Description AS Customers_Description, 
            T.DateChanged AS Customers_DateChanged, 
            True AS _from0, 
            T.ID AS [FK_Customers_Configurations.Customers.ID]
        FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.Customers AS T
    ) AS T1");
            }
            // Each ConfigurationsSettings row becomes one association entry, built in two nested
            // CreateRef steps: ID forms the settings end and ConfigurationID the Configurations
            // end. A row with ID 7 and ConfigurationID 3 yields the pair (configuration 3, setting
            // 7), the same link index 6 expresses through its RELATIONSHIP clause.
            if ((index == 10))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.FK_ConfigurationsSettings_Configurations", @"
    SELECT VALUE -- Constructing FK_ConfigurationsSettings_Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model].FK_ConfigurationsSettings_Configurations(T3.[FK_ConfigurationsSettings_Configurations.Configurations], T3.[FK_ConfigurationsSettings_Configurations.ConfigurationsSettings])
    FROM (
        SELECT -- Constructing Configurations
            CreateRef(SqlServerCE35.Configurations, row(T2.[FK_ConfigurationsSettings_Configurations.Configurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations) AS [FK_ConfigurationsSettings_Configurations.Configurations], 
            T2.[FK_ConfigurationsSettings_Configurations.ConfigurationsSettings]
        FROM (
            SELECT -- Constructing ConfigurationsSettings
                CreateRef(SqlServerCE35.ConfigurationsSettings, row(T1.[FK_ConfigurationsSettings_Configurations.ConfigurationsSettings.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].ConfigurationsSettings) AS [FK_ConfigurationsSettings_Configurations.ConfigurationsSettings], 
                T1.[FK_ConfigurationsSettings_Configurations.Configurations.ID]
            FROM (
                SELECT 
                    T.ConfigurationID AS [FK_ConfigurationsSettings_Configurations.Configurations.ID], 
                    T.ID AS [FK_ConfigurationsSettings_Configurations.ConfigurationsSettings.ID], 
                    True AS _from0
                FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.ConfigurationsSettings AS T
            ) AS T1
        ) AS T2
    ) AS T3");
            }
            // Both ends are built from the same Connections.ID column, so each connection is
            // paired with the configuration sharing its key: connection 5 links to configuration
            // 5. Entries come from Connections rows only, one per row.
            if ((index == 11))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.FK_Connections_Configurations", @"
    SELECT VALUE -- Constructing FK_Connections_Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model].FK_Connections_Configurations(T3.[FK_Connections_Configurations.Configurations], T3.[FK_Connections_Configurations.Connections])
    FROM (
        SELECT -- Constructing Configurations
            CreateRef(SqlServerCE35.Configurations, row(T2.[FK_Connections_Configurations.Configurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations) AS [FK_Connections_Configurations.Configurations], 
            T2.[FK_Connections_Configurations.Connections]
        FROM (
            SELECT -- Constructing Connections
                CreateRef(SqlServerCE35.Connections, row(T1.[FK_Connections_Configurations.Connections.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Connections) AS [FK_Connections_Configurations.Connections], 
                T1.[FK_Connections_Configurations.Configurations.ID]
            FROM (
                SELECT 
                    T.ID AS [FK_Connections_Configurations.Configurations.ID], 
                    T.ID AS [FK_Connections_Configurations.Connections.ID], 
                    True AS _from0
                FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.Connections AS T
            ) AS T1
        ) AS T2
    ) AS T3");
            }
            // Same shared-key pattern over CustomConfigurations: custom configuration 4 links to
            // configuration 4, one entry per CustomConfigurations row.
            if ((index == 12))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.FK_CustomConfigurations_Configurations", @"
    SELECT VALUE -- Constructing FK_CustomConfigurations_Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model].FK_CustomConfigurations_Configurations(T3.[FK_CustomConfigurations_Configurations.Configurations], T3.[FK_CustomConfigurations_Configurations.CustomConfigurations])
    FROM (
        SELECT -- Constructing Configurations
            CreateRef(SqlServerCE35.Configurations, row(T2.[FK_CustomConfigurations_Configurations.Configurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations) AS [FK_CustomConfigurations_Configurations.Configurations], 
            T2.[FK_CustomConfigurations_Configurations.CustomConfigurations]
        FROM (
            SELECT -- Constructing CustomConfigurations
                CreateRef(SqlServerCE35.CustomConfigurations, row(T1.[FK_CustomConfigurations_Configurations.CustomConfigurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].CustomConfigurations) AS [FK_CustomConfigurations_Configurations.CustomConfigurations], 
                T1.[FK_CustomConfigurations_Configurations.Configurations.ID]
            FROM (
                SELECT 
                    T.ID AS [FK_CustomConfigurations_Configurations.Configurations.ID], 
                    T.ID AS [FK_CustomConfigurations_Configurations.CustomConfigurations.ID], 
                    True AS _from0
                FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.CustomConfigurations AS T
            ) AS T1
        ) AS T2
    ) AS T3");
            }
            // Same shared-key pattern over Customers: customer 9 links to configuration 9, one
            // entry per Customers row.
            if ((index == 13))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.FK_Customers_Configurations", @"
    SELECT VALUE -- Constructing FK_Customers_Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model].FK_Customers_Configurations(T3.[FK_Customers_Configurations.Configurations], T3.[FK_Customers_Configurations.Customers])
    FROM (
        SELECT -- Constructing Configurations
            CreateRef(SqlServerCE35.Configurations, row(T2.[FK_Customers_Configurations.Configurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations) AS [FK_Customers_Configurations.Configurations], 
            T2.[FK_Customers_Configurations.Customers]
        FROM (
            SELECT -- Constructing Customers
                CreateRef(SqlServerCE35.Customers, row(T1.[FK_Customers_Configurations.Customers.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Customers) AS [FK_Customers_Configurations.Customers], 
                T1.[FK_Customers_Configurations.Configurations.ID]
            FROM (
                SELECT 
                    T.ID AS [FK_Customers_Configurations.Configurations.ID], 
                    T.ID AS [FK_Customers_Configurations.Customers.ID], 
                    True AS _from0
                FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.Customers AS T
            ) AS T1
        ) AS T2
    ) AS T3");
            }
            // Unlike the shared-key associations above, the Customers end comes from the
            // CustomerID column and the Connections end from ID, so connection 5 with CustomerID 2
            // yields the pair (customer 2, connection 5); it reads the same CustomerID column that
            // the RELATIONSHIP clause at index 7 uses.
            if ((index == 14))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.FK_Connections_Customers", @"
    SELECT VALUE -- Constructing FK_Connections_Customers
        [Cydemex.TalroZa.Server.Configuration.Data.Model].FK_Connections_Customers(T3.[FK_Connections_Customers.Customers], T3.[FK_Connections_Customers.Connections])
    FROM (
        SELECT -- Constructing Customers
            CreateRef(SqlServerCE35.Customers, row(T2.[FK_Connections_Customers.Customers.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Customers) AS [FK_Connections_Customers.Customers], 
            T2.[FK_Connections_Customers.Connections]
        FROM (
            SELECT -- Constructing Connections
                CreateRef(SqlServerCE35.Connections, row(T1.[FK_Connections_Customers.Connections.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Connections) AS [FK_Connections_Customers.Connections], 
                T1.[FK_Connections_Customers.Customers.ID]
            FROM (
                SELECT 
                    T.CustomerID AS [FK_Connections_Customers.Customers.ID], 
                    T.ID AS [FK_Connections_Customers.Connections.ID], 
                    True AS _from0
                FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.Connections AS T
            ) AS T1
        ) AS T2
    ) AS T3");
            }
            // DatabaseVersion store rows copy ID, Major, Minor, Build and ScripterID one to one
            // from the conceptual set; Major, Minor and Build are the same three parts a script
            // class name carries.
            if ((index == 15))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("CydemexTalroZaServerConfigurationDataModelStoreContainer.DatabaseVersion", @"
    SELECT VALUE -- Constructing DatabaseVersion
        [Cydemex.TalroZa.Server.Configuration.Data.Model.Store].DatabaseVersion(T1.DatabaseVersion_ID, T1.DatabaseVersion_Major, T1.DatabaseVersion_Minor, T1.DatabaseVersion_Build, T1.DatabaseVersion_ScripterID)
    FROM (
        SELECT 
            T.ID AS DatabaseVersion_ID, 
            T.Major AS DatabaseVersion_Major, 
            T.Minor AS DatabaseVersion_Minor, 
            T.Build AS DatabaseVersion_Build, 
            T.ScripterID AS DatabaseVersion_ScripterID, 
            True AS _from0
        FROM SqlServerCE35.DatabaseVersion AS T
    ) AS T1");
            }
            // Mirror of index 15 in the query direction, reading the same five columns back from
            // the table column for column.
            if ((index == 16))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.DatabaseVersion", @"
    SELECT VALUE -- Constructing DatabaseVersion
        [Cydemex.TalroZa.Server.Configuration.Data.Model].DatabaseVersion(T1.DatabaseVersion_ID, T1.DatabaseVersion_Major, T1.DatabaseVersion_Minor, T1.DatabaseVersion_Build, T1.DatabaseVersion_ScripterID)
    FROM (
        SELECT 
            T.ID AS DatabaseVersion_ID, 
            T.Major AS DatabaseVersion_Major, 
            T.Minor AS DatabaseVersion_Minor, 
            T.Build AS DatabaseVersion_Build, 
            T.ScripterID AS DatabaseVersion_ScripterID, 
            True AS _from0
        FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.DatabaseVersion AS T
    ) AS T1");
            }
            // RekrytFiles store rows copy ID, Path, Data, DateCreated and DateChanged one to one;
            // this set has no relationship to any other set.
            if ((index == 17))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("CydemexTalroZaServerConfigurationDataModelStoreContainer.RekrytFiles", @"
    SELECT VALUE -- Constructing RekrytFiles
        [Cydemex.TalroZa.Server.Configuration.Data.Model.Store].RekrytFiles(T1.RekrytFiles_ID, T1.RekrytFiles_Path, T1.RekrytFiles_Data, T1.RekrytFiles_DateCreated, T1.RekrytFiles_DateChanged)
    FROM (
        SELECT 
            T.ID AS RekrytFiles_ID, 
            T.Path AS RekrytFiles_Path, 
            T.Data AS RekrytFiles_Data, 
            T.DateCreated AS RekrytFiles_DateCreated, 
            T.DateChanged AS RekrytFiles_DateChanged, 
            True AS _from0
        FROM SqlServerCE35.RekrytFiles AS T
    ) AS T1");
            }
            // Mirror of index 17, reading RekrytFiles entities from the table column for column;
            // this is the last index, ViewCount minus 1.
            if ((index == 18))
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServerCE35.RekrytFiles", @"
    SELECT VALUE -- Constructing RekrytFiles
        [Cydemex.TalroZa.Server.Configuration.Data.Model].RekrytFiles(T1.RekrytFiles_ID, T1.RekrytFiles_Path, T1.RekrytFiles_Data, T1.RekrytFiles_DateCreated, T1.RekrytFiles_DateChanged)
    FROM (
        SELECT 
            T.ID AS RekrytFiles_ID, 
            T.Path AS RekrytFiles_Path, 
            T.Data AS RekrytFiles_Data, 
            T.DateCreated AS RekrytFiles_DateCreated, 
            T.DateChanged AS RekrytFiles_DateChanged, 
            True AS _from0
        FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.RekrytFiles AS T
    ) AS T1");
            }
            // Reached for any index outside 0 to 18, negative ones included; a new view needs its
            // own branch above and a matching rise in ViewCount, and the hashes must be rebuilt
            // with it.
            throw new System.IndexOutOfRangeException();
        }
    }
}
