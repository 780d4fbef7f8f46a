using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Nexto.CodeObjectExtended
{
	/// <summary>
	/// Puts a device in the redundant area unless the redundancy object of its application lists it
	/// among the non-redundant areas.
	/// </summary>
	[TypeGuid("{03283DD9-AD31-4FE1-8530-D5C7C8832215}")]
	public sealed class RedundantDeviceConstraints : IRedundantDeviceConstraints
	{
		public bool ShouldAllocateInRedundantArea(IMetaObjectStub deviceStub)
		{
			var redundancyObject = RedundantAreaAddressProvider.GetRedundancyObject(deviceStub);
			return redundancyObject != null
				&& !redundancyObject.NonRedundantAreas.Any(area => area.ObjectGuid == deviceStub.ObjectGuid);
		}
	}
}
