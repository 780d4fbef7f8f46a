using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.Guids
{
  /// <summary>
  /// Contains all object GUIDs for BasePackage
  /// </summary>
  public static class ObjectGuids
  {
    /// <summary>
    /// Guid of the object.
    /// </summary>
    public const string TextVarDeclObjectGuidText = "{a9ed5b7e-75c5-4651-af16-d2c27e98cb94}";

    /// <summary>
    /// Guid of the object.
    /// </summary>
    public const string STImplementationObjectGuidText = "{3b83b776-fb25-43b8-99f2-3c507c9143fc}";

    /// <summary>
    /// Text guid of external files object of the project object.
    /// </summary>
    public const string ExternalFilesObj = "a56744ff-693f-4597-95f9-0e1c529fffc2";

    #region FACTORY GUIDS

    /// <summary>
    /// Object factory guid of device object.
    /// </summary>
    public static readonly Guid DeviceObjectFactoryGuid = new Guid(0x84d12aa5, 0x3225, 0x473b, 0x9d, 0xf6, 0x18, 0xaf, 0x40, 0x88, 0x9b, 0xdf);

    /// <summary>
    /// Object factory guid of instance object.
    /// </summary>
    public static readonly Guid WorkspaceObjectGuid = new Guid(0x6470A90F, 0xB7CB, 0x43ac, 0x9A, 0xE5, 0x94, 0xB2, 0x33, 0x8B, 0x45, 0x73);

    /// <summary>
    /// Factory GUID for TargetManagerObject and EngineFrameObject
    /// </summary>
    public static readonly Guid EngineFrameGuid = new Guid(0xF9E83065, 0x701C, 0x4cb4, 0x90, 0xD4, 0xDD, 0xC4, 0xC1, 0xFB, 0x8E, 0xB6);

    /// <summary>
    /// GUID of VarPersistentObjectFactory.
    /// </summary>
    public static readonly Guid VarPersistentObjectFactoryGuid = new Guid(0x509905c1, 0x389c, 0x4ab0, 0x94, 0x09, 0xf4, 0x30, 0xcb, 0x10, 0xcf, 0xfe);

    /// <summary>
    /// Symbol Config persistent object factory GUID
    /// </summary>
    public static readonly Guid SymbolConfigObjectFactoryGuid = new Guid(0xBCD53C37, 0x9588, 0x42a6, 0x9D, 0x92, 0x7D, 0x91, 0x89, 0xAC, 0x95, 0x95);

    /// <summary>
    /// The library profiles factory guid.
    /// </summary>
    public static readonly Guid LibraryProfilesGuid = new Guid(0xac6d1e35, 0x07f7, 0x433f, 0x83, 0xe9, 0xcc, 0x68, 0x7d, 0x41, 0xa7, 0x4d);

    /// <summary>
    /// Guid of the referenced libraries object factory.
    /// </summary>
    public static readonly Guid ReferencedLibrariesGuid = new Guid(0xe179ebb1, 0x79b1, 0x40b1, 0x85, 0x83, 0x9f, 0x71, 0x05, 0x50, 0x03, 0x17);

    /// <summary>
    /// Guid of pick list service.
    /// </summary>
    public static readonly Guid PickListServiceGuid = new Guid(0x860231d4, 0x1e86, 0x47a0, 0x9a, 0xcf, 0x5c, 0x3a, 0x60, 0xaf, 0x7e, 0xd7);

    /// <summary>
    /// Guid of the referenced devices object factory.
    /// </summary>
    public static readonly Guid ReferencedDevicesGuid = new Guid(0x0c63867f, 0x2b92, 0x4c54, 0x9f, 0x06, 0xa9, 0x4c, 0x6a, 0x67, 0x50, 0x69);

    /// <summary>
    /// Guid of the remote target visualization object factory.
    /// </summary>
    public static readonly Guid RemoteTargetVisualizationObjectFactoryGuid = new Guid(0xddd3a0ba, 0x9ce0, 0x4d7f, 0xae, 0xaf, 0x9e, 0xd7, 0x87, 0x83, 0x1d, 0x07);

    /// <summary>
    /// Guid of the factory inserting a new empty folder.
    /// </summary>
    public static readonly Guid FolderObjectFactoryGuid = new Guid(0xba66a801, 0xc738, 0x4176, 0xb0, 0x72, 0xdf, 0xe2, 0x6a, 0xce, 0x36, 0xd3);

    /// <summary>
    /// Guid of the GVL factory inserting a new empty GVL.
    /// </summary>
    public static readonly Guid GVLObjectFactoryGuid = new Guid(0x5b8aa524, 0x6574, 0x48c0, 0xb3, 0x3e, 0x21, 0x5c, 0x0d, 0xab, 0xb0, 0x2d);

    /// <summary>
    /// Guid of the DUT factory inserting a new empty DUT.
    /// </summary>
    public static readonly Guid DutObjectFactoryGuid = new Guid(0x661FEE33, 0x9787, 0x4975, 0x96, 0x72, 0xA2, 0x1A, 0x5E, 0x4D, 0x3F, 0xB2);

    /// <summary>
    /// Guid of the POU factory inserting a new POU.
    /// </summary>
    public static readonly Guid PouObjectFactoryGuid = new Guid(0x39c4ed2b, 0x903c, 0x464c, 0x90, 0x41, 0x7d, 0xf4, 0xec, 0xee, 0x96, 0x09);

    /// <summary>
    /// Task Object GUID
    /// </summary>
    public static readonly Guid TaskObjectGuid = new Guid("{98a2708a-9b18-4f31-82ed-a1465b24fa2d}");

    /// <summary>
    /// Task Object Factory GUID
    /// </summary>
    public static readonly Guid TaskObjectFactoryGuid = new Guid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}");

    /// <summary>
    /// Object factory guid of bill of materials management interface.
    /// </summary>
    public static readonly Guid BillMaterialsObjectFactoryGuid = new Guid("{232EBFC8-17C5-430F-9CFD-D934F1E7A82A}");

    /// <summary>
    /// Object factory guid of configuration and consumption management interface.
    /// </summary>
    public static readonly Guid ConfigAndConsumptionObjectFactoryGuid = new Guid("{88D86CEE-1B69-44FF-A5BF-87A6907009D2}");

    /// <summary>
    /// Object factory guid of task configuration.
    /// </summary>
    public static readonly Guid TaskConfigurationFactoryGuid = new Guid("{977AAA11-CA74-4883-9815-218B43EEE295}");

    /// <summary>
    /// Device navigator factory guid
    /// </summary>
    public static readonly Guid DeviceNavigatorFacotoryGuid = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

    #endregion FACTORY GUIDS

    #region OBJECT GUIDS

    /// <summary>
    /// Guid of POU object.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the identifier is cased correctly.")]
    public static readonly Guid POUObjectGuid = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");

    /// <summary>
    /// Guid of GVL object.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the identifier is cased correctly.")]
    public static readonly Guid GVLObjectGuid = new Guid("{ffbfa93a-b94d-45fc-a329-229860183b1d}");

    /// <summary>
    /// Guid of device object.
    /// </summary>
    public static readonly Guid DeviceObjectGuid = new Guid("225bfe47-7336-4dbc-9419-4105a7c831fa");

    /// <summary>
    /// Guid of ST implementation object.
    /// </summary>
    public static readonly Guid STImplementationObjectFactoryGuid = ImplementationFactoryGuids.STGuid;

    /// <summary>
    /// Guid of ST implementation object.
    /// </summary>
    public static readonly Guid STImplementationObjectGuid = new Guid(STImplementationObjectGuidText);

    /// <summary>
    /// Guid of text VarDeclObject.
    /// </summary>
    public static readonly Guid TextVarDeclObjectGuid = new Guid(TextVarDeclObjectGuidText);

    /// <summary>
    /// Task editor guid.
    /// </summary>
    public static readonly Guid TaskEditorGuid = new Guid("{E0D2E24A-43E7-4c6d-8852-5CE19906136A}");

    /// <summary>
    /// Guid of the input assistance service.
    /// </summary>
    public static readonly Guid InputAssistantServiceGuid = new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}");

    /// <summary>
    /// Guid of a textcomponent for port to text unit list.
    /// </summary>
    public static readonly Guid SingleLineIECTextEditorGuid = new Guid("{CAA263F7-7301-49c4-8777-36D1300AFBB5}");

    /// <summary>
    /// Guid of the watch variables intellisense category.
    /// </summary>
    public static readonly Guid WatchVariablesIntellisenseCategoryGuid = new Guid("{5E0439CE-2CCA-4606-ABDD-05A9527695A2}");

    /// <summary>
    /// Guid of the watch variables input assistant category.
    /// </summary>
    public static readonly Guid WatchVariablesInputAssistantCategoryGuid = new Guid("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}");

    /// <summary>
    /// Guid of the object which contents informations about the installation files on target device.
    /// </summary>
    public static readonly Guid DownloadInformationFiles = new Guid("{B0B53F83-AF78-49aa-8133-0063F476BD7C}");

    /// <summary>
    /// Guid of foldereditor.
    /// </summary>
    public static readonly Guid FolderObjectGuid = new Guid("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}");

    /// <summary>
    /// Guid of diagram editor factory.
    /// </summary>
    public static readonly Guid DiagramEditorFactoryGuid = new Guid("{8E927087-D548-48F8-81BC-417408A2380B}");

    #endregion OBJECT GUIDS

    #region BUILDPROPERTIES GUIDS

    /// <summary>
    /// Build property guid.
    /// </summary>
    public static readonly Guid BuildPropertyGuid = new Guid("{24568a24-c491-472c-a21f-ee5d33859fab}");

    /// <summary>
    /// Build properties control factory guid.
    /// </summary>
    public static readonly Guid BuildPropertiesControlFactoryGuid = new Guid("{dea2a43f-00fb-4c1c-aa64-c0ff8278357d}");

    #endregion BUILDPROPERTIES GUIDS

    #region TARGETMEMORYSETTINGS GUIDS

    /// <summary>
    /// Guid of target memory settings factory.
    /// </summary>
    public static readonly Guid TargetMemorySettingsFactoryGuid = new Guid("{72CCC0FB-F32E-4084-A483-E79123B29F26}");

    #endregion TARGETMEMORYSETTINGS GUIDS

    #region PAGESETUP GUIDS

    /// <summary>
    /// Page setup editor factory guid.
    /// </summary>
    public static readonly Guid PageSetupEditorGuid = new Guid("{0C30F12B-D458-4d81-9934-FF6943CC8F14}");

    #endregion PAGESETUP GUIDS

    #region LIBRARYBROWSER GUIDS

    /// <summary>
    /// Library browser factory guid.
    /// </summary>
    public static readonly Guid LibraryBrowserFactoryGuid = new Guid("{31E0B495-7BA4-459C-A577-4BE60052EBF7}");

    #endregion LIBRARYBROWSER GUIDS

    #region IOSIMULATOR GUIDS

    /// <summary>
    /// IO Simulator factory guid.
    /// </summary>
    public static readonly Guid IoSimulatorFactoryGuid = new Guid("{66b547da-9423-4344-ae77-c870ec942f44}");

    #endregion IOSIMULATOR GUIDS

    #region PROPERTIES GUIDS

    /// <summary>
    /// Guid of POU implementations IL.
    /// </summary>
    public static readonly Guid ILImplementationObjectFactoryGuid = ImplementationFactoryGuids.ILGuid;

    #endregion PROPERTIES GUIDS

    #region DEVICE GUIDS

    /// <summary>
    /// Guid of a notifier object
    /// </summary>
    public static readonly Guid PouNamespace = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

    #endregion DEVICE GUIDS
  }
}
