/*
 * Creates a new IED device object beneath an MMS client object in the primary project and fills it
 * from an IED description. TryCreate first looks up the newest device description for the
 * configured IED type and id; without one it shows an error and returns false. Otherwise it
 * creates the device, registers it under a fresh GUID and passes a stub of it to UpdateIED.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase;
using CodeObject;
using MMS.Client.Serializers;

namespace MMS.Client.IEDs
{
    [TypeGuid("{A542DEA7-D0F5-42C2-94B7-68151719FA2F}")]
    public class IEDFactory : IIEDFactory
    {
        public bool TryCreate(IMetaObjectStub mmsClientStub, IED ied)
        {
            IDeviceIdentification devIdent = GetIedDevIdent();
            if (devIdent == null)
            {
                AP.Deps.MessageError.Show(Strings.IedDontInstalledError);
                return false;
            }

            PELTELOR.ElreVia.DeviceObject.IDeviceObject mmsClientDevIdent = AP.Deps.DeviceHelper.CreateDevice(devIdent);
            var lGuid = Guid.NewGuid();
            int pHandle = ((IEngine)AP.Deps.Engine).Projects.PrimaryProject.Handle;
            AP.Deps.ObjectMgr.AddObject(pHandle, mmsClientStub.ObjectGuid, lGuid, mmsClientDevIdent, "IED", -1);
            IMetaObjectStub stub = Stubber.ToStub(pHandle, lGuid);
            AP.Deps.UpdateIED.Execute(stub, ied);
            return true;
        }

        private IDeviceIdentification GetIedDevIdent()
        {
            return CdsObjectsHelper.AP.Deps.GetNewestDeviceDescription.Execute(MmsConstants.IedDeviceType, MmsConstants.IedDeviceId)?.DeviceIdentification;
        }
    }
}
