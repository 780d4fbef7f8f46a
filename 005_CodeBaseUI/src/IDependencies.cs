using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using DeviceBinding;


namespace CodeBaseUI
{
    /// <summary>
    /// Manages all dependencies to make mocking and unit testing as much os possible as easy
    /// </summary>
    internal interface IDependencies
    {
        /// <summary>
        /// The Wrapperfacotry
        /// </summary>
        IDeviceAdapterFactory DeviceAdapterFactory { get; }

        /// <summary>
        /// The Wrapperfacotry
        /// </summary>
        IDeviceEditorWrapperFactory DeviceEditorWrapperFactory { get; }

        /// <summary>
        /// The Engine
        /// </summary>
        IEngine Engine { get; }

        /// <summary>
        /// The Languagemodelmanager
        /// </summary>
        ILanguageModelManager20 LanguageModelMgr { get; }

        /// <summary>
        /// The Languagemodelmanager
        /// </summary>
        ILanguageModelManager21 LanguageModelMgr21 { get; }

        /// <summary>
        /// The ObjectManager
        /// </summary>
        IObjectManager ObjectMgr { get; }

        /// <summary>
        /// Der Zugriff auf die persistenten Optionen
        /// </summary>
        IOptionStorage OptionStorage { get; }
    }

}
