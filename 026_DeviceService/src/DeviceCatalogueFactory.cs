/*
 * Decides whether a device description should be hidden when adding a device under a given object.
 * The context-free Match overload never hides anything. The context-aware overload hides a device
 * in the PLC-check contexts when a parent-child rule applies and rejects it. In the auto-device
 * context it hides the device when the object is not that device.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeObject;
namespace DeviceService
{
	[TypeGuid("{9d4e8c61-45ca-4f80-a704-e7d4aaa4a77e}")]
	public class DeviceCatalogueFactory : IDeviceCatalogueFactory2, IDeviceCatalogueFactory
	{
		public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
		{
			bDoNotShowDevice = false;
			return false;
		}

		public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice, AddDeviceContext context)
		{
			if (mos == null || devdesc == null)
			{
				bDoNotShowDevice = false;
				return false;
			}
			IDeviceIdentification deviceIdentification = devdesc.DeviceIdentification;
			switch (context)
			{
			case AddDeviceContext.CheckNotAddingPlc:
			case AddDeviceContext.CheckAddingPlc:
			case AddDeviceContext.CheckAssocViaInstantiation:
			{
				IDeviceIdentification plcDeviceIdentificationFrom = Finder.GetPlcDeviceIdentificationFrom(mos);
				bool ruleApplies;
				bool parentChildAcceptable;
				// If any custom claims the object, the check uses the parent's identification and
				// the object viewed as an explicit connector. Otherwise it uses the PLC
				// identification found from the object.
				if (AP.Deps.TryCreateDeviceCatalogueCustoms().Any((IDeviceCatalogueCustom c) => c.IsRelationshipForParent(mos)))
				{
					IDeviceIdentification parentDeviceIdentification = Devicer.GetDeviceIdentification(mos.GetParent());
					IExplicitConnector explicitConnector = mos.To<IExplicitConnector>(false);
					ruleApplies = AP.Deps.DeviceConstraintsService.VerifyParentChildRelationshipForPlc(parentDeviceIdentification, explicitConnector, deviceIdentification, out parentChildAcceptable);
				}
				else
				{
					ruleApplies = AP.Deps.DeviceConstraintsService.VerifyParentChildRelationshipForPlc(plcDeviceIdentificationFrom, mos, deviceIdentification, out parentChildAcceptable);
				}
				// A rule that does not apply leaves the device shown, and the return value always
				// equals the out flag.
				bDoNotShowDevice = ruleApplies && !parentChildAcceptable;
				return bDoNotShowDevice;
			}
			case AddDeviceContext.CheckIsAutoDevice:
				if (!Devicer.IsDevice(mos, deviceIdentification.Type, deviceIdentification.Id))
				{
					bDoNotShowDevice = true;
					return true;
				}
				break;
			}
			bDoNotShowDevice = false;
			return false;
		}
	}
}
