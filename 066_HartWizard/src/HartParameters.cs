/*
 * Holds one HART device's values, used by DeclarationGenerator to fill its per-device template.
 */
namespace HartWizard
{
    public class HartParameters
    {
        public int Index { get; set; }
        /// <summary>
        /// A null or empty name falls back to one built from Index, so Index 4 gives
        /// "HartDevice_4".
        /// </summary>
        public string HartDevice
        {
            get
            {
                if (!string.IsNullOrEmpty(hartDevice))
                {
                    return hartDevice;
                }

                return string.Format("HartDevice_{0}", Index);
            }
            set
            {
                hartDevice = value;
            }
        }
        public string Slot { get; set; }
        public string Channel { get; set; }
        public string ProfibusAddress { get; set; }
        public string MasterSlot { get; set; }

        private string hartDevice;
    }
}
