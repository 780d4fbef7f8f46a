/*
 * Picks the wrapper class matching a device or a shape maker by its runtime type;
 * ShapeMakerRepository uses CreateBaseWrapper and ShapeHandler uses CreateShapeWrapper.
 */
using DevicesShapeControllers.DevicesBase;
using ShapeMakerManager.Wrappers.Base;
using Evsatro.Devices.ShapeControllers.CompactPlcs;
using Evsatro.Devices.ShapeControllers.DevicesBase;
using ShapeMakerManager.Wrappers.Shape;
using static ShapeMakerManager.AP;

namespace ShapeMakerManager.Wrappers
{
    internal static class WrapperFactory
    {
        public static DeviceBaseWrapper CreateBaseWrapper(IDeviceBase deviceBase)
        {
            // Arms are tried top to bottom and the first match wins, so an arm for a subtype must
            // stay above any arm for its base type; the default arm casts to DeviceBase, so an
            // IDeviceBase of another class throws InvalidCastException.
            return deviceBase switch
            {
                CableBase cableBase => new CableBaseWrapper(cableBase),
                BaseCompactCpu compactCpuBase => new CompactCpuBaseWrapper(compactCpuBase),
                ModuleBase moduleBase => new ModuleBaseWrapper(moduleBase),
                RackBase rackBase => new RackBaseWrapper(rackBase),
                _ => new DeviceBaseWrapper((DeviceBase)deviceBase),
            };
        }

        public static DeviceShapeWrapper CreateShapeWrapper(DevicesShapeMakers.ShapeMakers.DevicesBase.DeviceShapeMaker shapeMaker)
        {
            // Same first-match order; a shape maker type without an arm gets the plain
            // DeviceShapeWrapper.
            return shapeMaker switch
            {
                DevicesShapeMakers.ShapeMakers.DevicesBase.CableShapeMaker cableShapeMaker => new CableShapeWrapper(cableShapeMaker),
                DevicesShapeMakers.ShapeMakers.CompactPlcs.CompactCpuShapeMaker compactCpuShapeMaker => new CompactCpuShapeWrapper(compactCpuShapeMaker),
                DevicesShapeMakers.ShapeMakers.DevicesBase.ModuleShapeMaker moduleShapeMaker => new ModuleShapeWrapper(moduleShapeMaker),
                DevicesShapeMakers.ShapeMakers.DevicesBase.RackShapeMaker rackShapeMaker => new RackShapeWrapper(rackShapeMaker),
                _ => new DeviceShapeWrapper(shapeMaker),
            };
        }
    }
}
