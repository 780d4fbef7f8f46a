/*
 * Wraps a BaseCompactCpu, narrowing the base DeviceBase property to the CPU type.
 */
using Evsatro.Devices.ShapeControllers.CompactPlcs;
using DevicesShapeMakers.Wrappers;

namespace ShapeMakerManager.Wrappers.Base
{
    internal class CompactCpuBaseWrapper : DeviceBaseWrapper, ICompactCpuBaseWrapper
    {
        public CompactCpuBaseWrapper(BaseCompactCpu compactCpuBase) : base(compactCpuBase)
        {
        }

        public new BaseCompactCpu DeviceBase => (BaseCompactCpu) base.DeviceBase;
    }
}
