using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cydemex.TalroZa.Server.CommonClasses
{
	/// <summary>
	/// A more discriminatory object
	/// </summary>
	public class DiscriminatoryMarshalByRefObject : System.MarshalByRefObject
	{
		/// <summary>
		/// Internal auto-add setting
		/// </summary>
		private static bool AutoAddWhiteList = false;

		/// <summary>
		/// Internal setting for enabling the class
		/// </summary>
		private static bool Enabled = false;

		/// <summary>
		/// Internal setting that makes the class throw an exception
		/// if the whitelist doesn't have an entry
		/// </summary>
		private static bool ThrowExceptionForNoWhiteListItems = false;

		/// <summary>
		/// The whitelist, for the MarshalByRefObjects
		/// that are considered OK to be passed over to the clients
		/// </summary>
		public static Dictionary<string, bool> WhiteList { get; private set; }

		/// <summary>
		/// Returns whether the current class is white listed or not
		/// </summary>
		private bool IsClassWhiteListed
		{
			get
			{
				Type type = this.GetType();

				bool ret = false;

				// Only entries whose value is true count. Keys are regular expressions matched
				// against the type name without its namespace.
				var items = from KeyValuePair<string, bool> item in WhiteList
							where item.Value.Equals(true)
							select item.Key;
				
				foreach (string item in items)
				{
					if (Regex.IsMatch(type.Name, item))
					{
						ret = true;
						break;
					}
				}
				
				return ret;
			}
		}

		/// <summary>
		/// Overrides the lifetime service function, and checks the white list before returning
		/// </summary>
		/// <returns>Current lifetimeservice</returns>
		public override object InitializeLifetimeService()
		{
			// With Enabled false, as the static constructor sets it, the whitelist is never
			// consulted.
			if (Enabled && !IsClassWhiteListed)
			{
				// Exact-name pattern stored with false, so it is listed but still refused until
				// its value is set to true.
				string predictionstring = "^" + this.GetType().Name + "$";

				if (AutoAddWhiteList)
				{
					if (WhiteList.ContainsKey(predictionstring) == false)
						WhiteList.Add(predictionstring, false);
				}
				
				string errormessage = String.Format("Ogiltigt marshalByRefObject {0}, du får inte skickad detta objekt över remoting.\n\nEndast Fo'n är godkända som marshalByRefObject's, se till att skicka ett serializerbart objekt istället.",
					this.GetType().FullName);

				// Without ThrowExceptionForNoWhiteListItems the message is built but nothing is
				// thrown.
				if(ThrowExceptionForNoWhiteListItems)
					throw new DiscriminatoryMarshalByRefObjectException(errormessage);
			}

			return base.InitializeLifetimeService();
		}

		/// <summary>
		/// Static constructor that sets up the whitelist
		/// </summary>
		static DiscriminatoryMarshalByRefObject()
		{
			Enabled = false;
			ThrowExceptionForNoWhiteListItems = false;

			WhiteList = new Dictionary<string, bool>();
			// For example, this matches FoOrder and TFoOrder, but not Foorder, because an
			// upper-case letter must follow Fo.
			WhiteList.Add("^T?Fo[A-Z]+.*$", true);
			WhiteList.Add("^TCydemexServerAutoObject$", true);
			WhiteList.Add("^UtdataConnector$", true);
			WhiteList.Add("^ConfigurationManager$", true);
			WhiteList.Add("^CydemexServerConnectionManager$", true);
			WhiteList.Add("^CydemexServerConnectionCrudOperationManager$", true);
		}

		/// <summary>
		/// Default trunk constructor
		/// </summary>
		public DiscriminatoryMarshalByRefObject()
		{
		}
	}
}
