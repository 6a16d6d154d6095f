using System;

namespace Cydemex.TalroZa.Server.Common.Utilities
{
	public partial class EnumUtilities
	{
		/// <summary>
		/// Combines the flag values: mode 0 gives their union (OR), mode 1 their intersection
		/// (AND). The result has the enum type of the first value.
		/// </summary>
		public static object GetEnumUnionOrIntersect(int mode, object[] values)
		{
			if (values == null || values.Length == 0)
				return 0;
			int result = Convert.ToInt32(values[0]);
			for (int i = 1; i < values.Length; i++)
			{
				if (mode == 0)
					result |= Convert.ToInt32(values[i]);
				else
					result &= Convert.ToInt32(values[i]);
			}
			return values[0] is Enum ? Enum.ToObject(values[0].GetType(), result) : result;
		}
	}
}
