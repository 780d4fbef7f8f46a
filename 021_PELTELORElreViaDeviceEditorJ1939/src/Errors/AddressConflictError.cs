/*
 * Describes a device-address conflict by holding the shared address and the devices that use it.
 * Its message lists those devices' names, separated by commas, in the duplicate-address text. The
 * message is always an error and carries a fixed position of (0, 0), so it points at no particular
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    public class AddressConflictError : J1939ErrorBase
    {
        public byte AffectedAddress { get; }
        public List<IDeviceManagerInfo> AffectedDevices { get; }

        public AddressConflictError(int nProjectHandle, Guid objectGuid, byte byAffectedAddress, bool bCompileMessage, List<IDeviceManagerInfo> lAffectedDevices) : 
            base( nProjectHandle, objectGuid, bCompileMessage )
        {
            AffectedAddress = byAffectedAddress;
            // The caller's list is stored by reference, so later changes to it show up in Text.
            AffectedDevices = lAffectedDevices;
        }

        public override string Text
        {
            get
            {
                StringBuilder sbDevices = new StringBuilder();
                foreach (IDeviceManagerInfo deviceManagerInfo in AffectedDevices)
                {
                    // Entries that are null, or whose object is not an IDeviceObject, are left out
                    // of the names.
                    IDeviceObject device = deviceManagerInfo?.Object as IDeviceObject;

                    if (device == null) continue;

                    sbDevices.Append(device.MetaObject.Name);
                    // The separator is skipped only after the list's last element, found by
                    // reference comparison; for example, devices A, B and C give "A, B, C".
                    if (deviceManagerInfo != AffectedDevices[AffectedDevices.Count - 1])
                    {
                        sbDevices.Append(", ");
                    }
                }

                return string.Format(ErrorTexts.DuplicateAddress, AffectedAddress, sbDevices);
            }
        }

        public override Severity Severity
        {
            get
            {
                return Severity.Error;
            }
        }

        public override long Position
        {
            get
            {
                return MessagePositionHelper.EncodePosition(0, 0);
            }
        }
    }
}
