/*
 * Carries the four text fields of an ADO.NET provider factory registration, either set directly or
 * copied from a configuration table row.
 */
using System;

namespace Cydemex.TalroZa.SqlServerCe.DbProviderFactory
{
  public class DbProviderFactoryDescription
  {
    public string Name { get; set; }
    public string Invariant { get; set; }
    public string Description { get; set; }
    public string Type { get; set; }


    public DbProviderFactoryDescription() { }

    public DbProviderFactoryDescription(string name, string description, string invariant, string type)
    {
      Name = name;
      Description = description;
      Invariant = invariant;
      Type = type;
    }

    /// <summary>
    /// Reads columns by position in the order name, description, invariant, type; a null cell
    /// leaves its property null.
    /// </summary>
    internal DbProviderFactoryDescription(System.Data.DataRow row)
    {
      Name = row[0] != null ? row[0].ToString() : null;
      Description = row[1] != null ? row[1].ToString() : null;
      Invariant = row[2] != null ? row[2].ToString() : null; ;
      Type = row[3] != null ? row[3].ToString() : null; ;
    }
  }
}
