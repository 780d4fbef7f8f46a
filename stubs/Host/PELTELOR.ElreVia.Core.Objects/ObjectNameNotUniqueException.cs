// Stands in for the host framework's ObjectNameNotUniqueException.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectNameNotUniqueException : Exception
	{
		public ObjectNameNotUniqueException(string stName)
			: base("An object of this name already exists: " + stName)
		{
		}
	}
}
