/*
 * Finds, for a CAN module connector, the name of its diagnosis function block and a library
 * manager item for the library that holds it. FBInstanceDiagnosis climbs from the module connector
 * to the parent device and its remote device connector. TryFindModuleDiagFB then finds the CANopen
 * manager device, and GetStackLibrary picks a required placeholder library from that device's
 * driver info. ResolveRequiredLib resolves that placeholder through target settings along the
 * provider parent chain, and GetLibManItem wraps the result using the application's library
 * managers. ReInit must run first, because the project handle and application GUID it stores are
 * read by the library manager lookup and the placeholder resolution.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Diagnosis
{
    [TypeGuid("{9FA2A558-E8FC-4936-A493-F7A346C74233}")]
    class DiagFBInstanceFactory: IFbInstanceFactory
    {
        /// <summary>
        /// Project handle used to look up the application object and its library manager
        /// sub-objects; set only by ReInit.
        /// </summary>
        private int _nProjectHandle;
        /// <summary>
        /// Application GUID; while it is Guid.Empty, ResolveRequiredLib uses the plain
        /// ResolvePlaceholder overload instead of the application-aware one.
        /// </summary>
        private Guid _appGuid = Guid.Empty;

        public void ReInit(int nProjectHandle, Guid appGuid)
        {
            _nProjectHandle = nProjectHandle;
            _appGuid = appGuid;
        }

        /// <summary>
        /// Clears only the application GUID; the project handle keeps its last value until the next
        /// ReInit.
        /// </summary>
        public void CleanUp()
        {
            this._appGuid = Guid.Empty;
        }

        /// <summary>
        /// Any failed step gives an empty string and a null libItem: a provider that is not a CAN
        /// module connector, a parent that is not a connector, a missing device object, or no
        /// suitable remote connector. On success the returned name can still be empty when the
        /// slave has no diagnosis-type parameter, and libItem can be null when no library manager
        /// accepts the stack library.
        /// </summary>
        public string FBInstanceDiagnosis(IMetaObject mo, DeviceObject.IIoProvider ioProvider, out ILibManItem libItem)
        {
            if (ioProvider.TypeId == CANConstants.CAN_MODULE  &&  ioProvider is IConnector)
            {
                IIoProvider parentProvider = ioProvider.Parent;
                if (parentProvider is IConnector)
                {
                    IDeviceObject deviceobj = (parentProvider as IConnector).GetDeviceObject();
                    if (deviceobj != null)
                    {
                        IConnector slavecon = CANHelper.GetRemoteDeviceConnector(deviceobj);
                        string diagfb;
                        ILibManItem outlibItem;
                        // slavecon may be null or not an IConnector2; then there is no diagnosis FB.
                        if (slavecon is IConnector2 && TryFindModuleDiagFB(slavecon as IConnector2, out diagfb, out outlibItem))
                        {
                            libItem = outlibItem;
                            return diagfb;
                        }
                    }
                }
            }
            libItem = null;
            return string.Empty;
        }

        /// <summary>
        /// The break leaves only the inner loop, so the outer loop keeps scanning and the last
        /// connector with a CAN config or CANopen stack placeholder decides which required library
        /// is resolved; a null manager device or no match gives null.
        /// </summary>
        private IManagedLibrary GetStackLibrary(IDeviceObject managerdevice)
        {
            IRequiredLib3 placeholderlib = null;
            IManagedLibrary outStackLib = null;

            if (managerdevice == null)
            {
                return outStackLib;
            }

            //find the connector that has a required lib of CanConfigOnlyDrvXXX
            foreach (IConnector2 connector in managerdevice.Connectors)
            {
                IDriverInfo drvInfo = connector.DriverInfo;
                if (drvInfo != null)
                {
                    foreach (IRequiredLib3 requiredLib in drvInfo.RequiredLibs)
                    {
                        if (string.Equals(requiredLib.PlaceHolderLib, CANConstants.REQUIREDLIB_CANCONFIG, StringComparison.InvariantCultureIgnoreCase)  
                            || string.Equals(requiredLib.PlaceHolderLib, CANConstants.REQUIREDLIB_CANOPENSTACK, StringComparison.InvariantCultureIgnoreCase))
                        {
                            placeholderlib = requiredLib;
                            break;
                        }
                    }
                }
            }

            if (placeholderlib != null)
            {
                // If the manager device is not an IIoProvider, the provider is null, the
                // parent-chain resolution is skipped, and the lookup falls back to the plain name,
                // version and vendor.
                outStackLib = ResolveRequiredLib(_appGuid, managerdevice as IIoProvider , placeholderlib);
            }

            return outStackLib;
        }

        /// <summary>
        /// Reports success as soon as a stack library is found, without checking that the diagnosis
        /// parameter exists or that a library manager item could be created.
        /// </summary>
        private bool TryFindModuleDiagFB(IConnector2 slavecon, out string diagFBName, out ILibManItem outlibItem)
        {
            IDeviceObject managerdevice = CANHelper.GetCanOpenManagerDevice(slavecon.GetDeviceObject());
            IManagedLibrary stacklib = GetStackLibrary(managerdevice);
            if (stacklib != null)
            {
                outlibItem = GetLibManItem(stacklib);
                // The function block name is read from the slave connector's host parameter set,
                // not from the manager device.
                IParameter diagfbparam = slavecon.HostParameterSet.GetParameter(CANConstants.MODULE_DIAG_TYPE_ID);
                diagFBName = (diagfbparam != null) ? diagfbparam.Value: string.Empty;
                return true;
            }

            outlibItem = null;
            diagFBName = string.Empty;
            return false;
        }

        private ILibManItem GetLibManItem(IManagedLibrary managedLib)
        {
            // GetLibManagers is a lazy iterator, so returning on the first non-null item stops it
            // from loading the remaining library managers.
            foreach (ILibManObject libMan in GetLibManagers(_nProjectHandle, _appGuid))
            {
                ILibManItem libItem = libMan.CreateManagedLibManItem(managedLib);
                if (libItem != null)
                {
                    return libItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks only at direct sub-objects of the application and opens each one whose stub type
        /// is assignable to ILibManObject for reading.
        /// </summary>
        private IEnumerable<ILibManObject> GetLibManagers(int projectHandle, Guid appGuid)
        {
            IMetaObjectStub stubApp = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, appGuid);
            foreach (Guid guid in stubApp.SubObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                {
                    ILibManObject libMan = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid).Object as ILibManObject;
                    yield return libMan;
                }
            }
        }

        /// <summary>
        /// Walks from the given provider up through its parents, trying the placeholder on each
        /// device that has target settings; the first non-empty resolved text is looked up and
        /// returned at once, even if FindLibrary finds nothing. With no placeholder, or no
        /// resolution anywhere in the chain, it searches for the text "name, version (vendor)", for
        /// example "X, 1.0 (V)".
        /// </summary>
        static IManagedLibrary ResolveRequiredLib(Guid ApplicationGuid, PELTELOR.ElreVia.DeviceObject.IIoProvider ioProvider, IRequiredLib lib)
        {
            PELTELOR.ElreVia.DeviceObject.IIoProvider currentProvider = ioProvider;
            string libName = lib.LibName;
            string libVersion = lib.Version;
            string libVendor = lib.Vendor;

            string placeholderLib = string.Empty;
            IRequiredLib3 requiredLib3 = lib as IRequiredLib3;
            if (requiredLib3 != null && !string.IsNullOrEmpty(requiredLib3.PlaceHolderLib))
            {
                placeholderLib = requiredLib3.PlaceHolderLib;
            }

            // check if a placeholder lib needs to be resolved
            if (placeholderLib != string.Empty)
            {
                ILibraryPlaceholderResolution resolution = APEnvironment.CreatePlaceholderResolution();
                while (currentProvider != null)
                {
                    IDeviceObject deviceObject = DeviceObjectHelper.GetDeviceObject(currentProvider.GetMetaObject());
                    if (deviceObject != null)
                    {
                        // Uses the identification without simulation when the device supports
                        // IDeviceObject5, so target settings are looked up for the real device.
                        IDeviceIdentification deviceId = deviceObject is IDeviceObject5 ? (deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation : deviceObject.DeviceIdentification;
                        if (!(deviceId is IModuleIdentification)) // proceed only if it is no module identification
                        {
                            ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
                            if (targetSettings != null)
                            {
                                // get placeholder resolution as defined in profile
                                string versionInformationFilePath;

                                string defaultLibInfo = string.Format("{0}, {1} ({2})", libName, libVersion, libVendor);
                                string resolvedInfo;

                                // determine if the device has a different target settings id for it (different to target id)
                                if (resolution is ILibraryPlaceholderResolution3 && ApplicationGuid != Guid.Empty)
                                {
                                    string alternativeTargetId;
                                    bool useAlternative;
                                    resolvedInfo = (resolution as ILibraryPlaceholderResolution3).ResolvePlaceholder(targetSettings, ApplicationGuid, placeholderLib, defaultLibInfo, true, out versionInformationFilePath, out alternativeTargetId, out useAlternative);
                                }
                                else
                                {
                                    resolvedInfo = resolution.ResolvePlaceholder(targetSettings, placeholderLib, defaultLibInfo, out versionInformationFilePath);
                                }

                                // If the profile lookup yields nothing, the raw target setting
                                // under the placeholder key is read directly.
                                if (string.IsNullOrEmpty(resolvedInfo))
                                {
                                    // try again with key name
                                    string path = string.Format("library-management\\placeholder-libraries\\{0}", placeholderLib);
                                    resolvedInfo = targetSettings.GetStringValue(path, null);
                                }

                                // Resolve library names
                                if (!string.IsNullOrEmpty(resolvedInfo))
                                {
                                    IManagedLibraryRepository managedLibRepository;
                                    return APEnvironment.ManagedLibraryMgr.FindLibrary(resolvedInfo, out managedLibRepository);
                                }
                            }
                        }
                    }
                    // Moving to the parent also continues past module identifications and devices
                    // without target settings.
                    currentProvider = currentProvider.Parent;
                }
            }

            // Resolve library names
            {
                string fullNameInfo = string.Format("{0}, {1} ({2})", libName, libVersion, libVendor);
                IManagedLibraryRepository managedLibRepository;
                return APEnvironment.ManagedLibraryMgr.FindLibrary(fullNameInfo, out managedLibRepository);
            }
        }
    }
}
