/*
 * Registers and looks up ADO.NET provider factories by editing the DbProviderFactories table of
 * the loaded system.data configuration section in memory. The constructor loads the table and
 * every other method works on it. Rows are matched on their invariant column, ignoring case, and
 * nothing is written back to a file.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;

namespace Cydemex.TalroZa.SqlServerCe.DbProviderFactory
{
  public class DbProviderFactoryRepository
  {
    DataTable _factories;     

    public DbProviderFactoryRepository()
    {
      Initialize();
    }

    private void Initialize()
    {
      
      // Throws when the section is missing or is not a DataSet, so an instance never exists
      // without a table.
      DataSet ds = ConfigurationManager.GetSection("system.data") as DataSet;
      if(ds==null)
        throw new InvalidOperationException("Unable to open 'System.Data' from the configuration");

      if (ds.Tables.Contains("DbProviderFactories"))
        _factories = ds.Tables["DbProviderFactories"];
      else
        throw new InvalidOperationException("Unable to open the 'DbProviderFactories' table");
    }


    public void Add(DbProviderFactoryDescription provider)
    {
      // Removing the first row with the same invariant makes Add replace an existing registration
      // instead of adding a second one; the column order matches the DataRow constructor of the
      // description.
      Delete(provider);
      _factories.Rows.Add(new object[]{provider.Name,
                                       provider.Description,
                                       provider.Invariant,
                                       provider.Type});
      
    }


    public void Delete(DbProviderFactoryDescription provider)
    {
      var row = _factories.Rows.Cast<DataRow>()
                .FirstOrDefault(o => o[2] != null && o[2].ToString().Equals(provider.Invariant, StringComparison.CurrentCultureIgnoreCase));

      if (row != null)
        _factories.Rows.Remove(row);
    }

    
    public IEnumerable<DbProviderFactoryDescription> GetAll()
    {
      return _factories.Rows.Cast<DataRow>().Select(o => new DbProviderFactoryDescription(o));
    }

    
    public DbProviderFactoryDescription GetByInvariant(string invariant)
    {
      var row = _factories.Rows.Cast<DataRow>()
                 .FirstOrDefault(o => o[2] != null && o[2].ToString().Equals(invariant, StringComparison.CurrentCultureIgnoreCase));
      if (row != null)
        return new DbProviderFactoryDescription(row);

      return null;
    }



  }
}
