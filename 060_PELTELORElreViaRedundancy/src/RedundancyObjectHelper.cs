/*
 * Keeps redundancy configuration objects in a PLC project in step with their devices,
 * applications, libraries and compiled code by reacting to host events. A lazily created singleton
 * subscribes once to login, project-load, object add/modify/remove, device-update,
 * lazy-library-load and compile events. Each handler walks the object tree through metaobject
 * stubs to find the redundancy objects concerned, then calls the static helpers. Most helpers read
 * an object first, reopen it for modification only when a value differs, and write it back with
 * SetObject in a finally block. The helpers set the subsequent attribute on programs and GVLs,
 * maintain the ordered registered areas, apply device-description settings, link a hidden device,
 * add required libraries, collect function block instance paths for init calls after compile, and
 * compute a Profibus input size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Redundancy
{
	/// <summary>
	/// Apart from its event subscriptions the instance holds no state; every helper below is
	/// static, so other code can call the helpers without going through the instance.
	/// </summary>
	internal sealed class RedundancyObjectHelper
	{
		#region Fields and Properties

		internal static readonly Guid GUID_LIBMANOBJECT = new Guid("{ADB5CB65-8E1D-4a00-B70A-375EA27582F3}");
		/// <summary>
		/// Command run by OnDeviceUpdated with five string parameters, once for each affected
		/// redundancy object, to refresh its hidden device.
		/// </summary>
		internal static readonly Guid GUID_UPDATEDEVICECMD = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");

		/// <summary>
		/// Each library is identified by namespace, placeholder, title and company; the version
		/// string has the form "Title, * (Company)" and is passed to the placeholder loader.
		/// </summary>
		internal static readonly string REDUNDANCY_LIBRARY_NAMESPACE = "RDCY";
		internal static readonly string REDUNDANCY_LIBRARY_PLACEHOLDER = "Redundancy";
		internal static readonly string REDUNDANCY_LIBRARY_NAME = "Redundancy";
		internal static readonly string REDUNDANCY_LIBRARY_COMPANY = "PELTELOR - Smart Software Solutions GmbH";
		internal static readonly string REDUNDANCY_LIBRARY_NEWEST_VERSION_STRING = REDUNDANCY_LIBRARY_NAME +  ", * (" + REDUNDANCY_LIBRARY_COMPANY + ")";

		/// <summary>
		/// Used instead of the Redundancy library whenever a redundancy object's LibraryName equals
		/// this placeholder name.
		/// </summary>
		internal static readonly string REDUNDANCYLIB_LIBRARY_NAMESPACE = "RDCYLIB";
		internal static readonly string REDUNDANCYLIB_LIBRARY_PLACEHOLDER = "RedundancyLib";
		internal static readonly string REDUNDANCYLIB_LIBRARY_NAME = "RedundancyLib";
		internal static readonly string REDUNDANCYLIB_LIBRARY_COMPANY = "PELTELOR - Smart Software Solutions GmbH";
		internal static readonly string REDUNDANCYLIB_LIBRARY_NEWEST_VERSION_STRING = REDUNDANCYLIB_LIBRARY_NAME + ", * (" + REDUNDANCYLIB_LIBRARY_COMPANY + ")";

		/// <summary>
		/// The event manager library is required next to whichever redundancy library is chosen.
		/// </summary>
		internal static readonly string CMPEVENTMGR_LIBRARY_NAMESPACE = "CmpEventMgr";
		internal static readonly string CMPEVENTMGR_LIBRARY_PLACEHOLDER = "CmpEventMgr";
		internal static readonly string CMPEVENTMGR_LIBRARY_NAME = "CmpEventMgr";
		internal static readonly string CMPEVENTMGR_LIBRARY_COMPANY = "System";
		internal static readonly string CMPEVENTMGR_LIBRARY_NEWEST_VERSION_STRING = CMPEVENTMGR_LIBRARY_NAME + ", * (" + CMPEVENTMGR_LIBRARY_COMPANY + ")";

		/// <summary>
		/// AddLibraries accepts any of the three SysTypes titles as already present, but when none
		/// is found only the SysTypes2 Interfaces placeholder is loaded.
		/// </summary>
		internal static readonly string SYSTYPES_LIBRARY_NAMESPACE = "SysTypes";
		internal static readonly string SYSTYPES_LIBRARY_PLACEHOLDER = "SysTypes";
		internal static readonly string SYSTYPES_LIBRARY_NAME = "SysTypes";
		internal static readonly string SYSTYPESI_LIBRARY_NAME = "SysTypes Interfaces";
		internal static readonly string SYSTYPES2I_LIBRARY_NAME = "SysTypes2 Interfaces";
		internal static readonly string SYSTYPES2I_LIBRARY_PLACEHOLDER = "SysTypes2 Interfaces";
		internal static readonly string SYSTYPES_LIBRARY_COMPANY = "System";
		internal static readonly string SYSTYPES_LIBRARY_NEWEST_VERSION_STRING = SYSTYPES_LIBRARY_NAME + ", * (" + SYSTYPES_LIBRARY_COMPANY + ")";
		internal static readonly string SYSTYPESI_LIBRARY_NEWEST_VERSION_STRING = SYSTYPESI_LIBRARY_NAME + ", * (" + SYSTYPES_LIBRARY_COMPANY + ")";
		internal static readonly string SYSTYPES2I_LIBRARY_NEWEST_VERSION_STRING = SYSTYPES2I_LIBRARY_NAME + ", * (" + SYSTYPES_LIBRARY_COMPANY + ")";

		/// <summary>
		/// Factory used by UpdateOrCreateHiddenDevice; its Create receives device type, id,
		/// version, an empty string and the flag below, in that order.
		/// </summary>
		internal static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");
		/// <summary>
		/// Passed as the last factory argument when the hidden device is created.
		/// </summary>
		internal static readonly string CREATEDEVFLAG_HIDDEN = "2";

		/// <summary>
		/// Backing field of Helper; it stays null until first access, so no events are subscribed
		/// before that.
		/// </summary>
		private static RedundancyObjectHelper _helper = null;

		/// <summary>
		/// Returns the one instance and creates it on first access. The constructor subscribes to
		/// host events, so a single instance means each handler runs once per event.
		/// </summary>
		internal static RedundancyObjectHelper Helper
		{
			get
			{
				if (_helper == null)
				{
					_helper = new RedundancyObjectHelper();
				}
				return _helper; 
			}
		}

		/// <summary>
		/// Hooks the callbacks below to the host's events; the single instance is created with the
		/// first redundancy object.
		/// </summary>
		private RedundancyObjectHelper()
		{
			// Each subscription below is made once, in this private constructor, and never removed
			// in the code shown.
			APEnvironment.OnlineMgr.BeforeApplicationLogin += new BeforeApplicationLoginEventHandler(OnBeforeApplicationLogin);
			APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(OnProjectLoadFinished);
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
			APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
			APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(OnDeviceUpdated);
			APEnvironment.LibraryLoader.AfterLazyLibraryLoad += new EventHandler(OnAfterLazyLibraryLoad);
			// The before- and after-compile hooks fire for every application build, whether or not
			// it holds a redundancy object; the handlers filter for one themselves.
			APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnBeforeCompile);
			APEnvironment.LanguageModelMgr.AfterCompile += new CompileEventHandler(OnAfterCompile);
		}

		#endregion

		#region Callbacks

		/// <summary>
		/// Before logging in to an application, saves all open editors and then refreshes the
		/// subsequent flags and ordered registered areas of the redundancy object that sits
		/// directly under that application.
		/// </summary>
		private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObjectStub appObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, e.ObjectGuid);
			IMetaObjectStub obj = null;
			// Only direct children of the application are examined; a redundancy object inside a
			// nested application is not found here.
			foreach (Guid objGuid in appObj.SubObjectGuids)
			{
				obj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
				if (typeof(IRedundancyObject).IsAssignableFrom(obj.ObjectType))
				{
					// Saving editors first makes the updates below read the latest edited content
					// instead of the stored state.
					APEnvironment.Engine.EditorManager.SaveAllEditors(true);

					UpdateSubsequentFlagOfGVLsAndPOUs(obj.ProjectHandle, obj.ObjectGuid);
					UpdateOrderedRegisteredAreas(obj.ProjectHandle, obj.ObjectGuid);
					// Stops at the first match, consistent with one redundancy object per
					// application.
					break;
				}
			}
		}

		/// <summary>
		/// After the primary project finishes loading, makes sure every redundancy object in it is
		/// linked to a hidden device and rebuilds its language model. Other projects are ignored.
		/// </summary>
		private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;

			if (APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
				return;

			IMetaObjectStub mobj;
			int nProjectHandle = e.ProjectHandle;
			// All objects of the project are scanned, so redundancy objects in nested applications
			// are covered too.
			Guid[] aobjs = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			foreach (Guid objGuid in aobjs)
			{
				mobj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);

				if (typeof(IRedundancyObject).IsAssignableFrom(mobj.ObjectType))
				{
					IMetaObject rdcyObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objGuid);

					// Walk up the metaobject structure to find out assigned plc logic device
					IMetaObjectStub uBranch = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mobj.ParentObjectGuid);
					// The walk starts at the grandparent of the redundancy object and climbs until
					// it reaches a PLC logic object; that node's parent is the physical device.
					IMetaObjectStub uLogicDev = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, uBranch.ParentObjectGuid);
					while (!typeof(IPlcLogicObject).IsAssignableFrom(uLogicDev.ObjectType))
						uLogicDev = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, uLogicDev.ParentObjectGuid);

					// WE KNOW uLogicDev IS PLC LOGIC OBJECT
					IDeviceObject ddLogicDev = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, uLogicDev.ParentObjectGuid).Object as IDeviceObject;

					// Passing false leaves an existing hidden device of the derived name untouched
					// and skips clearing the areas, so loading keeps the user's area settings.
					UpdateOrCreateHiddenDevice(ddLogicDev, rdcyObj, false);
					// Refreshes the redundancy object's language model after the hidden-device
					// link may have changed.
					APEnvironment.Engine.UpdateLanguageModel(mobj.ProjectHandle, mobj.ObjectGuid);
				}
			}
		}

		/// <summary>
		/// Any modified device in the primary project makes every redundancy object under the same
		/// root device re-publish its language model, so device changes reach the model.
		/// </summary>
		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;

			if (APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
				return;

			IMetaObjectStub dev = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(IDeviceObject).IsAssignableFrom(dev.ObjectType))
			{
				// Climbing to the root lets a change anywhere in a device tree reach every
				// redundancy object under that root.
				Guid guidTopLevelDevice = GetTopLevelDevice(dev.ProjectHandle, dev.ObjectGuid);

				IMetaObjectStub topLevelDev = APEnvironment.ObjectMgr.GetMetaObjectStub(dev.ProjectHandle, guidTopLevelDevice);

				IMetaObjectStub uLogicDev;
				IMetaObjectStub uApp;
				LList<Guid> aguidRdcy = new LList<Guid>();
				// Visits PLC logic nodes directly under the root and applications directly under
				// those; GetRedundancyObjects then also descends into nested applications.
				foreach (Guid guidSubDev in topLevelDev.SubObjectGuids) // Loop through logical devices
				{
					uLogicDev = APEnvironment.ObjectMgr.GetMetaObjectStub(dev.ProjectHandle, guidSubDev);
					if (typeof(IPlcLogicObject).IsAssignableFrom(uLogicDev.ObjectType))
					{
						foreach (Guid guidApp in uLogicDev.SubObjectGuids)// Loop trough applications
						{
							uApp = APEnvironment.ObjectMgr.GetMetaObjectStub(dev.ProjectHandle, guidApp);
							if (typeof(IApplicationObject).IsAssignableFrom(uApp.ObjectType))
							{
								aguidRdcy.AddRange(GetRedundancyObjects(dev.ProjectHandle, guidApp));
							}
						}
					}
				}

				IMetaObject mobjRdcy;
				foreach (Guid guidRdcyObj in aguidRdcy)
				{
					mobjRdcy = APEnvironment.ObjectMgr.GetObjectToRead(dev.ProjectHandle, guidRdcyObj);

					// The stored model is removed first and then put again from the freshly read
					// object, so the model is replaced as a whole.
					APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(dev.ProjectHandle, guidRdcyObj);
					APEnvironment.LanguageModelMgr.PutLanguageModel(mobjRdcy.Object as ILanguageModelProvider, true);
				}
			}
		}

		/// <summary>
		/// Handles added GVLs, POUs and redundancy objects in the primary project; all other object
		/// types are ignored.
		/// </summary>
		private void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;

			if (APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
				return;

			IMetaObjectStub mosCurrentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);


			// A new GVL gets the subsequent flag as soon as a related redundancy object exists;
			// WriteSubsequentFlag may still turn the requested true into false.
			if (typeof(IGVLObject4).IsAssignableFrom(mosCurrentObject.ObjectType))
			{
				// A root-level GVL relates to every redundancy object in the project; one inside
				// an application relates only to that application's redundancy object.
				Guid[] aGuidsRedObj = FindCorrespondingRedundancyObjects(mosCurrentObject);
				if (aGuidsRedObj.Length != 0)
					WriteSubsequentFlag(e.ProjectHandle, aGuidsRedObj, e.ObjectGuid, true);
			}
			else if (typeof(IPOUObject2).IsAssignableFrom(mosCurrentObject.ObjectType))
			{
				// A POU is flagged only when a related redundancy object exists and its
				// declaration starts with the PROGRAM keyword; functions and function blocks are
				// left alone.
				Guid[] aGuidsRedObj = FindCorrespondingRedundancyObjects(mosCurrentObject);
				if (aGuidsRedObj.Length != 0 
					&& IsPLCPRG(APEnvironment.ObjectMgr.GetObjectToRead(mosCurrentObject.ProjectHandle, mosCurrentObject.ObjectGuid).Object))
				{
					WriteSubsequentFlag(e.ProjectHandle, aGuidsRedObj, e.ObjectGuid, true);
				}
			}
			else if (typeof(IRedundancyObject).IsAssignableFrom(mosCurrentObject.ObjectType))
			{
				// A new redundancy object refreshes flags right away unless it is an
				// IRedundancyObject2 that asks for flags to be written only before compile.
				IMetaObject rdcyObj = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
				IRedundancyObject ro = rdcyObj.Object as IRedundancyObject;

				if (ro is IRedundancyObject2)
				{
					if (!(ro as IRedundancyObject2).WriteSubsequentFlagOnlyBeforeCompile)
						UpdateSubsequentFlagOfGVLsAndPOUs(e.ProjectHandle, e.ObjectGuid);
				}
				else
				{
					UpdateSubsequentFlagOfGVLsAndPOUs(e.ProjectHandle, e.ObjectGuid);
				}

				// The cast assumes added-object events always carry ObjectAddedEventArgs; a null
				// PastedObject takes the same full setup path as a paste to a different parent.
				ObjectAddedEventArgs aea = (ObjectAddedEventArgs)e;
				bool bPasted = false;

				// Paste data of type IPastedObject2 decides by comparing the source parent with
				// the new parent; other paste data always counts as a paste elsewhere.
				if (aea.PastedObject != null)
				{
					if (aea.PastedObject is IPastedObject2)
						bPasted = ((IPastedObject2)aea.PastedObject).SrcParentSVNodeGuid != rdcyObj.ParentObjectGuid;
					else
						bPasted = true;
				}

				// Pasting into the same parent keeps the copied settings and skips
				// device-description, library and hidden-device setup entirely.
				if (aea.PastedObject == null || (aea.PastedObject != null && bPasted))
				{
					// Special case: pasting RDCY object to other device -> TopLevelDevice has to be determined and device desc settings applied
					// WalkUP to plclogicobject
					IMetaObjectStub uBranch = APEnvironment.ObjectMgr.GetMetaObjectStub(rdcyObj.ProjectHandle, rdcyObj.ParentObjectGuid);
					// Same climb as on project load: from the grandparent up to the PLC logic
					// object, whose parent is the physical device.
					IMetaObjectStub uLogicDev = APEnvironment.ObjectMgr.GetMetaObjectStub(rdcyObj.ProjectHandle, uBranch.ParentObjectGuid);
					while (!typeof(IPlcLogicObject).IsAssignableFrom(uLogicDev.ObjectType)) // WalkUP to logic device
						uLogicDev = APEnvironment.ObjectMgr.GetMetaObjectStub(rdcyObj.ProjectHandle, uLogicDev.ParentObjectGuid);
					// WE KNOW uLogicDev IS PLC LOGIC OBJECT
					IMetaObject logicDev = APEnvironment.ObjectMgr.GetObjectToRead(rdcyObj.ProjectHandle, uLogicDev.ParentObjectGuid);
					// Device-description settings can change LibraryName, so the object is read
					// again below before the library choice is made.
					GetRedundancySettingsFromDevDesc(rdcyObj.ProjectHandle, rdcyObj.ObjectGuid, logicDev.ObjectGuid);

					// get redundancy object again for case: GetRedundancySettingsFromDevDesc changed redundancy object
					rdcyObj = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
					// The freshly read instance replaces the stale one, so the library choice
					// below sees the updated LibraryName.
					ro = rdcyObj.Object as IRedundancyObject;

					// The Redundancy library is the default; a LibraryName equal to the
					// RedundancyLib placeholder switches all five values together. An empty
					// LibraryName, written when the description has no LibName, keeps the default.
					string libName = REDUNDANCY_LIBRARY_PLACEHOLDER;
					string libNamespace = REDUNDANCY_LIBRARY_NAMESPACE;
					string libTitle = REDUNDANCY_LIBRARY_NAME;
					string libCompany = REDUNDANCY_LIBRARY_COMPANY;
					string libVersion = REDUNDANCY_LIBRARY_NEWEST_VERSION_STRING;
					if (ro.LibraryName == REDUNDANCYLIB_LIBRARY_PLACEHOLDER)
					{
						libName = REDUNDANCYLIB_LIBRARY_PLACEHOLDER;
						libNamespace = REDUNDANCYLIB_LIBRARY_NAMESPACE;
						libTitle = REDUNDANCYLIB_LIBRARY_NAME;
						libCompany = REDUNDANCYLIB_LIBRARY_COMPANY;
						libVersion = REDUNDANCYLIB_LIBRARY_NEWEST_VERSION_STRING;
					}

					// Starts at the redundancy object and climbs through each enclosing
					// application, stopping at the first ancestor that is not an application, so
					// nested applications each get the libraries.
					IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(rdcyObj.ProjectHandle, rdcyObj.ObjectGuid);
					while (mosParent.ParentObjectGuid != Guid.Empty)
					{
						mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, mosParent.ParentObjectGuid);
						if (!typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
							break;

						// Passing true creates a library manager when none exists, so the guid is
						// normally non-empty.
						Guid appLibManObjGuid = GetOrCreateApplicationLibMan(mosParent.ProjectHandle, mosParent.ObjectGuid, true);
						ILibManObject3 appLibManObj = null;
						bool bFoundRedLib = false;
						bool bFoundCmpEventMgr = false;
						bool bFoundSysTypesLib = false;
						if (appLibManObjGuid != Guid.Empty)
						{
							appLibManObj = APEnvironment.ObjectMgr.GetObjectToRead(mosParent.ProjectHandle, appLibManObjGuid).Object as ILibManObject3;

							ILibManItem[] libManItems = appLibManObj?.GetAllLibraries(false);
							if (libManItems != null)
							{
								// Collects the list indices of references that must be replaced:
								// matching placeholders that are not system libraries, and
								// matching managed references.
								LList<int> libsToDelete = new LList<int>();
								foreach (ILibManItem item in libManItems)
								{
									// Placeholder references count as satisfying only when marked
									// as system libraries; non-system ones are removed and loaded
									// again below as system placeholders.
									if (item is IPlaceholderLibManItem)
									{
										IPlaceholderLibManItem placeholder = item as IPlaceholderLibManItem;

										if (placeholder != null)
										{
											// A system placeholder already in place sets the found
											// flag, so no second copy is loaded.
											if (placeholder.PlaceholderName == libName)
											{
												if (placeholder.SystemLibrary == true)
													bFoundRedLib = true;
												else
													libsToDelete.Add(appLibManObj.IndexOf(item));
											}
											else if (placeholder.PlaceholderName == CMPEVENTMGR_LIBRARY_PLACEHOLDER)
											{
												if (placeholder.SystemLibrary == true)
													bFoundCmpEventMgr = true;
												else
													libsToDelete.Add(appLibManObj.IndexOf(item));
											}
											else if (placeholder.PlaceholderName == SYSTYPES_LIBRARY_PLACEHOLDER)
											{
												if (placeholder.SystemLibrary == true)
													bFoundSysTypesLib = true;
												else 
													libsToDelete.Add(appLibManObj.IndexOf(item));
											}
										}
									}
									else if (item is IManagedLibManItem)
									{
										// Managed references to the chosen redundancy library or
										// the event manager are always removed; a SysTypes2
										// Interfaces reference is kept only when it is a system
										// library.
										IManagedLibManItem managed = item as IManagedLibManItem;

										if (managed != null && managed.ManagedLibrary != null)
										{
											string sLibName = managed.ManagedLibrary.Title;
											string sLibCompany = managed.ManagedLibrary.Company;
											// Namespace, title and company must all match; a
											// reference with a different namespace stays in place.
											if (managed.Namespace == libNamespace && sLibName == libTitle && sLibCompany == libCompany)
											{
												libsToDelete.Add(appLibManObj.IndexOf(item));
											}
											else if (managed.Namespace == CMPEVENTMGR_LIBRARY_NAMESPACE && sLibName == CMPEVENTMGR_LIBRARY_NAME && sLibCompany == CMPEVENTMGR_LIBRARY_COMPANY)
											{
												libsToDelete.Add(appLibManObj.IndexOf(item));
											}
											else if (managed.Namespace == SYSTYPES_LIBRARY_NAMESPACE && sLibName == SYSTYPES2I_LIBRARY_NAME && sLibCompany == SYSTYPES_LIBRARY_COMPANY)
											{
												// Only a system SysTypes2 Interfaces reference
												// counts as present here; a non-system one is queued
												// for removal.
												if (managed.SystemLibrary == true)
													bFoundSysTypesLib = true;
												else
													libsToDelete.Add(appLibManObj.IndexOf(item));
											}
										}
									}
								}

								if (libsToDelete.Count > 0)
								{
									// Sorting and then removing from the highest index down keeps
									// the remaining indices valid. E.g. with indices 2 and 5,
									// removing 2 first would shift the item at 5 to 4; removing 5
									// first avoids that.
									libsToDelete.Sort();
									try
									{
										// The manager is reopened for modification only when
										// something must go; exceptions during removal are
										// swallowed, and the finally still writes back whatever
										// was removed.
										appLibManObj = APEnvironment.ObjectMgr.GetObjectToModify(mosParent.ProjectHandle, appLibManObjGuid).Object as ILibManObject3;
										for (int i = libsToDelete.Count-1; i >= 0; i--)
										{
											appLibManObj.RemoveAt(libsToDelete[i]);
										}
									}
									catch { }
									finally
									{
										if (appLibManObj != null && appLibManObj.MetaObject != null && appLibManObj.MetaObject.IsToModify)
											APEnvironment.ObjectMgr.SetObject(appLibManObj.MetaObject, true, null);
									}
								}
							}
						}

						// Every missing library is loaded as a system placeholder reference into
						// this application.
						if (bFoundRedLib == false)
							APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(
								libName, libVersion, mosParent.ProjectHandle, mosParent.ObjectGuid, Guid.Empty);

						if (bFoundCmpEventMgr == false)
							APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(
								CMPEVENTMGR_LIBRARY_PLACEHOLDER,	CMPEVENTMGR_LIBRARY_NEWEST_VERSION_STRING, mosParent.ProjectHandle, mosParent.ObjectGuid, Guid.Empty);

						// SysTypes counts as present through a system SysTypes placeholder or a
						// system SysTypes2 Interfaces reference; when missing, the SysTypes2
						// Interfaces placeholder is loaded.
						if (bFoundSysTypesLib == false)
							APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(
								SYSTYPES2I_LIBRARY_PLACEHOLDER, SYSTYPES2I_LIBRARY_NEWEST_VERSION_STRING, mosParent.ProjectHandle, mosParent.ObjectGuid, Guid.Empty);
					}

					// Create hidden Device
					IDeviceObject targetDevice = logicDev.Object as IDeviceObject;
					// Passing true reuses or creates the hidden device and also clears the
					// non-redundant and ordered registered areas of the new object.
					UpdateOrCreateHiddenDevice(targetDevice, rdcyObj, true);
				}

			}
		}

		/// <summary>
		/// Links a redundancy object to a root-level hidden device named after the redundancy
		/// object's guid, with the same identification as the target device. With
		/// shouldUpdateRedAreas false it returns when any object of that name already exists. With
		/// true it reuses a hidden root object of that name or creates one, stores its guid in
		/// DeviceObjectGuid and clears the area lists. Any exception is swallowed, and the finally
		/// commits the redundancy object whenever it was opened for modification.
		/// </summary>
		private void UpdateOrCreateHiddenDevice(IDeviceObject targetDevice, IMetaObject redundancyConfig, bool shouldUpdateRedAreas)
		{
			try
			{
				//create hidden device ---------------------------------------------------------------
				IMetaObjectStub mosObject;
				int nProjectHandle = targetDevice.MetaObject.ProjectHandle;
				// sDeviceId holds the identification Type and sDevType the Id; the factory
				// receives them in that order.
				string sDeviceId = Convert.ToString(targetDevice.DeviceIdentification.Type);
				string sDevType = targetDevice.DeviceIdentification.Id;
				string sDevVersion = targetDevice.DeviceIdentification.Version;
				// The name is RedundancyDevice_ followed by the redundancy object's guid in the
				// default hyphenated format, so it is unique per redundancy object.
				string sHiddenDevName = String.Format("RedundancyDevice_{0}", redundancyConfig.ObjectGuid);
				Guid guidHiddenDevice = Guid.Empty;

				//check, if hidden devices with same name already exist
				Guid[] aguidExisting = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, sHiddenDevName);
				// When called from project load (false), any existing object of that name ends the
				// method and leaves the current link as it is.
				if (aguidExisting.Length != 0 && !shouldUpdateRedAreas)
					return;

				foreach (Guid guidExisting in aguidExisting)
				{
					mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidExisting);
					// A same-named object is reused only if it is at root level and hidden, either
					// by its type or by any registered hidden-object adorner.
					bool bHidden = typeof(IHiddenObject).IsAssignableFrom(mosObject.ObjectType) || APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mosObject));
					if (mosObject.ParentObjectGuid == Guid.Empty && bHidden)
					{
						guidHiddenDevice = mosObject.ObjectGuid;
						break;
					}
				}

				//create hidden device
				if (guidHiddenDevice == Guid.Empty)
				{
					// Creates a device with the target's type, id and version plus the hidden
					// flag.
					IDeviceObject hiddenDevice = (IDeviceObject)APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(
						GUID_DEVICEOBJECTFACTORY).Create(new string[] { sDeviceId, sDevType, sDevVersion, String.Empty, CREATEDEVFLAG_HIDDEN });

					// The hidden device is added at project root (empty parent guid) under a fresh
					// guid.
					guidHiddenDevice = APEnvironment.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, Guid.NewGuid(), hiddenDevice, sHiddenDevName, -1);
				}

				//set DevGuid
				redundancyConfig = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, redundancyConfig.ObjectGuid);
				// The redundancy object was reopened for modification just above; the finally
				// commits it after this assignment.
				IRedundancyObject redObj = redundancyConfig.Object as IRedundancyObject;
				redObj.DeviceObjectGuid = guidHiddenDevice;

				//clear areas
				if (shouldUpdateRedAreas)
				{
					// Emptying both lists makes the next UpdateOrderedRegisteredAreas rebuild the
					// order from the automatic inserts alone.
					List<INonRedundantArea> nonRedAreas = new List<INonRedundantArea>();
					redObj.NonRedundantAreas = nonRedAreas;
					redObj.OrderedRegisteredAreas.Clear(); 
				}
			}
			catch
			{
			}
			finally
			{
				// Commits only a modification that was actually opened, also after an exception
				// inside the try.
				if (redundancyConfig != null && redundancyConfig.IsToModify)
					APEnvironment.ObjectMgr.SetObject(redundancyConfig, true, null);
			}
		}

		/// <summary>
		/// When a redundancy object is deleted from the primary project, removes its hidden device
		/// and clears the subsequent flag on every program and GVL it listed.
		/// </summary>
		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;

			if (APEnvironment.Engine.Projects.PrimaryProject.Handle != e.MetaObject.ProjectHandle)
				return;

			if (e.MetaObject.Object is IRedundancyObject)
			{
				int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				IRedundancyObject ro = e.MetaObject.Object as IRedundancyObject;
				//remove hidden device
				try
				{
					// Any failure while reading or removing the hidden device is ignored, so
					// cleanup continues with the flags below.
					APEnvironment.ObjectMgr.GetObjectToRead(e.MetaObject.ProjectHandle, ro.DeviceObjectGuid);
					APEnvironment.ObjectMgr.RemoveObject(e.MetaObject.ProjectHandle, ro.DeviceObjectGuid);
				}
				catch { }

				//Remove Subsequent-Flag
				LList<Guid> localPrograms = new LList<Guid>();
				// Local and global programs are handled alike.
				localPrograms.AddRange(ro.GetLocalPrograms());
				localPrograms.AddRange(ro.GetGlobalPrograms());
				foreach (Guid progGuid in localPrograms)
				{
					// False clears the flag directly; WriteSubsequentFlag looks at the
					// memory-allocation setting only when asked to set it.
					WriteSubsequentFlag(nProjectHandle, e.MetaObject.ObjectGuid, progGuid, false);
				}

				LList<Guid> localGVLs = new LList<Guid>();
				localGVLs.AddRange(ro.GetLocalGVLs());
				localGVLs.AddRange(ro.GetGlobalGVLs());
				foreach (Guid gvlGuid in localGVLs)
				{
					WriteSubsequentFlag(nProjectHandle, e.MetaObject.ObjectGuid, gvlGuid, false);
				}
			}
		}

		/// <summary>
		/// Handles only root-level devices of the primary project. For each redundancy object under
		/// the updated device, reapplies the device-description settings, refreshes the flags and
		/// runs the update command on its hidden device with the new identification.
		/// </summary>
		private void OnDeviceUpdated(object sender, DeviceEventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;

			if (APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
				return;

			IMetaObjectStub dev = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			// Devices with a parent are ignored; their root device is expected to raise its own
			// update.
			if (dev.ParentObjectGuid == Guid.Empty)
			{
				// Reads the same stub again; it is the root device itself.
				IMetaObjectStub uTopLevelDev = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, dev.ObjectGuid);

				IMetaObjectStub uLogicDev;
				IMetaObjectStub uApp;
				LList<Guid> aguidRdcy = new LList<Guid>();
				foreach (Guid guidSubDev in uTopLevelDev.SubObjectGuids) // Loop through logical devices
				{
					uLogicDev = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, guidSubDev);
					if (typeof(IPlcLogicObject).IsAssignableFrom(uLogicDev.ObjectType))
					{
						foreach (Guid guidApp in uLogicDev.SubObjectGuids)// Loop trough applications
						{
							uApp = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, guidApp);
							if (typeof(IApplicationObject).IsAssignableFrom(uApp.ObjectType))
							{
								aguidRdcy.AddRange(GetRedundancyObjects(e.ProjectHandle, guidApp));
							}
						}
					}
				}

				foreach (Guid guidRdcy in aguidRdcy)
				{
					// Settings come from the updated root device, not from the device found by
					// climbing from the redundancy object.
					GetRedundancySettingsFromDevDesc(e.ProjectHandle, guidRdcy, e.ObjectGuid);
					UpdateSubsequentFlagOfGVLsAndPOUs(dev.ProjectHandle, guidRdcy);
					IRedundancyObject ro = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, guidRdcy).Object as IRedundancyObject;
					// Parameters in order: project handle, device type, id, version and the hidden
					// device guid, all as strings.
					string[] pParams = new string[5];
					pParams[0] = dev.ProjectHandle.ToString();
					pParams[1] = e.DeviceIdentification.Type.ToString();
					pParams[2] = e.DeviceIdentification.Id;
					pParams[3] = e.DeviceIdentification.Version;
					pParams[4] = ro.DeviceObjectGuid.ToString();

					((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GUID_UPDATEDEVICECMD, pParams);
				}
			}
		}

		/// <summary>
		/// Static; once libraries finish lazy loading, the language model of every redundancy
		/// object in the primary project is rebuilt.
		/// </summary>
		private static void OnAfterLazyLibraryLoad(object sender, EventArgs e)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;

			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			IMetaObjectStub mobj;
			// Scans all objects of the primary project, not only direct children of applications.
			Guid[] aobjs = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			foreach (Guid g in aobjs)
			{
				mobj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);
				if (typeof(IRedundancyObject).IsAssignableFrom(mobj.ObjectType))
				{                    
					APEnvironment.Engine.UpdateLanguageModel(mobj.ProjectHandle, mobj.ObjectGuid);
				}
			}
		}

		/// <summary>
		/// Before an application compiles, refreshes its redundancy object's flags and ordered
		/// areas. For BeforeCompileEventArgs it then adds warnings: one when that refresh threw,
		/// and one for each text occurrence of a registered program's variable that is a pointer
		/// (unless pointer checks are disabled) or a handle type declared in the system types or
		/// CAA types libraries.
		/// </summary>
		private void OnBeforeCompile(object sender, CompileEventArgs e)
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, e.ApplicationGuid);
			Guid rdcyObjGuid = Guid.Empty;
			// Set when the refresh throws; reported as a single warning on the redundancy object.
			bool bWarnCompileOrderedRegAreasFailed = false;

			try
			{
				// Only direct children of the application are searched, and the first redundancy
				// object found is used.
				foreach (Guid objGuid in mosApp.SubObjectGuids)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
					if (typeof(IRedundancyObject).IsAssignableFrom(mos.ObjectType))
					{
						rdcyObjGuid = mos.ObjectGuid;
						UpdateSubsequentFlagOfGVLsAndPOUs(mos.ProjectHandle, mos.ObjectGuid);   // MUST be before UpdateOrderedRegisteredAreas
						UpdateOrderedRegisteredAreas(mos.ProjectHandle, mos.ObjectGuid);
						break;
					}
				}
			}
			catch
			{
				// rdcyObjGuid is assigned before the updates run, so a failure in them still leads
				// to the warning below.
				bWarnCompileOrderedRegAreasFailed = true;
			}

			// Other CompileEventArgs offer no message list, so the variable checks are skipped for
			// them.
			if (rdcyObjGuid != Guid.Empty && e is BeforeCompileEventArgs)
			{
				IRedundancyObject ro = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, rdcyObjGuid).Object as IRedundancyObject;
				if (bWarnCompileOrderedRegAreasFailed)
				{
					// The warning carries zero position, offset and length, so it points at the
					// redundancy object as a whole.
					string txtErrDeviceNotFound = Resources.ErrorCompileUpdateRedundancyOrderedRegisteredAreas;
					RedundancyMessage msg = new RedundancyMessage(nProjectHandle, rdcyObjGuid, 0, 0, 0, txtErrDeviceNotFound, Severity.Warning);
					(e as BeforeCompileEventArgs).AddMessage(msg);
				}

				// Holds Program.Variable keys already reported; a variable whose key is present
				// skips its text search.
				LList<string> usedVariables = new LList<string>();
				foreach (Guid progGuid in ro.OrderedRegisteredAreas)
				{
					// Guids in the ordered list whose objects no longer exist are skipped.
					if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, progGuid))
					{
						IMetaObject prgObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, progGuid);
						// The precompile context of the application being compiled resolves the
						// program's signature by its name.
						IPreCompileContext5 preCompCon = APEnvironment.LanguageModelMgr.GetPrecompileContext(e.ApplicationGuid) as IPreCompileContext5;
						ISignature signature = preCompCon.GetSignature(prgObj.Name);
						if (signature != null && signature.All.Length > 0)
						{
							foreach (IVariable3 signVar in signature.All)
							{
								bool bIsPt = false;
								bool bPointerFound = false;
								IType typeVar;
								// For arrays the innermost element type is checked, so an array of
								// pointers is reported like a pointer.
								if (signVar.Type.Class == TypeClass.Array)
									typeVar = GetTypeOfArray((IArrayType)signVar.Type);
								else
									typeVar = signVar.Type;
								string baseVarType = typeVar.ToString();
								// Pointers are decided by type class; everything else is checked
								// by type name below.
								bIsPt = typeVar.Class == TypeClass.Pointer;
								if (!bIsPt)
								{
									// RTS_IEC_HANDLE is matched case-insensitively, bare or
									// namespace-qualified, e.g. SysTypes.RTS_IEC_HANDLE.
									if (baseVarType.ToLowerInvariant() == "RTS_IEC_HANDLE".ToLowerInvariant()
										|| baseVarType.ToLowerInvariant().EndsWith(".RTS_IEC_HANDLE".ToLowerInvariant()))
									{
										string message = null;
										ISignature sig = (preCompCon.CreatePrecompileScope(Guid.Empty) as IPrecompileScope3).FindSignatureGlobal(((IUserdefType2)typeVar).NameExpression, ref message);
										// The declaring library is matched by the lower-case start
										// of its path up to the comma, e.g. a path starting with
										// "systypes interfaces," qualifies.
										if (sig != null && sig.LibraryPath != null && (sig.LibraryPath.ToLowerInvariant().StartsWith("systypes,") || sig.LibraryPath.ToLowerInvariant().StartsWith("systypes interfaces,") || sig.LibraryPath.ToLowerInvariant().StartsWith("systypes2 interfaces,")))
											bPointerFound = true;
									}
									else if (baseVarType.ToLowerInvariant() == "HANDLE".ToLowerInvariant()
										|| baseVarType.ToLowerInvariant().EndsWith(".HANDLE".ToLowerInvariant()))
									{
										string message = null;
										ISignature sig = (preCompCon.CreatePrecompileScope(Guid.Empty) as IPrecompileScope3).FindSignatureGlobal(((IUserdefType2)typeVar).NameExpression, ref message);
										// HANDLE, bare or qualified, counts only when declared in
										// a library whose path starts with "caa types extern,".
										if (sig != null && sig.LibraryPath != null && sig.LibraryPath.ToLowerInvariant().StartsWith("caa types extern,"))
											bPointerFound = true;
									}
								}
								// Reports a pointer only while pointer checks are enabled, a
								// qualifying handle always; variables already reported and
								// programs without searchable text are skipped. The cast requires
								// the redundancy object to implement IRedundancyObject4.
								if (((bIsPt && !((IRedundancyObject4)ro).DisablePointerChecks) || bPointerFound) && !usedVariables.Contains(String.Format("{0}.{1}", prgObj.Name, signVar.OrgName)) && prgObj.Object is IFindReplace)
								{
									SearchableTextBlock[] blocksFunExpr = (prgObj.Object as IFindReplace).GetSearchableTextBlocks();
									if (blocksFunExpr != null && blocksFunExpr.Length > 0)
									{
										StringComparison comparison = StringComparison.CurrentCultureIgnoreCase;
										// Only the first searchable text block is scanned for the
										// variable name.
										string text = blocksFunExpr[0].Text;
										int nSearchStart = 0;
										// Finds each case-insensitive occurrence of the name; it
										// counts when preceded by whitespace or the text start and
										// followed by whitespace, a colon or no read character.
										// E.g. in "VAR p : POINTER" the name "p" at index 4 has a
										// blank at 3 and at 5, so it counts. Every counted
										// occurrence adds its own warning.
										while (nSearchStart < text.Length)
										{
											int nFoundIndex = text.IndexOf(signVar.OrgName, nSearchStart, comparison);
											if (nFoundIndex <= -1)
												break;

											string strBefore = string.Empty;
											string strAfter = string.Empty;
											if (nFoundIndex >0)
												strBefore = text.Substring(nFoundIndex - 1, 1);
											if (nFoundIndex + signVar.OrgName.Length < text.Length -1)
												strAfter = text.Substring(nFoundIndex + signVar.OrgName.Length, 1);

											// Blocks hits inside longer identifiers such as "xp"
											// from being reported for "p".
											if (string.IsNullOrWhiteSpace(strBefore))
											{
												if (string.IsNullOrWhiteSpace(strAfter) || strAfter == ":")
												{
													// PositionOffsets holds the start offset of each
													// text segment and PositionIds its source position;
													// the loop picks the last segment starting at or
													// before the hit. E.g. offsets [0, 10, 25] and a hit
													// at 12: index 2 has 25 > 12, so segment 1 is used,
													// with offset 12 - 10 = 2.
													for (int nOffsetIndex = 1; nOffsetIndex <= blocksFunExpr[0].PositionOffsets.Length; nOffsetIndex++)
													{
														// When no later segment starts after the hit, the
														// final segment is used.
														if (nOffsetIndex == blocksFunExpr[0].PositionOffsets.Length || blocksFunExpr[0].PositionOffsets[nOffsetIndex] > nFoundIndex)
														{
															long position = 0;
															short offset = 0;
															position = blocksFunExpr[0].PositionIds[nOffsetIndex - 1];
															offset = (short)(nFoundIndex - blocksFunExpr[0].PositionOffsets[nOffsetIndex - 1]);
															short length = (short)signVar.OrgName.Length;
															string txtWarning;
															if (bIsPt)
																txtWarning = String.Format(Resources.WarningCompilePointerNotAllowedRdcyArea, prgObj.Name, signVar.OrgName);
															else
																txtWarning = String.Format(Resources.WarningCompileHandleNotAllowedRdcyArea, baseVarType, prgObj.Name, signVar.OrgName);
															// The warning points at the program object with the
															// segment position, the offset inside it and the
															// name length, so the editor can highlight the
															// variable.
															RedundancyMessage msg = new RedundancyMessage(nProjectHandle, progGuid, position, offset, length, txtWarning, Severity.Warning);
															(e as BeforeCompileEventArgs).AddMessage(msg);
															if (usedVariables.Contains(String.Format("{0}.{1}", prgObj.Name, signVar.OrgName)))
																break;
															// The key is stored after the first counted
															// occurrence; the break leaves only the segment
															// loop, and the text search goes on.
															usedVariables.Add(String.Format("{0}.{1}", prgObj.Name, signVar.OrgName));
															break;
														}
													}
												}
											}

											// The search resumes just after the hit, so
											// overlapping occurrences are not found.
											nSearchStart = nFoundIndex + signVar.OrgName.Length;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only when the application's root device uses the redundancy memory-allocation
		/// callback. It then finds a compiled project POU named Callback_vfInit that has no code
		/// yet, collects function block instance paths from the registered programs, and lets
		/// RedundancyExprVisitor add init calls for them to that POU.
		/// </summary>
		private void OnAfterCompile(object sender, CompileEventArgs e)
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, e.ApplicationGuid);

			// The root of the application's tree is taken as the device whose target settings
			// decide.
			Guid deviceGuid = GetTopLevelDevice(nProjectHandle, mosApp.ObjectGuid);
			if (GetMemoryAllocationCallback(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceGuid).Object as IDeviceObject) != RedundancyMemoryAllocationCallback.TypeGuid)
				return;

			// Without an ICompileContext12 nothing is done.
			ICompileContext12 comCon = APEnvironment.LanguageModelMgr.GetCompileContext(e.ApplicationGuid) as ICompileContext12;

			if (comCon != null)
			{
				IMetaObjectStub mosObj;
				foreach (Guid objGuid in mosApp.SubObjectGuids)
				{
					mosObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
					if (typeof(IRedundancyObject).IsAssignableFrom(mosObj.ObjectType))
					{
						IRedundancyObject ro = (IRedundancyObject)APEnvironment.ObjectMgr.GetObjectToRead(mosObj.ProjectHandle, mosObj.ObjectGuid).Object;

						// Redundancy objects with no registered areas are passed over, and the
						// search moves on to the next child.
						if (ro.OrderedRegisteredAreas != null && ro.OrderedRegisteredAreas.Count > 0)
						{
							// Find PLC_PRG in Compilecontext, find callback in PLC_PRG
							int nPlcPrgIndex = 0;
							// Stays -1 when no matching callback exists; the counter tracks list
							// positions so the match can be fetched again by index.
							int nCallbackIndex = -1;
							foreach (ICompiledPOU4 pou in comCon.GetAllCompiledPOUsEx())
							{
								ISignature sig = comCon.GetSignatureById(pou.SignatureId);
								if (sig == null)
								{
									nPlcPrgIndex++;
									continue;
								}

								// POUs from libraries (non-empty LibraryPath) are skipped; the
								// name comparison ignores case.
								if (String.IsNullOrEmpty(sig.LibraryPath) 
									&& pou.Name.ToUpperInvariant() == ("Callback_vfInit").ToUpperInvariant())
								{
									nCallbackIndex = nPlcPrgIndex;
									break;
								}
								else
								{
									nPlcPrgIndex++;
								}
							}

							// Every break from here on ends the loop over the application's
							// children, so at most one redundancy object is processed.
							if (nCallbackIndex == -1)
								break;

							ICompiledPOU4 pouCallback = comCon.GetAllCompiledPOUsEx()[nCallbackIndex];
							// A callback already flagged ContainsCode1 is left unchanged.
							if (pouCallback.GetFlag(CompiledPOUFlags.ContainsCode1))
								break;

							// A global scope is needed to resolve the registered programs'
							// signatures by name.
							IScope globalScope = comCon.CreateGlobalIScope();
							if (globalScope == null)
								break;

							// Collects instance paths across all registered programs, in area
							// order.
							LList<string> localFBInstances = new LList<string>();
							foreach (Guid progGuid in ro.OrderedRegisteredAreas)
							{
								if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, progGuid))
								{
									IMetaObjectStub prgObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, progGuid);
									// Several signatures can share a name; the one whose
									// ObjectGuid equals the program's guid is used.
									ISignature[] signatures = globalScope.FindSignature(prgObj.Name);
									ISignature signature = null;
									if (signatures != null)
									{
										foreach (ISignature sigPossible in signatures)
										{
											if (sigPossible.ObjectGuid == progGuid)
											{
												signature = sigPossible;
												break;
											}
										}
									}

									if (signature != null && signature.All.Length > 0)
									{
										foreach (IVariable3 signVar in signature.All)
										{
											// Only variables without an address, not constant and
											// not placed with AT offset contribute instances.
											if (signVar.Address == null 
												&& !signVar.GetFlag(VarFlag.CONSTANT) 
												&& !signVar.GetFlag(VarFlag.AT_OFFSET))
											{
												// Passing null as the precompile scope makes the
												// walkers resolve types through the compile context
												// by signature id.
												localFBInstances.AddRange(GetFunctionBlockInstances(null, comCon, prgObj, signVar));
											}
										}
									}
								}
							}

							// When the visitor reports failure, the callback in the list is left
							// as it was.
							bool bSuccess = RedundancyExprVisitor.AddVfInitCalls(comCon, pouCallback, localFBInstances);
							if (!bSuccess)
								break;

							// Writes the changed callback back at its original position in the
							// compiled POU list.
							comCon.GetAllCompiledPOUsEx()[nCallbackIndex] = pouCallback;
							break;
						}
					}
				}
			}
		}
		#endregion

		#region Helper Methods

		/// <summary>
		/// Returns dotted instance paths of the function blocks reachable from one program
		/// variable; an FB-typed variable lists itself first. Struct members and array elements are
		/// expanded. E.g. variable s of a struct type with member t of an FB type in program P
		/// yields "P.s.t" plus t's nested paths. Types come from the precompile scope when given,
		/// otherwise from the compile context by signature id; with neither, nothing is found.
		/// </summary>
		internal static string[] GetFunctionBlockInstances(IPrecompileScope2 pccscope, ICompileContext comcon, IMetaObjectStub mos, IVariable3 var)
		{
			LList<string> fbs = new LList<string>();
			// Cache from a type key to paths relative to an instance of that type; it is shared
			// through the recursion but lives only for this call.
			LDictionary<string, string[]> cachedTypes = new LDictionary<string, string[]>();

			// Prefix for all returned paths: ProgramName.VariableName.
			string stNamespace = mos.Name + "." + var.OrgName;

			if (var.Type.Class == TypeClass.UserDef)
			{
				IUserdefType2 udt = var.Type as IUserdefType2;
				ISignature udSig = null;
				if (pccscope != null)
				{
					udSig = pccscope.FindSignatureGlobal(udt.NameExpression);
				}
				else if (comcon != null)
				{
					udSig = comcon.GetSignatureById(udt.SignatureId);
				}

				if (udSig != null)
				{
					if (udSig.POUType == Operator.FunctionBlock)
					{
						fbs.Add(stNamespace);
						string key;
						// Library types are keyed as "LibraryPath ObjectGuid", project types by
						// the guid alone, so equal guids from different libraries stay apart.
						if (!string.IsNullOrEmpty(udSig.LibraryPath))
							key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
						else
							key = udSig.ObjectGuid.ToString();
						// A cached type is not walked again; its relative paths are appended to
						// the current prefix.
						if (cachedTypes.ContainsKey(key))
						{
							foreach (string fbRelNamespace in cachedTypes[key])
							{
								fbs.Add(String.Format("{0}.{1}", stNamespace, fbRelNamespace));
							}
						}
						else
						{
							// The walkers return absolute paths; removing "prefix." makes them
							// relative for the cache. E.g. "P.fb.t" minus "P.fb." gives "t".
							string[] fbsSubInstances = GetFunctionBlockInstancesFB(pccscope, comcon, udSig, stNamespace, ref cachedTypes);
							LList<string> fbRelNames = new LList<string>();
							foreach (string fbl in fbsSubInstances)
							{
								fbRelNames.Add(fbl.Remove(0, stNamespace.Length + 1));
							}
							cachedTypes.Add(key, fbRelNames.ToArray());
							fbs.AddRange(fbsSubInstances);
						}
					}
					else if (udSig.POUType == Operator.Struct)
					{
						// A struct variable is not an instance itself; only the FB instances
						// inside it are listed.
						string key;
						if (!string.IsNullOrEmpty(udSig.LibraryPath))
							key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
						else
							key = udSig.ObjectGuid.ToString();
						if (cachedTypes.ContainsKey(key))
						{
							foreach (string fbRelNamespace in cachedTypes[key])
							{
								fbs.Add(String.Format("{0}.{1}", stNamespace, fbRelNamespace));
							}
						}
						else
						{
							string[] fbsSubInstances = GetFunctionBlockInstancesStruct(pccscope, comcon, udSig, stNamespace, ref cachedTypes);
							LList<string> fbRelNames = new LList<string>();
							foreach (string fbl in fbsSubInstances)
							{
								fbRelNames.Add(fbl.Remove(0, stNamespace.Length + 1));
							}
							cachedTypes.Add(key, fbRelNames.ToArray());
							fbs.AddRange(fbsSubInstances);
						}

					}
				}
			}
			else if (var.Type.Class == TypeClass.Array)
			{
				// Arrays are expanded element by element by the array walker.
				fbs.AddRange(GetFunctionBlockInstancesArray(pccscope, comcon, var, stNamespace, ref cachedTypes));
			}

			return fbs.ToArray();
		}

		/// <summary>
		/// Walks the members of a function block signature with stNamespace as prefix: FB-typed
		/// members recurse into this walker, struct members go to the struct walker and array
		/// members to the array walker. The shared cache fbs stores relative paths per type key for
		/// reuse anywhere in the recursion.
		/// </summary>
		internal static string[] GetFunctionBlockInstancesFB(IPrecompileScope2 pccscope, ICompileContext comcon, ISignature signature, string stNamespace, ref LDictionary<string, string[]> fbs)
		{
			LList<string> fbls = new LList<string>();

			foreach (IVariable3 varSig in signature.All)
			{
				// An empty prefix yields the bare member name.
				string stNv = string.IsNullOrEmpty(stNamespace) ? varSig.OrgName : string.Format("{0}.{1}", stNamespace, varSig.OrgName);
				if (varSig.Type.Class == TypeClass.UserDef)
				{
					IUserdefType2 udt = varSig.Type as IUserdefType2;
					ISignature udSig = null;
					if (pccscope != null)
					{
						udSig = pccscope.FindSignatureGlobal(udt.NameExpression);
					}
					else if (comcon != null)
					{
						udSig = comcon.GetSignatureById(udt.SignatureId);
					}
					if (udSig != null)
					{
						if (udSig.POUType == Operator.FunctionBlock)
						{
							string key;
							if (!string.IsNullOrEmpty(udSig.LibraryPath))
								key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
							else
								key = udSig.ObjectGuid.ToString();
							if (fbs.ContainsKey(key))
							{
								foreach (string fbRelNamespace in fbs[key])
								{
									fbls.Add(String.Format("{0}.{1}", stNv, fbRelNamespace));
								}
							}
							else
							{
								// The member's own path becomes the prefix for the nested walk.
								string[] fbsSubInstances = GetFunctionBlockInstancesFB(pccscope, comcon, udSig, stNv, ref fbs);
								LList<string> fbRelNames = new LList<string>();
								foreach (string fbl in fbsSubInstances)
								{
									fbRelNames.Add(fbl.Remove(0, stNv.Length + 1));
								}
								fbs.Add(key, fbRelNames.ToArray());
								fbls.AddRange(fbsSubInstances);
							}
						}
						else if (udSig.POUType == Operator.Struct)
						{
							string key;
							if (!string.IsNullOrEmpty(udSig.LibraryPath))
								key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
							else
								key = udSig.ObjectGuid.ToString();
							if (fbs.ContainsKey(key))
							{
								foreach (string fbRelNamespace in fbs[key])
								{
									fbls.Add(String.Format("{0}.{1}", stNv, fbRelNamespace));
								}
							}
							else
							{
								string[] fbsSubInstances = GetFunctionBlockInstancesStruct(pccscope, comcon, udSig, stNv, ref fbs);
								LList<string> fbRelNames = new LList<string>();
								foreach (string fbl in fbsSubInstances)
								{
									fbRelNames.Add(fbl.Remove(0, stNv.Length + 1));
								}
								fbs.Add(key, fbRelNames.ToArray());
								fbls.AddRange(fbsSubInstances);
							}
						}
					}
				}
				else if (varSig.Type.Class == TypeClass.Array)
				{
					fbls.AddRange(GetFunctionBlockInstancesArray(pccscope, comcon, varSig, stNv, ref fbs));
				}
			}
			return fbls.ToArray();
		}

		/// <summary>
		/// Walks a struct signature's members; an FB-typed member's own path is added before its
		/// nested paths, while nested structs and arrays are handed on as in the FB walker.
		/// </summary>
		internal static string[] GetFunctionBlockInstancesStruct(IPrecompileScope2 pccscope, ICompileContext comcon, ISignature signature, string stNamespace, ref LDictionary<string, string[]> fbs)
		{
			LList<string> fbls = new LList<string>();

			foreach (IVariable3 varSig in signature.All)
			{
				string stNv = string.IsNullOrEmpty(stNamespace) ? varSig.OrgName : string.Format("{0}.{1}", stNamespace, varSig.OrgName);
				if (varSig.Type.Class == TypeClass.UserDef)
				{
					IUserdefType2 udt = varSig.Type as IUserdefType2;
					ISignature udSig = null;
					if (pccscope != null)
					{
						udSig = pccscope.FindSignatureGlobal(udt.NameExpression);
					}
					else if (comcon != null)
					{
						udSig = comcon.GetSignatureById(udt.SignatureId);
					}
					if (udSig != null)
					{
						if (udSig.POUType == Operator.FunctionBlock)
						{
							// The FB member itself counts as an instance here.
							fbls.Add(stNv);
							string key;
							if (!string.IsNullOrEmpty(udSig.LibraryPath))
								key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
							else
								key = udSig.ObjectGuid.ToString();
							if (fbs.ContainsKey(key))
							{
								foreach (string fbRelNamespace in fbs[key])
								{
									fbls.Add(String.Format("{0}.{1}", stNv, fbRelNamespace));
								}
							}
							else
							{
								string[] fbsSubInstances = GetFunctionBlockInstancesFB(pccscope, comcon, udSig, stNv, ref fbs);
								LList<string> fbRelNames = new LList<string>();
								foreach (string fbl in fbsSubInstances)
								{
									fbRelNames.Add(fbl.Remove(0, stNv.Length + 1));
								}
								fbs.Add(key, fbRelNames.ToArray());
								fbls.AddRange(fbsSubInstances);
							}
						}
						else if (udSig.POUType == Operator.Struct)
						{
							string key;
							if (!string.IsNullOrEmpty(udSig.LibraryPath))
								key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
							else
								key = udSig.ObjectGuid.ToString();
							if (fbs.ContainsKey(key))
							{
								foreach (string fbRelNamespace in fbs[key])
								{
									fbls.Add(String.Format("{0}.{1}", stNv, fbRelNamespace));
								}
							}
							else
							{
								string[] fbsSubInstances = GetFunctionBlockInstancesStruct(pccscope, comcon, udSig, stNv, ref fbs);
								LList<string> fbRelNames = new LList<string>();
								foreach (string fbl in fbsSubInstances)
								{
									fbRelNames.Add(fbl.Remove(0, stNv.Length + 1));
								}
								fbs.Add(key, fbRelNames.ToArray());
								fbls.AddRange(fbsSubInstances);
							}
						}
					}
				}
				else if (varSig.Type.Class == TypeClass.Array)
				{
					fbls.AddRange(GetFunctionBlockInstancesArray(pccscope, comcon, varSig, stNv, ref fbs));
				}
			}
			return fbls.ToArray();
		}

		/// <summary>
		/// Expands an array of FB or struct elements into paths, using up to three dimensions with
		/// literal bounds. Each element is listed itself when of FB type and followed by its nested
		/// paths, or only contributes nested paths when a struct. A dimension with non-literal
		/// bounds produces nothing, and any fourth dimension is ignored.
		/// </summary>
		internal static string[] GetFunctionBlockInstancesArray(IPrecompileScope2 pccscope, ICompileContext comcon, IVariable3 var, string stNamespace, ref LDictionary<string, string[]> fbs)
		{
			LList<string> fbls = new LList<string>();

			IArrayType atSig = var.Type as IArrayType;
			// The element type comes from OriginalType.BaseType, while the bounds come from
			// var.Type.
			if (var.OriginalType.BaseType.Class == TypeClass.UserDef)
			{
				IUserdefType2 udt = var.OriginalType.BaseType as IUserdefType2;
				ISignature udSig = null;
				if (pccscope != null)
				{
					udSig = pccscope.FindSignatureGlobal(udt.NameExpression);
				}
				else if (comcon != null)
				{
					udSig = comcon.GetSignatureById(udt.SignatureId);
				}

				if (udSig != null)
				{
					if (udSig.POUType == Operator.FunctionBlock || udSig.POUType == Operator.Struct)
					{
						string stNv;
						bool bStruct = false;
						if (udSig.POUType == Operator.Struct)
							bStruct = true;
						// Arrays without dimensions produce no paths.
						if (atSig.Dimensions.Length > 0)
						{
							ILiteralExpression lit1 = atSig.Dimensions[0].LowerBorder as ILiteralExpression;
							ILiteralExpression lit2 = atSig.Dimensions[0].UpperBorder as ILiteralExpression;
							if (lit1 != null && lit2 != null)
							{
								// E.g. ARRAY[1..2] of an FB type with prefix "P.a" yields "P.a[1]"
								// and "P.a[2]", each followed by that FB's nested paths; the
								// second element reuses the cache filled by the first.
								for (long i = lit1.LongValue; i <= lit2.LongValue; i++)
								{
									if (atSig.Dimensions.Length > 1)
									{   // 2 dimensional array
										ILiteralExpression lit3 = atSig.Dimensions[1].LowerBorder as ILiteralExpression;
										ILiteralExpression lit4 = atSig.Dimensions[1].UpperBorder as ILiteralExpression;
										if (lit3 != null && lit4 != null)
										{
											for (long j = lit3.LongValue; j <= lit4.LongValue; j++)
											{
												if (atSig.Dimensions.Length > 2)
												{   // 3 dimensional array
													ILiteralExpression lit5 = atSig.Dimensions[2].LowerBorder as ILiteralExpression;
													ILiteralExpression lit6 = atSig.Dimensions[2].UpperBorder as ILiteralExpression;
													if (lit5 != null && lit6 != null)
													{
														for (long k = lit5.LongValue; k <= lit6.LongValue; k++)
														{
															// Indices are joined by ", ", e.g. "P.a[1, 2, 3]"
															// for a three-dimensional element.
															stNv = string.Format(stNamespace + "[{0}, {1}, {2}]", i, j, k);
															if (bStruct)
															{
																string key;
																if (!string.IsNullOrEmpty(udSig.LibraryPath))
																	key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
																else
																	key = udSig.ObjectGuid.ToString();
																if (fbs.ContainsKey(key))
																{
																	foreach (string fbRelNamespace in fbs[key])
																	{
																		fbls.Add(String.Format("{0}.{1}", stNv, fbRelNamespace));
																	}
																}
																else
																{
																	string[] fbsSubInstances = GetFunctionBlockInstancesStruct(pccscope, comcon, udSig, stNv, ref fbs);
																	LList<string> fbRelNames = new LList<string>();
																	foreach (string fbl in fbsSubInstances)
																	{
																		fbRelNames.Add(fbl.Remove(0, stNv.Length + 1));
																	}
																	fbs.Add(key, fbRelNames.ToArray());
																	fbls.AddRange(fbsSubInstances);
																}

															}
															else
															{
																// An FB element is listed itself before its nested
																// paths.
																fbls.Add(stNv);
																string key;
																if (!string.IsNullOrEmpty(udSig.LibraryPath))
																	key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
																else
																	key = udSig.ObjectGuid.ToString();
																if (fbs.ContainsKey(key))
																{
																	foreach (string fbRelNamespace in fbs[key])
																	{
																		fbls.Add(String.Format("{0}.{1}", stNv, fbRelNamespace));
																	}
																}
																else
																{
																	string[] fbsSubInstances = GetFunctionBlockInstancesFB(pccscope, comcon, udSig, stNv, ref fbs);
																	LList<string> fbRelNames = new LList<string>();
																	foreach (string fbl in fbsSubInstances)
																	{
																		fbRelNames.Add(fbl.Remove(0, stNv.Length + 1));
																	}
																	fbs.Add(key, fbRelNames.ToArray());
																	fbls.AddRange(fbsSubInstances);
																}
															}
														}
													}
												}
												else
												{
													stNv = string.Format(stNamespace + "[{0}, {1}]", i, j);
													if (bStruct)
													{
														string key;
														if (!string.IsNullOrEmpty(udSig.LibraryPath))
															key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
														else
															key = udSig.ObjectGuid.ToString();
														if (fbs.ContainsKey(key))
														{
															foreach (string fbRelNamespace in fbs[key])
															{
																fbls.Add(String.Format("{0}.{1}", stNv, fbRelNamespace));
															}
														}
														else
														{
															string[] fbsSubInstances = GetFunctionBlockInstancesStruct(pccscope, comcon, udSig, stNv, ref fbs);
															LList<string> fbRelNames = new LList<string>();
															foreach (string fbl in fbsSubInstances)
															{
																fbRelNames.Add(fbl.Remove(0, stNv.Length + 1));
															}
															fbs.Add(key, fbRelNames.ToArray());
															fbls.AddRange(fbsSubInstances);
														}
													}
													else
													{
														fbls.Add(stNv);
														string key;
														if (!string.IsNullOrEmpty(udSig.LibraryPath))
															key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
														else
															key = udSig.ObjectGuid.ToString();
														if (fbs.ContainsKey(key))
														{
															foreach (string fbRelNamespace in fbs[key])
															{
																fbls.Add(String.Format("{0}.{1}", stNv, fbRelNamespace));
															}
														}
														else
														{
															string[] fbsSubInstances = GetFunctionBlockInstancesFB(pccscope, comcon, udSig, stNv, ref fbs);
															LList<string> fbRelNames = new LList<string>();
															foreach (string fbl in fbsSubInstances)
															{
																fbRelNames.Add(fbl.Remove(0, stNv.Length + 1));
															}
															fbs.Add(key, fbRelNames.ToArray());
															fbls.AddRange(fbsSubInstances);
														}
													}

												}
											}
										}
									}
									else
									{   // one dimensional array
										// One-dimensional elements are written as "prefix[i]".
										stNv = string.Format(stNamespace + "[{0}]", i);
										if (bStruct)
										{
											string key;
											if (!string.IsNullOrEmpty(udSig.LibraryPath))
												key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
											else
												key = udSig.ObjectGuid.ToString();
											if (fbs.ContainsKey(key))
											{
												foreach (string fbRelNamespace in fbs[key])
												{
													fbls.Add(String.Format("{0}.{1}", stNv, fbRelNamespace));
												}
											}
											else
											{
												string[] fbsSubInstances = GetFunctionBlockInstancesStruct(pccscope, comcon, udSig, stNv, ref fbs);
												LList<string> fbRelNames = new LList<string>();
												foreach (string fbl in fbsSubInstances)
												{
													fbRelNames.Add(fbl.Remove(0, stNv.Length + 1));
												}
												fbs.Add(key, fbRelNames.ToArray());
												fbls.AddRange(fbsSubInstances);
											}
										}
										else
										{
											fbls.Add(stNv);
											string key;
											if (!string.IsNullOrEmpty(udSig.LibraryPath))
												key = String.Format("{0} {1}", udSig.LibraryPath, udSig.ObjectGuid);
											else
												key = udSig.ObjectGuid.ToString();
											if (fbs.ContainsKey(key))
											{
												foreach (string fbRelNamespace in fbs[key])
												{
													fbls.Add(String.Format("{0}.{1}", stNv, fbRelNamespace));
												}
											}
											else
											{
												string[] fbsSubInstances = GetFunctionBlockInstancesFB(pccscope, comcon, udSig, stNv, ref fbs);
												LList<string> fbRelNames = new LList<string>();
												foreach (string fbl in fbsSubInstances)
												{
													fbRelNames.Add(fbl.Remove(0, stNv.Length + 1));
												}
												fbs.Add(key, fbRelNames.ToArray());
												fbls.AddRange(fbsSubInstances);
											}
										}

									}
								}
							}
						}
					}
				}
			}

			return fbls.ToArray();
		}

        /// <summary>
        /// Finds the redundancy objects an added object relates to. A root-level object relates to
        /// every redundancy object in the project; any other object relates to the first one
        /// directly under its nearest application ancestor, or to none when no application is
        /// found.
        /// </summary>
        private static Guid[] FindCorrespondingRedundancyObjects(IMetaObjectStub mosCurrentObject)
        {
            LList<Guid> guids = new LList<Guid>();

            // Root-level objects have no application, so all redundancy objects in the project are
            // collected.
            if (mosCurrentObject.ParentObjectGuid == Guid.Empty)
            {
                Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(mosCurrentObject.ProjectHandle);
                foreach (Guid objGuid in allObjects)
                {
                    IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(mosCurrentObject.ProjectHandle, objGuid);
                    if (typeof(IRedundancyObject).IsAssignableFrom(mosObject.ObjectType))
                    {
                        guids.Add(objGuid);
                    }
                }
            }
            else
            {
                IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    mosCurrentObject.ProjectHandle, mosCurrentObject.ParentObjectGuid);

                IMetaObjectStub foundAppMos = null;
                // The direct parent is checked first; otherwise the walk climbs until an
                // application is reached or the root is passed.
                if (typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
                {
                    foundAppMos = mosParent;
                }
                else
                    while (mosParent.ParentObjectGuid != Guid.Empty)
                    {
                        mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(
                            mosParent.ProjectHandle, mosParent.ParentObjectGuid);

                        if (typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
                        {
                            foundAppMos = mosParent;
                            break;
                        }

                    }

                if (foundAppMos != null)
                {
                    // Only the first redundancy object is taken, consistent with one per
                    // application.
                    foreach (Guid objGuid in foundAppMos.SubObjectGuids)
                    {
                        IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(
                            foundAppMos.ProjectHandle, objGuid);
                        if (typeof(IRedundancyObject).IsAssignableFrom(mosObject.ObjectType))
                        {
                            guids.Add(objGuid);
                            break;
                        }
                    }
                }
            }

            return guids.ToArray();
        }

		/// <summary>
		/// Decides whether a POU is a program by scanning its declaration snippet: the first
		/// keyword token found is mapped to an operator, and the result is true only for
		/// Operator.Program. A null snippet or no keyword gives false.
		/// </summary>
		private static bool IsPLCPRG(IObject obj)
		{
			IPOUObject pou = obj as IPOUObject;
			if (obj == null)
				return false;

			string snippet = pou.Interface.GetDeclarationSnippet();
			if (snippet != null)
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(snippet, false, false, false, false);
				IToken token;
				Operator pouType = Operator.None;
				// The loop stops at the first keyword, so a PROGRAM keyword that comes later is
				// not seen.
				while (scanner.GetNext(out token) != TokenType.EOF)
				{
					if (token.Type == TokenType.Keyword)
					{
						pouType = scanner.GetOperator(token);
						break;
					}
				}
				return pouType == Operator.Program;
			}

			return false;
		}

		/// <summary>
		/// Sets the subsequent flag on every listed program and GVL, and clears it on those matched
		/// by a default or a user non-redundant area. WriteSubsequentFlag may still turn a
		/// requested true into false.
		/// </summary>
		private static void UpdateSubsequentFlagOfGVLsAndPOUs(int nProjectHandle, Guid redObjGuid)
		{
			IRedundancyObject ro = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, redObjGuid).Object as IRedundancyObject;

			LList<Guid> localPrograms = new LList<Guid>();
			localPrograms.AddRange(ro.GetLocalPrograms());
			localPrograms.AddRange(ro.GetGlobalPrograms());
			foreach (Guid progGuid in localPrograms)
			{
				IMetaObjectStub prgObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, progGuid);
				bool bFlagAdd = true;
				foreach (INonRedundantArea area in ro.DefaultNonRedundantAreas)
				{
					// Because && binds tighter than ||, an area matches when type and name agree,
					// or when its guid equals the object's guid regardless of type.
					if (area.ObjectType == ObjectType.POU && area.Name == prgObj.Name || area.ObjectGuid == progGuid)
					{
						bFlagAdd = false;
					}
				}
				foreach (INonRedundantArea area in ro.NonRedundantAreas)
				{
					if (area.ObjectType == ObjectType.POU && area.Name == prgObj.Name || area.ObjectGuid == progGuid)
					{
						bFlagAdd = false;
					}
				}
				// Written for every listed object, so a flag set earlier is cleared once the
				// object gains a non-redundant area.
				WriteSubsequentFlag(nProjectHandle, redObjGuid, progGuid, bFlagAdd);
			}

			LList<Guid> localGVLs = new LList<Guid>();
			localGVLs.AddRange(ro.GetLocalGVLs());
			localGVLs.AddRange(ro.GetGlobalGVLs());
			foreach (Guid gvlGuid in localGVLs)
			{
				IMetaObjectStub gvlObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gvlGuid);
				bool bFlagAdd = true;
				foreach (INonRedundantArea area in ro.DefaultNonRedundantAreas)
				{
					if (area.ObjectType == ObjectType.GVL && area.Name == gvlObj.Name || area.ObjectGuid == gvlGuid)
					{
						bFlagAdd = false;
					}
				}
				foreach (INonRedundantArea area in ro.NonRedundantAreas)
				{
					if (area.ObjectType == ObjectType.GVL && area.Name == gvlObj.Name || area.ObjectGuid == gvlGuid)
					{
						bFlagAdd = false;
					}
				}
				WriteSubsequentFlag(nProjectHandle, redObjGuid, gvlGuid, bFlagAdd);
			}
		}

		/// <summary>
		/// Recomputes which programs and GVLs belong in the ordered registered areas and stores the
		/// list only when it changed. The finally then commits the modification, or, when nothing
		/// changed, just republishes the language model. Exceptions are not caught here and reach
		/// the caller.
		/// </summary>
		private static void UpdateOrderedRegisteredAreas(int nProjectHandle, Guid redObjGuid)
		{
			IMetaObject rdcyMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, redObjGuid);
			IRedundancyObject ro = rdcyMetaObject.Object as IRedundancyObject;
			try
			{
				// Potential auto inserts (include default non-redundant areas)
				LList<Guid> autoInsertGuids = new LList<Guid>();
				// Candidates are all local and global GVLs and programs of the redundancy object,
				// in that order.
				autoInsertGuids.AddRange(ro.GetLocalGVLs());
				autoInsertGuids.AddRange(ro.GetGlobalGVLs());
				autoInsertGuids.AddRange(ro.GetLocalPrograms());
				autoInsertGuids.AddRange(ro.GetGlobalPrograms());

				// Auto inserts = non-redundant areas + autoInsertGuids (except for guids in non-redundant areas)
				List<Guid> autoInserts = new List<Guid>();
				// A candidate is dropped when its guid is in the user's non-redundant areas, or
				// when a default area names it with the same type; for POUs a default match only
				// counts when the POU is a program.
				foreach (Guid guid in autoInsertGuids)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
					bool bToInsert = true;

					// Check if in non-redundant areas
					if (ro.NonRedundantAreas != null)
					{
						foreach (INonRedundantArea area in ro.NonRedundantAreas)
						{
							if (guid == area.ObjectGuid)
							{
								bToInsert = false;
								break;
							}
						}
					}

					// Determine type
					ObjectType nType = ObjectType.Undefined;
					// Candidates that are neither GVL nor POU keep the type Undefined and so never
					// match a default area.
					if (typeof(IGVLObject).IsAssignableFrom(mos.ObjectType))
					{
						nType = ObjectType.GVL;
					}
					else if (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType))
					{
						nType = ObjectType.POU;
					}

					// Check default non-redundant areas
					if (ro.DefaultNonRedundantAreas != null)
					{
						foreach (INonRedundantArea area in ro.DefaultNonRedundantAreas)
						{
							if (area.ObjectType == nType && area.Name == mos.Name)
							{
								if (nType == ObjectType.POU)
								{
									bool bIsPLCPRG = IsPLCPRG(
										APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object);

									// A default area naming a non-program POU does not exclude it;
									// the scan goes on to the other default areas.
									if (!bIsPLCPRG)
										continue;

									bToInsert = false;
									break;
								}
								else
								{
									bToInsert = false;
									break;
								}
							}
						}
					}

					if (bToInsert)
					{
						autoInserts.Add(guid);
					}
				}

				// Create or update new ordered list of registered areas
				List<Guid> newRegGuids = new List<Guid>();
				// With no previous order, the filtered candidates are taken in their collected
				// order.
				if ((ro.OrderedRegisteredAreas == null || ro.OrderedRegisteredAreas.Count == 0) && autoInserts.Count > 0)
				{
					// New registered areas = auto inserts
					newRegGuids = autoInserts;
				}
				else
				{
					// Combine old and new order
					if (ro.OrderedRegisteredAreas != null)
					{
						// Otherwise the old order is kept for entries still wanted and new ones
						// are appended. E.g. old [B, A, X] and candidates [A, B, C] give [B, A],
						// since X is dropped, and then [B, A, C].
						foreach (Guid guid in ro.OrderedRegisteredAreas)
						{
							if (autoInserts.Contains(guid))
							{
								newRegGuids.Add(guid);
							}
						}
					}
					foreach (Guid guid in autoInserts)
					{
						if (!newRegGuids.Contains(guid))
						{
							newRegGuids.Add(guid);
						}
					}
				}

				// Compare old with new and determine if changes in list
				bool bUpdateRegAreas = false;
				// A null old list counts as changed only if the new list has entries; equal
				// lengths are compared element by element; different lengths always count as
				// changed.
				if (ro.OrderedRegisteredAreas == null)
				{
					if (newRegGuids.Count > 0)
					{
						bUpdateRegAreas = true;
					}
				}
				else if (ro.OrderedRegisteredAreas.Count == newRegGuids.Count)
				{
					for (int n = 0; n < ro.OrderedRegisteredAreas.Count; n++)
					{
						if (ro.OrderedRegisteredAreas[n] != newRegGuids[n])
						{
							bUpdateRegAreas = true;
							break;
						}
					}
				}
				else
				{
					bUpdateRegAreas = true;
				}

				// Write changes if needed
				if (bUpdateRegAreas)
				{
					// Opened for modification only when the list changed; the finally commits it.
					rdcyMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, redObjGuid);
					ro = rdcyMetaObject.Object as IRedundancyObject;
					ro.OrderedRegisteredAreas = newRegGuids;
				}
			}
			finally
			{
				if (rdcyMetaObject != null)
				{
					// IsToModify tells the two outcomes apart: a changed list is stored, an
					// unchanged one leads only to a language model refresh.
					if (rdcyMetaObject.IsToModify)
						APEnvironment.ObjectMgr.SetObject(rdcyMetaObject, true, null);
					else
					{
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjectHandle, redObjGuid);
						APEnvironment.LanguageModelMgr.PutLanguageModel(rdcyMetaObject.Object as ILanguageModelProvider, true);
					}
				}
			}
		}

		#region Language Model

		/// <summary>
		/// Returns the innermost element type of nested arrays by recursing through Base; e.g.
		/// ARRAY OF ARRAY OF INT gives INT.
		/// </summary>
		internal static IType GetTypeOfArray(IArrayType type)
		{
			if (type.Base.Class == TypeClass.Array)
			{
				return GetTypeOfArray(type.Base as IArrayType);
			}
			else
			{
				return type.Base;
			}
		}

		#endregion

		/// <summary>
		/// Convenience overload for a single redundancy object.
		/// </summary>
		internal static void WriteSubsequentFlag(int nProjectHandle, Guid guidRedObj, Guid objGuid, bool bValue)
		{
			WriteSubsequentFlag(nProjectHandle, new Guid[]{ guidRedObj }, objGuid, bValue);
		}

		/// <summary>
		/// Sets or clears AddAttributeSubsequent on a POU or GVL. A requested true is kept only if,
		/// for at least one given redundancy object, the root device does not use the redundancy
		/// memory-allocation callback or the object uses the RedundancyLib library. A requested
		/// false is written as is. The object is reopened for modification only when the value
		/// differs, and errors are ignored.
		/// </summary>
		internal static void WriteSubsequentFlag(int nProjectHandle, Guid[] aGuidsRedObj, Guid objGuid, bool bValue)
		{
			// Returns for any project other than the primary one; with no primary project loaded
			// it goes on.
			if (APEnvironment.Engine.Projects.PrimaryProject != null
				&& APEnvironment.Engine.Projects.PrimaryProject.Handle != nProjectHandle)
				return;

			// Guids of objects that no longer exist are ignored.
			if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objGuid))
				return;

			// Starts from false and becomes true once any redundancy object allows the flag.
			if (bValue)
			{
				bValue = false;
				foreach (Guid guidRedObj in aGuidsRedObj)
				{
					Guid guidTopLevelDevice = GetTopLevelDevice(nProjectHandle, guidRedObj);
					Guid nMemAllocType = GetMemoryAllocationCallback(APEnvironment.ObjectMgr.GetObjectToRead(
						nProjectHandle, guidTopLevelDevice).Object as IDeviceObject);
					IRedundancyObject ro = (IRedundancyObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidRedObj).Object;
					// E.g. a device using the redundancy callback with LibraryName "Redundancy"
					// does not allow the flag; any other callback, including Guid.Empty, does.
					if (nMemAllocType != RedundancyMemoryAllocationCallback.TypeGuid
						|| (nMemAllocType == RedundancyMemoryAllocationCallback.TypeGuid && ro.LibraryName == REDUNDANCYLIB_LIBRARY_PLACEHOLDER))
					{
						bValue = true;
						break;
					}
				}
			}

			// Objects that are neither IPOUObject2 nor IGVLObject4 are left unchanged.
			IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
			if (typeof(IPOUObject2).IsAssignableFrom(mosObject.ObjectType))
			{
				// Active POU? read only
				IMetaObject pouObj = null;
				try
				{
					pouObj = APEnvironment.ObjectMgr.GetObjectToRead(mosObject.ProjectHandle, mosObject.ObjectGuid);
					// Compares first, so objects that already carry the value are never reopened
					// for modification.
					if ((pouObj.Object as IPOUObject2).AddAttributeSubsequent != bValue)
					{
						pouObj = APEnvironment.ObjectMgr.GetObjectToModify(mosObject.ProjectHandle, mosObject.ObjectGuid);
						(pouObj.Object as IPOUObject2).AddAttributeSubsequent = bValue;
					}
				}
				catch { }
				finally
				{
					if (pouObj != null && pouObj.IsToModify)
						APEnvironment.ObjectMgr.SetObject(pouObj, true, null);
				}
			}
			else if (typeof(IGVLObject4).IsAssignableFrom(mosObject.ObjectType))
			{
				// Active GVL? read only
				IMetaObject gvlObj = null;
				try
				{
					gvlObj = APEnvironment.ObjectMgr.GetObjectToRead(mosObject.ProjectHandle, mosObject.ObjectGuid);
					if ((gvlObj.Object as IGVLObject4).AddAttributeSubsequent != bValue)
					{
						gvlObj = APEnvironment.ObjectMgr.GetObjectToModify(mosObject.ProjectHandle, mosObject.ObjectGuid);
						(gvlObj.Object as IGVLObject4).AddAttributeSubsequent = bValue;
					}
				}
				catch { }
				finally
				{
					if (gvlObj != null && gvlObj.IsToModify)
						APEnvironment.ObjectMgr.SetObject(gvlObj, true, null);
				}
			}
		}

		/// <summary>
		/// Reads the device's codegenerator\memory-allocation-callback target setting and parses it
		/// as a guid. A null device, a missing key, missing settings or an unparsable value yield
		/// Guid.Empty.
		/// </summary>
		internal static Guid GetMemoryAllocationCallback(IDeviceObject device)
		{
			if (device != null)
			{
				try
				{
					ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
					// A missing key returns the default string of Guid.Empty, which parses to
					// Guid.Empty.
					string key = @"codegenerator\memory-allocation-callback";
					return new Guid(settings.GetStringValue(key, Guid.Empty.ToString()));
				}
				catch { }
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Search app library manager.
		/// </summary>
		private static Guid GetOrCreateApplicationLibMan(int nProjectHandle, Guid appGuid, bool bCreate)
		{
			// Returns the first direct child of the application that is a library manager.
			// Otherwise, with bCreate, adds a new manager named after its factory; without it,
			// returns Guid.Empty.
			IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appGuid);

			IMetaObjectStub subObj;
			foreach (Guid subGuid in mosApp.SubObjectGuids)
			{
				subObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subGuid);
				if (typeof(ILibManObject).IsAssignableFrom(subObj.ObjectType))
				{
					return subGuid;
				}
			}

			// not found? -> create if needed
			if (bCreate)
			{
				IObjectFactory factory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}"));
				IObject newObj = factory.Create();

				// The new manager is added under the application with a fresh guid, and that guid
				// is returned.
				return APEnvironment.ObjectMgr.AddObject(nProjectHandle, appGuid, Guid.NewGuid(), newObj, factory.Name, -1);
			}
			else
				return Guid.Empty;
		}

		/// <summary>
		/// Collects the redundancy objects directly under an application and, recursively, under
		/// nested applications; other children are not searched.
		/// </summary>
		private static Guid[] GetRedundancyObjects(int nProjectHandle, Guid appObjGuid)
		{
			LList<Guid> aguidRdcyObj = new LList<Guid>();

			IMetaObjectStub mAppObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appObjGuid);
			IMetaObjectStub mos;
			foreach (Guid guidSubObj in mAppObj.SubObjectGuids)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidSubObj);
				if (typeof(IRedundancyObject).IsAssignableFrom(mos.ObjectType))
				{
					aguidRdcyObj.Add(guidSubObj);
				}
				else if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					// Nested applications are searched depth-first, so their objects follow in
					// child order.
					aguidRdcyObj.AddRange(GetRedundancyObjects(nProjectHandle, guidSubObj));
				}
			}

			return aguidRdcyObj.ToArray();
		}

		/// <summary>
		/// Each application can only have one redundancy object.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="appObjGuid">The guid of the application in question.</param>
		/// <returns>The guid of the found redundancy object; Guid.Empty if no redundancy object exists.</returns>
		internal static Guid GetRedundancyObject(int nProjectHandle, Guid appObjGuid)
		{
			// Only direct children are checked; unlike GetRedundancyObjects, nested applications
			// are not searched.
			IMetaObjectStub mAppObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appObjGuid);
			IMetaObjectStub mos;
			foreach (Guid guidSubObj in mAppObj.SubObjectGuids)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidSubObj);
				if (typeof(IRedundancyObject).IsAssignableFrom(mos.ObjectType))
				{
					return guidSubObj;
				}
			}

			// Not found
			return Guid.Empty;
		}

		/// <summary>
		/// Follows parent links to the root object and returns its guid; a root object returns
		/// itself. The type of the root is not checked.
		/// </summary>
		internal static Guid GetTopLevelDevice(int nProjectHandle, Guid objGuid)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
			while (mos.ParentObjectGuid != Guid.Empty)
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
			return mos.ObjectGuid;
		}

		/// <summary>
		/// Read redundancy settings from device description and apply to redundancy object.
		/// </summary>
		private static void GetRedundancySettingsFromDevDesc(int nProjectHandle, Guid redObjGuid, Guid devObjGuid)
		{
			// Values gathered from the device description; anything absent there stays at these
			// defaults and is written back as such, except Profibus, which is only written when a
			// valid value was given.
			LList<string> pageSelection = new LList<string>();
			LList<string> settingsTabSelection = new LList<string>();
			bool bLocatedReadonly = false;
			bool bLocatedHidden = false;
			bool bUseSecondLink = false;
			string strLibName = string.Empty;
			bool bHasProfibusSetting = false;
			bool bProfibus = false;
			bool bPointerChecks = false;
			List<INonRedundantArea> listNonRedunAreas = new List<INonRedundantArea>();
			List<IRedundantArea> listRedundAreas = new List<IRedundantArea>();

			IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, devObjGuid).Object as IDeviceObject;
			if (deviceObject != null)
			{
				// Every custom item named Redundancy is read; with several, later ones overwrite
				// the simple values and add to the lists.
				foreach (ICustomItem item in deviceObject.CustomItems)
				{
					if (item.Name == "Redundancy")
					{
						// A null XmlResolver keeps the parser from resolving external resources
						// while loading the item data.
						XmlDocument xmlDoc = new XmlDocument();
						xmlDoc.XmlResolver = null;
						xmlDoc.LoadXml(item.Data);

						// An unparsable boolean attribute leaves false, because TryParse writes
						// false on failure.
						if (xmlDoc.DocumentElement.HasAttribute("UseSecondLink"))
						{
							Boolean.TryParse(xmlDoc.DocumentElement.GetAttribute("UseSecondLink").ToLowerInvariant(), out bUseSecondLink);
						}

						if (xmlDoc.DocumentElement.HasAttribute("LibName"))
						{
							strLibName = xmlDoc.DocumentElement.GetAttribute("LibName");
						}

						if (xmlDoc.DocumentElement.HasAttribute("UseProfibus"))
						{
							// bHasProfibusSetting records that a valid value was present, so the
							// current Profibus setting is otherwise kept.
							if (Boolean.TryParse(xmlDoc.DocumentElement.GetAttribute("UseProfibus").ToLowerInvariant(), out bProfibus))
								bHasProfibusSetting = true;
						}

						if (xmlDoc.DocumentElement.HasAttribute("DisablePointerChecks"))
						{
							Boolean.TryParse(xmlDoc.DocumentElement.GetAttribute("DisablePointerChecks").ToLowerInvariant(), out bPointerChecks);
						}

						// Only child elements of the root are read; text and comment nodes are
						// skipped.
						foreach (XmlNode topLevelNode in xmlDoc.DocumentElement.ChildNodes)
						{
							if (topLevelNode is XmlElement)
							{
								XmlElement topLevelElement = topLevelNode as XmlElement;
								if (topLevelElement.Name == "options")
								{
									if (topLevelElement.HasAttribute("located-read-only"))
									{
										Boolean.TryParse(topLevelElement.GetAttribute("located-read-only"), out bLocatedReadonly);
									}
									if (topLevelElement.HasAttribute("located-hide"))
									{
										Boolean.TryParse(topLevelElement.GetAttribute("located-hide"), out bLocatedHidden);
									}
								}
								else if (topLevelElement.Name == "EditorAppearance")
								{
									foreach (XmlNode editorAppearanceNode in topLevelElement.ChildNodes)
									{
										if (editorAppearanceNode is XmlElement)
										{
											XmlElement editorAppearanceElement = editorAppearanceNode as XmlElement;
											// Empty entries are skipped, and the others are
											// trimmed before being stored as allowed page or tab
											// names.
											if (editorAppearanceElement.Name == "ShowEditor" && editorAppearanceElement.InnerText != String.Empty)
											{
												pageSelection.Add(editorAppearanceElement.InnerText.Trim());
											}
										}
									}
								}
								else if (topLevelElement.Name == "SettingsTabAppearance")
								{
									foreach (XmlNode settingsTabAppearanceNode in topLevelElement.ChildNodes)
									{
										if (settingsTabAppearanceNode is XmlElement)
										{
											XmlElement settingsTabAppearanceElement = settingsTabAppearanceNode as XmlElement;
											if (settingsTabAppearanceElement.Name == "ShowTab" && settingsTabAppearanceElement.InnerText != String.Empty)
											{
												settingsTabSelection.Add(settingsTabAppearanceElement.InnerText.Trim());
											}
										}
									}
								}
								else if (topLevelElement.Name == "redundant-areas")
								{
									foreach (XmlNode areaNode in topLevelElement.ChildNodes)
									{
										if (areaNode is XmlElement)
										{
											XmlElement areaElement = areaNode as XmlElement;
											if (areaElement.Name == "redundant-area")
											{
												string strStart = String.Empty;
												// -1 marks a missing size so the area is dropped; an
												// unparsable size makes TryParse write 0, so such an
												// area is kept with size 0.
												long nSize = -1;

												if (areaElement.HasAttribute("start"))
												{
													strStart = areaElement.GetAttribute("start");
												}
												if (areaElement.HasAttribute("size"))
												{
													Int64.TryParse(areaElement.GetAttribute("size"), out nSize);
												}

												// An area needs both a non-empty start and a size.
												if (strStart != String.Empty && nSize != -1)
												{
													if (listRedundAreas == null)
														listRedundAreas = new List<IRedundantArea>();
													listRedundAreas.Add(new RedundantArea(-1, strStart, nSize, true));
												}
											}
										}
									}
								}
								else if (topLevelElement.Name == "non-redundant-areas")
								{
									foreach (XmlNode areaNode in topLevelElement.ChildNodes)
									{
										if (areaNode is XmlElement)
										{
											XmlElement areaElement = areaNode as XmlElement;
											if (areaElement.Name == "non-redundant-area")
											{
												string strType = String.Empty;
												string strName = String.Empty;
												ObjectType objectType = ObjectType.Undefined;

												if (areaElement.HasAttribute("type"))
												{
													strType = areaElement.GetAttribute("type");
													// Only the exact strings POU and GVL are recognised;
													// any other type leaves Undefined and the entry is
													// dropped.
													if (strType == "POU")
													{
														objectType = ObjectType.POU;
													}
													else if (strType == "GVL")
													{
														objectType = ObjectType.GVL;
													}
												}
												if (areaElement.HasAttribute("name"))
												{
													strName = areaElement.GetAttribute("name");
												}

												if (objectType != ObjectType.Undefined && strName != String.Empty)
												{
													if (listNonRedunAreas == null)
														listNonRedunAreas = new List<INonRedundantArea>();
													listNonRedunAreas.Add(new NonRedundantArea(-1, strName, objectType, true));
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// write settings in redundancy object
			IMetaObject metaObject = null;
			try
			{
				// The finally commits whatever was set before any exception; exceptions are not
				// caught and reach the caller.
				metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, redObjGuid);
				IRedundancyObject ro = metaObject.Object as IRedundancyObject;

				ro.AllowedPages = pageSelection.ToArray();
				ro.AllowedSettingsTabs = settingsTabSelection.ToArray();
				ro.LocatedReadonly = bLocatedReadonly;
				ro.LocatedHidden = bLocatedHidden;
				// LibraryName is overwritten even when the description lacks it, so it becomes
				// empty and the Redundancy library is chosen.
				ro.LibraryName = strLibName;
				ro.Settings.UseSecondLink = bUseSecondLink;
				if (bHasProfibusSetting)
					ro.Settings.Profibus = bProfibus;
				((RedundancyObject)ro).UnregisterAllDefaultNonRedundantAreasAddedByDevDesc();
				((RedundancyObject)ro).UnregisterAllDefaultRedundantAreasAddedByDevDesc();

				// The new default areas are inserted at the front, ahead of the entries that
				// remain after the two unregister calls.
				ro.DefaultNonRedundantAreas.InsertRange(0, listNonRedunAreas);
				ro.DefaultRedundantAreas.InsertRange(0, listRedundAreas);

				((IRedundancyObject4)ro).DisablePointerChecks = bPointerChecks;
			}
			finally
			{
				if (metaObject != null && metaObject.IsToModify)
					APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
			}
		}

		/// <summary>
		/// Returns the first direct child device of the root whose identification type is 32, or
		/// Guid.Empty when there is none.
		/// </summary>
		internal static Guid GetProfibusMasterDevice(int nProjectHandle, Guid guidTopLevelDevice)
		{
			foreach (Guid guidSubDev in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidTopLevelDevice).SubObjectGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidSubDev);
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
				{
					IMetaObject dev = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
					if ((dev.Object as IDeviceObject).DeviceIdentification.Type == 32)
					{
						return dev.ObjectGuid;
					}
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Finds the highest input IEC address mapped below the master's first parent connector
		/// with module type 32 and returns the input size up to that address's end in bytes,
		/// rounded up. E.g. an offset of 100 plus a size of 16 gives 116, which is 14 with
		/// remainder 4, so 15 bytes. Without a master or such a connector the result is 0.
		/// </summary>
		internal static ulong GetProfibusInputSizeByte(int nProjectHandle, Guid guidProfibusMaster)
		{
			if (guidProfibusMaster == Guid.Empty)
			{
				return 0;
			}

			// Starting point for the maximum; only addresses with a larger offset replace it.
			string strHighestAddress = "%IB0";
			IDeviceObject dev = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidProfibusMaster).Object as IDeviceObject;
			IConnector5 conDp = null;
			if (dev.Connectors != null)
			{
				foreach (IConnector5 conIter in dev.Connectors)
				{
					// Only a parent-role connector with module type 32 is used; the first match
					// wins.
					if (conIter.ConnectorRole == ConnectorRole.Parent
						&& conIter.ModuleType == 32)
					{
						conDp = conIter;
						break;
					}
				}
			}
			if (conDp != null)
			{
				LList<string> usedMappings = new LList<string>();
				IIoModuleIterator iterModule = conDp.CreateModuleIterator();
				int nLevel = 0;
				// Depth-first walk: descend to a first child when there is one, otherwise move to
				// the next sibling, climbing back up while none exists; the loop ends once back at
				// level 0.
				do
				{
					IIoModuleReference modRef = iterModule.Current;

					// read mapping of parameters
					if (iterModule.Current.IsConnector)
					{
						// Only modules that are connectors contribute; input host parameters and
						// all their nested sub-elements add their IEC addresses.
						using (IIoModuleEditorHelper helper = modRef.CreateEditorHelper())
						{
							IConnector5 conSlave = helper.GetConnector(false) as IConnector5;
							foreach (IParameter param in conSlave.HostParameterSet)
							{
								if (param.ChannelType == ChannelType.Input)
								{
									if (param.IoMapping != null)
										usedMappings.Add(param.IoMapping.IecAddress);
									if (param.HasSubElements)
										usedMappings.AddRange(CollectMappings(param.SubElements));
								}
							}
						}
					}

					// iterate through all modules
					if (iterModule.MoveToFirstChild())
					{
						nLevel++;
						continue;
					}
					else
					{
						while (!iterModule.MoveToNextSibling() && nLevel > 0)
						{
							iterModule.MoveToParent();
							nLevel--;
						}
					}
				} while (nLevel > 0);

				// Offsets are compared numerically, not as strings, so "%IB10" ranks above "%IB9".
				int nNum = AddressHelper.GetOffset(strHighestAddress);
				foreach (string address in usedMappings)
				{
					if (AddressHelper.GetOffset(address) > nNum)
					{
						strHighestAddress = address;
						nNum = AddressHelper.GetOffset(address);
					}
				}

				int nInputBitAddress = nNum;
				// A negative offset from the address helper yields 0 bytes.
				if (nInputBitAddress < 0)
				{
					return 0;
				}
				nInputBitAddress += (int)AddressHelper.GetBitSize(strHighestAddress);
				// The sum is treated as bits: divided by 8, plus one byte for any remainder.
				uint nInputByteAddress = (uint)nInputBitAddress / 8;
				if (((uint)nInputBitAddress % 8) != 0)
				{
					nInputByteAddress += 1;
				}

				return nInputByteAddress;
			}
			return 0;
		}

		/// <summary>
		/// Recursively gathers the IEC addresses of all mapped elements in a data element tree,
		/// each parent before its children.
		/// </summary>
		private static string[] CollectMappings(IDataElementCollection dataElements)
		{
			LList<string> mappins = new LList<string>();
			foreach (IDataElement elem in dataElements)
			{
				if (elem.IoMapping != null)
					mappins.Add(elem.IoMapping.IecAddress);
				if (elem.HasSubElements)
					mappins.AddRange(CollectMappings(elem.SubElements));
			}
			return mappins.ToArray();
		}

		/// <summary>
		/// Makes sure every enclosing application references the chosen redundancy library, the
		/// event manager and a system types library. It removes nothing and accepts placeholder or
		/// managed references regardless of their system flag; SysTypes counts as present under any
		/// of its three titles.
		/// </summary>
		internal static void AddLibraries(IRedundancyObject ro)
		{
			string libName = REDUNDANCY_LIBRARY_PLACEHOLDER;
			string libNamespace = REDUNDANCY_LIBRARY_NAMESPACE;
			string libTitle = REDUNDANCY_LIBRARY_NAME;
			string libCompany = REDUNDANCY_LIBRARY_COMPANY;
			string libVersion = REDUNDANCY_LIBRARY_NEWEST_VERSION_STRING;
			if (ro.LibraryName == REDUNDANCYLIB_LIBRARY_PLACEHOLDER)
			{
				libName = REDUNDANCYLIB_LIBRARY_PLACEHOLDER;
				libNamespace = REDUNDANCYLIB_LIBRARY_NAMESPACE;
				libTitle = REDUNDANCYLIB_LIBRARY_NAME;
				libCompany = REDUNDANCYLIB_LIBRARY_COMPANY;
				libVersion = REDUNDANCYLIB_LIBRARY_NEWEST_VERSION_STRING;
			}

			// Starts at the redundancy object itself; the first step up reaches its application,
			// and the walk stops at the first ancestor that is not an application.
			IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(ro.MetaObject.ProjectHandle, ro.MetaObject.ObjectGuid);
			while (mosParent.ParentObjectGuid != Guid.Empty)
			{
				mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, mosParent.ParentObjectGuid);
				if (!typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
					break;

				Guid appLibManObjGuid = GetOrCreateApplicationLibMan(mosParent.ProjectHandle, mosParent.ObjectGuid, true);
				ILibManObject3 appLibManObj = null;
				bool bFoundRedLib = false;
				bool bFoundCmpEventMgr = false;
				bool bFoundSysTypesLib = false;
				if (appLibManObjGuid != Guid.Empty)
				{
					appLibManObj = APEnvironment.ObjectMgr.GetObjectToRead(mosParent.ProjectHandle, appLibManObjGuid).Object as ILibManObject3;

					ILibManItem[] libManItems = appLibManObj?.GetAllLibraries(false);
					if (libManItems != null)
					{
						// Each library is found by placeholder name or by namespace, title and
						// company of a managed reference.
						foreach (ILibManItem item in libManItems)
						{
							if (item is IPlaceholderLibManItem)
							{
								IPlaceholderLibManItem placeholder = item as IPlaceholderLibManItem;

								if (placeholder != null)
								{
									if (placeholder.PlaceholderName == libName)
										bFoundRedLib = true;
									else if (placeholder.PlaceholderName == CMPEVENTMGR_LIBRARY_PLACEHOLDER)
										bFoundCmpEventMgr = true;
									else if (placeholder.PlaceholderName == SYSTYPES_LIBRARY_PLACEHOLDER)
										bFoundSysTypesLib = true;
								}
							}
							else if (item is IManagedLibManItem)
							{
								IManagedLibManItem managed = item as IManagedLibManItem;

								if (managed != null && managed.ManagedLibrary != null)
								{
									string sLibName = managed.ManagedLibrary.Title;
									string sLibCompany = managed.ManagedLibrary.Company;
									if (managed.Namespace == libNamespace && sLibName == libTitle && sLibCompany == libCompany)
										bFoundRedLib = true;
									else if (managed.Namespace == CMPEVENTMGR_LIBRARY_NAMESPACE && sLibName == CMPEVENTMGR_LIBRARY_NAME && sLibCompany == CMPEVENTMGR_LIBRARY_COMPANY)
										bFoundCmpEventMgr = true;
									else if (managed.Namespace == SYSTYPES_LIBRARY_NAMESPACE)
									{
										// The three SysTypes titles share one namespace and
										// company, and any of them counts.
										if (sLibName == SYSTYPES_LIBRARY_NAME || sLibName == SYSTYPESI_LIBRARY_NAME || sLibName == SYSTYPES2I_LIBRARY_NAME)
										{
											if (sLibCompany == SYSTYPES_LIBRARY_COMPANY)
												bFoundSysTypesLib = true;
										}
									}
								}
							}
						}
					}
				}

				if (bFoundRedLib == false)
					APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(
						libName, libVersion, mosParent.ProjectHandle, mosParent.ObjectGuid, Guid.Empty);

				if (bFoundCmpEventMgr == false)
					APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(
						CMPEVENTMGR_LIBRARY_PLACEHOLDER, CMPEVENTMGR_LIBRARY_NEWEST_VERSION_STRING, mosParent.ProjectHandle, mosParent.ObjectGuid, Guid.Empty);

				// When no SysTypes reference was found, the SysTypes2 Interfaces placeholder is
				// loaded.
				if (bFoundSysTypesLib == false)
					APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary(
						SYSTYPES2I_LIBRARY_PLACEHOLDER, SYSTYPES2I_LIBRARY_NEWEST_VERSION_STRING, mosParent.ProjectHandle, mosParent.ObjectGuid, Guid.Empty);
			}
		}

		#endregion
	}
}
