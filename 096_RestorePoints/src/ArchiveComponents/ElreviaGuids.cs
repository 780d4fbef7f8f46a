using System;

namespace RestorePoints.ArchiveComponents
{
    /// <summary>
    /// Type guids of the host's project archive categories that a restore point packs.
    /// </summary>
    internal static class ElreviaGuids
    {
        public static readonly Guid DeviceRepositoryArchiveGuid = new Guid("{0c63867f-2b92-4c54-9f06-a94c6a675069}");
        public static readonly Guid LibManRepositoryArchiveGuid = new Guid("{a89e3566-2064-4039-831b-38ed20efff60}");
        public static readonly Guid CompileInfoArchiveGuid = new Guid("{3ff1b144-2fab-4121-b94c-bb04e371eb20}");
        public static readonly Guid OnlineVarsArchiveGuid = new Guid("{9f8796ce-9f9a-4d87-9ae8-97fa2a6f0bd9}");
    }
}
