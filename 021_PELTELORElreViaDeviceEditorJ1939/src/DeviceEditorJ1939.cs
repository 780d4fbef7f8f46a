/*
 * Packs an editor page selector and an in-page position into one long, and unpacks it with a check
 * that the value was packed that way. Also included: a Windows Forms clipboard wrapper for object
 * lists and an identity-based equality comparer. DeviceHelper walks the object tree up to the
 * top-level device to decide whether it belongs to the primary project's active application.
 * LibraryHelper reads the required configuration version from the referenced IoDrvJ1939 library. A
 * factory supplies the extra status page control for J1939 connectors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public static class MessagePositionHelper
    {
        public static long EncodePosition(byte byEditorPageSelectionIdentifier, uint uiEditorPagePosition)
        {
            // Adding 32768 sets bit 15 of the upper 32 bits as a marker, and the selector sits
            // below it. The page position fills the lower 32 bits. Example: selector 1, position 5
            // gives (32769 << 32) + 5 = 0x800100000005.
            return ((32768L + byEditorPageSelectionIdentifier) << 32) + uiEditorPagePosition;
        }

        public static bool DecodePosition(long lPosition, out byte byEditorPageSelectionIdentifier, out uint uiEditorPagePosition)
        {
            uiEditorPagePosition = 0;
            byEditorPageSelectionIdentifier = 0;

            // The shift leaves 32768 + selector in the low bits of lTemp. For 0x800100000005 that
            // is 0x8001.
            long lTemp = lPosition >> 32;

            // Without the marker bit, the value was not built by EncodePosition. Both outs then
            // stay 0 and false is returned.
            if ((lTemp & 32768L) != 0)
            {
                // The byte cast keeps only the low 8 bits, which drops the marker. For 0x8001 this
                // yields 1, and (uint)lPosition yields 5.
                byEditorPageSelectionIdentifier = (byte)lTemp;
                uiEditorPagePosition = (uint)lPosition;

                return true;
            }
            return false;
        }

        public static long EncodePgSignalPosition(List<ConfigParameterGroup> parameterGroups, ConfigParameterGroup pg, ConfigSignal signal)
        {
            // Tx parameter groups get selector 1 and all others get 2. The signal's in-page
            // position goes into the lower 32 bits.
            return (MessagePositionHelper.EncodePosition(
                (pg.IsTxPg == true) ? (byte)1 : (byte)2,
                SignalEditorPage.EncodePosition(parameterGroups, pg, signal)));
        }

        public static bool DecodePgSignalPosition(long lPosition, out byte byEditorPageSelectionIdentifier, out ushort pgIndex, out ushort signalIndex)
        {
            uint uiEditorPagePosition;
            if (MessagePositionHelper.DecodePosition(lPosition, out byEditorPageSelectionIdentifier, out uiEditorPagePosition))
            {
                return SignalEditorPage.DecodePosition(uiEditorPagePosition, out pgIndex, out signalIndex);
            }
            // When the marker bit is missing, both indices are reported as ushort.MaxValue along
            // with false.
            pgIndex = ushort.MaxValue;
            signalIndex = ushort.MaxValue;

            return false;
        }
    }
}

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Util
{
    /// <summary>
    /// Marked serializable so it can be put on the clipboard as data. The objects in Data must be
    /// serializable as well.
    /// </summary>
    [Serializable]
    class ClipboardData
    {
        internal IList<object> Data { get; set; }
    }

    [SuppressMessage("Microsoft.Naming", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    [SuppressMessage("Microsoft.Naming", "CA1409:ComVisibleTypesShouldBeCreatable")]
    public class ClipboardManager
    {
        public ClipboardManager()
        {
            // Lets the runtime find assemblies that are already loaded when clipboard data is
            // deserialized. The handler stays attached for the rest of the AppDomain's life.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only an exact full-name match (name, version, culture, key token) among the loaded
            // assemblies is returned. Otherwise the result is null and resolution fails as usual.
            return ((AppDomain)sender).GetAssemblies().FirstOrDefault(delegate(Assembly asm) { return asm.FullName == args.Name; });
        }

        public void CopyToClipboard(IList<object> data)
        {
            ClipboardData clipboardData = new ClipboardData { Data = data };

            // The format name is the wrapper type's full name, and GetFromClipboard looks up the
            // same name. Renaming or moving ClipboardData breaks reading data that was copied
            // before.
            DataFormats.Format format = DataFormats.GetFormat(typeof(ClipboardData).FullName);
            DataObject DataObj = new DataObject();
            // autoConvert false means the data is offered only under this custom format.
            DataObj.SetData(format.Name, false, clipboardData);
            // With copy set to false, the data is not kept on the clipboard after the application
            // exits.
            System.Windows.Forms.Clipboard.SetDataObject(DataObj, false);
        }

        public IList<object> GetFromClipboard()
        {
            IList<object> data = null;
            String className = typeof(ClipboardData).FullName;
            IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
            if ((iData != null) && (iData.GetDataPresent(className)))
            {
                // The result is null when the clipboard is empty, lacks this format, or holds
                // something other than a ClipboardData.
                data = (iData.GetData(className) as ClipboardData)?.Data;
            }
            return data;
        }
    }

    /// <summary>
    /// Compares by object identity only. RuntimeHelpers.GetHashCode ignores any overridden
    /// GetHashCode, so distinct objects that are equal by value stay separate entries in sets and
    /// dictionaries. The static constructor creates the single shared Instance.
    /// </summary>
    class ReferenceComparer<T> : IEqualityComparer<T> where T : class
    {
        static ReferenceComparer()
        {
            Instance = new ReferenceComparer<T>();
        }

        public static ReferenceComparer<T> Instance { get; }

        public bool Equals(T x, T y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(T obj)
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }

    public static class DeviceHelper
    {
        public static bool IsDeviceRelevantForCompile(int nProjectHandle, Guid deviceGuid)
        {
            bool result = false;
            Guid primaryApp = Guid.Empty;
            int nPrimaryProjectHandle = -1;

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                primaryApp = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

            Guid deviceApp = DeviceHelper.GetIoApplicationGuid(DeviceHelper.GetPLCDevice(deviceGuid));
            if (deviceApp != Guid.Empty)
            {
                // True only if the top-level device has a non-empty IO application that equals the
                // primary project's active application, and the given handle is the primary
                // project's handle. With no primary project, primaryApp stays empty, so the result
                // is false. The device itself is always looked up in the primary project.
                result = deviceApp.Equals(primaryApp) && nProjectHandle == nPrimaryProjectHandle;
            }
            return result;
        }

        /// <summary>
        /// Checks in order: explicit connector, slot device object, plain device object. A later
        /// match overwrites an earlier one. A null meta or null Object yields null.
        /// </summary>
        public static IDeviceObject GetDeviceObject(this IMetaObject meta)
        {
            IDeviceObject deviceObject = null;
            if (meta?.Object != null)
            {
                IExplicitConnector connector = meta.Object as IExplicitConnector;
                if (connector != null)
                {
                    deviceObject = connector.GetDeviceObject();
                }
                if (meta.Object is ISlotDeviceObject)
                {
                    deviceObject = (meta.Object as ISlotDeviceObject).GetDeviceObject();
                }
                else if (meta.Object is IDeviceObject)
                {
                    deviceObject = meta.Object as IDeviceObject;
                }
            }
            return deviceObject;
        }

        internal static void CollectObjectGuids(LList<Guid> liGuids, int nProjectHandle, Guid[] subGuids,
            Type objectType, bool bRecursive, bool bWithHidden)
        {
            foreach (Guid guidCur in subGuids)
            {
                IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidCur);

                // Hidden objects are skipped together with their whole subtree, because continue
                // comes before the recursive call.
                if (bWithHidden == false && (typeof(IHiddenObject).IsAssignableFrom(mosSub.ObjectType) || APEnvironment.HiddenObjectAdorners.Any((IHiddenObjectAdorner hoa) => hoa.ShouldBeHidden(mosSub))))
                {
                    continue;
                }

                // Matching is by assignability, so objects of derived or implementing types are
                // collected too. The recursion appends GUIDs depth-first, parent before children.
                if (objectType.IsAssignableFrom(mosSub.ObjectType))
                {
                    liGuids.Add(guidCur);
                }

                if (bRecursive)
                {
                    CollectObjectGuids(liGuids, nProjectHandle, mosSub.SubObjectGuids, objectType, bRecursive, bWithHidden);
                }
            }
        }

        public static Guid GetIoApplicationGuid(IDeviceObject PLC)
        {
            Guid ioGuid = Guid.Empty;
            IDeviceObject2 pDevInstance2 = (PLC as IDeviceObject2);

            // Guid.Empty is returned for a null PLC, for one that is not an IDeviceObject2, or
            // when its DriverInfo is not an IDriverInfo2.
            if (pDevInstance2?.DriverInfo is IDriverInfo2)
            {
                ioGuid = (pDevInstance2.DriverInfo as IDriverInfo2).IoApplication;
            }

            return ioGuid;
        }

        public static IDeviceObject GetPLCDevice(Guid guiddevice)
        {
            IDeviceObject pDevice = null;

            IMetaObjectStub metaDeviceStub = GetPLCMetaObjStub(guiddevice);

            if (metaDeviceStub != null)
            {
                // Reads the top-level object found by GetPLCMetaObjStub and unwraps it to a device
                // object. The result is null when that object yields none.
                pDevice = GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(metaDeviceStub.ProjectHandle, metaDeviceStub.ObjectGuid));
            }

            return pDevice;
        }

        /// <summary>
        /// guiddevice must be a j1939 device
        /// </summary>
        public static IMetaObjectStub GetPLCMetaObjStub(Guid guiddevice)
        {
            IMetaObjectStub metaDeviceStub = null;
            Int32 nProjectHandle = 0;
            if (guiddevice == Guid.Empty)
            {
                return null;
            }

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Get device mo to get its guid
            metaDeviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guiddevice);
            // Climbs parent links until reaching a stub with an empty parent GUID, which is the
            // tree's top object. If any lookup returns null, the result is null. Without a primary
            // project, handle 0 is used.
            while (metaDeviceStub != null && metaDeviceStub.ParentObjectGuid != Guid.Empty)
            {
                metaDeviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaDeviceStub.ProjectHandle, metaDeviceStub.ParentObjectGuid);
            }

            return metaDeviceStub;
        }
    }

    static class LibraryHelper
    {
        /// <summary>
        /// Returns the RequiredConfigVersion of the first referenced IoDrvJ1939 library that has
        /// one. LibVersion ends up as the version of the last library examined, so it can be set
        /// even when the return value is null.
        /// </summary>
        public static Version GetLibConfigVersion(int nProjectHandle, Guid Application, out Version LibVersion)
        {
            Version requiredVersion = null;
            LibVersion = null;

            try
            {
                ILibraryLoader8 libLoader = APEnvironment.LibraryLoader;

                IEnumerable<string> guids = libLoader.GetReferencedLibraries(nProjectHandle, Application,
                    "IoDrvJ1939", "PELTELOR - Smart Software Solutions GmbH", true, true);

                foreach (string libGuid in guids)
                {
                    IManagedLibraryRepository findingRepositoryOut;
                    IManagedLibrary foundLib = APEnvironment.ManagedLibraryMgr.FindLibrary(libGuid, out findingRepositoryOut);
                    if (foundLib != null)
                    {
                        LibVersion = foundLib.Version;
                        object requiredVersionStr = foundLib.ProjectInfo.GetValue("RequiredConfigVersion");
                        if (requiredVersionStr != null)
                        {
                            // A malformed version string throws here. The catch below then returns
                            // null, while LibVersion may already hold a value.
                            requiredVersion = new Version(requiredVersionStr.ToString());
                            break;
                        }
                    }
                }
            }
            catch
            {
                //just ignore the exception to avoid program crash when load configuration conversion page!
            }

            return requiredVersion;
        }

    }
}

namespace PELTELOR.ElreVia.DeviceEditorJ1939.StatusControl
{
    /// <summary>
    /// The fixed TypeGuid identifies this factory type.
    /// </summary>
    [TypeGuid("{5E28FC7D-FB0D-4345-9E25-127D39388436}")]
    public class J1939StatusPageFactory : IStatusPageAdditionalControlFactory
    {
        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // Matching depends only on the connector's module type; the device object is ignored.
            if (connector.ModuleType == J1939Constants.DEVICE_TYPE)
                return true;
            else
                return false;
        }

#region IStatusPageAdditionalControlFactory Members
        public IStatusPageAdditionalControl GetAddtionalControl(IDeviceObject deviceObject, IConnector connector)
        {
            // A fresh page is created on each call. ConnectorId and ConnectorEditorFrame are left
            // unset here, so the caller must assign them before calling GetControl.
            return new J1939StatusPage();
        }
#endregion
    }

    public class J1939StatusPage : IStatusPageAdditionalControl
    {
        public int ConnectorId { get; set; }
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

#region IStatusPageAdditionalControl Members

        public UserControl GetControl()
        {
            // Each call creates a new control that receives the frame as it is at that moment. If
            // the frame was never assigned, that is null.
            return new J1939StatusControl(ConnectorEditorFrame);
        }

#endregion
    }
}
