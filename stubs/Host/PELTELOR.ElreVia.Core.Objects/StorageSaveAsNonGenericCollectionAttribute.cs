// Stands in for the host framework's StorageSaveAsNonGenericCollectionAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class StorageSaveAsNonGenericCollectionAttribute : Attribute
	{
		public StorageSaveAsNonGenericCollectionAttribute(string stVersionRange)
		{
			VersionRange = stVersionRange;
		}

		public string VersionRange { get; }
	}
}
