namespace Cydemex.TalroZa.Server.CommonClasses
{
	/// <summary>
	/// Class for handling the global unit tesing flag
	/// </summary>
	public static class UnitTesting
	{
		/// <summary>
		/// Flag denoting that unit testing has been enabled
		/// </summary>
		private static bool unitTestingEnabled = false;

		/// <summary>
		/// Returns whether this application is unit tested or not
		/// </summary>
		public static bool Enabled
		{
			get
			{
				return unitTestingEnabled;
			}
			set
			{
				// One process-wide value for all callers and threads; false until something sets
				// it.
				unitTestingEnabled = value;
			}
		}
	}
}
