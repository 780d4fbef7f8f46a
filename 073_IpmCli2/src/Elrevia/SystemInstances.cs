/*
 * Gives static access to the engine and re-reads AP.Engine on every get rather than caching it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace IpmCli2.Elrevia
{
    internal static class SystemInstances
    {
        public static IEngine2 Engine => AP.Engine;
    }
}
