// Stand-in for Microsoft SQL Server Compact 3.5 (System.Data.SqlServerCe), written for this
// project. It hands the work to SQLite through Mono.Data.Sqlite; the .sdf file is a SQLite file.

using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// The ADO.NET factory registered under the invariant name System.Data.SqlServerCe.3.5. It
    /// also serves Entity Framework its DbProviderServices.
    /// </summary>
    public sealed class SqlCeProviderFactory : DbProviderFactory, IServiceProvider
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        static SqlCeProviderFactory()
        {
            // Entity Framework reaches this type (through DbProviderFactories) when an
            // EntityConnection is made, before it reads any model.
            EntitySchemas.Register();
        }

        private SqlCeProviderFactory()
        {
        }

        public override DbConnection CreateConnection() => new SqlCeConnection();

        public override DbCommand CreateCommand() => new SqlCeCommand();

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(DbProviderServices) ? SqlCeProviderServices.Instance : null;
        }
    }
}
