using System;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class CRCSum
    {
        /// <summary>
        /// Starts with all bits set, as CRC-32 requires; one instance accumulates a single
        /// checksum.
        /// </summary>
        private uint uiCRCSum = 0xFFFFFFFF;

        private static CRCTable _crcTable = new CRCTable();


        internal CRCSum()
        {
        }

        /// <summary>
        /// Calculate the CRC-32 Check for a Cluster
        /// </summary>
        /// <param name="bBuffer">pointer to the Cluster Buffer</param>
        /// <param name="iSize">Size of the Cluster-Buffer in Bytes</param>
        /// <returns>UInt32 CRC32 Checksum</returns>
        internal uint CRC32Finish(byte[] bBuffer, int iSize)
        {
            // Folds in the last block before the final inversion; calling this again keeps working
            // from the already inverted value.
            CRC32Update(bBuffer, iSize);

            //Bits invertieren
            uiCRCSum ^= 0xFFFFFFFF;

            return uiCRCSum;
        }

        /// <summary>
        /// Update the CRC-32 Checksum for a Cluster with new Bytes
        /// </summary>
        /// <param name="bBuffer">pointer to the Cluster Buffer</param>
        /// <param name="iSize">Size of the Cluster-Buffer in Bytes</param>
        internal void CRC32Update(byte[] bBuffer, int iSize)
        {
            int i = 0;
            while (iSize > 0)
            {
                // Table-driven reflected step: the low byte of the running CRC, XORed with the
                // input byte, indexes the table, and the result is combined with the CRC shifted
                // right by 8.
                uiCRCSum = (uiCRCSum >> 8) ^ _crcTable[(uiCRCSum & (uint)0xFF) ^ (bBuffer[i])];

                iSize--;
                i++;
            }
        }
    }
}
