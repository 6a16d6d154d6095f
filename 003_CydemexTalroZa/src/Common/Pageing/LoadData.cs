namespace Cydemex.TalroZa.Common.Pageing
{
	using System;
	using System.Data;
	
	/// <summary>
	/// Plain carrier. PageCount is whatever the filler stores and is not derived from Data.
	/// </summary>
	[Serializable]
	public class LoadData
	{
		/// <summary>
		/// Contains the loaded data.
		/// </summary>
		public DataTable Data;
		
		/// <summary>
		/// Contains the parameters that was passed 
		/// </summary>
		public DataTable Parameters;
		
		/// <summary>
		/// Contains the page count of the loaded data.
		/// </summary>
		public int PageCount;
	}
}
