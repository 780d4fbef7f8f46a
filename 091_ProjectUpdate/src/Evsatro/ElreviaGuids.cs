using System;

namespace Evsatro.Utilities
{
    /// <summary>
    /// Type guids of the host's own commands that the project update runs.
    /// </summary>
    internal static class ElreviaGuids
    {
        public static readonly Guid OriginalFileSaveCommandGuid = CodeBase.Guids.CommandGuids.FileSaveCommandGuid;

        public static readonly Guid OriginalSaveSendArchiveCommandGuid = CodeBase.Guids.CommandGuids.SaveSendArchiveCommandGuid;
    }
}
