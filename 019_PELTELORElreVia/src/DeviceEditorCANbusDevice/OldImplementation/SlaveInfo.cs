/*
 * Vendor, product and revision numbers with a flag for all PDOs enabled.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation
{
    public struct SlaveInfo
    {
		public UInt32 uiVendorNumber;
		public UInt32 uiProductNumber;
		public UInt32 uiRevisionNumber;
		public Boolean bAllPDOsEnabled;
    }
}
