// Stands in for the host framework's StorageIgnorableAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class StorageIgnorableAttribute : Attribute
	{
	}
}
