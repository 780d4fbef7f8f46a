// Stands in for the host framework's StorageDefaultValueEmptyCollectionAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class StorageDefaultValueEmptyCollectionAttribute : Attribute
	{
	}
}
