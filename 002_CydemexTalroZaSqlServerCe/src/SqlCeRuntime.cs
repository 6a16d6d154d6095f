/*
 * Installs and wires up a private copy of the SQL Server Compact 3.5 engine stored as embedded
 * resources. The static constructor picks the architecture name, the install folder under common
 * application data and the installed config path, and hooks AssemblyResolve. Initialize registers
 * the provider factory and reinstalls the resources when no install exists or its config's version
 * GUID differs from the embedded one. It then prepends the architecture folder to PATH. The
 * resolve handler later loads requested assemblies from that folder as bytes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using Cydemex.TalroZa.SqlServerCe.DbProviderFactory;
using Cydemex.TalroZa.Server.Diagnostics;

namespace Cydemex.TalroZa.SqlServerCe
{
  public class SqlCeRuntime
  {
    static readonly string _architecture;
    static readonly string _sqlCeRuntimeBinaryFolder;
    static readonly string _sqlCeRuntimeManifestResourceName;
    public static readonly string SQLCE_RUNTIME_CONFIGURATIONFILEPATH;

    /// <summary>
    /// Values set here stay in place for any step below that throws: x86, a relative install folder
    /// and a bare config file name; such an error is only logged, and the resolve handler is then
    /// not attached.
    /// </summary>
    static SqlCeRuntime()
    {
      _architecture = "x86";
      _sqlCeRuntimeBinaryFolder = @"Cydemex\TalroZa.SqlServerCe\v35";
      _sqlCeRuntimeManifestResourceName = "SqlCeRuntime.config";
      SQLCE_RUNTIME_CONFIGURATIONFILEPATH = _sqlCeRuntimeManifestResourceName;
      try
      {
        // IntPtr.Size is 8 in a 64-bit process, so the name is AMD64 there and X86 otherwise;
        // resource names are later matched against it ignoring case.
        _architecture = IntPtr.Size == 8 ? "AMD64" : "X86";
        
        _sqlCeRuntimeBinaryFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _sqlCeRuntimeBinaryFolder);
        SQLCE_RUNTIME_CONFIGURATIONFILEPATH = Path.Combine(_sqlCeRuntimeBinaryFolder, _sqlCeRuntimeManifestResourceName);

        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(SqlCeRuntime_AssemblyResolve);
        
      }
      catch (Exception ex)
      {
        CydemexEventLog.EventLogWriteError("Ett fel har inträffat när SqlCeRuntime skulle initieras.", ex);
      }
    }

    /// <summary>
    /// Returns Guid.Empty when no config file exists at the installed path.
    /// </summary>
    public static Guid ReadSqlCeRuntimeVersionFormInstalledConfigurationFile()
    {
      Guid version = Guid.Empty;

      if (File.Exists(SQLCE_RUNTIME_CONFIGURATIONFILEPATH))
        using (Stream s = File.OpenRead(SQLCE_RUNTIME_CONFIGURATIONFILEPATH))
          version = ReadConfigurationFile(s, false);
        
      return version;
    }

    /// <summary>
    /// Uses the first resource whose name contains SqlCeRuntime.config, ignoring case, and throws
    /// when there is none; with saveToDisk the document is also written to the installed config
    /// path.
    /// </summary>
    public static Guid ReadSqlCeRuntimeVersionFormEmbeddedConfigurationFile(bool saveToDisk)
    {
      Guid version = Guid.Empty;

      var assembly = Assembly.GetExecutingAssembly();

      var manifestResourceNames = assembly.GetManifestResourceNames();

      var resourceName = manifestResourceNames.FirstOrDefault(res => res.IndexOf(_sqlCeRuntimeManifestResourceName, StringComparison.CurrentCultureIgnoreCase) > -1);

      if (string.IsNullOrEmpty(resourceName))
        throw new SqlCeRuntimeException(string.Format("En inbäddad resurs ({0}) som behövs saknas.", _sqlCeRuntimeManifestResourceName));

      using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
        version = ReadConfigurationFile(s, saveToDisk);
        
      return version;
    }
    

    /// <summary>
    /// Parses the stream as XML, optionally saves it to the installed config path, then returns the
    /// GUID in the value attribute of the appSettings add element keyed SqlCeRuntimeVersion, or
    /// Guid.Empty if the element or attribute is absent; a value that is not a GUID makes the Guid
    /// constructor throw.
    /// </summary>
    static Guid ReadConfigurationFile(Stream s, bool saveToDisk)
    {
      Guid version = Guid.Empty;

      var doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.Load(s);

      if (saveToDisk)
        doc.Save(SQLCE_RUNTIME_CONFIGURATIONFILEPATH);


      var nodeRuntimeVersion = doc.SelectSingleNode("//appSettings/add[@key='SqlCeRuntimeVersion']");
      if (nodeRuntimeVersion != null && nodeRuntimeVersion.Attributes["value"] != null)
        version = new Guid(nodeRuntimeVersion.Attributes["value"].Value);
      

      return version;
    }

    /// <summary>
    /// Jämför inbäddad version med installerad version
    /// </summary>
    /// <returns>True om inbäddad sqlce version är samma som installerad sqlceRuntime</returns>
    static bool SqlCeRuntimeVersionHasChanged()
    {
      bool changed = false;

      var guidEmbeddedConfig = Guid.Empty;
      guidEmbeddedConfig = ReadSqlCeRuntimeVersionFormEmbeddedConfigurationFile(false);

      //Om filen inte finns returneras Guid.Empty
      var guidInstalledConfig = Guid.Empty;
      guidInstalledConfig = ReadSqlCeRuntimeVersionFormInstalledConfigurationFile();

      // True means equal GUIDs, so the installed config matches the embedded one; a missing
      // installed file plus an embedded config without the key also compare equal, both being
      // Guid.Empty.
      changed = guidEmbeddedConfig.Equals(guidInstalledConfig);

      return changed;
    }

    
    
    /// <summary>
    /// Returns true when Initialize must install: the folder never existed, or it existed with a
    /// different version and was deleted. An existing folder whose version matches returns false,
    /// and a failed delete only logs a warning.
    /// </summary>
    static bool DeleteSqlCeRuntimeIfVersionHasChanged()
    {
      var di = new DirectoryInfo(_sqlCeRuntimeBinaryFolder);
      if(di.Exists==true && SqlCeRuntimeVersionHasChanged()==false)
        {
          try
          {
            di.Delete(true);
            di = null;
          }
          catch(Exception ex)
          {
            CydemexEventLog.EventLogWriteWarning(string.Format("Ett försök att installera ny version av SqlCeRuntime misslyckades. Kontollera att filerna/mappen {0} inte är låsta av något program.",_sqlCeRuntimeBinaryFolder), ex);
          }
        }

      return (di == null || di.Exists==false);

    }

    /// <summary>
    /// Any failure, including the missing-resource case below, is rethrown wrapped in a
    /// SqlCeRuntimeException with the original as inner exception.
    /// </summary>
    public static void Initialize()
    {
        try
        {
          // The provider entry is registered on every call, whether or not the binaries need
          // installing.
          var providerFactories = new DbProviderFactoryRepository();
          providerFactories.Add(new SqlCe35ProviderFactoryDescription());

          var assembly = Assembly.GetExecutingAssembly();

          // Every resource whose name contains SqlCeEngine is a file to install; the same list is
          // filtered again below for the PATH step.
          string[] resourceNames = 
                  assembly.GetManifestResourceNames()
                           .Where(res => res.IndexOf("SqlCeEngine", StringComparison.CurrentCultureIgnoreCase) > -1)
                           .ToArray<string>();

          if (DeleteSqlCeRuntimeIfVersionHasChanged())
          {
            CydemexEventLog.EventLogWriteInformation("SqlCeRuntime installeras...");
            FileInfo fi;

            foreach (var resourceName in resourceNames)
            {
              fi = GetTargetDirectoryFromAssemblyName(resourceName);
              fi.Directory.Create();
              using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
              {
                var data = new byte[s.Length];
                s.Read(data, 0, data.Length);
                File.WriteAllBytes(fi.FullName, data);
              }
            }


            //sätt access

            try
            {
              
              // Create a security identifier for the Everyone group.  
              SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

              // Create a new access control rule to allow everyone to  
              // read and execute the folder.  
              FileSystemAccessRule everyoneFileSystemAccessRule =
                new FileSystemAccessRule(everyone, 
                                         FileSystemRights.ReadAndExecute,
                                         AccessControlType.Allow);

              // Failing to grant Everyone read and execute on the install folder only logs a
              // warning, and installation continues.
              FileSecurity fSecurity = File.GetAccessControl(_sqlCeRuntimeBinaryFolder);
              // Add the FileSystemAccessRule to the security settings.  
              fSecurity.AddAccessRule(everyoneFileSystemAccessRule);

              // Set the new access settings.  
              File.SetAccessControl(_sqlCeRuntimeBinaryFolder, fSecurity);

            }
            catch (Exception exception)
            {
              CydemexEventLog.EventLogWriteWarning("Försök att sätta Everyone rättigheter på SqlCeRuntime misslyckades.", exception);
            }

            // Saving the embedded config last means an install that stops earlier leaves no
            // installed config, so the next run compares against Guid.Empty and installs again.
            ReadSqlCeRuntimeVersionFormEmbeddedConfigurationFile(true);
            CydemexEventLog.EventLogWriteInformation(string.Format("SqlCeRuntime installerat till {0}!", _sqlCeRuntimeBinaryFolder));

          }

          // Keeps the System.Data.SqlServerCe.dll resources for the current architecture; with
          // none the method throws.
          string[] resourceItems = resourceNames
                                  .Where(res => res.IndexOf("System.Data.SqlServerCe.dll", StringComparison.CurrentCultureIgnoreCase) > -1
                                           && res.IndexOf(_architecture, StringComparison.CurrentCultureIgnoreCase) > -1)
                                  .ToArray();

          if (resourceItems.Length > 0)
          {
            string envPath = Environment.GetEnvironmentVariable("PATH");
            for (int i = 0; i < resourceItems.Length; i++)
            {
              var fi = GetTargetDirectoryFromAssemblyName(resourceItems[i]);
              // The substring test avoids prepending the same folder twice; PATH changes only for
              // this process.
              if (!envPath.Contains(fi.Directory.FullName))
              {
                envPath = fi.Directory.FullName + ";" + envPath;
                Environment.SetEnvironmentVariable("PATH", envPath);
              }
            }
          }
          else
            throw new SqlCeRuntimeException("Det gick inte att hitta någon resurs innehållande System.Data.SqlServerCe.",true);
          
        }
        catch (Exception ex)
        {
            throw new SqlCeRuntimeException("Ett fel har inträffat när SqlCeRuntime skulle installeras.", ex, true);
        }
    }

    /// <summary>
    /// Returns the architecture folder under the install folder when some resource name contains
    /// assemblyName, otherwise an empty string.
    /// </summary>
    static string GetSqlCeRuntimeBinaryPath(string assemblyName)
    {
      string path = string.Empty;
      var assembly = Assembly.GetExecutingAssembly();
      string resource = assembly.GetManifestResourceNames().FirstOrDefault(res => res.IndexOf(assemblyName, StringComparison.CurrentCultureIgnoreCase) > -1);
      if (resource.Length > 0)
        path = Path.Combine(_sqlCeRuntimeBinaryFolder, _architecture);

      return path;
    }

    /// <summary>
    /// Maps a resource name to its install path: the namespace prefix is removed, the rest is split
    /// on dots into at most two parts with empty parts dropped, and the parts become subfolder and
    /// file name. For example the remainder .X86.engine.dll gives X86 and engine.dll, so the file
    /// lands in the X86 folder under the install folder.
    /// </summary>
    static FileInfo GetTargetDirectoryFromAssemblyName(string assemblyName)
    {
      int count = 2;
      string[] arr = assemblyName.Replace("Cydemex.TalroZa.SqlServerCe.SqlCeEngine.v35","").Split(new char[] { '.' }, count, StringSplitOptions.RemoveEmptyEntries);
   
      string path = Path.Combine(_sqlCeRuntimeBinaryFolder, string.Join(@"\", arr));

      return new FileInfo(path);
    }

    /// <summary>
    /// Handles only names whose simple name plus .dll exists in the architecture folder and returns
    /// null otherwise, so normal resolution failure follows. The simple name is the text before the
    /// first comma, so a display name such as System.Data.SqlServerCe, Version=... is looked up as
    /// System.Data.SqlServerCe.dll.
    /// </summary>
    static Assembly SqlCeRuntime_AssemblyResolve(object sender, ResolveEventArgs args)
    {
      Assembly assembly = null;
      string name = args.Name.Contains(',') ? args.Name.Substring(0, args.Name.IndexOf(',')) + ".dll" : args.Name;
        
      /*** LÄS IN FILEN FRÅN BINÄRFILS ARKITEKTURSPECIFIKA KATALOG ***************************************/
      string path = Path.Combine(_sqlCeRuntimeBinaryFolder, _architecture);
      var fi = new FileInfo(Path.Combine(path, name));
      
      if (fi.Exists)
      {
        try
        {
          // Detaching the handler keeps resolve requests raised during the load from reentering
          // it, and the finally reattaches it even when the load throws.
          AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(SqlCeRuntime_AssemblyResolve);
          assembly = LoadAssemblyFromFileInfo(fi.FullName);

        }
        catch (Exception ex)
        {
          throw new SqlCeRuntimeException(string.Format("Ett fel har inträffat när SqlCeRuntime fil {0} skulle laddas.", fi.FullName), ex, true);
        }
        finally
        {
          AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(SqlCeRuntime_AssemblyResolve);

        }
      }

      return assembly;
    }

    /// <summary>
    /// Loading from a byte array leaves the file unlocked by this load, and the resulting assembly
    /// has no location on disk.
    /// </summary>
    static Assembly LoadAssemblyFromFileInfo(string rawAssembly)
    {
      Assembly result = null;

      //read file
      byte[] assemblyData = File.ReadAllBytes(rawAssembly);
      result = Assembly.Load(assemblyData);

      return result;
    }

    /// <summary>
    /// Calls to this method are compiled only in DEBUG builds. It throws unless the AppDomain
    /// config file exists and holds at least one asm.v1 assemblyIdentity whose name starts with
    /// System.Data.SqlServerCe, each followed by a sibling element whose newVersion is 3.5.1.50.
    /// </summary>
    [Conditional("DEBUG")]
    static void IsConfigurationFileRightForCydemex()
    {
      string url = @"%agdaroot%\Common\Cydemex.TalroZa.SqlServerCe\readme.txt";

      if (File.Exists(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile) == false)
        throw new SqlCeRuntimeException(string.Format("Appdomänen saknar konfigurationsfil. Denna är nödvändig när {0} ska ladda rätt version av SQLCE. Lägg till en konfigurationsfil och lägg till sektion beskriven i denna fil {1}.", typeof(Cydemex.TalroZa.SqlServerCe.SqlCeRuntime).FullName, url));

      
      var doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
      
      var nsMgr = new XmlNamespaceManager(doc.NameTable);
      nsMgr.AddNamespace("bindings", "urn:schemas-microsoft-com:asm.v1");
      XmlNodeList nodes = doc.SelectNodes("//bindings:assemblyIdentity[starts-with(@name, 'System.Data.SqlServerCe')]", nsMgr);

      // Finding no matching identity counts as a failure, as does the first one whose redirect
      // names another version.
      bool originalConfigXml = nodes.Count > 0;
      foreach (XmlNode node in nodes)
      {
        if (node.NextSibling.Attributes["newVersion"].Value != "3.5.1.50")
        {
          originalConfigXml = false;
          break;
        }
      }

      if(originalConfigXml==false)
      {
        string msg = string.Format("Konfigurationsfil {0} saknar viktigt inställning för att kunna ladda rätt version av {1}. Lägg till sektion beskriven i denna fil {2}",
                                   AppDomain.CurrentDomain.SetupInformation.ConfigurationFile,
                                   typeof(Cydemex.TalroZa.SqlServerCe.SqlCeRuntime).FullName,
                                   url);

        throw new SqlCeRuntimeException(msg);
      }


    }

  }
}
