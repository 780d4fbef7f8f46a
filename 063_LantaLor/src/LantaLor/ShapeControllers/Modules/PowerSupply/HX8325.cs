namespace LantaLor.ShapeControllers.Modules.PowerSupply
{
    using System;
    using Evsatro.Devices.ShapeControllers.DevicesBase;
    using LantaLor.DeviceData.Modules.PowerSupply;

    /// <summary>
    /// The HX8325 power supply of the Hadron series: a power supply of band 48000.
    /// </summary>
    public class HX8325 : ModuleBase
    {
        /// <summary>
        /// Gets the library category (band) of the power supplies.
        /// </summary>
        public override int Category
        {
            get { return 48000; }
        }

        /// <summary>
        /// Gets the family of the Hadron devices.
        /// </summary>
        public override int Family
        {
            get { return DeviceBuilderHadron.HadronFamilyId; }
        }

        /// <summary>
        /// Gets the type of the power supply's data.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(HX8325Data); }
        }

        /// <summary>
        /// Gets the identification id of the HX8325 in the device repository.
        /// </summary>
        public override string DeviceId
        {
            get { return "074B HX8325"; }
        }
    }
}
