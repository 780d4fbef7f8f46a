namespace Evsatro.Devices
{
    /// <summary>
    /// The device families of the diagram editor: each device type tells its family
    /// (<see cref="ShapeControllers.DevicesBase.DeviceBase.Family"/>), 0 for none.
    /// </summary>
    public static class DeviceCategories
    {
        /// <summary>
        /// The Nexto family.
        /// </summary>
        public const int NextoFamilyId = 1;

        /// <summary>
        /// The Hadron (HX) family.
        /// </summary>
        public const int HadronFamilyId = 2;
    }
}
