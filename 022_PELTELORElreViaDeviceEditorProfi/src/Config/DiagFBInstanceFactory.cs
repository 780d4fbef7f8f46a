/*
 * Works out, for a PROFIBUS DP slave, the diagnosis FB instance name and the library item that
 * provides it. From the slave connector it walks up the parent connectors to a DP master whose
 * driver info lists required libraries. It resolves the first such library, through a placeholder
 * in the target settings or by its plain reference, and asks the application's library managers to
 * create an item for it. Results are cached per master connector in `instances`. ReInit must run
 * first, because it supplies the project handle and application guid that the library-manager
 * lookup uses. ReInit and CleanUp both empty the cache.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
    [TypeGuid("{17340BAF-53EC-4783-AC3E-F31322B86E5B}")]
    class DiagFBInstanceFactory : IFbInstanceFactory
    {
        /// <summary>
        /// Id of the parameter read from the DP master's host parameter set; its value becomes the
        /// returned diagnosis FB instance name.
        /// </summary>
        private const long DiagnosisParameterId = 262144L;

        /// <summary>
        /// Application whose child library managers GetLibManItem searches. ReInit sets it; CleanUp
        /// resets it to empty but leaves the project handle as it was.
        /// </summary>
        private Guid appGuid = Guid.Empty;
        private int nProjectHandle;

        /// <summary>
        /// Predicate over library manager items for one required library. When that library names a
        /// placeholder, the test uses the placeholder or the resolved managed library; otherwise it
        /// uses the parsed name, version and vendor.
        /// </summary>
        class LibMatch
        {
            private readonly ILibraryLoader4 libLoader;
            private readonly IRequiredLib reqLib;
            private readonly IManagedLibrary managedLib;
            internal LibMatch(ILibraryLoader4 libLoader, IRequiredLib reqLib, IManagedLibrary managedLib)
            {
                this.libLoader = libLoader;
                this.reqLib = reqLib;
                this.managedLib = managedLib;
            }

            /// <summary>
            /// With a placeholder, a placeholder item matches by its name. Example: placeholder
            /// "Foo" matches an item named "#foo", because the comparison ignores case. A
            /// non-placeholder item matches only when its name equals the managed library's display
            /// name.
            /// </summary>
            public bool Match(ILibManItem libItem)
            {
                IRequiredLib3 reqlib3 = this.reqLib as IRequiredLib3;
                if (reqlib3 != null && !String.IsNullOrEmpty(reqlib3.PlaceHolderLib))
                {
                    IPlaceholderLibManItem phItem = libItem as IPlaceholderLibManItem;
                    if (phItem != null)
                    {
                        if (String.Compare(phItem.Name, "#" + reqlib3.PlaceHolderLib, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return true;
                        }
                    }
                    else if (this.managedLib != null)
                    {
                        if ((String.Compare(libItem.Name, this.managedLib.DisplayName, StringComparison.OrdinalIgnoreCase) == 0))
                        {
                            return true;
                        }
                    }
                }
                else if (this.libLoader.ParseDisplayName(libItem.Name, out String libName, out String version, out String vendor))
                {
                    Version vers = new Version(version);

                    // Without a placeholder, the item's display name must parse into name, version
                    // and vendor, and all three must equal the required library's values in a
                    // case-sensitive comparison.
                    if (this.reqLib.LibName == libName && this.reqLib.Vendor == vendor && this.reqLib.Version == version)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Cache entry linking one DP master connector, identified by project handle, master object
        /// guid and connector id, to its resolved FB name and library item.
        /// </summary>
        class DiagInstanceFB
        {
            internal int projectHandle;
            internal Guid masterGuid;
            internal int connectorID;
            internal string diagFBName;
            internal ILibManItem libItem;
        }

        /// <summary>
        /// Devices whose language model is refreshed, once each, when AfterLazyLibraryLoadEvent
        /// next runs; that handler then empties this list.
        /// </summary>
        private readonly List<DiagInstanceFB> instances = new List<DiagInstanceFB>();
        private readonly List<Guid> unresolvedDevices = new List<Guid>();

        /// <summary>
        /// Starts a new lookup context. Cached results from the previous project or application are
        /// dropped so they cannot be reused.
        /// </summary>
        public void ReInit(int nProjectHandle, Guid appGuid)
        {
            this.nProjectHandle = nProjectHandle;
            this.appGuid = appGuid;
            this.instances.Clear();
        }

        public void CleanUp()
        {
            this.appGuid = Guid.Empty;
            this.instances.Clear();
        }

        /// <summary>
        /// Any provider other than a DP slave connector gets an empty name and a null item. For a
        /// slave, the enclosing DP master is found first and the cache is checked. Only after a
        /// cache miss are the master's required libraries resolved.
        /// </summary>
        public string FBInstanceDiagnosis(IMetaObject mo, IIoProvider ioProvider, out ILibManItem outlibItem)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            if (ioProvider.TypeId == ModuleTypeIds.DpSlave)
            {
                if (ioProvider is IConnector slaveCon)
                {
                    IConnector pbMasterCon = GetPBMasterConnector(slaveCon);
                    if (pbMasterCon != null)
                    {
                        IMetaObject pbMasterMo = (pbMasterCon as IIoProvider).GetMetaObject();
                        // A cache hit needs the connector id, master guid and project handle to
                        // match, so two masters in different projects never share an entry.
                        foreach (DiagInstanceFB diagInstance in this.instances)
                        {
                            if (diagInstance.connectorID == pbMasterCon.ConnectorId && diagInstance.masterGuid == pbMasterMo.ObjectGuid && diagInstance.projectHandle == pbMasterMo.ProjectHandle)
                            {
                                outlibItem = diagInstance.libItem;
                                return diagInstance.diagFBName;
                            }
                        }
                        String instanceName = String.Empty;
                        ILibManItem libItem = null;
                        // A lookup that returns false is not cached, so it is tried again on the
                        // next call. A successful lookup is cached even when the name is empty.
                        if (TryFindDiagFB3(pbMasterCon as IConnector2, out instanceName, out libItem))
                        {
                            DiagInstanceFB diagInstance = new DiagInstanceFB()
                            {
                                connectorID = pbMasterCon.ConnectorId,
                                masterGuid = pbMasterMo.ObjectGuid,
                                projectHandle = pbMasterMo.ProjectHandle,
                                diagFBName = instanceName,
                                libItem = libItem,
                            };
                            this.instances.Add(diagInstance);
                            outlibItem = diagInstance.libItem;
                            return diagInstance.diagFBName;
                        }
                    }
                    sw.Stop();
                    Debug.WriteLine("Elapsed time: {0}", sw.Elapsed);

                }
            }
            // Reached for non-slave providers, for slaves with no qualifying DP master above them,
            // and for failed lookups.
            outlibItem = null;
            return (String.Empty);
        }

        /// <summary>
        /// Refreshes the language model of every queued device with the current project handle. Any
        /// exception is shown as an error message. The finally block always empties the queue and
        /// unsubscribes from the event, so each subscription is handled once.
        /// </summary>
        private void AfterLazyLibraryLoadEvent(Object sender, EventArgs e)
        {
            try
            {
                foreach (Guid targetDevice in this.unresolvedDevices)
                {
                    IEngine2 engine2 = (IEngine2)APEnvironment.Engine;
                    engine2.UpdateLanguageModel(this.nProjectHandle, targetDevice);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error("Error creating Diag-FB:\n" + ex.Message, "ErrorCreateDiagFB");
            }
            finally
            {
                this.unresolvedDevices.Clear();
                APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad -= new EventHandler(AfterLazyLibraryLoadEvent);
            }
        }

        /// <summary>
        /// Returns the managed library for a required library. With a placeholder, it walks from
        /// the provider up through its parents. At each level it uses the first device that is not
        /// a module and has target settings, trying the placeholder resolution service and then the
        /// target-setting key. If no level yields a name, it looks the library up by its reference.
        /// </summary>
        private static IManagedLibrary ResolveRequiredLib(IIoProvider ioProvider, IRequiredLib lib)
        {
            String placeholderLib = String.Empty;
            if (lib is IRequiredLib3 reqLib3 && !String.IsNullOrEmpty(reqLib3.PlaceHolderLib))
            {
                placeholderLib = reqLib3.PlaceHolderLib;
            }

            if (placeholderLib != String.Empty)
            {
                ILibraryPlaceholderResolution placeholderResolution = APEnvironment.CreatePlaceholderResolution();
                // try the current ioProvider and parents
                for (IIoProvider provider = ioProvider; provider != null; provider = provider.Parent)
                {
                    IMetaObject metaObject = provider.GetMetaObject();
                    if (metaObject != null && metaObject.Object is IDeviceObject deviceObject)
                    {
                        IDeviceIdentification devInfo = null;
                        if (deviceObject is IDeviceObject5)
                        {
                            devInfo = (deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation;
                        }
                        else
                        {
                            devInfo = deviceObject.DeviceIdentification;
                        }
                        // Module identifications are skipped, so placeholders are resolved against
                        // the settings of the owning device.
                        if (!(devInfo is IModuleIdentification))
                        {
                            ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devInfo);
                            if (targetSettings != null)
                            {
                                // Find the lib by placeholder
                                String libName = null;
                                if (placeholderResolution != null)
                                {
                                    String message;
                                    String libRef = String.Format("{0}, {1} ({2})", lib.LibName, lib.Version, lib.Vendor);
                                    libName = placeholderResolution.ResolvePlaceholder(targetSettings, placeholderLib, libRef, out message);
                                }
                                // Fallback when there is no resolution service or it returns
                                // nothing. Example: placeholder "Foo" reads the setting
                                // "library-management\placeholder-libraries\Foo".
                                if (string.IsNullOrEmpty(libName))
                                {
                                    String id = string.Format("library-management\\placeholder-libraries\\{0}", placeholderLib);
                                    libName = targetSettings.GetStringValue(id, null);
                                }
                                // The first level that yields a name ends the search, and the
                                // FindLibrary result is returned even if it is null; parents are
                                // not tried after that.
                                if (!string.IsNullOrEmpty(libName))
                                {
                                    IManagedLibraryRepository? repository;
                                    return APEnvironment.ManagedLibraryMgr.FindLibrary(libName, out repository);
                                }
                            }
                        }
                    }
                }
            }
            // Default: find the lib by lib reference (lib name, version, vendor)
            string libRef2 = string.Format("{0}, {1} ({2})", lib.LibName, lib.Version, lib.Vendor);
            IManagedLibraryRepository? managedLibraryRepository = null;
            return APEnvironment.ManagedLibraryMgr.FindLibrary(libRef2, out managedLibraryRepository);
        }


        /// <summary>
        /// Only the first required library of the master is examined. If it resolves, the result is
        /// true with its library item and the FB name. If it does not, the result is false with
        /// empty outputs. A driver info that is not IDriverInfo8, or an empty library list, gives
        /// true with an empty name and a null item.
        /// </summary>
        private bool TryFindDiagFB3(IConnector2 masterCon, out String diagFBName, out ILibManItem outlibItem)
        {
            if (masterCon.DriverInfo is IDriverInfo8 driverInfo8)
            {
                foreach (IRequiredLib reqLib in driverInfo8.RequiredLibs)
                {
                    IManagedLibrary? matchingLib = ResolveRequiredLib(masterCon as IIoProvider, reqLib);

                    if (matchingLib != null)
                    {
                        outlibItem = GetLibManItem(matchingLib);

                        // A missing diagnosis parameter still counts as success, but with an empty
                        // FB name.
                        if (masterCon.HostParameterSet.GetParameter(DiagnosisParameterId) is IParameter diagFBParam)
                        {
                            diagFBName = diagFBParam.Value;
                        }
                        else
                        {
                            diagFBName = String.Empty;
                        }
                        return true;

                    }
                    outlibItem = null;
                    diagFBName = String.Empty;
                    return false;
                }
            }
            outlibItem = null;
            diagFBName = String.Empty;
            return true;
        }

        /// <summary>
        /// Asks each library manager under the current application in turn and returns the first
        /// item created. Returns null when none can create one or when no manager exists.
        /// </summary>
        private ILibManItem GetLibManItem(IManagedLibrary managedLib)
        {
            IEnumerable<ILibManObject> libManagers = this.GetLibManagers(this.nProjectHandle, appGuid);
            foreach (ILibManObject libManager in libManagers)
            { 
                ILibManItem result = libManager.CreateManagedLibManItem(managedLib);
                if (result != null)
                {
                    return result;
                }
            }
            return null; 
        }

        // check interfaces of compiled device
        private bool CheckSlaveDiagFB(ILanguageModelManager4 lmm, ISignature signature)
        {
            // True only when the signature's interfaces include both IDEVICE and IPBSLAVEDIAG,
            // matched by exact, case-sensitive name; other interfaces are ignored.
            ISignature2[] signatures = lmm.GetInterfaceSignatures(signature as ISignature2);

            bool hasDeviceInterface = false;
            bool hasSlaveDiagInterface = false;
            foreach (ISignature2 sig in signatures)
            {
                if (sig.Name == "IDEVICE")
                {
                    hasDeviceInterface = true;
                }
                else if (sig.Name == "IPBSLAVEDIAG")
                {
                    hasSlaveDiagInterface = true;
                }
            }

            return hasDeviceInterface && hasSlaveDiagInterface;
        }

        /// <summary>
        /// Lazy enumeration over the application's direct child objects whose stored type
        /// implements ILibManObject. Objects are loaded for reading only as the caller iterates, so
        /// stopping early loads no more.
        /// </summary>
        private IEnumerable<ILibManObject> GetLibManagers(int projectHandle, System.Guid appGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, appGuid);
            foreach (Guid g in mos.SubObjectGuids)
            {
                IMetaObjectStub subMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, g);
                if (typeof(ILibManObject).IsAssignableFrom(subMos.ObjectType))
                {
                    ILibManObject libManObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, g).Object as ILibManObject;
                    yield return libManObj;
                }
            }
        }

        /// <summary>
        /// Starts at the parent of the given connector, not the connector itself. Slave connectors
        /// are passed through, as are master connectors whose driver info has no required
        /// libraries. Any other module type, or running out of parents, gives null.
        /// </summary>
        private IRequiredLibsList GetPBMasterRequiredLibs(IConnector con)
        {
            IConnector2 pbMasterConnector = GetParentConnector(con) as IConnector2;

            while (pbMasterConnector != null)
            {
                if (pbMasterConnector.ModuleType == ModuleTypeIds.DpMaster)
                {
                    if (pbMasterConnector.DriverInfo is IDriverInfo8 driverInfo8 && driverInfo8.RequiredLibs != null)
                    {
                        return driverInfo8.RequiredLibs;
                    }
                    else
                    {
                        pbMasterConnector = GetParentConnector(pbMasterConnector) as IConnector2;
                    }
                }
                else if (pbMasterConnector.ModuleType == ModuleTypeIds.DpSlave)
                {
                    pbMasterConnector = GetParentConnector(pbMasterConnector) as IConnector2;
                }
                else
                {
                    break;
                }
            }
            return null;
        }
        /// <summary>
        /// Same upward walk as GetPBMasterRequiredLibs, but it returns the first qualifying DP
        /// master connector instead of its library list.
        /// </summary>
        private IConnector GetPBMasterConnector(IConnector con)
        {
            IConnector2 pbMasterConnector = GetParentConnector(con) as IConnector2;

            while (pbMasterConnector != null)
            {
                if (pbMasterConnector.ModuleType == ModuleTypeIds.DpMaster)
                {
                    if (pbMasterConnector.DriverInfo is IDriverInfo8 driverInfo8 && driverInfo8.RequiredLibs != null)
                    {
                        return pbMasterConnector;
                    }
                    else
                    {
                        pbMasterConnector = GetParentConnector(pbMasterConnector) as IConnector2;
                    }
                }
                else if (pbMasterConnector.ModuleType == ModuleTypeIds.DpSlave)
                {
                    pbMasterConnector = GetParentConnector(pbMasterConnector) as IConnector2;
                }
                else
                {
                    break;
                }
            }
            return null;
        }
        /// <summary>
        /// Moves a module iterator from the connector to its parent module and returns that
        /// module's connector through an editor helper. Returns null when there is no parent or the
        /// parent is not a connector. The iterator and the helper are both disposed before
        /// returning.
        /// </summary>
        private IConnector GetParentConnector(IConnector connector)
        {
            using (IIoModuleIterator moduleIterator = (connector as IConnector5).CreateModuleIterator())
            {
                if (moduleIterator.MoveToParent())
                {
                    IIoModule parentModule = moduleIterator.Current;
                    if (parentModule.IsConnector)
                    {
                        using (IIoModuleEditorHelper modEditorHelper = parentModule.CreateEditorHelper())
                        {
                            return modEditorHelper.GetConnector(false);
                        }
                    }
                }
            }
            return null;
        }
    }
}
