/*
 * Decides whether a library is shown for a project. It finds the PLC device above the library
 * manager object, reads that device's identification and asks the constraints service whether the
 * display name is available to that PLC.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using CodeBase;
using PELTELOR.ElreVia.LibManObject;

namespace DeviceService
{
    [TypeGuid("{bd7d72c9-05ec-49ed-affb-31746c476776}")]
    internal class LibraryFilterProvider : ILibraryFilterProvider
    {
        public bool DisplayLibrary(Int32 nProjectHandle, Guid libManObjectGuid, String stDisplayName, bool bExpertMode)
        {
            var plcDevStub = DeviceHelper.GetPlcDeviceStubFromChild(nProjectHandle, libManObjectGuid);
            var devIdent = DeviceHelper.GetDeviceIdentification(plcDevStub);
            return AP.Deps.DeviceConstraintsService.VerifyLibraryIsAvailableToPlc(devIdent, stDisplayName);
        }
    }
}
