// Stand-in for Microsoft SQL Server Compact 3.5 (System.Data.SqlServerCe), written for this
// project. It hands the work to SQLite through Mono.Data.Sqlite; the .sdf file is a SQLite file.

using System.Collections.Generic;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.IO;
using System.Xml;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Entity Framework's entry to the provider: the manifest for token "3.5" and commands in
    /// SQLite's dialect made from EF's command trees.
    /// </summary>
    internal sealed class SqlCeProviderServices : DbProviderServices
    {
        internal static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection) => SqlCeProviderManifest.Token;

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            if (manifestToken != SqlCeProviderManifest.Token)
                throw new ProviderIncompatibleException("The provider manifest token must be " + SqlCeProviderManifest.Token + ".");
            return SqlCeProviderManifest.Instance;
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            // The command text is SQLite SQL from SqlGenerator, using LIMIT, changes() and
            // last_insert_rowid(), not the SQL CE dialect the real provider writes.
            return new SqlCeCommandDefinition(SqlGenerator.Generate(commandTree));
        }

        /// <summary>The DbType a parameter of the given EDM type is bound with.</summary>
        internal static DbType DbTypeOf(TypeUsage type)
        {
            switch (((PrimitiveType)type.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Guid: return DbType.Guid;
                case PrimitiveTypeKind.String: return DbType.String;
                case PrimitiveTypeKind.Boolean: return DbType.Boolean;
                case PrimitiveTypeKind.Byte: return DbType.Byte;
                case PrimitiveTypeKind.Int16: return DbType.Int16;
                case PrimitiveTypeKind.Int32: return DbType.Int32;
                case PrimitiveTypeKind.Int64: return DbType.Int64;
                case PrimitiveTypeKind.Decimal: return DbType.Decimal;
                case PrimitiveTypeKind.Double: return DbType.Double;
                case PrimitiveTypeKind.DateTime: return DbType.DateTime;
                case PrimitiveTypeKind.Binary: return DbType.Binary;
                default: return DbType.Object;
            }
        }
    }

    /// <summary>Makes a fresh command of the generated SQL each time EF asks for one.</summary>
    internal sealed class SqlCeCommandDefinition : DbCommandDefinition
    {
        private readonly SqlGenerator.Result sql;

        internal SqlCeCommandDefinition(SqlGenerator.Result sql)
        {
            this.sql = sql;
        }

        public override DbCommand CreateCommand()
        {
            // IsSqlite and ColumnTypes are not members of the real SqlCeCommand. ColumnTypes
            // carries one CLR type per primitive leaf of the result type, as
            // SqlGenerator.LeafTypes collects them, and is null for a delete or for a change with
            // nothing to read back.
            SqlCeCommand command = new SqlCeCommand(sql.Text) { IsSqlite = true, ColumnTypes = sql.ColumnTypes };
            foreach (SqlGenerator.Parameter p in sql.Parameters)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = p.Name;
                parameter.DbType = p.DbType;
                parameter.Value = p.Value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }
    }

    /// <summary>The store types the configuration model uses, as SQL CE 3.5 names them.</summary>
    internal sealed class SqlCeProviderManifest : DbXmlEnabledProviderManifest
    {
        internal const string Token = "3.5";
        internal static readonly SqlCeProviderManifest Instance = new SqlCeProviderManifest();

        /// <summary>
        /// Only seven store types are known here. The real SQL CE 3.5 manifest also has types such
        /// as bigint, smallint, tinyint, float, real, money, nchar, varbinary and image.
        /// </summary>
        private const string Xml =
            "<ProviderManifest Namespace='SqlServerCe' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'><Types>" +
            "<Type Name='int' PrimitiveTypeKind='Int32'/>" +
            "<Type Name='bit' PrimitiveTypeKind='Boolean'/>" +
            "<Type Name='uniqueidentifier' PrimitiveTypeKind='Guid'/>" +
            "<Type Name='datetime' PrimitiveTypeKind='DateTime'><FacetDescriptions><Precision DefaultValue='3' Constant='true'/></FacetDescriptions></Type>" +
            "<Type Name='numeric' PrimitiveTypeKind='Decimal'><FacetDescriptions>" +
            "<Precision Minimum='1' Maximum='38' DefaultValue='18' Constant='false'/>" +
            "<Scale Minimum='0' Maximum='38' DefaultValue='0' Constant='false'/></FacetDescriptions></Type>" +
            "<Type Name='nvarchar' PrimitiveTypeKind='String'><FacetDescriptions>" +
            "<MaxLength Minimum='1' Maximum='4000' DefaultValue='4000' Constant='false'/>" +
            "<Unicode DefaultValue='true' Constant='true'/><FixedLength DefaultValue='false' Constant='true'/></FacetDescriptions></Type>" +
            "<Type Name='ntext' PrimitiveTypeKind='String'><FacetDescriptions>" +
            "<MaxLength DefaultValue='536870911' Constant='true'/>" +
            "<Unicode DefaultValue='true' Constant='true'/><FixedLength DefaultValue='false' Constant='true'/></FacetDescriptions></Type>" +
            "</Types></ProviderManifest>";

        private SqlCeProviderManifest()
            : base(XmlReader.Create(new StringReader(Xml)))
        {
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Any informationType, including the store schema definition and mapping, throws here,
            // while the real manifest supplies those readers.
            throw new ProviderIncompatibleException("The provider offers no " + informationType + ".");
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            PrimitiveType edm = PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind);
            switch (storeType.EdmType.Name)
            {
                case "nvarchar":
                    return TypeUsage.CreateStringTypeUsage(edm, true, false, Facet(storeType, "MaxLength", 4000));
                case "ntext":
                    return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "numeric":
                    return TypeUsage.CreateDecimalTypeUsage(edm, (byte)Facet(storeType, "Precision", 18), (byte)Facet(storeType, "Scale", 0));
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            PrimitiveType edm = (PrimitiveType)edmType.EdmType;
            switch (edm.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Int32: return Store("int");
                case PrimitiveTypeKind.Boolean: return Store("bit");
                case PrimitiveTypeKind.Guid: return Store("uniqueidentifier");
                case PrimitiveTypeKind.DateTime: return Store("datetime");
                case PrimitiveTypeKind.Decimal:
                    return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["numeric"],
                        (byte)Facet(edmType, "Precision", 18), (byte)Facet(edmType, "Scale", 0));
                case PrimitiveTypeKind.String:
                    int length = Facet(edmType, "MaxLength", int.MaxValue);
                    return length <= 4000
                        ? TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["nvarchar"], true, false, length)
                        : TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["ntext"], true, false);
                default:
                    // Int64, Double, Byte, Binary and every other kind not listed above throw
                    // here, though SQL CE has store types such as bigint, float, tinyint and
                    // varbinary for them.
                    throw new NotSupportedException("SQL Server Compact has no store type for " + edm.Name + " here.");
            }
        }

        private TypeUsage Store(string name) => TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[name]);

        /// <summary>A facet's value, or the fallback when it is missing, unbounded or null.</summary>
        private static int Facet(TypeUsage type, string name, int fallback)
        {
            Facet facet;
            return type.Facets.TryGetValue(name, false, out facet) && !facet.IsUnbounded && facet.Value != null
                ? Convert.ToInt32(facet.Value) : fallback;
        }
    }
}
