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
	}
}
