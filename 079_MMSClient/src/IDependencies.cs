/*
 * Bundles the program's service contracts into one internal interface, so a consumer can receive
 * them all through a single object. Each member is a get-only property typed by one contract, many
 * of them from the MMS.Client namespaces, plus one factory method. Being internal, it is visible
 * only inside its own assembly, while the contracts it exposes are public. It carries no behaviour
 * of its own; whatever implements it decides whether the properties return shared or fresh
 * instances.
 */
namespace MMS.Client
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ExternalFileObject;
    using CdsObjectsHelper.Devices;
    using CdsObjectsHelper.Devices.Services;
    using CdsObjectsHelper.Editors;
    using CdsObjectsHelper.Objects.Services;
    using CdsObjectsHelper.Online;
    using DeviceBinding;
    using DeviceBinding.Mappings;
    using MMS.Client.Commands;
    using MMS.Client.IEDs;
    using MMS.Client.IEDs.Verifiers;
    using MMS.Client.Nodes;
    using MMS.Client.SCD;
    using MMS.Client.SCLs;
    using MMS.Client.Serializers;
    using MMS.Client.Types;

    internal interface IDependencies
    {
        IGetUniqueDeviceName GetUniqueDeviceName { get; }

        /// <summary>
        /// ObjectMgr and Engine are the only two properties whose names do not repeat their type's
        /// name, so searches by type name will miss them.
        /// </summary>
        IObjectManager22 ObjectMgr { get; }

        IEngine11 Engine { get; }

        IEditorHelper EditorHelper { get; }

        IDeviceAdapterFactory DeviceAdapterFactory { get; }

        IDeviceHelper DeviceHelper { get; }

        IMappingVariableFactory MappingVariableFactory { get; }

        IParameterHelper ParameterHelper { get; }

        ITypeProvider TypeProvider { get; }

        ITableLayoultHider TableLayoultHider { get; }

        IGetSCDName GetSCDName { get; }

        IGetOrCreateSCDPath GetOrCreateSCDPath { get; }

        ILoadSCD LoadSCD { get; }

        ISCDFactory SCDFactory { get; }

        IExportSCDService ExportSCDService { get; }

        INodeInformationFactory NodeInformationFactory { get; }

        ISCLDocumentService SCLDocumentService { get; }

        IGetSCLDocument GetSCLDocument { get; }

        IMessageError MessageError { get; }

        IVerifySCL VerifySCL { get; }

        IUpdateConfiguration UpdateConfiguration { get; }

        IMMSClientService MMSClientService { get; }

        IVerifyIEDProperty VerifyIEDProperty { get; }

        IMergeSCD MergeSCD { get; }

        ICheckIfLoggedIn CheckIfLoggedIn { get; }

        IImportCommandHelper ImportCommandHelper { get; }

        IIEDService IEDService { get; }

        IRefreshSclUpdateStatus RefreshSclUpdateStatus { get; }

        IUpdateSCL UpdateSCL { get; }

        ISCLProvider SCLProvider { get; }

        IImportSCLService ImportSCLService { get; }

        ISCDExternalFileFactory SCDExternalFileFactory { get; }

        IGetMmsClientDevices GetMmsClientDevices { get; }

        IGetTcpPort GetTcpPort { get; }

        IGetIpAddress GetIpAddress { get; }

        ISCDProvider SCDProvider { get; }

        ILoadSCL LoadSCL { get; }

        IUpdateIED UpdateIED { get; }

        IImportSCDService ImportSCDService { get; }

        IRebuildAsIdentifierName RebuildAsIdentifierName { get; }

        IIEDFactory IEDFactory { get; }

        INodeProvider NodeProvider { get; }

        /// <summary>
        /// This is the only method in the contract. It returns IExternalFileObject3, which is a
        /// different interface from the IExternalFileObject4 that
        /// ISCDProvider.SCDExternalFileObject holds.
        /// </summary>
        IExternalFileObject3 TryCreateExternalFileObject();
    }
}
