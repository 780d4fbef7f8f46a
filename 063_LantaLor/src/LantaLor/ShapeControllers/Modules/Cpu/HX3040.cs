namespace LantaLor.ShapeControllers.Modules.Cpu
{
    using System;
    using Evsatro.Devices.ShapeControllers.DevicesBase;
    using LantaLor.DeviceData.Modules.Cpu;

    /// <summary>
    /// The HX3040 CPU of the Hadron series: a CPU of band 43000.
    /// </summary>
    public class HX3040 : ModuleBase
    {
        /// <summary>
        /// Gets the library category (band) of the CPUs.
        /// </summary>
        public override int Category
        {
            get { return 43000; }
        }

        /// <summary>
        /// Gets the family of the Hadron devices.
        /// </summary>
        public override int Family
        {
            get { return DeviceBuilderHadron.HadronFamilyId; }
        }

        /// <summary>
        /// Gets the type of the CPU's data.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(HX3040Data); }
        }

        /// <summary>
        /// Gets the identification id of the HX3040 in the device repository.
        /// </summary>
        public override string DeviceId
        {
            get { return "074B HX3040"; }
        }
    }
}
