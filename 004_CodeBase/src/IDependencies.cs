using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.VersionCompatibilityManager;
using DeviceBinding;
using OEMSettings;

namespace CodeBase
{
    /// <summary>
    /// Gathers the environment services a plug-in uses, so consumers can be given a substitute
    /// instead of reaching for global state.
    /// </summary>
    interface IDependencies
    {
        // API

        IDeviceAdapterFactory DeviceAdapterFactory { get;  }
        /// <summary>
        /// The numeric suffixes name the interface revision each consumer relies on. Changing a
        /// suffix changes which members callers can use.
        /// </summary>
        IDeviceRepository3 DeviceRepository { get;  }
        ILanguageModelManager16 LanguageModelMgr { get;  }
        IObjectManager8 ObjectMgr { get;  }
        IEngine Engine { get;  }
        IManagedLibraryManager ManagedLibraryMgr { get;  }
        IOEMSettingsManager OEMSettingsManager { get;  }
        IMessageStorage MessageStorage { get;  }
        IOnlineManager9 OnlineMgr { get;  }
        IVersionCompatibilityManager3 VersionCompatibilityManager { get;  }
        IOptionStorage4 OptionStorage { get;  }
        ITargetSettingsManager2 TargetSettingsMgr { get;  }
        ILanguageModelUtilities LanguageModelUtilities { get;  }
    }
}
