/*
 * Contract keyed by an int device type: whether the command is enabled, running an action on a
 * stub, and a file prompt returning a named tuple.
 */
namespace MMS.Client.Commands
{
    using System;
    using PELTELOR.ElreVia.Core.Objects;

    public interface IImportCommandHelper
    {
        bool IsCommandEnable(int deviceType);

        void ExecuteAction(int deviceType, Action<IMetaObjectStub> importAction);

        (bool IsImportingNewFile, string NewScdFilePath) ShouldImportNewConfiguration(string fileFilter, string windownTittle);
    }
}
