/*
 * Holds a J1939 NAME as one 64-bit value; each field property reads and writes only its own bit
 * range of Name through GetBits and SetBits, and there is no other state.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The 64-bit J1939 NAME of a unit and its fields, each read from and written to its bits of Name.
    /// </summary>
    public class EcuName
    {
        public ulong Name { get; set; }

        public uint IdentityNumber
        {
            // The fields run from bit 0 upward without gaps: 21+11+3+5+8+1+7+4+3+1 = 64 bits.
            get { return (uint)GetBits(0, 21); }
            set { SetBits(0, 21, value); }
        }

        public ushort ManufacturerCode
        {
            get { return (ushort)GetBits(21, 11); }
            set { SetBits(21, 11, value); }
        }

        public byte EcuInstance
        {
            get { return (byte)GetBits(32, 3); }
            set { SetBits(32, 3, value); }
        }

        public byte FunctionInstance
        {
            get { return (byte)GetBits(35, 5); }
            set { SetBits(35, 5, value); }
        }

        public byte Function
        {
            get { return (byte)GetBits(40, 8); }
            set { SetBits(40, 8, value); }
        }

        public bool Reserved
        {
            get { return GetBits(48, 1) != 0; }
            set { SetBits(48, 1, value ? 1u : 0u); }
        }

        public byte VehicleSystem
        {
            get { return (byte)GetBits(49, 7); }
            set { SetBits(49, 7, value); }
        }

        public byte VehicleSystemInstance
        {
            get { return (byte)GetBits(56, 4); }
            set { SetBits(56, 4, value); }
        }

        public byte IndustryGroup
        {
            get { return (byte)GetBits(60, 3); }
            set { SetBits(60, 3, value); }
        }

        public bool IsArbitraryAddressCapable
        {
            get { return GetBits(63, 1) != 0; }
            set { SetBits(63, 1, value ? 1u : 0u); }
        }

        private ulong GetBits(int position, int length)
        {
            // For Function, bits 40 to 47, this is (Name >> 40) & 0xFF.
            return (Name >> position) & ((1UL << length) - 1);
        }

        private void SetBits(int position, int length, ulong value)
        {
            ulong mask = ((1UL << length) - 1) << position;
            // The value is masked to the field's width, so setting EcuInstance (3 bits) to 9
            // stores 1, and the neighbouring fields keep their bits.
            Name = (Name & ~mask) | ((value << position) & mask);
        }
    }
}
