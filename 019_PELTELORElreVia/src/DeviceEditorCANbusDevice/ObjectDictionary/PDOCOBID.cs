using PELTELOR.ElreVia.CANopenCommon;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>
    /// represents the CAN ID (=COB-ID -> COB-ID informations) of a PDO
    /// </summary>
    public class PDOCOBID : ICloneable
    {
        public bool bIsFormula { get; set; }

        public string SimpleFormula
        {
            get
            {
                string stRetVal = string.Empty;
                if (bIsFormula)
                {
                    // In formula mode uiCOBID holds the offset added to the node ID, so 0x180
                    // gives "$NODEID+16#180" before normalization.
                    stRetVal = string.Concat("$NODEID+", "16#", uiCOBID.ToString("X"));
                    stRetVal = COBIDFormulaParser.NormalizeFormula(stRetVal, true);
                }
                else
                {
                    // A zero COB-ID without a formula is returned as an empty string.
                    if (uiCOBID != 0)
                        stRetVal = "16#" + uiCOBID.ToString("X");
                }
                return stRetVal;
            }
        }

        //represents the COB-ID
        public uint uiCOBID { get; set; }

        //get or set the valid flag -> 0 = valid, 1 = invalid
        public bool bEnabled
        {
            // Bit 31 set means the PDO is invalid, so 0x80000181 reads as disabled.
            get
            {
                return (uiCOBID >> 31) == 0;
            }
            set
            {
                if (value)
                    uiCOBID &= 0x7FFFFFFF;
                else
                    uiCOBID |= 0x80000000;
            }
        }

        //get or set the rtr flag -> 0 = RTR allowed, 1 = RTR not allowed
        public bool bRTR
        {
            // Bit 30 set means RTR is not allowed, which makes this property true when the bit is
            // clear.
            get
            {
                return ((uiCOBID >> 30) & 1) == 0;
            }
            set
            {
                if (value)
                    uiCOBID &= 0xBFFFFFFF;
                else
                    uiCOBID |= 0x40000000;
            }
        }

        //get or set the 11/29 bit flag -> 0 = Frame is an CAN Frame, 1 = Frame is an Extended CAN Frame
        public bool b29BitFrame
        {
            // Bit 29 set selects the 29-bit extended frame.
            get
            {
                return ((uiCOBID >> 29) & 1) == 1;
            }
            set
            {
                if (value)
                    uiCOBID |= 0x20000000;
                else
                    uiCOBID &= 0xDFFFFFFF;
            }
        }

        //returns the CAN ID of the COB-ID
        public uint uiCANID
        {
            get
            {
                // Only the low 11 bits (29 bits for an extended frame) are returned, so 0x80000181 gives 0x181.
                return b29BitFrame ? (uiCOBID & 0x1FFFFFFF) : (uiCOBID & 0x7FF);
            }
        }

        public object Clone()
        {
            return this.MemberwiseClone() as PDOCOBID;
        }
    }
}
