/*
 * Gathers the services, managers and factories the helper library draws on into one set of
 * read-only properties plus three methods that return sequences. Several members share names with
 * the properties the parameterless service constructors read from AP.Deps, such as
 * AddNewObjectToProject, CreateDeviceArguments, GetNewestDeviceDescription and
 * RebuildAsIdentifierName.
 */
namespace CdsObjectsHelper
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.LanguageModelUtilities;

    using CdsObjectsHelper.Devices;
    using CdsObjectsHelper.Devices.Services;
    using CdsObjectsHelper.Devices.Values;
    using CdsObjectsHelper.Editors;
    using CdsObjectsHelper.LanguageModel.Services;
    using CdsObjectsHelper.Messages;
    using CdsObjectsHelper.Objects;
    using CdsObjectsHelper.Objects.Services;
    using CdsObjectsHelper.Pous;
    using CdsObjectsHelper.Pous.Services;
    using CdsObjectsHelper.Verifications;
    using DependencyInjection.Services;
    using CodeBase.CommonInterfaces;
    using PELTELOR.ElreVia.Core.Views;
    using CdsObjectsHelper.Dialogs.Services;

    public interface IDependencies
    {
        /// <summary>
        /// AddNewModuleToProject's default constructor reads a property of this name from AP.Deps
        /// and routes every module through it.
        /// </summary>
        IAddNewDeviceToProject AddNewDeviceToProject { get; }

        IAddNewObjectToProject AddNewObjectToProject { get; }

        IAddObjectToProject AddObjectToProject { get; }

        IMessageCategory CompileMessageCategory { get; }

        ICreateDeviceArguments CreateDeviceArguments { get; }

        ICreatePouArguments CreatePouArguments { get; }

        IDevicer Devicer { get; }

        IDeviceHelper DeviceHelper { get; }

        /// <summary>
        /// Both newest-description services default to an AP.Deps property of this name for their
        /// device scans and module lookups.
        /// </summary>
        IDeviceRepository DeviceRepository { get; }

        /// <summary>
        /// GetUniqueDeviceName reads only the Namespace of the factory it receives under this name.
        /// </summary>
        IObjectFactory DeviceObjectFactory { get; }

        IIecLanguageResolver IecLanguageResolver { get; }

        IOnlineManager8 OnlineMgr { get; }

        IMatchDeviceFactory MatchDeviceFactory { get; }

        IMessager Messager { get; }

        IMoveObjectInProject MoveObjectInProject { get; }

        IEngine3 Engine { get; }

        IEditorHelper EditorHelper { get; }

        IEventManager EventMgr { get; }

        IFinderFactory FinderFactory { get; }

        IGetConnector GetConnector { get; }

        /// <summary>
        /// These names form the default chain the device adder uses for blank names:
        /// ResolveDeviceBaseName defaults to GetDeviceBaseName, which defaults to
        /// RebuildAsIdentifierName.
        /// </summary>
        IGetDeviceBaseName GetDeviceBaseName { get; }

        /// <summary>
        /// GetNewestModuleDescription and AddNewDeviceToProject also default to a property of this
        /// name, so module lookups use the same version selection as device lookups.
        /// </summary>
        IGetNewestDeviceDescription GetNewestDeviceDescription { get; }

        IGetNewestModuleDescription GetNewestModuleDescription { get; }

        IGetUniqueObjectName GetUniqueObjectName { get; }

        IGetArrayDimensionEvaluator GetArrayDimensionEvaluator { get; }

        ILanguageModelUtilities LanguageModelUtilities { get; }

        IMessageFactory MessageFactory { get; }

        IMessageStorage MessageStorage { get; }

        IObjectManager8 ObjectMgr { get; }

        IParameterHelper ParameterHelper { get; }

        IPouHelper PouHelper { get; }

        IRebuildAsIdentifierName RebuildAsIdentifierName { get; }

        IResolveDeviceBaseName ResolveDeviceBaseName { get; }

        IRunReferencedScope RunReferencedScope { get; }

        IShowDialog ShowDialog { get; }

        ISourcePositionFactory SourcePositionFactory { get; }

        IStubber Stubber { get; }

        IValueParser ValueParser { get; }

        IValueConverters ValueConverters { get; }

        IEditorDeviceConnectorFactory EditorDeviceConnectorFactory { get; }

        IValueAccessorFactory ValueAccessorFactory { get; }

        IValueHandlerFactory ValueHandlerFactory { get; }

        IValueManager ValueManager { get; }

        IWinFormWrapper FrameForm { get; }

        /// <summary>
        /// These three return sequences of verifiers and initializers, so callers enumerate them
        /// rather than receiving a single instance.
        /// </summary>
        IEnumerable<IOnAfterCompileVerifier> TryCreateAfterCompilerVerifiers();

        IEnumerable<IOnBeforeCompileVerifier> TryCreateBeforeCompilerVerifiers();

        IEnumerable<IValueInitializer> TryCreateValueInitializers();
    }
}
