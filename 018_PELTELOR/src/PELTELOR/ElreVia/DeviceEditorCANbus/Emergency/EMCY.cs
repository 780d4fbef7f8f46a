/*
 * Parses a hex string into an emergency record. Two-character parts become bytes: bytes 0–1 are
 * the error code (in machine byte order), byte 2 is the error register and bytes 3–7 are the
 * manufacturer code.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Emergency
{
    class EMCY
    {
        public static EMCY FromString(string stText)
        {
            EMCY erg = new EMCY();
            try
            {
                byte[] values = stText.SplitInParts(2).Select(item => byte.Parse(item, System.Globalization.NumberStyles.HexNumber)).ToArray();
                
                erg.EmergencyErrorCode = new EmergencyErrorCode(BitConverter.ToUInt16(values, 0));
                erg.ErrorRegister = new ErrorRegister(values[2]);
                erg.ManufacturerErrorCode = (new ArraySegment<byte>(values, 3, 5)).ToArray();
            }
            catch
            {
                // Any failure gives null: null or empty text, non-hex characters, or fewer than
                // eight bytes. Bytes after the eighth are ignored.
                erg = null;
            }
            return erg;
        }

        private EMCY()
        {

        }

        public EmergencyErrorCode EmergencyErrorCode { get; set; }

        public ErrorRegister ErrorRegister { get; set; }

        public byte[] ManufacturerErrorCode { get; set; }
    }
}
