/*
 * Fixes the registration values for the SQL Server Compact 3.5 provider so an instance can be
 * passed straight to DbProviderFactoryRepository.Add; the type string names a strong-named factory
 * class at version 3.5.1.0.
 */
namespace Cydemex.TalroZa.SqlServerCe.DbProviderFactory
{
  public class SqlCe35ProviderFactoryDescription : DbProviderFactoryDescription
  {
    public const string ProviderName = "Microsoft SQL Server Compact Data Provider";
    public const string ProviderInvariant = "System.Data.SqlServerCe.3.5";
    public const string ProviderDescription = ".NET Framework Data Provider for Microsoft SQL Server Compact";
    public const string ProviderType = "System.Data.SqlServerCe.SqlCeProviderFactory, System.Data.SqlServerCe, Version=3.5.1.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";

    public SqlCe35ProviderFactoryDescription() : base(ProviderName, ProviderDescription, ProviderInvariant, ProviderType) { }
  }
}
