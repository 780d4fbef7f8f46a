/*
 * Decides which device descriptions the catalogue hides. The overload with a context checks three
 * cases in order and returns true with `bDoNotShowDevice` set when one applies. The overload
 * without a context always returns false and never hides anything.
 */
namespace SafetySupport
{
	using System;
	using Evsatro.Devices.ShapeControllers.Modules;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceObject;

	[TypeGuid("{8dc6e373-3b51-445a-80b8-d138ab972057}")]
	public class DeviceCatalogueFactory : IDeviceCatalogueFactory2
	{
		public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
		{
			bDoNotShowDevice = false;
			return false;
		}

		public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context)
		{
			bDoNotShowDevice = false;
			// The first case hides any description whose identification id equals
			// `NX3810.DeviceIdentificationId`.
			if (devdesc.DeviceIdentification.Id == NX3810.DeviceIdentificationId)
			{
				bDoNotShowDevice = true;
				return true;
			}

			// `mos` may be null; only when a stub is given is it hidden if its object is recorded
			// as imported in its project.
			if (mos != null && ObjectsImportedManager.Instance.IsObjectImported(mos.ProjectHandle, mos.ObjectGuid))
			{
				bDoNotShowDevice = true;
				return true;
			}

			if (Array.IndexOf(devdesc.DeviceInfo.Categories, 101036) >= 0)
			{
				bDoNotShowDevice = true;
				return true;
			}

			return false;
		}
	}
}
