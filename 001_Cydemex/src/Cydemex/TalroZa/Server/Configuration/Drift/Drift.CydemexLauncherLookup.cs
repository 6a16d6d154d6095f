/*
 * Holds plain data for launcher lookups: a lookup carries a list of entries, and each entry pairs
 * an alias name and an execution path with a collection of Active Directory user settings. No
 * property checks or copies its value; each stores and returns exactly what is set.
 */
using System.Collections.Generic;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings.Connections;

namespace Cydemex.TalroZa.Server.Configuration.Drift
{
	public class CydemexLauncherLookup
	{
		private List<CydemexLauncherLookupEntry> _CydemexLauncherLookupEntries;

		public List<CydemexLauncherLookupEntry> CydemexLauncherLookupEntries
		{
			get
			{
				return _CydemexLauncherLookupEntries;
			}
			set
			{
				_CydemexLauncherLookupEntries = value;
			}
		}


	}

	public class CydemexLauncherLookupEntry
	{
		private UserSettingsCollection _ActiveDirektoryUsers;
		private string _AliasName;
		private string _ExecutionPath;

		public CydemexLauncherLookupEntry() { }

		public UserSettingsCollection ActiveDirectoryUsers
		{
			get
			{
				return _ActiveDirektoryUsers;
			}
			set
			{
				_ActiveDirektoryUsers = value;
			}
		}

		public string AliasName
		{
			get
			{
				return _AliasName;
			}
			set
			{
				_AliasName = value;
			}
		}

		public string ExecutionPath
		{
			get
			{
				return _ExecutionPath;
			}
			set
			{
				_ExecutionPath = value;
			}
		}

		/// <summary>
		/// Returns AliasName, so the entry shows as its alias wherever it is turned into text; this
		/// is null while no alias has been set.
		/// </summary>
		public override string ToString()
		{
			return AliasName;
		}
	}

}
