using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Cydemex.TalroZa.Server.Common.Utilities
{
	public static class ReflectionUtilities
	{
		/// <summary>
		/// The concrete classes in the assembly that derive from baseType.
		/// </summary>
		public static IEnumerable<Type> FindDerivedTypes(Assembly assembly, Type baseType)
		{
			return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t != baseType && baseType.IsAssignableFrom(t));
		}
	}
}
