using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Compiler;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace IpmCli2.Elrevia
{
    internal static class SystemInstances
    {
        /// <summary>
        /// Resolved on each access, so it reflects whatever engine AP holds at that moment.
        /// </summary>
        public static IEngine Engine => AP.Engine;
    }
}
