namespace Edm_EntityMappingGeneratedViews
{
    public sealed class ViewsForBaseEntitySets0221D945A90E614D4DA461061AB54FCC : System.Data.Mapping.EntityViewContainer
    {
        public ViewsForBaseEntitySets0221D945A90E614D4DA461061AB54FCC()
        {
            EdmEntityContainerName = "SqlServer2005";
            StoreEntityContainerName = "CydemexTalroZaServerConfigurationDataModelStoreContainer";
            HashOverMappingClosure = "a140a5b2c17991b6ef3f4b38c389c7cf";
            HashOverAllExtentViews = "81c46ba2d70dae51c54ce8c7e5f43448";
            ViewCount = 19;
        }

        protected override System.Collections.Generic.KeyValuePair<string, string> GetViewAt(int index)
        {
            if (index == 0)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("CydemexTalroZaServerConfigurationDataModelStoreContainer.Configurations", @"
    SELECT VALUE -- Constructing Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model.Store].Configurations(T1.Configurations_ID)
    FROM (
        SELECT 
            T.ID AS Configurations_ID, 
            True AS _from0
        FROM SqlServer2005.Configurations AS T
    ) AS T1");
            }
            if (index == 1)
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
            FROM SqlServer2005.FK_ConfigurationsSettings_Configurations AS T) AS T1
            INNER JOIN (
            SELECT 
                T.ID AS ConfigurationsSettings_ID, 
                T.ClassID AS ConfigurationsSettings_ClassID, 
                T.ClassName AS ConfigurationsSettings_ClassName, 
                T.ClassVersion AS ConfigurationsSettings_ClassVersion, 
                T.ClassContext AS ConfigurationsSettings_ClassContext, 
                T.DateChanged AS ConfigurationsSettings_DateChanged, 
                True AS _from0
            FROM SqlServer2005.ConfigurationsSettings AS T) AS T2
            ON T1.ConfigurationsSettings_ID = T2.ConfigurationsSettings_ID
    ) AS T3");
            }
            if (index == 2)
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
            FROM SqlServer2005.FK_Connections_Customers AS T) AS T1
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
            FROM SqlServer2005.Connections AS T) AS T2
            ON T1.Connections_ID = T2.Connections_ID
    ) AS T3");
            }
            if (index == 3)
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
        FROM SqlServer2005.CustomConfigurations AS T
    ) AS T1");
            }
            if (index == 4)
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
        FROM SqlServer2005.Customers AS T
    ) AS T1");
            }
            if (index == 5)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.Configurations", @"
    SELECT VALUE -- Constructing Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations(T1.Configurations_ID)
    FROM (
        SELECT 
            T.ID AS Configurations_ID, 
            True AS _from0
        FROM CydemexTalroZaServerConfigurationDataModelStoreContainer.Configurations AS T
    ) AS T1");
            }
            if (index == 6)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.ConfigurationsSettings", @"
    SELECT VALUE -- Constructing ConfigurationsSettings
        [Cydemex.TalroZa.Server.Configuration.Data.Model].ConfigurationsSettings(T1.ConfigurationsSettings_ID, T1.ConfigurationsSettings_ClassID, T1.ConfigurationsSettings_ClassName, T1.ConfigurationsSettings_ClassVersion, T1.ConfigurationsSettings_ClassContext, T1.ConfigurationsSettings_DateChanged) WITH 
        RELATIONSHIP(CREATEREF(SqlServer2005.Configurations, ROW(T1.[FK_ConfigurationsSettings_Configurations.Configurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations),[Cydemex.TalroZa.Server.Configuration.Data.Model].FK_ConfigurationsSettings_Configurations,ConfigurationsSettings,Configurations) 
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
            if (index == 7)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.Connections", @"
    SELECT VALUE -- Constructing Connections
        [Cydemex.TalroZa.Server.Configuration.Data.Model].Connections(T1.Connections_ID, T1.Connections_Name, T1.Connections_Description, T1.Connections_DatabaseServerName, T1.Connections_DatabaseName, T1.Connections_DatabaseUserName, T1.Connections_DatabaseUserPassword, T1.Connections_HostHeader, T1.Connections_RunScheduler, T1.Connections_UseAsRecruitAlias, T1.Connections_UseAsTidterminalAlias, T1.Connections_TalroZaStartupParameters, T1.Connections_CircumventIEBug, T1.Connections_ReportErrorToCydemex, T1.Connections_DateChanged) WITH 
        RELATIONSHIP(CREATEREF(SqlServer2005.Customers, ROW(T1.[FK_Connections_Customers.Customers.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Customers),[Cydemex.TalroZa.Server.Configuration.Data.Model].FK_Connections_Customers,Connections,Customers) 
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
            if (index == 8)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.CustomConfigurations", @"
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
            if (index == 9)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.Customers", @"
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
            if (index == 10)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.FK_ConfigurationsSettings_Configurations", @"
    SELECT VALUE -- Constructing FK_ConfigurationsSettings_Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model].FK_ConfigurationsSettings_Configurations(T3.[FK_ConfigurationsSettings_Configurations.Configurations], T3.[FK_ConfigurationsSettings_Configurations.ConfigurationsSettings])
    FROM (
        SELECT -- Constructing Configurations
            CreateRef(SqlServer2005.Configurations, row(T2.[FK_ConfigurationsSettings_Configurations.Configurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations) AS [FK_ConfigurationsSettings_Configurations.Configurations], 
            T2.[FK_ConfigurationsSettings_Configurations.ConfigurationsSettings]
        FROM (
            SELECT -- Constructing ConfigurationsSettings
                CreateRef(SqlServer2005.ConfigurationsSettings, row(T1.[FK_ConfigurationsSettings_Configurations.ConfigurationsSettings.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].ConfigurationsSettings) AS [FK_ConfigurationsSettings_Configurations.ConfigurationsSettings], 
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
            if (index == 11)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.FK_Connections_Configurations", @"
    SELECT VALUE -- Constructing FK_Connections_Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model].FK_Connections_Configurations(T3.[FK_Connections_Configurations.Configurations], T3.[FK_Connections_Configurations.Connections])
    FROM (
        SELECT -- Constructing Configurations
            CreateRef(SqlServer2005.Configurations, row(T2.[FK_Connections_Configurations.Configurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations) AS [FK_Connections_Configurations.Configurations], 
            T2.[FK_Connections_Configurations.Connections]
        FROM (
            SELECT -- Constructing Connections
                CreateRef(SqlServer2005.Connections, row(T1.[FK_Connections_Configurations.Connections.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Connections) AS [FK_Connections_Configurations.Connections], 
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
            if (index == 12)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.FK_CustomConfigurations_Configurations", @"
    SELECT VALUE -- Constructing FK_CustomConfigurations_Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model].FK_CustomConfigurations_Configurations(T3.[FK_CustomConfigurations_Configurations.Configurations], T3.[FK_CustomConfigurations_Configurations.CustomConfigurations])
    FROM (
        SELECT -- Constructing Configurations
            CreateRef(SqlServer2005.Configurations, row(T2.[FK_CustomConfigurations_Configurations.Configurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations) AS [FK_CustomConfigurations_Configurations.Configurations], 
            T2.[FK_CustomConfigurations_Configurations.CustomConfigurations]
        FROM (
            SELECT -- Constructing CustomConfigurations
                CreateRef(SqlServer2005.CustomConfigurations, row(T1.[FK_CustomConfigurations_Configurations.CustomConfigurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].CustomConfigurations) AS [FK_CustomConfigurations_Configurations.CustomConfigurations], 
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
            if (index == 13)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.FK_Customers_Configurations", @"
    SELECT VALUE -- Constructing FK_Customers_Configurations
        [Cydemex.TalroZa.Server.Configuration.Data.Model].FK_Customers_Configurations(T3.[FK_Customers_Configurations.Configurations], T3.[FK_Customers_Configurations.Customers])
    FROM (
        SELECT -- Constructing Configurations
            CreateRef(SqlServer2005.Configurations, row(T2.[FK_Customers_Configurations.Configurations.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Configurations) AS [FK_Customers_Configurations.Configurations], 
            T2.[FK_Customers_Configurations.Customers]
        FROM (
            SELECT -- Constructing Customers
                CreateRef(SqlServer2005.Customers, row(T1.[FK_Customers_Configurations.Customers.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Customers) AS [FK_Customers_Configurations.Customers], 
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
            if (index == 14)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.FK_Connections_Customers", @"
    SELECT VALUE -- Constructing FK_Connections_Customers
        [Cydemex.TalroZa.Server.Configuration.Data.Model].FK_Connections_Customers(T3.[FK_Connections_Customers.Customers], T3.[FK_Connections_Customers.Connections])
    FROM (
        SELECT -- Constructing Customers
            CreateRef(SqlServer2005.Customers, row(T2.[FK_Connections_Customers.Customers.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Customers) AS [FK_Connections_Customers.Customers], 
            T2.[FK_Connections_Customers.Connections]
        FROM (
            SELECT -- Constructing Connections
                CreateRef(SqlServer2005.Connections, row(T1.[FK_Connections_Customers.Connections.ID]),[Cydemex.TalroZa.Server.Configuration.Data.Model].Connections) AS [FK_Connections_Customers.Connections], 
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
            if (index == 15)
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
        FROM SqlServer2005.DatabaseVersion AS T
    ) AS T1");
            }
            if (index == 16)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.DatabaseVersion", @"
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
            if (index == 17)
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
        FROM SqlServer2005.RekrytFiles AS T
    ) AS T1");
            }
            if (index == 18)
            {
                return new System.Collections.Generic.KeyValuePair<string, string>("SqlServer2005.RekrytFiles", @"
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
            throw new System.IndexOutOfRangeException();
        }
    }
}
