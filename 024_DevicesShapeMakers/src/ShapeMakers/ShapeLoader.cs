namespace DevicesShapeMakers.ShapeMakers;

using PELTELOR.ElreVia.Core.Components;
using ShapeMakerManager;
using Evsatro.Devices.ShapeControllers.Accessories;
using Evsatro.Devices.ShapeControllers.Cables;
using Evsatro.Devices.ShapeControllers.Modules;
using Evsatro.Devices.ShapeControllers.Racks;
using DevicesShapeMakers.ShapeMakers.Accessories;
using DevicesShapeMakers.ShapeMakers.Cables;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.ShapeMakers.Modules;
using DevicesShapeMakers.ShapeMakers.Modules.CPUs;

[TypeGuid("{2D6C0A47-5E1B-4F38-A9C2-024B0D5E7F31}")]
internal class ShapeLoader : IShapeLoader
{
    /// <summary>
    /// Binds each Nexto device type to the shape maker that draws it: the accessories, the bus
    /// expansion and the cables have dedicated makers, the other modules and the racks the generic ones.
    /// </summary>
    public void Load(IShapeBuilder builder)
    {
        builder.Bind<NX9100, NX9100ShapeMaker>();
        builder.Bind<NX9101, NX9101ShapeMaker>();
        builder.Bind<NX9102, NX9102ShapeMaker>();
        builder.Bind<NX9110, NX9110ShapeMaker>();
        builder.Bind<NX9120, NX9120ShapeMaker>();
        builder.Bind<NX9121, NX9121ShapeMaker>();
        builder.Bind<PX2612, PX2612ShapeMaker>();
        builder.Bind<NX4000, NX4000ShapeMaker>();
        builder.Bind<NX4010, NX4000ShapeMaker>();
        builder.Bind<AL2317, AL2317ShapeMaker>();
        builder.Bind<NX9500, BusExpansionCableShapeMaker>();
        builder.Bind<NX9501, BusExpansionCableShapeMaker>();
        builder.Bind<NX3003, CpuModuleShapeMaker>();
        builder.Bind<NX3810, CpuModuleShapeMaker>();
        builder.Bind<NX5001, ModuleShapeMaker>();
        builder.Bind<NX5101, ModuleShapeMaker>();
        builder.Bind<NX9010, RackShapeMaker>();
        builder.Bind<NX9020, RackShapeMaker>();
    }
}
