/*
 * Keeps the list of database aliases in an XML file under the common application data folder. Each
 * alias is a TAliasInfo with server, database, encrypted user name and password, and a guid
 * ticket. The list is read lazily on first access and cached, and UpdateAliases drops the cache so
 * the next access rereads the file. Lookups by name ignore case; add, replace, rename, delete and
 * set operations change the cached list and then rewrite the whole file through SaveAliases. Most
 * methods log errors through uCommonFunctions and return a default instead of throwing, while the
 * ticket lookups let exceptions through.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Text;

using Cydemex.TalroZa.Server.Common;

namespace Cydemex.TalroZa.Server.Configuration.ServerMonitor
{
	/*
	 * Objekthanteraren används av manager och servers konfigurerings-processer
	 * Eftersom objekthanteraren bör hanteras med låsningsmekanismer används sällan
	 * get och set propertys. Istället använder man get_AliasName(int Index) och 
	 * set_Value(string AliasName, string Key, string value) respektive
	 * get_Value(string AliasName, string Key) för att få fram olika 
	 * värden. 
	 */

	public class  CoAliasManager
	{
		private ArrayList aliases = null;
		/// <summary>
		/// Loads on first access. A missing file gives an empty list, and an existing one is
		/// deserialized and then given guids where they are missing. If loading throws, the error
		/// is logged and null is returned, so callers that touch Count fail into their own catch.
		/// </summary>
		private ArrayList m_Aliases 
		{
			get
			{
				ArrayList returnResult = null;
				
				if(this.aliases == null)
				{
					try
					{

						string FileName = ConfigFilename;
						if(File.Exists(FileName))
						{
							lock(CoAliasManager.serializer) 
							{
								using(FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
								{
									aliases = (ArrayList)serializer.Deserialize(fs);
								}
							}

							// Runs after aliases is assigned, so its reads of m_Aliases return the
							// loaded list instead of loading again.
							DatabaseAliasManager();
						}
						else
							aliases = new ArrayList();
					}
					catch(Exception ex)
					{
						uCommonFunctions.ErrorTraceCheck("CoAliasManager.GetM_Aliases", "Ett fel uppstod när alias skulle hämtas", ex);
					}
				}
				returnResult = aliases;
				return returnResult;
			}
		}

		/// <summary>
		/// Gives every alias with a null Guid a new one and saves once if any changed, so each
		/// alias has a ticket that GetAliasInfo(Guid) can find.
		/// </summary>
		private void DatabaseAliasManager()
		{
			bool doUpdate = false;
			for(int i = 0; i < m_Aliases.Count; i++)
			{
				TAliasInfo ai = (TAliasInfo)m_Aliases[i];
				if(ai.Guid == null)
				{
					ai.Guid = Guid.NewGuid().ToString();
					doUpdate = true;
				}
			}

			if (doUpdate)
			{
				this.SaveAliases();
			}
		}
		/// <summary>
		/// Returnerar antalet aliaser.
		/// </summary>
		public int AliasCount
		{
			get
			{
				int returnResult = 0;
				try
				{
					// A null list from a failed load throws here and is reported as 0.
					returnResult = this.m_Aliases.Count;
				}
				catch
				{
					returnResult = 0;
				}
				return returnResult;
			}
		}
		public static string ConfigPath {
			get { 
				// A folder under the machine-wide common application data folder, not a per-user
				// one.
				return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Cydemex\\TalroZa\\Server");
			}
		}
		public static string ConfigFilename {
			get { 
				return Path.Combine(CoAliasManager.ConfigPath, "DatabasAlias.xml");
			}
		}
	
		/// <summary>
		/// Shared by loading and saving, and every use locks on it; TAliasInfo is passed as an
		/// extra type so the ArrayList items can be serialized.
		/// </summary>
		private static XmlSerializer serializer = new XmlSerializer(typeof(ArrayList), new Type[]{typeof(TAliasInfo)});

		public void GetSettingsForAlias(string AliasName, out EnumDatabaseType DatabaseType, out string DataSourceName, out string Servername, out string Databasename, out string UserName, out string Password, out Guid AliasTicket)
		{
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}

			// Outputs get defaults first, so when the lookup or decryption fails the caller
			// receives these values for any output not yet assigned.
			DatabaseType = EnumDatabaseType.Unknown;
			DataSourceName = Servername = Databasename = UserName = Password = String.Empty;

			AliasTicket = Guid.Empty;

			EncryptionHelper ee;
			TAliasInfo ai;
			try
			{
				ee = EncryptionHelper.GetEncryptionHelper();
				ai = GetAliasInfo(AliasName);

				DatabaseType = EnumDatabaseType.MSSQL;
				Servername = ai.ServerName;	
				Databasename = ai.DatabaseName;
				UserName = ee.DeCrypt(ai.UserName);
				Password = ee.DeCrypt(ai.Password);
				AliasTicket = new Guid(ai.Guid);

				return;
			}
			catch(Exception e)
			{
				uCommonFunctions.ErrorTraceCheck("CoAliasManager.GetSettingsForAlias", "Ett fel uppstod vid läsning av alias", e);
				return;
			}
		}

		public void GetSettingsForTicket(Guid ticket, out string ServerName, out string Database, out string DbUserName, out string DbPassword)
		{
			// Guid.Empty is rejected at once; for any other ticket, a lookup or decryption failure
			// is not caught and reaches the caller.
			if( ticket != Guid.Empty)
			{
				EncryptionHelper eh = EncryptionHelper.GetEncryptionHelper();
				TAliasInfo ai = GetAliasInfo(ticket);

				ServerName = ai.ServerName;
				Database = ai.DatabaseName;
				DbUserName = eh.DeCrypt(ai.UserName);
				DbPassword = eh.DeCrypt(ai.Password);

				return;
			}
			else
			{
				throw new Exception("Kan inte hitta alias med guid " + ticket.ToString() + ".");
			}
		}

		public void UpdateAlias(string AliasName, EnumDatabaseType DatabaseType, string DataSourceName, string Servername, string Databasename, string UserName, string Password)
		{
			if (Password == null)
			{
				Password = String.Empty;
			}
			if (UserName == null)
			{
				UserName = String.Empty;
			}
			if (Databasename == null)
			{
				Databasename = String.Empty;
			}
			if (Servername == null)
			{
				Servername = String.Empty;
			}
			if (DataSourceName == null)
			{
				DataSourceName = String.Empty;
			}
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}

			try
			{
				EncryptionHelper ee = EncryptionHelper.GetEncryptionHelper();
				// An existing alias keeps its other values and its guid, so tickets already handed out stay valid.
				TAliasInfo ai = AliasExists(AliasName) ? GetAliasInfo(AliasName) : new TAliasInfo();
				// The upper-cased name only has to be non-empty for SetAliasInfo to store the
				// alias; SetAliasInfo then writes the name back as passed in.
				ai.Name = AliasName.ToUpper();
				ai.ServerName = Servername;
				ai.DatabaseName = Databasename;
				ai.Guid = ai.Guid ?? Guid.NewGuid().ToString();
				ai.UserName = ee.EnCrypt(UserName);
				ai.Password = ee.EnCrypt(Password);

				// For an existing alias this is the same object: SetAliasInfo removes it, adds it
				// back at the end of the list and saves after each step.
				SetAliasInfo(AliasName, ai);
			}
			catch(Exception e)
			{
				uCommonFunctions.ErrorTraceCheck("CoAliasManager.UpdateAlias", "Kunde inte uppdatera alias", e);
			}
		}
		
		public void RenameAlias(string AliasName, string NewName)
		{
			if (NewName == null)
			{
				NewName = String.Empty;
			}
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}

			try
			{
				for(int i = 0; i < m_Aliases.Count; i++)
				{
					// The stored name must equal AliasName exactly, including case, while the new
					// name is checked against existing names ignoring case; the file is saved
					// after each rename.
					if( ((TAliasInfo)m_Aliases[i]).Name.Equals(AliasName) && !AliasExists(NewName) )
					{
						((TAliasInfo)m_Aliases[i]).Name = NewName;
						SaveAliases();
					}
				}
			}
			catch(Exception e)
			{
				uCommonFunctions.ErrorTraceCheck("CoAliasManager.RenameAlias", "Kunde inte döpa om alias", e);
			}
		}

		private void SetAliasInfo(string aliasName, TAliasInfo alias)
		{
			if (aliasName == null)
			{
				aliasName = String.Empty;
			}
			// An empty name stores nothing. Any alias with the same name, ignoring case, is
			// deleted first, so the list keeps one entry per name.
			if (alias.Name.Length > 0)
			{
				try
				{
					if(AliasExists(aliasName))
					{
						DeleteAlias(aliasName);
					}
					alias.Name = aliasName;
					if (alias.Guid == String.Empty)
					{
						alias.Guid = Guid.NewGuid().ToString();
					}
					m_Aliases.Add(alias);
					SaveAliases();
				}
				catch(Exception ex)
				{
					uCommonFunctions.ErrorTraceCheck("CoAliasManager.SetAliasInfo", "Kunde inte sätta information om alias", ex);
				}
			}
		}

		/// <summary>
		/// Scans the whole list and keeps the last match, ignoring case; with no match it starts an
		/// error trace and returns null.
		/// </summary>
		public TAliasInfo GetAliasInfo(string alias)
		{
			if (alias == null)
			{
				alias = String.Empty;
			}
			TAliasInfo returnResult = null;
			returnResult = null;
			try
			{
				for(int i = 0; i < m_Aliases.Count; i++)
				{
					if( ((TAliasInfo)m_Aliases[i]).Name.ToUpper().Equals(alias.ToUpper()))
					{
						returnResult = ((TAliasInfo)m_Aliases[i]);
					}
				}
				if(returnResult == null)
				{
					uCommonFunctions.ErrorTraceStart("Alias " + alias + " kunde ej hittas.");
				}
			}
			catch (Exception ex)
			{
				uCommonFunctions.ErrorTraceCheck("CoAliasManager.GetAliasInfo", "Ett fel uppstod när information om alias skulle hämtas", ex);
			}
			return returnResult;
		}

		/// <summary>
		/// Returns the first alias whose guid text parses to the ticket; a guid that does not parse
		/// throws out of the method, and no match returns null.
		/// </summary>
		private TAliasInfo GetAliasInfo(Guid ticket)
		{
			TAliasInfo returnResult = null;

			try
			{
				for(int i = 0; i < m_Aliases.Count; i++)
				{
					TAliasInfo ai = (TAliasInfo)m_Aliases[i];
					Guid guest = new Guid(ai.Guid);

					if( ticket.Equals(guest))
					{
						returnResult = ai;
						break;
					}
				}
			}
			catch
			{
				throw;
			}

			return returnResult;
		} 
	
		public void UpdateAliases()
		{
			try 
			{
				// Only drops the cache; the file is reread on the next access, so unsaved changes
				// to the cached list are lost.
				aliases = null;
			}
			catch(Exception ex)
			{
				uCommonFunctions.ErrorTraceCheck("CoAliasManager.UpdateAliases", "Ett fel uppstod när alias skulle läsas om", ex);
			}
		}

	
		public void DeleteAlias(string AliasName)
		{
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}
			try
			{
				int i;
				int count;
				bool stop = false;
				// Removes just the first match, ignoring case, and saves; the stop flag ends the
				// loop at once, so the count taken at the start stays valid.
				for(i = 0, count = m_Aliases.Count; i < count && !stop; i++)
				{
					if( ((TAliasInfo)m_Aliases[i]).Name.ToUpper().Equals(AliasName.ToUpper()))
					{
						m_Aliases.RemoveAt(i);
						SaveAliases();
						stop = true;
					}
				}
			}
			catch(Exception ex)
			{
				uCommonFunctions.ErrorTraceCheck("CoAliasManager.DeleteAlias", "Ett fel uppstod vid radering av alias", ex);
			}
		}

		public bool AliasExists(string AliasName)
		{
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}
				bool returnResult = false;
				returnResult = false;
				try
				{
					for(int i = 0; i < m_Aliases.Count; i++)
					{
						if( ((TAliasInfo)m_Aliases[i]).Name.ToUpper().Equals(AliasName.ToUpper()))
						{
							returnResult = true;
						}
					}
				}
				catch(Exception ex)
				{
					uCommonFunctions.ErrorTraceCheck("CoAliasManager.AliasExists", "Ett fel uppstod vid kontroll om aliaset finns", ex);
				}
				return returnResult;
		}

		/// <summary>
		/// An index out of range, or a failed load, gives an empty string instead of an exception.
		/// </summary>
		public string get_AliasName(int Index)
		{
			string returnResult = String.Empty;
				try
				{
					returnResult = ((TAliasInfo)m_Aliases[Index]).Name;
				}
				catch
				{
					returnResult = "";
				}
				return returnResult;
		}

		public string get_Value(string AliasName, string Key)
		{
			if (Key == null)
			{
				Key = String.Empty;
			}
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}
				string returnResult = String.Empty;
				returnResult = "";
				try
				{
					if (AliasExists(AliasName))
					{
						TAliasInfo ai = GetAliasInfo(AliasName);
						// Key names a field declared on TAliasInfo itself, public or not;
						// properties are not found by GetField. A missing alias, an unknown field
						// or a null field value all give an empty string.
						returnResult = ai.GetType().InvokeMember(Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, ai, null ).ToString();
					}
				}
				catch(Exception ex)
				{
					uCommonFunctions.ErrorTraceCheck("CoAliasManager.get_Value", "Ett fel uppstod när information om alias skulle hämtas", ex);
				}
				return returnResult;
		}

		public void set_Value(string AliasName, string Key, string value)
		{
			if (value == null)
			{
				value = String.Empty;
			}
			if (Key == null)
			{
				Key = String.Empty;
			}
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}

				try
				{
					if(AliasExists(AliasName))
					{
						TAliasInfo ai = GetAliasInfo(AliasName);
						// Writes the field named by Key with the string value, saves the whole
						// list, then drops the cache so the next read comes from the saved file.
						ai.GetType().InvokeMember(Key, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | BindingFlags.SetField | System.Reflection.BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, ai, new string[]{value}  );
						SaveAliases();
						UpdateAliases();
					}
				}
				catch(Exception ex)
				{
					uCommonFunctions.ErrorTraceCheck("CoAliasManager.SetAliasInfo", "Kunde inte sätta information om alias", ex);
				}
		}

		#region Properties related to alias.
		
		public bool get_CydemexTester(string AliasName)
		{
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}
				bool returnResult = false;
				// get_Value gives an empty string for a missing alias or field, and bool.Parse of
				// that throws FormatException to the caller; stored text must read True or False.
				returnResult = bool.Parse(get_Value(AliasName, "CydemexTester"));
				return returnResult;
		}

		public void  set_CydemexTester(string AliasName, bool value)
		{
				set_Value(AliasName, "CydemexTester", value.ToString());
		}

		public string get_AliasID(string AliasName)
		{
				return  get_Value(((AliasName != null) ? AliasName : String.Empty), "AliasID");
		}

		public void  set_AliasID(string AliasName, string value)
		{
			if (value == null)
			{
				value = String.Empty;
			}
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}
				set_Value(AliasName, "AliasID", value);
		}

		public string get_KundNummer(string AliasName)
		{
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}
				string returnResult = String.Empty;
				returnResult =  get_Value(AliasName, "KundNummer");
				return returnResult;
		}

		public void  set_KundNummer(string AliasName, string value)
		{
			if (value == null)
			{
				value = String.Empty;
			}
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}
				set_Value(AliasName, "KundNummer", value);
		}
	
		public bool get_ObjectTimer(string AliasName)
		{
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}
				bool returnResult = false;
				returnResult = bool.Parse(get_Value(AliasName, "ObjectTimer"));
				return returnResult;
		}

		public void  set_ObjectTimer(string AliasName, bool value)
		{
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}
				set_Value(AliasName, "ObjectTimer", value.ToString());
		}
		
		public bool get_ReportErrorToCydemex(string AliasName)
		{
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}
				bool returnResult = false;
				returnResult = bool.Parse(get_Value(AliasName, "ReportErrorToCydemex"));
				return returnResult;
		}
		public void  set_ReportErrorToCydemex(string AliasName, bool value)
		{
			if (AliasName == null)
			{
				AliasName = String.Empty;
			}
				set_Value(AliasName, "ReportErrorToCydemex", value.ToString());
		}

		#endregion

		public void SaveAliases()
		{
			string FileName;
			StreamWriter sw = null;
			// Writes only when a list is loaded, so a manager that never read the file cannot
			// replace it with an empty list.
			if(aliases != null)
			{
				try 
				{
					FileName =	ConfigFilename;
					
					// Creates the folder first, since a missing file gives an empty list and the
					// folder may not exist yet.
					if(!Directory.Exists(ConfigPath))
						Directory.CreateDirectory(ConfigPath);
					
					// Overwrites the file with the full list in ISO-8859-1; the writer is closed
					// in finally even if serialization fails.
					sw = new StreamWriter(FileName, false, Encoding.GetEncoding("iso-8859-1"));
					lock(CoAliasManager.serializer) 
					{
						serializer.Serialize(sw, this.m_Aliases);
					}
				}
				catch(Exception ex)
				{
					uCommonFunctions.ErrorTraceCheck("CoAliasManager.SaveAliases", "Ett fel uppstod när alias skulle hämtas", ex);
				}
				finally
				{
					if(sw != null)
						sw.Close();
				}
			}
		}
	}
}
