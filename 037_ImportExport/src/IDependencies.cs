using PELTELOR.ElreVia.Core.Objects;

using DeviceBinding;
using DeviceBinding.Mappings;

namespace ImportExport
{
    /// <summary>
    /// The engine services the import and export routines use, read through AP.Deps.
    /// </summary>
    internal interface IDependencies
    {
        IDeviceAdapterFactory DeviceAdapterFactory { get; }

        PELTELOR.ElreVia.Core.IEngine Engine { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager LanguageModelMgr { get; }

        IMappingVariableFactory MappingVariableFactory { get; }

        IObjectManager8 ObjectMgr { get; }

        PELTELOR.ElreVia.Core.Online.IOnlineManager OnlineMgr { get; }
    }
}
