using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    internal class TypeFactory
    {
    }
}
