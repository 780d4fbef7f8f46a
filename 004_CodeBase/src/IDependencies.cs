/*
 * Internal contract that gathers the environment services this code base depends on. Each service
 * is a read-only property: the device adapter factory and repository, the language model, object,
 * library, option, message, online, target-settings and version-compatibility managers, and the
 * language model utilities. The interface has no access modifier, so only this assembly can see
 * it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using DeviceBinding;
using OEMSettings;

namespace CodeBase
{
    interface IDependencies
    {
        // API

        IDeviceAdapterFactory DeviceAdapterFactory { get;  }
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
