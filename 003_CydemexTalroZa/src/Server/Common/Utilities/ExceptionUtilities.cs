using System;

namespace Cydemex.TalroZa.Server.Common.Utilities
{
	public static class ExceptionUtilities
	{
		/// <summary>
		/// Walks the exception and its InnerException chain and returns the first T that the
		/// predicate accepts, or null.
		/// </summary>
		public static T FindDerivedExceptionType<T>(Exception exception, Func<T, bool> predicate) where T : Exception
		{
			for (Exception e = exception; e != null; e = e.InnerException)
			{
				T candidate = e as T;
				if (candidate != null && predicate(candidate))
					return candidate;
			}
			return null;
		}
	}
}
