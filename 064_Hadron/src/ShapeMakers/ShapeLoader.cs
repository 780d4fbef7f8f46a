/*
 * Tells the shape builder which shape maker draws each device type, with one Bind call per pairing
 * inside Load. Several device types share a maker: the two CPU types use the CPU module maker,
 * eight I/O and power modules use the generic module maker, and the two racks use the rack maker.
 * HX9102 and the four HX83xx types each have a dedicated maker.
 */
namespace Hadron.ShapeMakers;

using PELTELOR.ElreVia.Core.Components;
using ShapeMakerManager;
using LantaLor.ShapeControllers;
using LantaLor.ShapeControllers.Acessories;
using LantaLor.ShapeControllers.Modules.Cpu;
using LantaLor.ShapeControllers.Modules.Racks;
using LantaLor.ShapeControllers.Modules.IOs;
using LantaLor.ShapeControllers.Modules.PowerSupply;
using LantaLor.ShapeMakers.ShapeMakers.Accessories;
using LantaLor.ShapeMakers.ShapeMakers.DevicesBase;
using LantaLor.ShapeMakers.ShapeMakers.Modules.CPUs;
using LantaLor.ShapeMakers.ShapeMakers.Modules.PowerSupplies;

[TypeGuid("{88A52D2B-D8C3-4641-8F9C-635A0EDF5B9E}")]
internal class ShapeLoader : IShapeLoader
{
    public void Load(IShapeBuilder builder)
    {
        // In each Bind the first type argument is the device and the second is the maker. A device
        // type added to the family gets no shape from this loader until it has its own line here.
        builder.Bind<HX9102, HX9102ShapeMaker>();
        builder.Bind<HX3040, HadronCpuModuleShapeMaker>();
        builder.Bind<HX3040R, HadronCpuModuleShapeMaker>();
        builder.Bind<HX1100, HadronModuleShapeMaker>();
        builder.Bind<HX1120, HadronModuleShapeMaker>();
        builder.Bind<HX2200, HadronModuleShapeMaker>();
        builder.Bind<HX2300, HadronModuleShapeMaker>();
        builder.Bind<HX2320, HadronModuleShapeMaker>();
        builder.Bind<HX6000, HadronModuleShapeMaker>();
        builder.Bind<HX6020, HadronModuleShapeMaker>();
        builder.Bind<HX6065, HadronModuleShapeMaker>();
        builder.Bind<HX8300, HX8300ShapeMaker>();
        builder.Bind<HX8305, HX8305ShapeMaker>();
        builder.Bind<HX8320, HX8320ShapeMaker>();
        builder.Bind<HX8325, HX8325ShapeMaker>();
        builder.Bind<HX9001, HadronRackShapeMaker>();
        builder.Bind<HX9003, HadronRackShapeMaker>();
    }
}
