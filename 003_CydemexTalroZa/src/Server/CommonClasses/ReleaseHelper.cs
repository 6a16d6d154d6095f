/*
 * Clears an IReleasable object's reference-type fields by reflection, visiting every class from
 * its runtime type up to MarshalByRefObject or object, which are left out. With recursive set, any
 * field value that is itself IReleasable is released first, then the field is set to null.
 * ReleaseVisited is set before any field is touched, so reference cycles end and a repeat call
 * does nothing while the flag stays true.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Cydemex.TalroZa.Server.CommonClasses
{
	/// <summary>
	/// Class for releasing references
	/// </summary>
	public static class ReleaseHelper
	{
		/// <summary>
		/// Examines an object for releasing
		/// </summary>
		/// <param name="ObjectToRelease">The object to release</param>
		public static void ReleaseReferences(bool recursive, IReleasable ObjectToRelease)
		{
			if(!ObjectToRelease.ReleaseVisited)
			{
				ObjectToRelease.ReleaseVisited = true;

				List<Type> Types = getObjectTypes(ObjectToRelease);

				foreach (Type _type in Types)
				{
					// Private fields come back only from their declaring type, so each class in
					// the chain is queried.
					FieldInfo[] fields = _type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

					foreach (FieldInfo fetchedfield in fields)
					{
						if (!fetchedfield.FieldType.IsValueType)
						{
							object fetchedObject = fetchedfield.GetValue(ObjectToRelease);

							if (fetchedObject != null)
							{
								if (recursive)
								{
									IReleasable RelObject = fetchedObject as IReleasable;

									if (RelObject != null)
									{
										// A failing nested release is ignored so the remaining
										// fields still get cleared.
										try
										{
											RelObject.ReleaseReferences(recursive);
										}
										catch { }
									}
								}

								try
								{
									fetchedfield.SetValue(ObjectToRelease, null);
								}
								catch 
								{

								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Helper method
		/// </summary>
		/// <param name="releasableObject">The releasable object</param>
		/// <returns>The list of types</returns>
		private static List<Type> getObjectTypes(IReleasable releasableObject)
		{
			List<Type> ret = new List<Type>();
			Type _type = releasableObject.GetType();
			// For a subclass of ReleasableMarshalByRefObject this yields the subclass,
			// ReleasableMarshalByRefObject and DiscriminatoryMarshalByRefObject.
			do
			{
				ret.Add(_type);
				_type = _type.BaseType;
			}
			while (_type != typeof(MarshalByRefObject) && _type != typeof(object));

			return ret;
		}
	}
}
