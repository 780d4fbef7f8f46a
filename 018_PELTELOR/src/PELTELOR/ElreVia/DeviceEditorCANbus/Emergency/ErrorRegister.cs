/*
 * Wraps the error-register byte. Each flag property reads one bit, and ToString lists the resource
 * texts of all set bits after the hex value. The texts come from resources named "Bit_0" to
 * "Bit_7", with a separate text for a zero register.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Resources;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Emergency
{
    public class ErrorRegister
    {
        public ErrorRegister(byte value)
        {
            Value = value;
        }

        public byte Value { get; set; }

        /// <summary>
        /// A BitArray built from one byte puts its least significant bit at index 0, so Get(0)
        /// tests 0x01 and Get(7) tests 0x80.
        /// </summary>
        public bool GenericError { get { return new System.Collections.BitArray(new byte[] { Value }).Get(0); } }

        public bool Current { get { return new System.Collections.BitArray(new byte[] { Value }).Get(1); } }

        public bool Voltage { get { return new System.Collections.BitArray(new byte[] { Value }).Get(2); } }
        
        public bool Temperature { get { return new System.Collections.BitArray(new byte[] { Value }).Get(3); } }
        
        public bool CommunicationError { get { return new System.Collections.BitArray(new byte[] { Value }).Get(4); } }
       
        public bool DeviceProfileSpecific { get { return new System.Collections.BitArray(new byte[] { Value }).Get(5); } }
        
        public bool Reserved { get { return new System.Collections.BitArray(new byte[] { Value }).Get(6); } }

        public bool ManufacturerSpecific { get { return new System.Collections.BitArray(new byte[] { Value }).Get(7); } }

        public override string ToString()
        {
            ResourceManager rm = new ResourceManager(typeof(ErrorRegisterStrings));

            StringBuilder sbRetVal = new StringBuilder();

            sbRetVal.Append("16#" + Value.ToString("X2") + " (");          
            BitArray bAErrorBits = new System.Collections.BitArray(new byte[] { Value });

            string sMessageNotFormatted;

            bool bFirstWritten = true;
            // Example: 0x11 sets bits 0 and 4 and gives "16#11 (text of Bit_0, text of Bit_4)"; 0
            // gives the no-error text instead.
            if (Value != 0)
            {
                for (int i = 0; i < bAErrorBits.Count; i++)
                {
                    if (bAErrorBits[i])
                    {
                        sMessageNotFormatted = rm.GetString(String.Format("Bit_{0}", i));
                        // Set bits without a resource string are skipped; if none of them has one,
                        // the parentheses stay empty.
                        if (sMessageNotFormatted != null)
                        {
                            // The flag places ", " only between texts actually written, so skipped
                            // bits leave no stray separators.
                            if (!bFirstWritten)
                                sbRetVal.Append(", ");

                            sbRetVal.Append(sMessageNotFormatted);
                            bFirstWritten = false;
                        }
                    }
                }
            }
            else
            {
                sbRetVal.Append(ErrorRegisterStrings.No_Error);
            }

            sbRetVal.Append(")");

            return sbRetVal.ToString();
        }
        
    }
}
