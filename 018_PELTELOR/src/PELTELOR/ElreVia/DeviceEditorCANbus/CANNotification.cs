/*
 * Reacts to project, device, repository, undo and compile events by doing CANopen follow-up work:
 * config version checks and conversion when a manager is updated, first setup of newly added
 * remote devices (node id, COB-IDs, SDOs, PDO mappings), and bus checks plus a generated
 * CAN_Errors language model at build time. Modification, rename and removal events do not act at
 * once. SetEndCompound records the object guid with a change kind in _dictObjects, and EndActions
 * works through them either immediately or, while an undo compound action, undo or redo is
 * running, after the undo manager signals its end. _bChangeActive is set while the class writes
 * objects itself, so the events this raises are ignored. OnAllSystemInstancesAvailable must run
 * before any handler, because it subscribes them and creates MasterBuffer, which the compile and
 * task handlers read.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;
using PELTELOR.ElreVia.DeviceEditorCANbus.DeviceUpdate;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.CanEdsFile;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Carries a fixed type guid and system interface name. The constructor publishes each new
	/// instance in SystemInstance.
	/// </summary>
	[TypeGuid("{294FCCBE-2B09-4941-9F55-C875A6340B9A}")]
	[SystemInterface("PELTELOR.ElreVia.DeviceEditorCANbus.ICANNotification")]
	public class CANNotification : ICANNotification, ILanguageModelProvider, ISystemInstanceRequiresInitialization
	{
		#region members
		
		/// <summary>
		/// Keyed by (project handle, object guid). OnCanopenManagerUpdating fills it only when the
		/// stored and required config versions differ, and OnCanopenManagerUpdated takes the entry
		/// out again, so the versions from before the update reach the code that runs after it.
		/// </summary>
		internal readonly Dictionary<Tuple<int, Guid>, UpdateManagerDeviceContext> UpdateManagerDeviceContext = new Dictionary<Tuple<int, Guid>, UpdateManagerDeviceContext>();
		
		/// <summary>
		/// Backing stores for the AutoPDOMappingGeneration and ImplicitSDOGeneration events. They
		/// stay null while no handler is attached, and the raisers then skip all list conversion.
		/// </summary>
		private WeakMulticastDelegate _ehAutoPDOMappingGeneration;
		private WeakMulticastDelegate _ehImplicitSDOGeneration;

		/// <summary>
		/// -1 means no project. SetEndCompound, UpdateLanguageModel and
		/// GetCanopenManagerDevicesByApplication overwrite it. EndActions does no per-object work
		/// while it is -1 and sets it back to -1 when it finishes.
		/// </summary>
		private int _iProjectHandle = -1;
		/// <summary>
		/// True while the undo handlers are subscribed and waiting, or while SetEndCompound runs
		/// EndActions directly. It stops double subscription and a nested direct EndActions run.
		/// </summary>
		private bool _bUndoActive = false;
		/// <summary>
		/// Undo manager of the project last passed to SetEndCompound. EndActions unsubscribes the
		/// three undo handlers from whichever manager is stored here.
		/// </summary>
		private IUndoManager2 _undoMgr;
		/// <summary>
		/// Set during EndActions and OnModuleConfigurationChanged, so that the modify and rename
		/// events caused by this class's own writes do not queue more work.
		/// </summary>
		private bool _bChangeActive = false;
		
		/// <summary>
		/// Error text handed in by UpdateLanguageModel. GetLanguageModel places it in the body or
		/// the global interface of the generated CAN_Errors code.
		/// </summary>
		private string _stCanErrors = String.Empty;
		private Guid _applicationGuid = Guid.Empty;
		/// <summary>
		/// Fixed id of the generated CAN_Errors entry. UpdateLanguageModel uses it to remove the
		/// previous language model, and GetLanguageModel writes it as the element id.
		/// </summary>
		private readonly Guid _CanErrorGuid = new Guid("{5D5310B8-0EC8-4990-90AE-6F893F655342}");

		/// <summary>
		/// Set by the constructor, so it holds the last instance that was built.
		/// </summary>
		public static CANNotification SystemInstance { get; set; }

		#endregion

		#region objectlists

		/// <summary>
		/// Kinds of pending work per object. In EndActions only RemoteDeviceChange and ModuleChange
		/// lead to an action; the other two are recorded but fall through to the default case.
		/// </summary>
		internal enum EndCompoundType { CanbusChange, ManagerChange, 
			RemoteDeviceChange, ModuleChange };

		/// <summary>
		/// Pending work: object guid mapped to its distinct change kinds. SetEndCompound adds a
		/// kind only once, and EndActions empties the dictionary before it processes the snapshot.
		/// </summary>
		private readonly Dictionary<Guid, List<EndCompoundType>> _dictObjects = new Dictionary<Guid, List<EndCompoundType>>();
		#endregion

		/// <summary>
		/// Any later construction replaces SystemInstance.
		/// </summary>
		public CANNotification()
		{
			SystemInstance = this;
		}
		
		#region ISystemInstanceRequiresInitialization Members

		/// <summary>
		/// Must be called once, after all system instances exist. It hooks every event handler of
		/// this class, and it must run before MasterBuffer is used.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
			APEnvironment.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;
			APEnvironment.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
			APEnvironment.ObjectMgr.ObjectAdding += ObjectMgr_ObjectAdding;
			APEnvironment.DeviceMgr.DevicePlugged += DeviceMgr_DevicePlugged;
			APEnvironment.ObjectMgr.ObjectRenamed += ObjectMgr_ObjectRenamed;
			APEnvironment.LanguageModelMgr.BeforeCompile += OnCompile;
			APEnvironment.LanguageModelMgr.TaskConfigChanged += OnTaskConfigChanged;
			APEnvironment.ObjectMgr.ProjectLoadFinished += ObjectMgr_ProjectLoadFinished;

			// create deviceManagerBuffer
			MasterBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsMaster);
			APEnvironment.DeviceMgr.DeviceUpdating += OnDeviceUpdating;
			APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
			// Both a newly installed and an updated device description clear the whole EDS cache,
			// so later reads load the new files.
			APEnvironment.DeviceRepository.DescriptionInstalled += OnDeviceDescriptionInstalled;
			APEnvironment.DeviceRepository.DescriptionUpdated += OnDeviceDescriptionInstalled;
		}

		/// <summary>
		/// Acts only on real renames of CAN modules that this class did not cause itself. It clears
		/// the cached object dictionaries, queues ModuleChange on the module's parent remote
		/// device, and reloads the parent's open editors so they show the regenerated data.
		/// </summary>
		private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			if (this._bChangeActive)
				return;

			if (CANHelper.GetCANopenDeviceType(e.ProjectHandle, e.ObjectGuid) != CANopenDeviceType.CAN_MODULE)
				return;

			if (e.OldName == e.NewName)
				return;

			//gets the module object and sets the end compound msg, as soon as the
			//manager object gets dirty, the config will be regenerted anyway
			IMetaObjectStub stubModule = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

			if (stubModule == null)
				return;

			//the name of a module was changed, so it needs to create a unique name for each module
			EDSBuffer.ClearObjectDictionary();
			// The parent, not the module, is queued, because module configuration is regenerated
			// on the remote device that holds the modules.
			SetEndCompound(stubModule.ProjectHandle, stubModule.ParentObjectGuid, EndCompoundType.ModuleChange);

			// A null result means no editors are open and there is nothing to reload.
			IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(stubModule.ProjectHandle, stubModule.ParentObjectGuid);

			if (editors == null)
				return;

			foreach (IEditor editor in editors)
			{
				editor.Reload();
			}
		}

		/// Handles Plugging of DTM by DTM Wizard
		private void DeviceMgr_DevicePlugged(object sender, DeviceEventArgs e)
		{
			// A plug event without device identification is ignored. Otherwise it goes through the
			// same setup as an added object.
			if (e == null || e.DeviceIdentification == null) return;
			InitCANopenDevice(e.ProjectHandle, e.ObjectGuid);
		}

		internal IDeviceManagerBuffer MasterBuffer { get; private set; }

		/// <summary>
		/// Wraps each PDO for metaDevice as an IPDO, lets every subscriber edit that list, and then
		/// replaces the contents of the caller's pdoList in place. The caller's reference therefore
		/// sees the additions, removals and changes. With no subscriber the list stays untouched.
		/// </summary>
		internal virtual void OnAutoPDOMappingGeneration(IMetaObject metaDevice, List<PDO> pdoList, PDOType eType)
		{
			if (_ehAutoPDOMappingGeneration != null)
			{
				var list = pdoList.Select(pdo => PDO2.PdoToPdo2(pdo, metaDevice)).Cast<IPDO>().ToList();
				AutoPDOMappingGenerationEventArgs e = new AutoPDOMappingGenerationEventArgs(metaDevice, list, eType);
				_ehAutoPDOMappingGeneration.Invoke(new object[] { this, e });
				pdoList.Clear();
				pdoList.AddRange(list.ConvertAll<PDO>(PDO2.IPDOToPDO));
			}
		}

		/// <summary>
		/// The add and remove accessors go through WeakMulticastDelegate, using CombineUnique for
		/// add, instead of an ordinary delegate field.
		/// </summary>
		public event EventHandler<AutoPDOMappingGenerationEventArgs> AutoPDOMappingGeneration
		{
			add { _ehAutoPDOMappingGeneration = WeakMulticastDelegate.CombineUnique(_ehAutoPDOMappingGeneration, value); }
			remove { _ehAutoPDOMappingGeneration = WeakMulticastDelegate.Remove(_ehAutoPDOMappingGeneration, value); }
		}

		/// <summary>
		/// Same round trip as the PDO version: the ODObjects are turned into ISDOs, handlers edit
		/// the list, and the caller's list is refilled from the result.
		/// </summary>
		internal virtual void OnImplicitSDOGenerating(IMetaObject metaDevice, List<ODObject> sdoObjects)
		{
			if (_ehImplicitSDOGeneration != null)
			{
				var list = sdoObjects.ConvertAll<ISDO>(SDO.ODObjectToSDO);
				var e = new ImplicitSDOGenerationEventArgs(metaDevice, list);
				_ehImplicitSDOGeneration.Invoke(new object[] { this, e });
				sdoObjects.Clear();
				sdoObjects.AddRange(list.ConvertAll<ODObject>(SDO.ISDOToODObject));
			}
		}

		public event EventHandler<ImplicitSDOGenerationEventArgs> ImplicitSDOGeneration
		{
			add { _ehImplicitSDOGeneration = WeakMulticastDelegate.CombineUnique(_ehImplicitSDOGeneration, value); }
			remove { _ehImplicitSDOGeneration = WeakMulticastDelegate.Remove(_ehImplicitSDOGeneration, value); }
		}
		#endregion

		#region DeviceUpdate

		/// <summary>
		/// The cache is cleared as a whole, whichever description changed.
		/// </summary>
		private void OnDeviceDescriptionInstalled(object sender, DeviceRepositoryEventArgs e)
		{
			EDSBuffer.Clear();
		}

		/// <summary>
		/// After an update, managers finish any pending config conversion and CAN modules queue a
		/// module change on their parent. Other device types need nothing here.
		/// </summary>
		private void OnDeviceUpdated(object sender, DeviceEventArgs e)
		{
			CANopenDeviceType deviceType = CANHelper.GetCANopenDeviceType(e.ProjectHandle, e.ObjectGuid);
			switch (deviceType)
			{
				case CANopenDeviceType.CANOPEN_MANAGER:
					OnCanopenManagerUpdated(e);
					break;
				case CANopenDeviceType.CAN_MODULE:
					OnCanModuleUpdated(e);
					break;
			}
		}

		/// <summary>
		/// Queues ModuleChange on the parent remote device so its PDO mappings are rebuilt for the
		/// updated module.
		/// </summary>
		private void OnCanModuleUpdated(DeviceEventArgs e)
		{
			var moduleStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			SetEndCompound(moduleStub.ProjectHandle, moduleStub.ParentObjectGuid, EndCompoundType.ModuleChange);
		}

		/// <summary>
		/// Runs before the update and can cancel it. Plain and safety remote devices both take the
		/// remote device path.
		/// </summary>
		private void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
		{
			CANopenDeviceType deviceType = CANHelper.GetCANopenDeviceType(e.ProjectHandle, e.ObjectGuid);
			switch (deviceType)
			{
				case CANopenDeviceType.CANOPEN_MANAGER:
					OnCanopenManagerUpdating(e);
					break;
				case CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE:
				case CANopenDeviceType.CANOPEN_REMOTEDEVICE:
					OnRemoteDeviceUpdating(e);
					break;
			}
		}

		/// <summary>
		/// Creates a device object for the incoming identification, with an empty parent guid, only
		/// to read the config version it requires, and compares that with the manager's stored
		/// version. If they differ and every gate in PrepareCanopenManagerDeviceUpdate passes, it
		/// stores both versions for OnCanopenManagerUpdated. A failed gate cancels the update with
		/// the gate's message.
		/// </summary>
		private void OnCanopenManagerUpdating(DeviceCancelEventArgs e)
		{
			IObjectFactory factory = APEnvironment.CreateDeviceObjectFactory();
			var device = factory.Create(e.DeviceIdentification.Type.ToString(), e.DeviceIdentification.Id, e.DeviceIdentification.Version, "", "0", e.ProjectHandle.ToString(), Guid.Empty.ToString()) as IDeviceObject;
			var requiredVersion = CANConfigVersionManager.GetRequiredConfigVersion(device);

			var currentConfigVersion = CANConfigVersionManager.GetConfigVersion(e.ObjectGuid);
			var key = new Tuple<int, Guid>(e.ProjectHandle, e.ObjectGuid);
			// The old entry is removed first, so that an update which is cancelled or needs no
			// conversion leaves nothing behind for OnCanopenManagerUpdated.
			if (this.UpdateManagerDeviceContext.ContainsKey(key))
				this.UpdateManagerDeviceContext.Remove(key);
			// Equal versions: nothing to convert, so no context is stored.
			if (requiredVersion == currentConfigVersion)
				return;
			string cancelMessage;
			if (!PrepareCanopenManagerDeviceUpdate(e.ProjectHandle, e.ObjectGuid, requiredVersion, currentConfigVersion, out cancelMessage))
			{
				e.Cancel(new Exception(cancelMessage));
				return;
			}

			var context = new UpdateManagerDeviceContext
				{
					CurrentConfigVersion = currentConfigVersion,
					DestinationConfigVersion = requiredVersion
				};
			this.UpdateManagerDeviceContext[key] = context;
		}

		/// <summary>
		/// Runs only for updates that OnCanopenManagerUpdating prepared. The entry is taken out
		/// before conversion, so it is used once. A false result from ConvertConfiguration shows a
		/// conversion error unless messages are suppressed for updates.
		/// </summary>
		private void OnCanopenManagerUpdated(DeviceEventArgs e)
		{
			var key = new Tuple<int, Guid>(e.ProjectHandle, e.ObjectGuid);
			UpdateManagerDeviceContext context;
			if (!this.UpdateManagerDeviceContext.TryGetValue(key, out context))
				return;
			this.UpdateManagerDeviceContext.Remove(key);
			if (context.CurrentConfigVersion != context.DestinationConfigVersion)
			{
				bool deviceObjectExists = CANConfigVersionManager.ConvertConfiguration(e.ProjectHandle, e.ObjectGuid,
					context.CurrentConfigVersion, context.DestinationConfigVersion);
				if (!deviceObjectExists && !CANopenCustomization.SupressMessagesOnUpdate)
				{
					APEnvironment.MessageService.Error(Strings.ConversionFailed, Strings.ConversionFailed, null);
				}
			}
		}

		private static bool PrepareCanopenManagerDeviceUpdate(int projectHandle, Guid managerGuid, Version requiredVersion, Version currentConfigVersion, out string cancelMessage)
		{
			if (!CANConfigVersionManager.IsConfigConversionAllowed(projectHandle, managerGuid, out cancelMessage))
				return false;
			if (requiredVersion == new Version(3, 5, 0, 0) && currentConfigVersion > new Version(3, 5, 0, 0))
			{
				// Cancel is the default choice, so a dismissed prompt also stops the update.
				if (APEnvironment.MessageService.Prompt(Strings.DowngradeWarning3500, PromptChoice.OKCancel, PromptResult.Cancel, MessageKeys.DowngradeWarning3500) == PromptResult.Cancel)
				{
					cancelMessage = Strings.ChangesUndone;
					return false;
				}
			}
			if (requiredVersion > CANConfigVersionManager.LATEST_CONFIG_VERSION)
			{
				if (APEnvironment.MessageService.Prompt(string.Format(Strings.UnknownConfigVersion, requiredVersion), PromptChoice.OKCancel,
					PromptResult.Cancel, MessageKeys.UnknownConfigVersion) == PromptResult.Cancel)
				{
					cancelMessage = Strings.ChangesUndone;
					return false;
				}

			}

			// For this prompt the default is OK, which forces the project storage profile upgrade.
			// Declining stops the update.
			if (requiredVersion >= new Version(3, 5, 1, 0) && !CANConfigVersionManager.CheckVersionProfile(new Version(3, 5, 1, 0)))
			{
				if (APEnvironment.MessageService.Prompt(Strings.UpdateStorageFormat, PromptChoice.OKCancel,
					PromptResult.OK, MessageKeys.UpdgradeStorageFormat) == PromptResult.OK)
				{
					APEnvironment.ObjectMgr.ForceUpgradeStorageProfile(projectHandle);
				}
				else
				{
					cancelMessage = Strings.ChangesUndone;
					return false;
				}
			}

			// A project already holding a newer config than this code knows cannot be converted,
			// so the update is refused outright.
			if (currentConfigVersion > CANConfigVersionManager.LATEST_CONFIG_VERSION)
			{
				cancelMessage = Strings.NoSupportedConfigVersion;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Compares the current device id with the incoming one. On a mismatch it records (project,
		/// object) in UpdateRemoteDeviceParameterFactory.DeviceIdMismatch for the parameter update
		/// step to consult.
		/// </summary>
		private void OnRemoteDeviceUpdating(DeviceCancelEventArgs e)
		{
			IMetaObject moduleMeta = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
			IDeviceObject currentRemoteDevice = DeviceObjectHelper.GetDeviceObject(moduleMeta);
			var currentId = currentRemoteDevice.DeviceIdentification.Id;

			if (!CANHelper.CompareCANopenDeviceID(currentId, e.DeviceIdentification.Id))
			{
				DeviceUpdate.UpdateRemoteDeviceParameterFactory.DeviceIdMismatch.Add(new Tuple<int, Guid>(e.ProjectHandle, e.ObjectGuid));
			}
		}
		#endregion

		/// decides whether a device is a manager or not
		private bool IsMaster(IDeviceManagerInfo deviceInfo)
		{
			// A device counts as a manager when it has at least one child-role connector of the
			// CANopen manager type. This predicate decides which devices MasterBuffer tracks.
			return deviceInfo.FindConnectors(CANConstants.CANOPEN_MANAGER, ConnectorRole.Child).Count > 0;
		}

		/// <summary>
		/// When true, UpdateRemoteDeviceData returns at once, so queued RemoteDeviceChange work
		/// does nothing.
		/// </summary>
		public bool DisableRemoteDeviceUpdate { get; set; }
		/// <summary>
		/// Updates remote device data.
		/// When changing COB-IDs in Canopen Master the consumer COB-IDs need to 
		/// be update to the new producer COB-ID.
		/// The COB-IDs are checked and changed, the SDOs are regenerated and the node id
		/// is written to the parameter nodeidsaved.
		/// </summary>
		/// <param name="remotedevice">The device for which the cob ids are changed</param>
		private void UpdateRemoteDeviceData(IDeviceObject remotedevice)
		{
			// From EndActions the device passed in belongs to a cloned meta object, and the edits
			// here reach the project only through the later CommitOnChange.
			if (remotedevice == null || this.DisableRemoteDeviceUpdate)
				return;

			//gets value indicating whether the EmcyParameter are active or not
			//used to determine the offset calculation for pdos
			bool emergency = false;

			// Without the remote device connector there are no COB-ID or node id parameters to
			// update.
			IConnector parentConnector = CANHelper.GetRemoteDeviceConnector(remotedevice);
			if (parentConnector == null)
				return;

			var nodeId = CANConfigurationManager.Instance.ReadNodeID(remotedevice);
			
			EmcyParameters emcyParameters;

			// If the EMCY parameters cannot be read, emergency stays false for the COB-ID
			// calculation.
			if (CANConfigurationManager.Instance.ReadEmcyParameter(remotedevice, out emcyParameters))
			{
				emergency = emcyParameters.Enabled;
			}

			// COB-IDs are recalculated from the current node id before the SDOs are regenerated,
			// so the SDOs are built on the new values.
			COBID.CobIdHelper.CheckAndChangeCobIds(nodeId, false, emergency, parentConnector);


			SDOHelper sdoHelper = new SDOHelper(remotedevice, false, new EDSFileHelper(remotedevice.MetaObject));
			sdoHelper.GenerateAndSaveSDOs();

			// Stores the node id these values were derived from in the nodeidsaved parameter. A
			// missing parameter is created as std:uint and marked with SetDownload(false).
			if (parentConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEIDSAVED))
				((IDataElement)parentConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEIDSAVED)).Value =
					nodeId.ToString();
			else
			{
				var p = parentConnector.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_NODEIDSAVED,
					CANConstants.CAN_PARAMETER_NODEIDSAVED, AccessRight.None, AccessRight.None, ChannelType.None, "std:uint") as IParameter4;
				if (p != null)
				{
					p.SetDownload(false);
					((IDataElement)p).Value = nodeId.ToString();
				}
			}
		}

		/// <summary>
		/// Every outside modification is queued by device type. Objects that are not manager,
		/// remote device or CAN bus are dropped in SetEndCompound.
		/// </summary>
		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			if (!this._bChangeActive)
				SetEndCompound(e.ProjectHandle, e.ObjectGuid);
		}

		/// <summary>
		/// Removing a redundancy object triggers a full bus check and nothing else. Removing a CAN
		/// module queues ModuleChange on its parent so the remaining modules' mappings are rebuilt.
		/// </summary>
		private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			if (e.MetaObject.Object is IRedundancyObject)
			{
				CheckCANbusSettings checkCANbusSettings = new CheckCANbusSettings();
				checkCANbusSettings.CheckData();
				checkCANbusSettings.Dispose();
				return;
			}
			if (CANHelper.IsCANopenModule(e.MetaObject))
				SetEndCompound(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid, EndCompoundType.ModuleChange);

		}
		/// <summary>
		/// Rebuilds the PDO mappings of a remote device in two passes, one with the PDOHelper
		/// direction flag true and one with it false, as InitCANopenDevice does. With auto mapping
		/// on, the helper generates the configuration. Otherwise the stored PDOs are loaded and the
		/// I/O mapping is rebuilt on the remote device connector. _bChangeActive is cleared in
		/// finally even if a helper throws.
		/// </summary>
		private void OnModuleConfigurationChanged(IMetaObject remotedevice)
		{
			IDeviceObject devObj = DeviceObjectHelper.GetDeviceObject(remotedevice);
			if (devObj == null)
				return;
			try
			{
				this._bChangeActive = true;
				// (re)write the Pdo mappings from an eds file
				EDSFileHelper fileHelper = new EDSFileHelper(remotedevice);
				for (int i = 0; i < 2; i++)
				{
					PDOHelper pdoHelper = new PDOHelper(i == 0, devObj, fileHelper);

					if (pdoHelper.AutoPDOMappingEnabled)
					{
						pdoHelper.CreateAutoConfig(false, true);
					}
					else
					{
						pdoHelper.LoadPDOFromConfig();
						pdoHelper.CreateIOMapping(CANHelper.GetRemoteDeviceConnector(devObj));
					}
				}
			}
			finally
			{
				this._bChangeActive = false;
			}
		}

		/// <summary>
		/// Only the primary project's load runs the bus check. Loads of other projects are ignored.
		/// </summary>
		private void ObjectMgr_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null || e.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
				return;

			CheckCANbusSettings checkCANbusSettings = new CheckCANbusSettings();
			checkCANbusSettings.CheckData();
			checkCANbusSettings.Dispose();
		}

		/// <summary>
		/// A redundancy object triggers a full bus check. Any other added object goes through
		/// InitCANopenDevice, which ignores non-CANopen devices.
		/// </summary>
		private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
		{
			if (DeviceObjectHelper.IsRedundancyObject(e.ObjectGuid))
			{
				var checkCANbusSettings = new CheckCANbusSettings();
				checkCANbusSettings.CheckData();
				checkCANbusSettings.Dispose();
				return;
			}
			InitCANopenDevice(e.ProjectHandle, e.ObjectGuid);
		}

		private void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
		{
			try
			{
				if (!(e.Object is IDeviceObject))
				{
					return;
				}

				IDeviceObject device;
				if (e.Object is ISlotDeviceObject)
				{
					device = ((ISlotDeviceObject)e.Object).GetDeviceObject();
				}
				else
				{
					device = e.Object as IDeviceObject;
				}
				
				if (device == null || device.DeviceIdentification.Type != CANConstants.CANOPEN_MANAGER)
				{
					return;
				}

				var version = CANConfigVersionManager.GetRequiredConfigVersion(device);

				if (version > CANConfigVersionManager.LATEST_CONFIG_VERSION &&
					APEnvironment.MessageService.Prompt(string.Format(Strings.UnknownConfigVersion, version),
					                               PromptChoice.OKCancel,
					                               PromptResult.Cancel, MessageKeys.UnknownConfigVersion) ==
					PromptResult.Cancel)
				{
					e.Cancel(new Exception(Strings.ChangesUndone));
					return;
				}

				if (version < new Version(3, 5, 1, 0))
					return;

				if (!CANConfigVersionManager.CheckVersionProfile(new Version(3, 5, 1, 0)))
				{
					if (APEnvironment.MessageService.Prompt(Strings.UpdateStorageFormat, PromptChoice.OKCancel,
					                                       PromptResult.OK, MessageKeys.UpdgradeStorageFormat) ==
					    PromptResult.OK)
					{
						APEnvironment.ObjectMgr.ForceUpgradeStorageProfile(e.ProjectHandle);
					}
					else
					{
						e.Cancel(new Exception(Strings.ChangesUndone));
						return;
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Stores the required config version on the manager and updates the FDT block access flag
		/// of its bus. It then aligns the heartbeat and time producer times to the bus task cycle
		/// time divided by 1000. Each adjustment opens the manager for modification and commits it
		/// separately.
		/// </summary>
		internal void InitCanOpenManagerDevice(IDeviceObject device)
		{
			var requiredVersion = CANConfigVersionManager.GetRequiredConfigVersion(device);
			CANConfigVersionManager.SetVersion(device.MetaObject.ObjectGuid,
				requiredVersion, device.MetaObject.ProjectHandle);

			UpdateFdtBlockAccess(device);

			long cycleTime = CANHelper.GetBusTaskCycleTime(device as IDeviceObject2) / 1000;
			// A result of 0 would be used as a divisor below, so both adjustments are skipped.
			if (cycleTime == 0)
				return;
			HeartbeatProducingParameter heartbeatProducingParameter;
			if (CANConfigurationManager.Instance.ReadHeartbeatProducingParameter(device, out heartbeatProducingParameter))
			{
				//adjust the producer time to the new cycle time and write to device
				if ((long)heartbeatProducingParameter.uiProducerTime > 0 && (((long)heartbeatProducingParameter.uiProducerTime) % cycleTime != 0 || cycleTime > (long)heartbeatProducingParameter.uiProducerTime))
				{
					// Rounds to the nearest multiple of the cycle time, with halves going up. For
					// a cycle of 10: a producer time of 25 becomes (25+5)/10*10 = 30, and 14
					// becomes 10. A producer time of 0 is left alone by the check above.
					heartbeatProducingParameter.uiProducerTime = (ushort)((((long)heartbeatProducingParameter.uiProducerTime + (cycleTime / 2)) / cycleTime) * cycleTime);
					IMetaObject devObj = APEnvironment.ObjectMgr.GetObjectToModify(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
					CANConfigurationManager.Instance.SetHeartbeatProducerTime(
					  DeviceObjectHelper.GetDeviceObject(devObj), heartbeatProducingParameter.uiProducerTime);

					APEnvironment.ObjectMgr.SetObject(devObj, true, null);
				}
			}

			TimeParameters timeParameter;
			if (CANConfigurationManager.Instance.ReadTimeParameter(device, out timeParameter))
			{
				//adjust to new cycle time
				if (((long)timeParameter.ProducerTime) % cycleTime != 0 || cycleTime > (long)timeParameter.ProducerTime)
				{
					// Same rounding as for the heartbeat, but without the check for a positive
					// time. A value of 0 still maps to 0 whenever the cycle time is above 1.
					timeParameter.ProducerTime = (ushort)((((long)timeParameter.ProducerTime + (cycleTime / 2)) / cycleTime) * cycleTime);
					IMetaObject devObj = APEnvironment.ObjectMgr.GetObjectToModify(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
					CANConfigurationManager.Instance.SetTimeParameter(
					  DeviceObjectHelper.GetDeviceObject(devObj), timeParameter);
					APEnvironment.ObjectMgr.SetObject(devObj, true, null);
				}
			}
		}

		/// <summary>
		/// Sets the download flag of the FDT block access parameter on the manager's parent to
		/// whether the manager is a DTM device. The parent is read either as an explicit connector
		/// or through its CAN bus connector. Errors are swallowed, and finally commits the parent
		/// whenever it was opened for modification.
		/// </summary>
		private static void UpdateFdtBlockAccess(IDeviceObject device)
		{
			IMetaObject moduleMeta = null;
			try
			{
				//get can bus device
				moduleMeta = APEnvironment.ObjectMgr.GetObjectToModify(device.MetaObject.ProjectHandle, device.MetaObject.ParentObjectGuid);
				if (moduleMeta == null)
					return;
				if (moduleMeta.Object is IExplicitConnector)
				{
					var conn = moduleMeta.Object as IExplicitConnector;
					if (conn?.HostParameterSet != null && conn.HostParameterSet.Contains(CANConstants.CAN_CANBUS_FDTBLOCKACCESS))
					{
						(conn.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_FDTBLOCKACCESS) as IParameter4)?.SetDownload(CANHelper.IsDTMDevice(device));
					}
				}
				else
				{
					IConnector connector = CANHelper.GetCANBusConnector(DeviceObjectHelper.GetDeviceObject(moduleMeta));
					if (connector == null || !connector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_FDTBLOCKACCESS))
						return;
					(connector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_FDTBLOCKACCESS) as IParameter4)?.SetDownload(CANHelper.IsDTMDevice(device));
				}
			}
			catch
			{
			}
			finally
			{
				if(moduleMeta?.IsToModify == true)
					APEnvironment.ObjectMgr.SetObject(moduleMeta, true, null);
			}
		}

		/// <summary>
		/// Initializes a newly added CANopen device (manager, remote device or module).
		/// For remote devices the node id, COB-IDs, SDOs and PDO mappings are set up,
		/// address conflicts are resolved;
		/// necessary properties are read from the eds file
		/// </summary>
		internal void InitCANopenDevice(int nProjectHandle, Guid objectGuid)
		{
			try
			{
				CANopenDeviceType deviceType = CANHelper.GetCANopenDeviceType(nProjectHandle, objectGuid);
				// Modules only queue ModuleChange on their parent. They then leave through the
				// type check below, because CAN_MODULE is not in it.
				if (deviceType == CANopenDeviceType.CAN_MODULE)
				{
					InitCanOpenModule(nProjectHandle, objectGuid);
				}

				if (deviceType != CANopenDeviceType.CANOPEN_MANAGER &&
					deviceType != CANopenDeviceType.CANOPEN_REMOTEDEVICE && deviceType != CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
					return;

				IMetaObject metaobject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
				IDeviceObject targetDevice = DeviceObjectHelper.GetDeviceObject(metaobject);

				if (targetDevice == null)
					return;

				// The branch is chosen by the identification type, not by deviceType.
				if (targetDevice.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER)
				{
					InitCanOpenManagerDevice(targetDevice);
				}
				else if (((targetDevice.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE) ||
					(targetDevice.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE)))
				{
					// This instance allocates node ids, writes default settings and proposes
					// COB-IDs further down.
					CheckCANbusSettings checkCanbusSettings = new CheckCANbusSettings();

					EDSFileHelper fileHelper = new EDSFileHelper(metaobject);
					ICanEdsFile2 file = fileHelper.EDSFile as ICanEdsFile2;

					//get the remote device parameter and the index for nodeiddefault
					IConnector remoteDeviceConnector = CANHelper.GetRemoteDeviceConnector(targetDevice);
					if(remoteDeviceConnector == null)
						return;
					// The nodeidsaved parameter marks a device that was already set up. When it is
					// present, the config version is read from the device and defaults are not
					// written again. When it is absent, the device is assumed to be at 3.5.0.0.
					bool nodeidsavedExists = false;
					nodeidsavedExists = remoteDeviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEIDSAVED);

					byte nodeId = 0;

					bool isDcf = file != null && file.IsCANopenDCF;

					var masterVersion = CANConfigVersionManager.GetConfigVersion(CANHelper.GetCanOpenManagerDevice(targetDevice));
					var remoteDeviceVersion = new Version(3, 5, 0, 0);
					if (nodeidsavedExists)
					{
						remoteDeviceVersion = CANConfigVersionManager.GetConfigVersion(targetDevice);
					}

					if (masterVersion != remoteDeviceVersion)
					{
						CANConfigVersionManager.ConvertConfigOfSlave(nProjectHandle, objectGuid, remoteDeviceVersion, masterVersion, true);
					}
					else if (remoteDeviceVersion == new Version(3, 5, 1, 0))
					{
						//if no transformation takes place, the element paramVersion needs to be checked
						//and fixed, if necessary
						if (!CANConfigVersionManager.CheckConfigVersionParam(targetDevice))
							CANConfigVersionManager.SetVersion(targetDevice.MetaObject.ObjectGuid, new Version(3, 5, 1, 0), nProjectHandle);
					}

					// DCF files carry a concrete node id, name, module list and mapping. A DCF
					// node id of 0 asks for an unused one. Otherwise nodeId stays 0, which below
					// means the existing node id parameter is kept.
					if (isDcf)
					{
						try
						{
							// Get the node id
							if (file.DCFGetNodeId() == 0)
							{
								nodeId = checkCanbusSettings.GetUnusedNodeId(targetDevice);
							}
							// Change the remote devices name
							string name = file.DCFGetNodeName();
							// The DCF node name becomes an IEC identifier made unique among the
							// names of the parent's host, and the object is renamed to it.
							if (!string.IsNullOrEmpty(name))
							{
								string newName = CANHelper.BuildIecIdentifier(name);
								newName = CANHelper.CreateUniqueIdentifier(nProjectHandle, newName, DeviceObjectHelper.GetHostStub(nProjectHandle, metaobject.ParentObjectGuid));
								APEnvironment.ObjectMgr.RenameObject(nProjectHandle, objectGuid, newName);
							}
							if (file.DCFHasModuleList())
							{
								List<ushort> moduleList = file.DCFGetModuleList();
								string[] modules = (targetDevice as IDeviceObject4)?.GetPossibleInterfacesForInsert(0);
								// Modules are created only if the device offers at least one
								// insertable interface at position 0.
								if (modules != null && modules.Length > 0)
								{
									IObjectFactory factory = APEnvironment.CreateDeviceObjectFactory();
									for (int i = 0; i < moduleList.Count; i++)
									{
										// Module numbers in the DCF count from 1, so the number
										// minus one goes to the factory. The list index gives the
										// insert position under the remote device.
										var module = factory.Create(targetDevice.DeviceIdentification.Type.ToString(),
											targetDevice.DeviceIdentification.Id, targetDevice.DeviceIdentification.Version,
											(moduleList[i] - 1).ToString(), "1", nProjectHandle.ToString(), metaobject.ObjectGuid.ToString()) as
											IDeviceObject;

										if (module != null)
										{
											string iecName = CANHelper.BuildIecIdentifier(module.DeviceInfo.Name);
											string newName = CANHelper.CreateUniqueIdentifier(nProjectHandle, iecName, DeviceObjectHelper.GetHostStub(nProjectHandle, metaobject.ParentObjectGuid));
											Guid moduleGuid = APEnvironment.ObjectMgr.AddObject(nProjectHandle, metaobject.ObjectGuid, Guid.NewGuid(), module, newName, i);
											if (moduleGuid != Guid.Empty)
											{
												// The factory is told about the object only after
												// AddObject returned a real guid.
												factory.ObjectCreated(nProjectHandle, moduleGuid);
											}
										}
									}
								}
							}

							// Create mapping
							if (file.HasModules)
							{
								// Loads both PDO directions from the DCF configuration and maps
								// them on the remote device connector. The object opened here is
								// committed in finally even if mapping fails.
								IMetaObject device = null;
								try
								{
									device = APEnvironment.ObjectMgr.GetObjectToModify(metaobject.ProjectHandle,
										metaobject.ObjectGuid);
									IDeviceObject targetDev = DeviceObjectHelper.GetDeviceObject(device);
									if (targetDev != null)
									{
										PDOHelper pdoHelper = new PDOHelper(true, targetDev, fileHelper);
										pdoHelper.LoadPDOFromConfig();
										pdoHelper.CreateIOMapping(remoteDeviceConnector);
										PDOHelper pdoHelperTx = new PDOHelper(false, targetDev, fileHelper);
										pdoHelperTx.LoadPDOFromConfig();
										pdoHelperTx.CreateIOMapping(remoteDeviceConnector);
									}
								}
								catch
								{
								}
								finally
								{
									if (device?.IsToModify == true)
										APEnvironment.ObjectMgr.SetObject(device, true, null);
								}
							}
						}
						catch
						{
						}
					}
					else
					{
						// Every non-DCF device gets a free node id from the bus check.
						nodeId = checkCanbusSettings.GetUnusedNodeId(targetDevice);
					}

					// Default settings are written only on the first setup.
					if (!nodeidsavedExists)
					{
						checkCanbusSettings.SetDefaultSettings(metaobject, isDcf, masterVersion);
					}

					// If the new node id parameter has not already been created, it is created here.
					if (!remoteDeviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEIDSAVED))
					{
						IMetaObject remoteDevice = null;
						try
						{
							remoteDevice = APEnvironment.ObjectMgr.GetObjectToModify(metaobject.ProjectHandle,
								metaobject.ObjectGuid);
							IDeviceObject targetDev = DeviceObjectHelper.GetDeviceObject(remoteDevice);
							IConnector targetConnector = CANHelper.GetRemoteDeviceConnector(targetDev);

							if (targetConnector != null &&
								targetConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
							{
								// The node id falls back to the current parameter value. A nonzero
								// allocated id overwrites the parameter, and COB-IDs are
								// recalculated from it only for non-DCF devices, which keep their
								// DCF COB-IDs otherwise.
								var nodeIdToUse = CANConfigurationManager.Instance.ReadNodeID(targetDev);
								if (nodeId != 0)
								{
									nodeIdToUse = nodeId;
									((IDataElement)targetConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID)).Value =
										nodeIdToUse.ToString();
									EmcyParameters emcyParameters;
									CANConfigurationManager.Instance.ReadEmcyParameter(targetDev, out emcyParameters);

									if (!isDcf)
									{
										CobIdHelper.CheckAndChangeCobIds(nodeId, false, emcyParameters.Enabled, targetConnector);
									}
								}


								// Creates the nodeidsaved marker holding the node id in use, which
								// causes later calls to skip first-time setup.
								var parameter =
									targetConnector.HostParameterSet.AddParameter(CANConstants.CAN_DEVICE_NODEIDSAVED,
										CANConstants.CAN_PARAMETER_NODEIDSAVED, AccessRight.None, AccessRight.None, ChannelType.None, "std:uint") as IParameter4;


								if (parameter != null)
								{
									parameter.SetDownload(false);
									((IDataElement) parameter).Value = nodeIdToUse.ToString();
								}
								//check whether a sdo is required or already exists, and update it
								GeneralParameters generalParameters;
								CANConfigurationManager.Instance.ReadGeneralParameters(targetDev, out generalParameters);

								// When the general parameters ask for it, all SDOs are created
								// right after the node id is set.
								if (generalParameters.bCreateAllSDOs)
								{
									SDOHelper.CreateAllSDOs(targetDev, null, true);
								}
							}

							// Safety remote devices are reported with the still-modifiable object,
							// before the commit in finally.
							if (deviceType == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
							{
								CANopenSafetyEvents.OnSafetyDeviceAdded(remoteDevice);
							}
						}
						catch
						{
						}
						finally
						{
							if (remoteDevice?.IsToModify == true)
								APEnvironment.ObjectMgr.SetObject(remoteDevice, true, null);
						}

						// For non-DCF devices the whole bus is checked. The device's own PDOs
						// involved in duplicate or invalid COB-IDs then get suggested COB-IDs.
						// Entries whose EDS mapping marks the COB-ID read-only are skipped.
						if (!isDcf)
						{
							var canOpenMaster = DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(metaobject.ProjectHandle, metaobject.ParentObjectGuid));
							if (canOpenMaster != null)
							{
								CheckCANbusSettings checkCANbusSettings = new CheckCANbusSettings();
								checkCANbusSettings.CheckData();

								// Only conflicts whose provider belongs to this device are
								// collected. Other devices' COB-IDs are not touched.
								var conflictsToAutoSet =
									(checkCANbusSettings.DoubleCobIds.SelectMany(item => item.Value.ConflictedCobIdProviders).Where(
										conflict => conflict.MetaObject.ObjectGuid == metaobject.ObjectGuid)).OfType<IPDO>();

								var invalidsToFix = (checkCANbusSettings.InvalidCobIds.SelectMany(item => item.ConflictedCobIdProviders)
									.Where(conflict => conflict.MetaObject.ObjectGuid == metaobject.ObjectGuid)).OfType<IPDO>();

								var allConflictsToAutoSet = conflictsToAutoSet.Concat(invalidsToFix).ToList();

								if (allConflictsToAutoSet.Any())
								{
									try
									{
										var objectDict = fileHelper?.CreateObjectDirectory();
										var converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
										remoteDevice = APEnvironment.ObjectMgr.GetObjectToModify(metaobject.ProjectHandle,
											metaobject.ObjectGuid);
										IDeviceObject targetDev = DeviceObjectHelper.GetDeviceObject(remoteDevice);
										if (targetDev != null)
										{

											foreach (var cobIdSuggestion in
												checkCanbusSettings.GetCobIdSuggestions(allConflictsToAutoSet.OfType<ICanIdProvider>().ToList()))
											{
												IPDO pdo = cobIdSuggestion.Key as IPDO;
												CobIdSuggestion cobId = cobIdSuggestion.Value;

												if (objectDict != null)
												{
													var mapping = PDOHelper.ReadPDOFromEDS(objectDict, pdo.CommunicationIndex);

													if (mapping != null && mapping.IsCOBIDReadonly)
														continue;
												}

												IConnector remoteDeviceToSetConnector =
													CANHelper.GetRemoteDeviceConnector(targetDev);

												if (remoteDeviceToSetConnector != null)
												{
													// The suggestion is formatted as a hexadecimal IEC
													// DWord literal.
													string cobIdSuggestionToString = converter.GetInteger(cobId.CobId, TypeClass.DWord);

													// Each PDO's communication parameters sit under its
													// communication index times 0x1000. For index 0x1800
													// that is 0x1800000, with a quoted string value at
													// 0x1800001 and a COB-ID sub-element at 0x1800000.
													long offset = pdo.CommunicationIndex * 0x1000u;

													if (remoteDeviceToSetConnector.HostParameterSet.Contains(offset + 1))
													{
														((IDataElement)remoteDeviceToSetConnector.HostParameterSet.GetParameter(offset + 1))
															.Value = "'" + cobIdSuggestionToString + "'";
													}

													if (remoteDeviceToSetConnector.HostParameterSet.Contains(offset))
													{
														((IDataElement)remoteDeviceToSetConnector.HostParameterSet.GetParameter(offset)).SubElements[
															CANConstants.CAN_PARAMETER_PDO_COBID].Value = cobIdSuggestionToString;
													}
												}
											}
										}
									}
									catch
									{
									}
									finally
									{
										if (remoteDevice?.IsToModify == true)
											APEnvironment.ObjectMgr.SetObject(remoteDevice, true, null);
									}
								}
							}
						}
					}
					// An EDS with modules builds its PDO mappings on the first setup only.
					if (file != null && file.HasModules && !nodeidsavedExists)
					{
						OnModuleConfigurationChanged(metaobject);
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// The module is not set up itself. Its parent remote device is queued for a module change.
		/// </summary>
		private void InitCanOpenModule(int nProjectHandle, Guid objectGuid)
		{
			var stubCanModule = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			SetEndCompound(nProjectHandle, stubCanModule.ParentObjectGuid, EndCompoundType.ModuleChange);
		}

		/// <summary>
		/// Does nothing without managers in the project or without managers in the compiled
		/// application. For each manager it reports an error when the config and stack versions
		/// fail the check and a stack version is known, and a warning for a stack with major
		/// version 0. For a real application it then runs the full bus check into the build
		/// messages, updates compiler defines from the features found, and notifies the safety
		/// events.
		/// </summary>
		private void OnCompile(object sender, CompileEventArgs e)
		{
			//check whether there is a master in the project, if not, there is no
			//need for checking anything
			var args = (BeforeCompileEventArgs)e;
			if (MasterBuffer.DeviceGuids.Count <= 0)
				return;

			//check whether the master belongs to the compiled application
			ICollection<Guid> masterGuids = GetCanopenManagerDevicesByApplication(e.ApplicationGuid);
			if (masterGuids.Count <= 0)
				return;

			//check the version of all devices, that belong to the current application
			foreach (var deviceGuid in masterGuids)
			{
				Version configVersion;
				Version versionStack;
				if (!CANConfigVersionManager.CheckVersion(deviceGuid, _iProjectHandle, e.ApplicationGuid, out configVersion, out versionStack))
				{
					var stubCanDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, deviceGuid);
					if (versionStack != null)
					{
						string stMessage = string.Format(Strings.StackAndConfigVersionNotCompatible, versionStack, stubCanDevice.Name);
						args.AddMessage(new CANbusMessage(stMessage, Severity.Error));
					}
				}
				// Checked apart from the compatibility result, so even a passing check can warn
				// about a stack with major version 0.
				if (versionStack != null && versionStack.Major == 0)
				{
					string stMessage = string.Format(Strings.NoReleasedCANopenStack, versionStack);
					args.AddMessage(new CANbusMessage(stMessage, Severity.Warning));
				}
			}

			// An empty application guid gets the version messages but skips the bus check and
			// compiler define update.
			if (e.ApplicationGuid == Guid.Empty)
				return;

			CheckCANbusSettings checkCanbusSettings = new CheckCANbusSettings();
			checkCanbusSettings.BeforeCompileArgs = args;
			checkCanbusSettings.CheckData(_iProjectHandle, e.ApplicationGuid, true);
		
			//update the compiler defines of the safety controller
			CompilerDefinesManager compilerDefinesManager = new CompilerDefinesManager(_iProjectHandle, e.ApplicationGuid);
			string sMessage;
			if (!compilerDefinesManager.TryUpdateCompilerDefines(checkCanbusSettings.Features, out sMessage))
			{
				args.AddMessage(new CANbusMessage(sMessage, Severity.Error));
			}
			checkCanbusSettings.Dispose();

			CANopenSafetyEvents.BeforeCompile(masterGuids, _iProjectHandle, e.ApplicationGuid);
		}

		//only returns the canopen master that belongs to the compiled application
		private ICollection<Guid> GetCanopenManagerDevicesByApplication(Guid appGuid)
		{
			ICollection<Guid> devList = new List<Guid>();
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
				_iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			foreach (var device in MasterBuffer.DeviceGuids)
			{
				var plcDevice = DeviceObjectHelper.GetPLCDevice(_iProjectHandle, device);
				if (DeviceObjectHelper.GetIoApplicationGuid(plcDevice) == appGuid)
					devList.Add(device);
			}
			return devList;
		}
		#region IPouBuilder Members

		/// <summary>
		/// Records the project, application and error text, and drops the old CAN_Errors model. The
		/// model is registered again only when the text is not empty, so empty text removes
		/// CAN_Errors completely.
		/// </summary>
		public void UpdateLanguageModel(int iProjectHandle, Guid app, string stLanguageModel)
		{
			_iProjectHandle = iProjectHandle;
			_applicationGuid = app;
			_stCanErrors = stLanguageModel;
			APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_iProjectHandle, _CanErrorGuid);
			if (!string.IsNullOrEmpty(_stCanErrors))
				APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
		}
		#endregion
		/// <summary>
		/// Runs a bus check after project load whenever the task configuration changes and managers
		/// exist.
		/// </summary>
		private void OnTaskConfigChanged(object sender, CompileEventArgs e)
		{
			if (DeviceObjectHelper.ProjectLoadFinished && MasterBuffer.DeviceGuids.Count > 0)
			{
				var checkCANbusSettings = new CheckCANbusSettings();
				checkCANbusSettings.CheckData();
			}
		}
		#region help methods

		/// <summary>
		/// adds a GUID to the EndCompound List(action)
		/// </summary>
		private void SetEndCompound(int ProjectHandle, Guid ObjectGuid)
		{
			// Manager, remote device and CAN bus objects each map to their change kind. Any other
			// object, modules included, is not queued.
			EndCompoundType compoundType;
			CANopenDeviceType type = CANHelper.GetCANopenDeviceType(ProjectHandle, ObjectGuid);
			if (type == CANopenDeviceType.CANOPEN_MANAGER)
				compoundType = EndCompoundType.ManagerChange;
			else if (type == CANopenDeviceType.CANOPEN_REMOTEDEVICE || type == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
				compoundType = EndCompoundType.RemoteDeviceChange;
			else if (type == CANopenDeviceType.CANBUS)
				compoundType = EndCompoundType.CanbusChange;
			else
				return;
			SetEndCompound(ProjectHandle, ObjectGuid, compoundType);
		}

		/// <summary>
		/// Records the change kind, then either defers or runs EndActions. Inside a compound
		/// action, undo or redo, the undo handlers are subscribed once and the work waits for the
		/// end signal. Otherwise EndActions runs at once, unless _bUndoActive shows a run or a
		/// deferral is already under way. In that case the entry waits in _dictObjects for that
		/// run.
		/// </summary>
		private void SetEndCompound(int iProjectHandle, Guid ObjectGuid, EndCompoundType compoundType)
		{
			// Overwritten on every call, so the project of the latest caller decides what
			// EndActions processes.
			_undoMgr = APEnvironment.ObjectMgr.GetUndoManager(iProjectHandle) as IUndoManager2;
			_iProjectHandle = iProjectHandle;

			List<EndCompoundType> listObjects = null;
			if (!_dictObjects.TryGetValue(ObjectGuid, out listObjects))
			{
				listObjects = new List<EndCompoundType>();
				listObjects.Add(compoundType);
				_dictObjects.Add(ObjectGuid, listObjects);
			}
			else
			{
				if (!listObjects.Contains(compoundType))
					listObjects.Add(compoundType);
			}

			if (_undoMgr != null)
			{
				if (_undoMgr.InCompoundAction || _undoMgr.InRedo || _undoMgr.InUndo)
				{
					if (!_bUndoActive)
					{
						_undoMgr.AfterEndCompoundAction += _undoMgr_AfterEndCompoundAction;
						_undoMgr.ActionUndone += _undoMgr_ActionUndone;
						_undoMgr.ActionRedone += _undoMgr_ActionRedone;
					}
					_bUndoActive = true;
					return;
				}
			}

			if (!this._bUndoActive)
			{
				this._bUndoActive = true;
				try
				{
					EndActions();
				}
				finally
				{
					this._bUndoActive = false;
				}
			}
			
		}

		/// <summary>
		/// Processes all queued entries. During a PLCopen XML import it returns at once and leaves
		/// the queue filled. Each object's kinds are reordered so ModuleChange comes first, for
		/// example [RemoteDeviceChange, ModuleChange] becomes [ModuleChange, RemoteDeviceChange].
		/// Changes are applied to a clone, which is then committed. A full bus check always
		/// follows. Finally the undo handlers are unsubscribed and the flags reset.
		/// </summary>
		private void EndActions()
		{
			if (APEnvironment.DeviceMgr.IsPLCOpenXMLImport)
				return;
			this._bChangeActive = true;
			try
			{
				// With no project handle or an empty queue, only the bus check below runs.
				if (_iProjectHandle != -1 && _dictObjects.Count > 0)
				{
					Dictionary<Guid, List<EndCompoundType>> newObjects = new Dictionary<Guid, List<EndCompoundType>>();
					foreach (KeyValuePair<Guid, List<EndCompoundType>> kvObjects in _dictObjects)
					{
						List<EndCompoundType> newValues = new List<EndCompoundType>();
						//sort the values, modul config must be the first element
						for (int i = 0; i < kvObjects.Value.Count; i++)
						{
							if (kvObjects.Value[i] == EndCompoundType.ModuleChange)
							{
								newValues.Add(EndCompoundType.ModuleChange);
								break;
							}
						}
						for (int i = 0; i < kvObjects.Value.Count; i++)
						{
							if (!newValues.Contains(kvObjects.Value[i]))
								newValues.Add(kvObjects.Value[i]);
						}
						newObjects.Add(kvObjects.Key, newValues);
					}
					// The queue is emptied before processing, so entries recorded while processing
					// are kept for the next run.
					_dictObjects.Clear();
					foreach (KeyValuePair<Guid, List<EndCompoundType>> kv in newObjects)
					{
						Guid guid = kv.Key;

						// Objects deleted since they were queued are skipped.
						if (APEnvironment.ObjectMgr.ExistsObject(_iProjectHandle, guid))
						{
							IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, guid);
							// Changes are made on a clone, and the clone and the original are then
							// handed to CommitOnChange together.
							IMetaObject remoteDeviceMetaCopy = metaObject.Clone() as IMetaObject;
							IDeviceObject remoteDevice = DeviceObjectHelper.GetDeviceObject(remoteDeviceMetaCopy);
							IDeviceObject curRemoteDevice = DeviceObjectHelper.GetDeviceObject(metaObject);
							if (remoteDevice == null || curRemoteDevice == null)
								continue;
							foreach (var endCompoundType in kv.Value)
							{
								switch (endCompoundType)
								{
									case EndCompoundType.RemoteDeviceChange:
										// Each action has its own catch, so a failing remote
										// device update does not stop the module change or the
										// other objects.
										try
										{
											UpdateRemoteDeviceData(remoteDevice);
										}
										catch
										{
										}
										break;
									case EndCompoundType.ModuleChange:
										try
										{
											OnModuleConfigurationChanged(remoteDeviceMetaCopy);
										}
										catch
										{
										}
										break;
									default:
										break;
								}
							}
							DeviceObjectHelper.CommitOnChange(curRemoteDevice, remoteDevice);
						}
					}
				}
				CheckCANbusSettings checkApplicationCanopenSettings = new CheckCANbusSettings();
				checkApplicationCanopenSettings.CheckData();
				checkApplicationCanopenSettings.Dispose();
			}
			catch
			{
			}
			// Clearing _bUndoActive lets the next SetEndCompound subscribe again or run directly.
			if (_bUndoActive)
			{
				_iProjectHandle = -1;
				_bUndoActive = false;
			}
			//unregister undo events
			if (_undoMgr != null)
			{
				// Unsubscribing all three handlers makes a deferral one-shot: whichever undo
				// signal arrives first runs the work.
				_undoMgr.AfterEndCompoundAction -= _undoMgr_AfterEndCompoundAction;
				_undoMgr.ActionUndone -= _undoMgr_ActionUndone;
				_undoMgr.ActionRedone -= _undoMgr_ActionRedone;
			}
		
			this._bChangeActive = false;
		}
		private void _undoMgr_AfterEndCompoundAction(object sender, EventArgs e)
		{
			// Runs the deferred queue once the compound action has ended.
			EndActions();
		}

		private void _undoMgr_ActionUndone(object sender, UndoEventArgs e)
		{
			// An undo also runs the deferred queue.
			EndActions();
		}

		private void _undoMgr_ActionRedone(object sender, UndoEventArgs e)
		{
			// A redo also runs the deferred queue.
			EndActions();
		}

		#endregion
		
		#region PouBuilder

		//writes the CANopen application to the current build process
		public string GetLanguageModel()
		{
			StringWriter stringWriter = new StringWriter();
			XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
			xmlWriter.WriteStartElement("language-model");
			xmlWriter.WriteAttributeString("application-id", XmlConvert.ToString(_applicationGuid));
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 5))
			{
				xmlWriter.WriteStartElement("pou");
				xmlWriter.WriteAttributeString("id", XmlConvert.ToString(_CanErrorGuid));
				string stVarName = "CAN_Errors";
				xmlWriter.WriteAttributeString("name", stVarName);

				string stInterface;
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
				{
					stInterface = "\r\n" +
						"                    {{attribute 'signature_flag' := '1073742080'}}\r\n" +
						"                    {{attribute 'pou_flag' := '32'}}\r\n" +
						"                    {{attribute 'force_precompile_checks'}}\r\n" +
						"                    {{implicit}}\r\n" +
						"                    PROGRAM {0}\r\n" +
						"                    VAR\r\n" +
						"                    END_VAR\r\n" +
						"                    ";
				}
				else
				{
					stInterface = "\r\n" +
						"                    {{attribute 'signature_flag' := '1073742080'}}\r\n" +
						"                    {{attribute 'pou_flag' := '32'}}\r\n" +
						"                    {{implicit}}\r\n" +
						"                    PROGRAM {0}\r\n" +
						"                    VAR\r\n" +
						"                    END_VAR\r\n" +
						"                    ";
				}

				// The error text goes into the body between two line breaks.
				string stBody = "\r\n{0}\r\n";
				string stInterfacesWithVarName = string.Format(stInterface, stVarName);
				string stBodyWithErrors = string.Format(stBody, _stCanErrors);
				xmlWriter.WriteElementString("interface", stInterfacesWithVarName);
				xmlWriter.WriteElementString("body", stBodyWithErrors);

				// Closes the pou element and then the language-model element.
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				// Close flushes the writer, so the string taken below is complete.
				xmlWriter.Close();
			}
			else
			{
				xmlWriter.WriteStartElement("global-interface");
				xmlWriter.WriteAttributeString("id", XmlConvert.ToString(_CanErrorGuid));
				xmlWriter.WriteAttributeString("name", "CAN_Errors");
				// In the older format, show_compile in the error text is replaced by
				// show_precompile.
				string stGlobalInterface = "VAR_GLOBAL\r\n   " + _stCanErrors.Replace("show_compile", "show_precompile") + "\r\n  END_VAR";
				xmlWriter.WriteElementString("interface", stGlobalInterface);
				// Closes the global-interface element and then the language-model element.
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				xmlWriter.Close();
			}
			return stringWriter.ToString();
		}
		#endregion
	}
}
