/*
 * Gives the CANopen code its host services, device-object helpers and COB-ID formula handling.
 * APEnvironment creates one DependencyBag the first time any of its properties is read, and each
 * property then reads its service through that bag's injected providers. DeviceObjectFromEditor
 * finds a device object in an open device editor when one shows the given GUID, and otherwise
 * reads it from the object manager; ModifiableDeviceObjectFromEditor opens it for change and
 * writes it back through SetObject or Dispose. DeviceObjectHelper follows connectors, parent stubs
 * and the PLC and IO application links, and compares device parameters before it commits a
 * replacement. COBIDFormulaParser checks, rewrites and evaluates text formulas built from integers
 * and $nodeid, and folds the enable and RTR flag bits into them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceIdentification;
using System.Runtime.CompilerServices;
using System.Collections;


namespace PELTELOR.ElreVia.CANopenCommon
{
	#region APEnvironment

	/// <summary>
	/// Static access point for injected services. Each property goes through the shared bag and
	/// reads the provider's Value on every call, so nothing is cached here beyond the bag itself.
	/// </summary>
	internal static class APEnvironment
	{
		#region Properties

		public static String ProfileName
			{ get { return ms_bag.Value.ProfileInformation.ProfileName; } }

		public static IWinFormWrapper FrameForm
			{ get { return ms_bag.Value.FrameFormProxy.FrameForm; } }

		public static IDeviceManager11 DeviceMgr
			{ get { return ms_bag.Value.DeviceMgrProvider.Value; } }

		public static IEngine3 Engine
			{ get { return ms_bag.Value.EngineProvider.Value; } }

		public static IObjectManager ObjectMgr
			{ get { return ms_bag.Value.ObjectMgrProvider.Value; } }

		public static ILanguageModelManager25 LanguageModelMgr
			{ get { return ms_bag.Value.LanguageModelMgrProvider.Value; } }

		public static IDeviceRepository7 DeviceRepository
			{ get { return ms_bag.Value.DeviceRepositoryProvider.Value; } }

		public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
			{ get { return ms_bag.Value.HiddenObjectAdornersProvider.Value; } }

		#endregion Properties

		#region Fields

		/// <summary>
		/// Lazy with its default mode is thread-safe and builds the bag at most once. Injection
		/// therefore runs when a property is first read, not when the type loads.
		/// </summary>
		private static Lazy<DependencyBag> ms_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		#endregion Fields
	}

	#endregion APEnvironment

	#region DependencyBag

	/// <summary>
	/// Holds the injected providers. Its constructor hands the instance to the component model,
	/// which fills the attributed properties; the private setters leave that injection as the only
	/// way they get a value.
	/// </summary>
	internal class DependencyBag: IDependencyInjectable
	{
		#region Constructor

		public DependencyBag()
		{
			// GetType() is passed so that injection sees the attributed properties of the runtime
			// type.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#endregion Constructor

		#region Properties

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceManager11> DeviceMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager25> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceRepository7> DeviceRepositoryProvider { get; private set; }

		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectActiveProfile]
		public IProfileInformation ProfileInformation { get; private set; }

		/// <summary>
		/// The only provider marked Optional; the other providers carry no such flag.
		/// </summary>
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

		#endregion Properties

		#region IDependencyInjectable Members

		/// <summary>
		/// Nothing further is needed once injection ends, because the properties are used exactly
		/// as injected.
		/// </summary>
		public void InjectionComplete()
		{

		}

		#endregion
	}

	#endregion DependencyBag


	#region ModifiableDeviceObjectFromEditor

	/// <summary>
	/// ModifiableDeviceObjectFromEditor 
	/// using (ModifiableDeviceObjectFromEditor m = new ModifiableDeviceObjectFromEditor(projectHandle, objectGuid)) ...
	/// </summary>
	internal sealed class ModifiableDeviceObjectFromEditor
		: DeviceObjectFromEditor, IDisposable
	{
		#region Constructor

		/// <summary>
		/// Passes toModify = true, so the device comes from the editor frame or from
		/// GetObjectToModify, opened for change. Meant for a using block, so that Dispose hands the
		/// object back.
		/// </summary>
		public ModifiableDeviceObjectFromEditor(int projectHandle, Guid objectGuid, IEditor[] editors = null)
			: base(projectHandle, objectGuid, true, editors)
		{ }

		#endregion Constructor

		#region Methods

		/// <summary>
		/// Writes the device back and ends the modification. It does anything only while the meta
		/// object is still open for modification, so a failed lookup or an object already handed
		/// back makes it a no-op.
		/// </summary>
		public void SetObject(bool commit, bool reloadEditor)
		{
			if (Device != null && Device.MetaObject.IsToModify)
			{
				try
				{
					// A device taken from an editor is saved through that editor, and commit is
					// passed on; a device read straight from the object manager is handed back
					// with SetObject. Reload runs only after Save, and only when asked for.
					if (Frame != null)
					{
						Frame.Editor?.Save(commit);

						if (reloadEditor)
						{
							Frame.Editor?.Reload();
						}
					}
					else
					{
						APEnvironment.ObjectMgr.SetObject(Device.MetaObject, commit, null);
					}
				}
				catch (Exception ex)
				{
				}
			}
		}

		/// <summary>
		/// Hands the object back without committing, then clears both references. A second Dispose
		/// finds Device null and does nothing.
		/// </summary>
		public void Dispose()
		{
			SetObject(false, false);
			Device = null;
			Frame = null;
		}

		#endregion Methods
	}

	#endregion ModifiableDeviceObjectFromEditor

	#region DeviceObjectFromEditor

	/// <summary>
	/// DeviceObjectFromEditor
	/// </summary>
	internal class DeviceObjectFromEditor
	{
		#region Properties
		/// <summary>
		/// DeviceObject
		/// </summary>
        public IDeviceObject Device 
            { get; protected set; }

        /// <summary>
        /// Set only when the device came from an open device editor frame; the modifiable subclass
        /// uses it to choose between saving through the editor and calling SetObject on the object
        /// manager.
        /// </summary>
        public IDeviceEditorFrame Frame
            { get; protected set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Initialize the DeviceObjectFromEditor instance.
		/// </summary>
		/// <param name="projectHandle">project handle</param>
		/// <param name="objectGuid">GUID of the device object or any of its sub objects</param>
		/// <param name="editors">Optional list of editors to search for the object</param>
		public DeviceObjectFromEditor(int projectHandle, Guid objectGuid, IEditor[] editors = null)
			: this(projectHandle, objectGuid, false, editors)
		{ }

		/// <summary>
		/// If the lookup throws, the exception is caught and Device and Frame keep their default
		/// null, so callers have to check Device for null.
		/// </summary>
		protected DeviceObjectFromEditor(int projectHandle, Guid objectGuid, bool toModify, IEditor[] editors)
		{
		   try
			{
				IDeviceEditorFrame frame;
				Device = GetDeviceObjectFromEditor(projectHandle, objectGuid, toModify, editors, out frame);
                Frame = frame;
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// Returns null when the GUID does not exist in the project. Otherwise it scans the given
		/// editors, or every open editor when none are given, and takes the first editor whose
		/// ObjectGuid equals the GUID exactly and that is an IDeviceEditorFrame. Only when that
		/// yields no device does it fall back to the object manager and convert the meta object
		/// with GetDeviceObject.
		/// </summary>
		private static IDeviceObject GetDeviceObjectFromEditor(int nProjectHandle, Guid guid, bool toModify, IEditor[] editors, out IDeviceEditorFrame editorFrame)
		{
			IDeviceObject device = null;
            editorFrame = null;

			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
			{
				if (editors == null)
				{
					editors = APEnvironment.Engine.EditorManager.GetEditors();
				}

				foreach (IEditor editor in editors)
				{
					if (editor.ObjectGuid == guid)
					{
						if (editor is IDeviceEditorFrame)
						{
                            editorFrame = editor as IDeviceEditorFrame;
						    device = editorFrame.GetDeviceObject(toModify);
						    break;
						}
					}
				}

				if (device == null)
				{
					//Find object guid with given guid in ObjectManager.
					IMetaObject meta;

					// The access mode follows toModify; an object fetched for modification is what
					// SetObject later hands back.
					if (toModify)
					{
						meta = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guid);
					}
					else
					{
						meta = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
					}

					device = DeviceObjectHelper.GetDeviceObject(meta);
				}
			}

			return device;
		}

		#endregion
	}

	#endregion

	#region DeviceObjectHelper

	internal static partial class DeviceObjectHelper
	{
		/// <summary>
		/// Checks if child with module type moduleType and current node id instance is attached to given connector.
		/// </summary>
		/// <param name="connector">Connector to check for child devices</param>
		/// <param name="moduleType">Module type of child device</param>
		/// <param name="instance">Expected node id to be attached at connector</param>
		/// <returns>Returns TRUE if child device with given module type and instance is attached to connector, else returns FALSE</returns>
		public static bool HasChild(IConnector connector, uint moduleType, uint instance)
		{
			// Returns true as soon as any connector of any child device under the connector
			// matches moduleType and reports the wanted node id; the flag breaks both loops.
			bool bhasChild = false;
			foreach (IDeviceManagerInfo device in APEnvironment.DeviceMgr.GetChildDevices(connector)) // get child devices
			{
				// nodeid is reset once per child device, not once per connector. A matching
				// connector that is not an IIoProvider therefore keeps the last value read, which
				// is 0 if none was read; with instance 0 such a connector counts as a hit.
				uint nodeid = 0;
				foreach (IConnector conn in device.FindConnectors((int)moduleType)) // get connectors of child devices
				{
					uint nAddress = 0;

					if (conn is IIoProvider) // if IO-provider
					{
						// get child module
						(conn as IIoProvider).GetModuleAddress(out nAddress, out nodeid);
					}

					if (nodeid == instance)
					{
						// found module attached at given instance
						bhasChild = true;
						break;
					}
				}

				if (bhasChild) // if child module found stop searching
				{
					break;
				}
			}
			return bhasChild;
		}

		/// <summary>
		/// Checks if project has an active redundancy configuration.
		/// </summary>
		/// <param name="projectHandle">Project handle</param>
		/// <param name="deviceGuid">GUID of the device containing the PLC logic</param>
		/// <returns>true if redundancy is active</returns>
		public static bool IsRedundancyActive(int projectHandle, Guid deviceGuid)
		{
			// Goes from the device to its PLC, then to the PLC's IO application.
			// GetIoApplicationGuid returns Guid.Empty for a null PLC, so a missing PLC ends with
			// false.
			bool isRedundancyActive = false;
			Guid nIoAppguid = DeviceObjectHelper.GetIoApplicationGuid(GetPLCDevice(projectHandle, deviceGuid));	

            // The PLC is looked up in projectHandle, but the application is checked in the primary
            // project, and only when that project is loaded and holds the GUID.
            if (APEnvironment.Engine.Projects.PrimaryProject != null && nIoAppguid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, nIoAppguid))
			{
				IMetaObjectStub applicationMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, nIoAppguid);
                // Only the application's direct sub objects are tested, not deeper descendants.
                isRedundancyActive =  applicationMeta.SubObjectGuids.Any(guid => IsRedundancyObject(guid));
			}
			return isRedundancyActive;
		}

		/// <summary>
		/// True only when the object exists in the primary project and its type implements
		/// IRedundancyObject. Any exception, and a missing primary project, give false.
		/// </summary>
		public static bool IsRedundancyObject(Guid guid)
		{
			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid))
				{
					IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);
					return typeof(Redundancy.IRedundancyObject).IsAssignableFrom(metaObject.ObjectType);
				}
			}
			catch
			{
				// Ignore;
			}
			return false;
		}

		/// <summary>
		/// True only when every open project reports that loading has finished; with no projects
		/// open it is true. The progress value is read and ignored.
		/// </summary>
		public static bool ProjectLoadFinished
		{
			get
			{
				foreach (IProject project in APEnvironment.Engine.Projects.Projects)
				{
					int iProgress;
					if (!APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, out iProgress))
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Climbs ParentObjectGuid links until a stub has no parent and returns that top-level
		/// stub. Example: a module under a device under a root device returns the root's stub. An
		/// empty or unknown GUID gives null.
		/// </summary>
		public static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
		{
			if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
			{
				IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);

				while (meta.ParentObjectGuid != Guid.Empty)
				{
					meta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, meta.ParentObjectGuid);
				}
				return meta;
			}
			return null;
		}

		/// <summary>
		/// Among the connectors that match the predicate, prefers the first whose adapters hold a
		/// module in their first slot. If none does, it returns the first matching connector. A
		/// null device, null Connectors or no match gives null.
		/// </summary>
		public static IConnector GetConnector(IDeviceObject device, Predicate<IConnector> predicate)
		{
			List<IConnector> cons = new List<IConnector>();

			if (device == null || device.Connectors == null)
			{
				return null;
			}

			foreach (IConnector conn in device.Connectors)
			{

				if (predicate(conn))
				{
					foreach (IAdapter adapter in conn.Adapters)
					{
						// An adapter counts as occupied when it has at least one module and its
						// first module GUID is not Guid.Empty.
						if (adapter.ModulesCount > 0 && adapter.Modules[0] != Guid.Empty)
						{
							return conn;
						}
					}
					cons.Add(conn);
				}
			}
			if (cons.Any())
			{
				return cons[0];
			}
			return null;
		}

		/// <summary>
		/// Get the GUID of the IO application via PLC device (IDeviceObject)
		/// </summary>
		/// <param name="PLC">PLC device object</param>
		/// <returns>Guid of object resp. Guid.Empty if no IO application is found.</returns>
		public static Guid GetIoApplicationGuid(this IDeviceObject PLC)
		{
			// Extension that returns Guid.Empty unless the device is an IDeviceObject2 whose
			// DriverInfo is an IDriverInfo2.
			Guid nIoAppGuid = Guid.Empty;

			IDeviceObject2 dev = PLC as IDeviceObject2;
			if (dev != null)
			{
				if (dev.DriverInfo != null && dev.DriverInfo is IDriverInfo2)
				{
					nIoAppGuid = (dev.DriverInfo as IDriverInfo2).IoApplication;
				}
			}
			return nIoAppGuid;
		}

		/// <summary>
		/// Get PLC device
		/// </summary>
		/// <param name="device">Any device</param>
		/// <returns>PLC device</returns>
		public static IDeviceObject GetPLCDevice(IDeviceObject device)
		{
			// Uses the meta object's project handle and GUID through the stub overload; a null
			// device or a null meta object gives null.
			IDeviceObject dev = null;

			if (device != null  && device.MetaObject != null)
			{
				dev = GetPLCDevice(device.MetaObject as IMetaObjectStub);
			}
			return dev;
		}

		public static IDeviceObject GetPLCDevice(int projectHandle, Guid objectGuid)
		{
			IDeviceObject dev = null;
			
			// The device manager resolves the PLC stub for any object beneath it. The PLC is then
			// read, not opened for change, and converted to a device object.
			IMetaObjectStub devicestub = APEnvironment.DeviceMgr.GetPlcDevice(projectHandle, objectGuid);
			
			if (devicestub != null)
			{
				dev = GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(devicestub.ProjectHandle, devicestub.ObjectGuid));
			}

            return dev;
        }

		public static IDeviceObject GetPLCDevice(IMetaObjectStub devicestub)
		{
			return GetPLCDevice(devicestub.ProjectHandle, devicestub.ObjectGuid);
		}

		/// <summary>
		/// Get device object of IMetaObject
		/// </summary>
		/// <param name="meta">IMetaObject</param>
		/// <returns>IDeviceObject of meta</returns>
		public static IDeviceObject GetDeviceObject(this IMetaObject meta)
		{
			// Extension that turns a meta object's content into a device. An explicit connector
			// yields the device its GetDeviceObject returns, a slot yields its device, and a
			// device object is returned as it is; any other content, or a null meta or content,
			// gives null.
			IDeviceObject dev = null;

			if (meta != null && meta.Object != null)
			{
				if (meta.Object is IExplicitConnector)
				{
					IExplicitConnector conn = meta.Object as IExplicitConnector;
					if (conn != null)
					{
						dev = conn.GetDeviceObject();
					}
				}

				// Runs after the connector check, so content that is also a slot or device object
				// overwrites the value the connector gave.
				if (meta.Object is ISlotDeviceObject)
				{
					dev = (meta.Object as ISlotDeviceObject).GetDeviceObject();
				}
				else if (meta.Object is IDeviceObject)
				{
					dev = meta.Object as IDeviceObject;
				}
			}
			return dev;
		}

		public static bool CheckDevdescAvailable(int projectHandle, Guid deviceGuid)
		{
			// Reads the device and asks the repository for a description that matches its
			// DeviceIdentification; true when one is found.
			IDeviceObject device = DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, deviceGuid));

			return APEnvironment.DeviceRepository.GetDevice(device.DeviceIdentification) != null;
		}

		/// <summary>
		/// Replaces the stored old device with newDevice, but only when CheckChanged reports a
		/// difference. When nothing changed, meta stays null and nothing is opened.
		/// </summary>
		public static void CommitOnChange(IDeviceObject oldDevice, IDeviceObject newDevice)
		{
            IMetaObject meta = null;
            bool bActionPerformed = true;

            try
            {
                if (CheckChanged(oldDevice, newDevice))
                {
                    meta = APEnvironment.ObjectMgr.GetObjectToModify(oldDevice.MetaObject.ProjectHandle, oldDevice.MetaObject.ObjectGuid);

                    if (meta != null)
                    {
                        // The replacement happens only through IMetaObject2; other meta objects
                        // are opened and then handed back unchanged.
                        if (meta is IMetaObject2)
                        {
                            (meta as IMetaObject2).ReplaceObject(newDevice);
                        }
                    }
                }
            }
            catch
            {
                // An exception during the check or the replacement makes the finally block discard
                // the change rather than commit it.
                bActionPerformed = false;
            }
            finally
            {
                // The finally block makes sure an object opened for modification is handed back
                // even after an exception, committing only when bActionPerformed stayed true.
                if (meta != null && meta.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(meta, bActionPerformed, null);
                }
            }
		}

		/// <summary>
		/// Compares connectors by index over the old device's connector count, then each
		/// connector's host parameters by index. Example: 3 host parameters against 4 means changed
		/// at once; equal counts defer to the element overload. Any exception also counts as
		/// changed.
		/// </summary>
		public static bool CheckChanged(IDeviceObject oldDevice, IDeviceObject newDevice)
		{
			bool bChanged = false;

			try
			{
				for (int n = 0; n < oldDevice.Connectors.Count; n++)
				{
					IConnector oldCon = oldDevice.Connectors[n];
					IConnector newCon = newDevice.Connectors[n];

					if (oldCon.HostParameterSet.Count == newCon.HostParameterSet.Count)
					{
						for (int m = 0; m < oldCon.HostParameterSet.Count; m++)
						{
							IDataElement oldEle = oldCon.HostParameterSet[m];
							IDataElement newEle = newCon.HostParameterSet[m];

							if (CheckChanged(oldEle, newEle))
							{
								bChanged = true;
								break;
							}
						}
					}
					else
					{
						bChanged = true;
						break;
					}
				}
			}
			catch
			{
				bChanged = true;
			}

			return bChanged;
		}

		/// <summary>
		/// An element counts as changed when its value, or one of its sub-elements compared by index, differs.
		/// </summary>
		public static bool CheckChanged(IDataElement oldElement, IDataElement newElement)
		{
			// Leaf case: when either element lacks sub-elements, they differ if only one has
			// sub-elements or if their Value differs.
			if (!oldElement.HasSubElements || !newElement.HasSubElements)
				return oldElement.HasSubElements != newElement.HasSubElements || oldElement.Value != newElement.Value;
			// Sub-element lists of different length count as changed without their content being
			// compared.
			if (oldElement.SubElements.Count != newElement.SubElements.Count)
				return true;
			for (int i = 0; i < oldElement.SubElements.Count; i++)
			{
				if (CheckChanged(oldElement.SubElements[i], newElement.SubElements[i]))
					return true;
			}
			return false;
		}

	}

	#endregion

    #region COBIDFormulaParser

    /// <summary>
    /// Handles COB-ID formulas such as a constant, a constant plus $nodeid, or $nodeid scaled by a
    /// factor, written in decimal or with a 16# or 0x hex prefix.
    /// </summary>
    public static class COBIDFormulaParser
    {
        /// <summary>
        /// Accepts one number, optionally followed by + and a node term, or a node term optionally
        /// followed by + and a number. A node term is $nodeid, optionally multiplied by a number on
        /// either side. Case is ignored and whitespace may appear around operators and at both
        /// ends. Examples: "16#180 + $nodeid" and "$nodeid*2+0x200"; minus is never accepted.
        /// </summary>
        private static readonly Regex s_FormulaRegex = new Regex(
            @"^\s*((([0-9]+|((16\#|0x)[0-9a-f]+))(\s*\+\s*(((([0-9]+|((16\#|0x)[0-9a-f]+))\s*\*\s*)?\$nodeid)|(\$nodeid\s*\*\s*([0-9]+|((16\#|0x)[0-9a-f]+)))))?)|((((([0-9]+|((16\#|0x)[0-9a-f]+))\s*\*\s*)?\$nodeid)|(\$nodeid\s*\*\s*([0-9]+|((16\#|0x)[0-9a-f]+))))(\s*\+\s*([0-9]+|((16\#|0x)[0-9a-f]+)))?))\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Lowercases the formula, turns 0x into 16# and removes spaces, then cuts it at / + - * (
        /// and ) and rewrites each integer operand. Hex is written as 16# with upper-case digits
        /// and decimal as plain digits; other operands are copied. Example: "0x180 + $nodeid"
        /// becomes "16#180+$NODEID".
        /// </summary>
        public static String NormalizeFormula(String stFormula, bool removeEnableBit)
        {
            StringBuilder result = new StringBuilder();
            stFormula = stFormula.ToLowerInvariant().Replace("0x", "16#").Replace(" ", "");
            for (int i = 0; i < stFormula.Length; )
            {
                bool simple = true;
                int iEnd;
                char cPreOperator;
                char cPostOperator;
                GetOperators(stFormula, i, out iEnd, out cPreOperator, out cPostOperator);
                String substring = stFormula.Substring(i, iEnd - i);
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(substring, false, false, false, false);
                scanner.Initialize(substring);
                IToken token;
                scanner.GetNext(out token);
                if (token.Type == TokenType.TOKEN_INTEGER)
                {
                    bool hasError;
                    Operator unrecoverableError;
                    bool onlyBCDChars;
                    ulong value;
                    scanner.GetInteger(token, out value, out hasError, out unrecoverableError,
                        out onlyBCDChars);
                    if (removeEnableBit)
                    {
                        // Keeps only the low 25 bits of each integer, so any flag bits above them
                        // are cleared. Example: 16#80000180 becomes 16#180.
                        value &= 0x1FFFFFF;
                    }
                    // A nonzero value is always written. A zero is kept only when GetOperators
                    // reports + or - before it and nothing after it, or nothing before it and + or
                    // - after it; otherwise both the zero and the operator after it are left out.
                    if (value != 0 || ((cPreOperator == '+' || cPreOperator == '-' || cPreOperator == ' ') && cPostOperator == ' ') || (cPreOperator == ' ' && (cPostOperator == '+' || cPostOperator == '-')))
                    {
                        if (substring.StartsWith("16#"))
                        {
                            result.Append(String.Format("16#{0:X}", value));
                        }
                        else
                        {
                            result.Append(value.ToString());
                        }
                    }
                    else
                    {
                        simple = false;
                    }
                }
                else
                {
                    result.Append(substring);
                }
                // The operator after an operand is copied only when that operand was written.
                if (Convert.ToBoolean(iEnd < stFormula.Length && simple))
                {
                    result.Append(stFormula.Substring(iEnd, 1));
                }
                // Skips the operator character just handled.
                i = iEnd + 1;
            }
            return result.ToString().ToUpperInvariant();
        }

        /// <summary>
        /// iEnd is the index of the next operator at or after iStart, or the length when there is
        /// none. cPreOperator is taken only when iStart - 1 &gt; 0, so it stays a space for iStart
        /// 0 or 1. cPostOperator stays a space when iEnd is the last index or past the end.
        /// Example: "16#180+$nodeid" from 0 gives iEnd 6, pre ' ', post '+'.
        /// </summary>
        private static void GetOperators(String stFormula, int iStart, out int iEnd, out char cPreOperator, out char cPostOperator)
        {
            iEnd = stFormula.ToLowerInvariant().IndexOfAny("/+-*()".ToCharArray(), iStart);
            if (iEnd < 0)
            {
                iEnd = stFormula.Length;
            }
            cPreOperator = ' ';
            cPostOperator = ' ';
            if (iStart - 1 > 0)
            {
                cPreOperator = stFormula[iStart - 1];
            }
            if (iEnd < stFormula.Length - 1)
            {
                cPostOperator = stFormula[iEnd];
            }
        }

        /// <summary>
        /// Sets bit 31 when the PDO is disabled and bit 30 when RTR is off. It normalizes the
        /// formula with old flag bits removed, then ORs these flags into the first integer whose
        /// neighbours mark it as an additive constant. Example: "16#180+$nodeid", disabled, RTR on,
        /// gives "16#80000180+$NODEID"; "$nodeid" alone gives "$NODEID+16#80000000".
        /// </summary>
        public static String SetFormulaPDOProperties(String stFormula, bool bEnabled, bool bRTR)
        {
            UInt32 iProperties = 0;
            if (!bEnabled)
            {
                iProperties |= 0x80000000;
            }
            if (!bRTR)
            {
                iProperties |= 0x40000000;
            }
            stFormula = NormalizeFormula(stFormula, true);
            StringBuilder result;
            // With both flags clear, the normalized formula is returned as it is.
            if (iProperties != 0)
            {
                bool simple = false;
                result = new StringBuilder();
                for (int i = 0; i < stFormula.Length; )
                {
                    int iEnd;
                    char cPreOperator;
                    char cPostOperator;
                    GetOperators(stFormula, i, out iEnd, out cPreOperator, out cPostOperator);
                    String substring = stFormula.Substring(i, iEnd - i);
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(substring, false, false, false, false);
                    scanner.Initialize(substring);
                    IToken token;
                    scanner.GetNext(out token);
                    if (token.Type == TokenType.TOKEN_INTEGER)
                    {
                        bool hasError;
                        Operator unrecoverableError;
                        bool onlyBCDChars;
                        ulong value;
                        scanner.GetInteger(token, out value, out hasError, out unrecoverableError,
                            out onlyBCDChars);
                        if (!simple)
                        {
                            if (cPreOperator == ' ' && (cPostOperator == '+' || cPostOperator == '-') || (cPreOperator == '+' && cPostOperator == ' ') || (cPreOperator == ' ' && cPostOperator == ' '))
                            {
                                value |= iProperties;
                                simple = true;
                            }
                        }
                        if (substring.StartsWith("16#"))
                        {
                            result.Append(String.Format("16#{0:X}", value));
                        }
                        else
                        {
                            result.Append(value.ToString());
                        }
                    }
                    else
                    {
                        result.Append(substring);
                    }
                    // Unlike NormalizeFormula, every operator is copied here.
                    if (iEnd < stFormula.Length)
                    {
                        result.Append(stFormula.Substring(iEnd, 1));
                    }
                    i = iEnd + 1;
                }
                // If no constant could take the flags, they are added as a separate hex term.
                if (!simple)
                {
                    result.Append(String.Format("+16#{0:X}", iProperties));
                }
            }
            else
            {
                result = new StringBuilder(stFormula);
            }
            return result.ToString().ToUpperInvariant();
        }

        /// <summary>
        /// Checks syntax with the regex only; nothing is evaluated.
        /// </summary>
        public static bool Parse(String stFormula)
        {
            return s_FormulaRegex.IsMatch(stFormula);
        }

        /// <summary>
        /// Needs calculation when the formula contains '*' or $nodeid, in any case.
        /// bExtendedFormula is true only when it also contains '*' and passes Parse. Examples:
        /// "$nodeid+16#180" gives true and false, "2*$nodeid+16#180" gives true and true, and
        /// "0x181" gives false and false.
        /// </summary>
        public static bool NeedsCalculation(String stFormula, out bool bExtendedFormula)
        {
            stFormula = stFormula.ToLowerInvariant();
            bool bValidFormula = Parse(stFormula);
            bool bParsed = stFormula.Contains("*");
            bool bNeedsCalculation = bParsed || stFormula.Contains("$nodeid");
            bExtendedFormula = Convert.ToBoolean(bValidFormula && bNeedsCalculation && bParsed);
            return bNeedsCalculation;
        }

        /// <summary>
        /// Returns false with uiCOBID 0 when Parse rejects the formula. Otherwise it strips spaces,
        /// replaces $nodeid with G and 16# with 0x, registers the node id as an int under
        /// Parameters.G and evaluates the formula with MathParser. Example: "16#180 + $nodeid" is
        /// evaluated as "0x180+g".
        /// </summary>
        public static bool CalculateCOBID(uint uiNodeID, String stFormula, out uint uiCOBID)
        {
            uiCOBID = 0;
            bool bValidFormula = false;
            if (Parse(stFormula))
            {
                stFormula = stFormula.ToLowerInvariant().Trim().Replace(" ", "");
                bValidFormula = true;
                try
                {
                    MathParser formulaParser = new MathParser();
                    formulaParser.Parameters.Add(Parameters.G, (int)uiNodeID);
                    stFormula = stFormula.Replace("$nodeid", "G").Replace("16#", "0x");
                    // If Calculate throws, uiCOBID keeps the 0 set at entry and the catch returns
                    // false.
                    uiCOBID = formulaParser.Calculate(stFormula);
                }
                catch
                {
                    bValidFormula = false;
                }
            }
            return bValidFormula;
        }
    }

    #endregion
}
