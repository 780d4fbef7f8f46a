// Stands in for the host framework's ReflectionHelper: it checks the interfaces of an object's type by name.
using System;

namespace PELTELOR.ElreVia.Utilities
{
	public static class ReflectionHelper
	{
		public static bool CheckImplementsInterface(object obj, string stInterfaceFullName)
		{
			if (obj == null)
				return false;
			foreach (Type type in obj.GetType().GetInterfaces())
			{
				if (type.FullName == stInterfaceFullName)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Whether the type is, derives from or implements the type with the full name; the named type need not be loaded.
		/// </summary>
		public static bool IsAssignableFrom(string stTypeFullName, Type type)
		{
			if (type == null)
				return false;
			for (Type t = type; t != null; t = t.BaseType)
			{
				if (t.FullName == stTypeFullName)
					return true;
			}
			foreach (Type t in type.GetInterfaces())
			{
				if (t.FullName == stTypeFullName)
					return true;
			}
			return false;
		}
	}
}
