/*
 * Gives the MMS client's classes one static access point for their collaborators, which the other
 * files use as AP.Deps.ParameterHelper, AP.Deps.Engine and so on. Deps returns a single lazily
 * built Dependencies object whose properties only forward: each read goes to the lazily built
 * DependencyBag and returns the Value of the matching provider. The bag fills itself in its own
 * constructor through the component model's injection call, so the first read of any dependency
 * injects every provider property at once. Nothing is resolved before first use, and the
 * external-file object is requested through Create instead of a shared Value.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ExternalFileObject;
using CdsObjectsHelper.Devices;
using CdsObjectsHelper.Devices.Services;
using CdsObjectsHelper.Editors;
using CdsObjectsHelper.Objects.Services;
using CdsObjectsHelper.Online;
using CodeObject;
using DeviceBinding;
using DeviceBinding.Mappings;
using MMS.Client.Commands;
using MMS.Client.Hashes;
using MMS.Client.IEDs;
using MMS.Client.IEDs.Verifiers;
using MMS.Client.Nodes;
using MMS.Client.SCD;
using MMS.Client.SCLs;
using MMS.Client.Types;
using MessageBox = System.Windows.Forms.MessageBox;

namespace MMS.Client
{
    /// <summary>
    /// Static holder, so all callers in the application domain share the same two Lazy fields and
    /// therefore one bag of providers.
    /// </summary>
    internal static class AP
    {
        /// <summary>
        /// Returns the same Dependencies instance on every read; building it is cheap because
        /// Dependencies holds no state and does not touch the bag until one of its properties is
        /// read.
        /// </summary>
        public static IDependencies Deps => LazyDeps.Value;

        /// <summary>
        /// A Lazy&lt;T&gt; made with its parameterless constructor calls the type's public
        /// parameterless constructor and uses the thread-safe ExecutionAndPublication mode, so
        /// concurrent first reads of Deps still get one instance.
        /// </summary>
        private static readonly Lazy<Dependencies> LazyDeps = new Lazy<Dependencies>();

        /// <summary>
        /// Kept apart from LazyDeps so that getting Deps does not run dependency injection;
        /// injection runs only when a Dependencies property is first read, for example
        /// AP.Deps.Engine inside MessageError.Show.
        /// </summary>
        private static readonly Lazy<DependencyBag> LazyBag = new Lazy<DependencyBag>();

        /// <summary>
        /// Forwards each member to the bag and caches nothing itself, so any caching lies in the
        /// two Lazy fields and in the providers.
        /// </summary>
        private class Dependencies : IDependencies
        {
            /// <summary>
            /// Every property below follows this pattern of bag, then provider, then Value; adding
            /// a dependency needs both a property here and a matching injected provider property in
            /// DependencyBag.
            /// </summary>
            public ICheckIfLoggedIn CheckIfLoggedIn => LazyBag.Value.CheckIfLoggedInProvider.Value;

            public IDeviceAdapterFactory DeviceAdapterFactory => LazyBag.Value.DeviceAdapterFactoryProvider.Value;

            public IDeviceHelper DeviceHelper => LazyBag.Value.DeviceHelperProvider.Value;

            /// <summary>
            /// MMSClientService.SaveParameterValue uses this helper to open a device for editing
            /// and save it after the change.
            /// </summary>
            public IEditorHelper EditorHelper => LazyBag.Value.EditorHelperProvider.Value;

            /// <summary>
            /// MessageError.Show uses this to reach the engine's message service.
            /// </summary>
            public IEngine11 Engine => LazyBag.Value.EngineProvider.Value;

            public IExportSCDService ExportSCDService => LazyBag.Value.ExportSCDServiceProvider.Value;

            /// <summary>
            /// IEDService.GetIpAddress uses this to format the stored address string before it
            /// turns it into text.
            /// </summary>
            public IGetIpAddress GetIpAddress => LazyBag.Value.GetIpAddressProvider.Value;

            public IGetMmsClientDevices GetMmsClientDevices => LazyBag.Value.GetMmsClientDevicesProvider.Value;

            public IGetOrCreateSCDPath GetOrCreateSCDPath => LazyBag.Value.GetOrCreateSCDPathProvider.Value;

            public IGetSCDName GetSCDName => LazyBag.Value.GetSCDNameProvider.Value;

            public IGetSCLDocument GetSCLDocument => LazyBag.Value.GetSCLDocumentProvider.Value;

            public IGetTcpPort GetTcpPort => LazyBag.Value.GetTcpPortProvider.Value;

            public IGetUniqueDeviceName GetUniqueDeviceName => LazyBag.Value.GetUniqueDeviceNameProvider.Value;

            public IIEDFactory IEDFactory => LazyBag.Value.IEDFactoryProvider.Value;

            public IIEDService IEDService => LazyBag.Value.IEDServiceProvider.Value;

            public IImportCommandHelper ImportCommandHelper => LazyBag.Value.ImportCommandHelperProvider.Value;

            public IImportSCDService ImportSCDService => LazyBag.Value.ImportSCDServiceProvider.Value;

            public IImportSCLService ImportSCLService => LazyBag.Value.ImportSCLServiceProvider.Value;

            public ILoadSCD LoadSCD => LazyBag.Value.LoadSCDProvider.Value;

            public ILoadSCL LoadSCL => LazyBag.Value.LoadSCLProvider.Value;

            public IMMSClientService MMSClientService => LazyBag.Value.MMSClientServiceProvider.Value;

            public IMappingVariableFactory MappingVariableFactory => LazyBag.Value.MappingVariableFactoryProvider.Value;

            public IMergeSCD MergeSCD => LazyBag.Value.MergeSCDProvider.Value;

            public IMessageError MessageError => LazyBag.Value.MessageErrorProvider.Value;

            public INodeInformationFactory NodeInformationFactory => LazyBag.Value.NodeInformationFactoryProvider.Value;

            public INodeProvider NodeProvider => LazyBag.Value.NodeProviderProvider.Value;

            /// <summary>
            /// MMSClientService.RemoveIedDevice uses this to delete each sub-object of the stub it
            /// is given.
            /// </summary>
            public IObjectManager22 ObjectMgr => LazyBag.Value.ObjectMgrProvider.Value;

            /// <summary>
            /// IEDService reads the IED name, address and port through this helper, and
            /// MMSClientService writes string and integer connector parameters through it.
            /// </summary>
            public IParameterHelper ParameterHelper => LazyBag.Value.ParameterHelperProvider.Value;

            public IRebuildAsIdentifierName RebuildAsIdentifierName => LazyBag.Value.RebuildAsIdentifierNameProvider.Value;

            public IRefreshSclUpdateStatus RefreshSclUpdateStatus => LazyBag.Value.RefreshSclUpdateStatusProvider.Value;

            public ISCDExternalFileFactory SCDExternalFileFactory => LazyBag.Value.SCDExternalFileFactoryProvider.Value;

            public ISCDFactory SCDFactory => LazyBag.Value.SCDFactoryProvider.Value;

            /// <summary>
            /// NavigatorControlExtension asks this provider whether an object in the devices view
            /// should be filtered out.
            /// </summary>
            public ISCDProvider SCDProvider => LazyBag.Value.SCDProviderProvider.Value;

            public ISCLDocumentService SCLDocumentService => LazyBag.Value.SCLDocumentServiceProvider.Value;

            public ISCLProvider SCLProvider => LazyBag.Value.SCLProviderProvider.Value;

            public ITableLayoultHider TableLayoultHider => LazyBag.Value.TableLayoultHiderProvider.Value;

            public ITypeProvider TypeProvider => LazyBag.Value.TypeProviderProvider.Value;

            public IUpdateConfiguration UpdateConfiguration => LazyBag.Value.UpdateConfigurationProvider.Value;

            public IUpdateIED UpdateIED => LazyBag.Value.UpdateIEDProvider.Value;

            public IUpdateSCL UpdateSCL => LazyBag.Value.UpdateSCLProvider.Value;

            public IVerifyIEDProperty VerifyIEDProperty => LazyBag.Value.VerifyIEDPropertyProvider.Value;

            public IVerifySCL VerifySCL => LazyBag.Value.VerifySCLProvider.Value;

            /// <summary>
            /// The only method in this class, because its provider is not shared: each call asks
            /// the provider to create an object instead of reading a cached Value.
            /// </summary>
            public IExternalFileObject3 TryCreateExternalFileObject()
            {
                // Reads the one provider that DependencyBag injects by a specific GUID, non-shared
                // and Optional, unlike every other provider in the bag.
                var provider = LazyBag.Value.ExternalFileObjectProvider;
                // Create runs on every call instead of Value being read, so no instance is kept
                // here between calls.
                return provider.Create();
            }
        }

        /// <summary>
        /// Holds one provider per dependency; the providers hand out the actual objects when
        /// Dependencies reads their Value.
        /// </summary>
        private class DependencyBag : IDependencyInjectable
        {
            public DependencyBag()
            {
                // Injection runs inside the constructor, so the provider properties are assigned
                // by the time LazyBag.Value returns; the private setters leave the injector as the
                // only thing that sets them, and GetType() names the type whose attributes it
                // reads.
                ComponentModel.Singleton.InjectDependencies(this, GetType());
            }

            /// <summary>
            /// Shared = true asks for an instance shared between consumers; every provider here
            /// except ExternalFileObjectProvider is declared this way.
            /// </summary>
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ICheckIfLoggedIn> CheckIfLoggedInProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IDeviceAdapterFactory> DeviceAdapterFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IDeviceHelper> DeviceHelperProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IEditorHelper> EditorHelperProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IEngine11> EngineProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IExportSCDService> ExportSCDServiceProvider { get; private set; }

            /// <summary>
            /// Resolved by a fixed type GUID instead of by interface type, not shared and marked
            /// Optional; it is read only through TryCreateExternalFileObject.
            /// </summary>
            [InjectSpecificInstance("{A56744FF-693F-4597-95F9-0E1C529FFFC2}", Shared = false, Optional = true)]
            public ISingleInstanceProvider<IExternalFileObject3> ExternalFileObjectProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IGetIpAddress> GetIpAddressProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IGetMmsClientDevices> GetMmsClientDevicesProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IGetOrCreateSCDPath> GetOrCreateSCDPathProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IGetSCDName> GetSCDNameProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IGetSCLDocument> GetSCLDocumentProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IGetTcpPort> GetTcpPortProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IGetUniqueDeviceName> GetUniqueDeviceNameProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IIEDFactory> IEDFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IIEDService> IEDServiceProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IImportCommandHelper> ImportCommandHelperProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IImportSCDService> ImportSCDServiceProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IImportSCLService> ImportSCLServiceProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ILoadSCD> LoadSCDProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ILoadSCL> LoadSCLProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IMMSClientService> MMSClientServiceProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IMappingVariableFactory> MappingVariableFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IMergeSCD> MergeSCDProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IMessageError> MessageErrorProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<INodeInformationFactory> NodeInformationFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<INodeProvider> NodeProviderProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IObjectManager22> ObjectMgrProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IParameterHelper> ParameterHelperProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IRebuildAsIdentifierName> RebuildAsIdentifierNameProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IRefreshSclUpdateStatus> RefreshSclUpdateStatusProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ISCDExternalFileFactory> SCDExternalFileFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ISCDFactory> SCDFactoryProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ISCDProvider> SCDProviderProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ISCLDocumentService> SCLDocumentServiceProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ISCLProvider> SCLProviderProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ITableLayoultHider> TableLayoultHiderProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ITypeProvider> TypeProviderProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IUpdateConfiguration> UpdateConfigurationProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IUpdateIED> UpdateIEDProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IUpdateSCL> UpdateSCLProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IVerifyIEDProperty> VerifyIEDPropertyProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IVerifySCL> VerifySCLProvider { get; private set; }

            /// <summary>
            /// Required by IDependencyInjectable; no further setup is needed once the properties
            /// are injected.
            /// </summary>
            public void InjectionComplete()
            {
                
            }
        }
    }
}
