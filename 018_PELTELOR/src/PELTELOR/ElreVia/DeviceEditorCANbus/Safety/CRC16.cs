namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// The CRC-16 of an SRDO's configuration (polynomial 0x1021, start value 0, bytes taken most significant
    /// bit first), built up from the data added in order.
    /// </summary>
    public class CRC16
    {
        public ushort CRC { get; private set; }

        public void AddData(byte[] data)
        {
            ushort crc = CRC;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            CRC = crc;
        }
    }
}
