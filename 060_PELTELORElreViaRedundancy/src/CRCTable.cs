using System;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class CRCTable
    {
        /// <summary>
        /// Static, so every instance shares one table; each construction recomputes and rewrites
        /// all 256 entries.
        /// </summary>
        private static UInt32[] CRCTab = new UInt32[256];

        internal CRCTable()
        {
            CRC32Init();
        }

        internal UInt32 this[UInt32 i]
        {
            get { return CRCTab[i]; }
            set { CRCTab[i] = value; }
        }

        /// <summary>
        /// Initialize the CRC-32 Checksum Table and precalculate all values
        /// for fast access
        /// </summary>
        private void CRC32Init()
        {
            UInt32 uiValue;
            UInt32 hi;
            // The CRC-32 generator with the top x^32 term dropped, shifted MSB-first; the final
            // reversal gives the reflected form.
            UInt32 polynomial = 0x04c11db7;

            /*
             * Create table with all 256 possible values of the flipped byte.
             */
            for (UInt32 iCount = 0; iCount < 256; iCount++)
            {
                /*
                 * Create a value that is the bits flipped top-to-bottom.
                 */
                uiValue = Reverse(iCount, 8) << 24;

                // Eight shift steps process the eight bits of the reflected index byte.
                for (int j = 0; j < 8; j++)
                {
                    /*
                     * Do CRC calculations on the flipped bits with the standard ethernet polynomial.  Note
                     * that the polynomial was rewritten with the high bit dropped for the more compact CRC
                     * calculation.
                     */
                    if ((uiValue & 0x80000000) != 0)
                        uiValue = (uiValue << 1) ^ polynomial;
                    else
                        uiValue <<= 1;
                }

                /*
                 * Flip the results (bottom to top) before putting them in the table.
                 */
                hi = Reverse(uiValue, (sizeof(UInt32)) * 8);

                // Entry n is the reflected CRC of byte n; for example, entry 1 is 0x77073096.
                CRCTab[iCount] = hi;
            }
        }

        /// <summary>
        /// Reverse a UInt32 value so that uiValue[0] is stored in uiValue[iBits - 1], uiValue[1] in
        /// uiValue[iBits - 2] and son on.
        /// </summary>
        /// <param name="uiValue">Value</param>
        /// <param name="iBits">Number of Bits</param>
        /// <returns>Reversed Value</returns>
        private static UInt32 Reverse(UInt32 uiValue, Int32 iBits)
        {
            // Takes the low iBits bits in reverse order; Reverse(1, 8) is 0x80 and Reverse(3, 8)
            // is 0xC0.
            UInt32 hi = 0;

            for (Int32 iValue = 0; iValue < iBits; iValue++)
                hi = (hi << 1) | ((uiValue >> iValue) & 1);

            return hi;
        }
    }
}
