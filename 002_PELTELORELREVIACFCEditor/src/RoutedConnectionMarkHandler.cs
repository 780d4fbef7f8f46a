namespace PELTELOR.ElreVia.CFCEditor
{
	#region --Using--

	using System;
	using System.Diagnostics;
	using System.Reflection;
	using System.Text.RegularExpressions;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.CFCObject;
	using PELTELOR.ElreVia.VarDeclObject;
	using PELTELOR.ElreVia.GVLObject;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Controls.Controls;

	#endregion

	/// <summary>
	/// Static class to handle global connection mark variables for connection marks with routed connections.
	/// </summary>
	public static class RoutedConnectionMarkHandler
	{
		#region --Members--

		/// <summary>
		/// Each key is built by GetKey from the source host guid and source mark id, so a source
		/// mark and all of its sinks in other editors share one key in all three dictionaries.
		/// </summary>
		private static LDictionary<string, LList<ICFCElement8>> _sourceConnectionSinkElems;
		/// <summary>
		/// Holds each distinct sink editor guid at most once per key; a guid is removed only when
		/// no sink element in that editor is left under the key.
		/// </summary>
		private static LDictionary<string, LList<Guid>> _sourceConnectionSinkGuids;
		/// <summary>
		/// One global variable per key, shared by the source mark and all of its sinks.
		/// </summary>
		private static LDictionary<string, ICFCRoutedConnMarkGlobVarDecl> _sourceVariables;
		/// <summary>
		/// -1 means no project is bound yet; Reset sets it back.
		/// </summary>
		private static int _nProjectHandle;
		private static Guid _gdGVLObject;
		/// <summary>
		/// Guid.Empty means the application is not resolved yet; SetInternals resolves it only
		/// while it is empty, so the first host after a reset fixes the application for every later
		/// call.
		/// </summary>
		private static Guid _gdAppObject;

		/// <summary>
		/// Shared empty results, so lookups that miss return these instead of new arrays.
		/// </summary>
		private static readonly ICFCElement8[] EMPTY_SINK_ARRAY = new ICFCElement8[0];
		private static readonly Guid[] EMPTY_GUID_ARRAY = new Guid[0];

		#endregion

		#region --Constructors & Destructor--

		/// <summary>
		/// Runs once per process; the project switch subscription is never removed, so the cached
		/// state lives until the next switch.
		/// </summary>
		static RoutedConnectionMarkHandler()
		{
			// Initialize members
			RoutedConnectionMarkHandler._sourceConnectionSinkElems = new LDictionary<string, LList<ICFCElement8>>();
			RoutedConnectionMarkHandler._sourceConnectionSinkGuids = new LDictionary<string, LList<Guid>>();
			RoutedConnectionMarkHandler._sourceVariables = new LDictionary<string, ICFCRoutedConnMarkGlobVarDecl>();
			// Reset also sets the handle, application guid and list guid back to their "not bound"
			// values.
			RoutedConnectionMarkHandler.Reset();

			// Wait for primary project switch
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(RoutedConnectionMarkHandler.OnPrimaryProjectSwitched);
		}

		/// <summary>
		/// Cached elements, guids and variables belong to the old project and would be wrong keys
		/// for the new one, so everything is dropped.
		/// </summary>
		private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			RoutedConnectionMarkHandler.Reset();
		}

		/// <summary>
		/// Resets the members.
		/// </summary>
		private static void Reset()
		{
			RoutedConnectionMarkHandler._nProjectHandle = -1;
			RoutedConnectionMarkHandler._gdAppObject = Guid.Empty;
			RoutedConnectionMarkHandler._gdGVLObject = Guid.Empty;

			RoutedConnectionMarkHandler._sourceConnectionSinkElems.Clear();
			RoutedConnectionMarkHandler._sourceConnectionSinkGuids.Clear();
			RoutedConnectionMarkHandler._sourceVariables.Clear();
		}

		#endregion

		#region -- Initialization--

		/// <summary>
		/// Initializes the connection mark handler.
		/// </summary>
		/// <param name="host">The host.</param>
		internal static void Initialize(IHost host)
		{
			Debug.Assert(host != null);

			// This has to run first, because the key and list operations below assume the project
			// handle and application guid are set.
			RoutedConnectionMarkHandler.SetInternals(host.ProjectHandle, host.ObjectGuid);

			// Get connection marks
			LList<ICFCElement8> sourceConnectionMarksWithoutGlobVar = new LList<ICFCElement8>();
			LList<ICFCElement8> sinkConnectionMarksWithoutGlobVar = new LList<ICFCElement8>();
			LList<Int64> elemIDsWithWrongGuids = new LList<Int64>();
			// True means no warning has been shown yet; it becomes false after the first warning,
			// so a paste with many foreign source marks warns only once.
			bool bAltreadyWarned = true;
			foreach (object o in host.ImplementationObject.Items)
			{
				// Only marks routed across two editors are tracked; local connection marks are
				// ignored.
				if (o is ICFCElement8 && ((ICFCElement8)o).IsRoutedOver2Editors == true)
				{
					if (RoutedConnectionMarkHandler.ElemIsSourceConnectionMark((ICFCElement8)o))
					{
						// A source mark whose stored host guid is not this editor came from a
						// paste of another editor's content, so it is removed instead of
						// registered.
						if (((ICFCElement8)o).ConnectedSourceHostGuid != host.ObjectGuid)
						{
							if (bAltreadyWarned == true)
							{
								APEnvironment.MessageService.Warning(Strings.RCMErrCopyPasteRoutedSrcConnMarkNotImplemented, "Paste");
								bAltreadyWarned = false;
							}
							elemIDsWithWrongGuids.Add(((ICFCElement8)o).Id);
						}
						else
						{
							sourceConnectionMarksWithoutGlobVar.Add((ICFCElement8)o);
						}
					}
					else
					{
						// A sink mark may carry another editor's guid, for example after a paste,
						// so it is taken over by this host before it is registered; otherwise the
						// sink lookups by editor guid would miss it.
						if (((ICFCElement8)o).ConnectedSinkHostGuid != host.ObjectGuid)
						{
							((ICFCElement8)o).ConnectedSinkHostGuid = host.ObjectGuid;
						}
						sinkConnectionMarksWithoutGlobVar.Add((ICFCElement8)o);
					}
				}
			}

			// Source-connection-marks with wrong host guid?
			if (elemIDsWithWrongGuids.Count > 0)
			{
				// The removal is done after the loop so that the item collection is not changed
				// while it is being enumerated.
				host.PerformAction(new RemoveRoutedConnMarkAction(host, elemIDsWithWrongGuids.ToArray(), true, true), false, false, true);
			}

			// Add global variables to GVL and create the connection lists (without writing global variables)
			foreach (ICFCElement8 element in sourceConnectionMarksWithoutGlobVar)
			{
				// The variable name and type come from the element itself, so marks that share a
				// key yield equal declarations and only the first is kept.
				GvlVarDecl varDeclSource = new GvlVarDecl(element.RoutedConnMarkGlobalVariableName, element.RoutedConnMarkGlobalVariableType);
				RoutedConnectionMarkHandler.AddSourceInInitCall(element, varDeclSource);
			}

			foreach (ICFCElement8 element in sinkConnectionMarksWithoutGlobVar)
			{
				GvlVarDecl varDeclSink = new GvlVarDecl(element.RoutedConnMarkGlobalVariableName, element.RoutedConnMarkGlobalVariableType);
				RoutedConnectionMarkHandler.AddSinkInInitCall(element, varDeclSink);
			}
		}

		/// <summary>
		/// Does nothing once an application guid is cached, so a later call with another POU keeps
		/// the first application until Reset.
		/// </summary>
		public static void SetInternals(int nProjectHandle, Guid gdPOUObject)
		{
			if (RoutedConnectionMarkHandler._gdAppObject == Guid.Empty)
			{
				RoutedConnectionMarkHandler._nProjectHandle = nProjectHandle;
				RoutedConnectionMarkHandler._gdAppObject = Common.GetApplicationGuid(RoutedConnectionMarkHandler._nProjectHandle, gdPOUObject);
			}
		}

		#endregion

		#region --Methods--

		#region --Public Methods--

		/// <summary>
		/// Gets all routed connection host guid sinks.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns> Returns all sink connections.</returns>
		public static Guid[] GetConnectedSinkEditors(ICFCElement8 element)
		{
			Debug.Assert(element != null);

			LList<Guid> lstGuid;

			string sKey = RoutedConnectionMarkHandler.GetKeyFromElem(element);
			if (RoutedConnectionMarkHandler._sourceConnectionSinkGuids.TryGetValue(sKey, out lstGuid))
			{
				return lstGuid.ToArray();
			}

			return RoutedConnectionMarkHandler.EMPTY_GUID_ARRAY;
		}

		/// <summary>
		/// Gets an unique name for a new connection mark.
		/// </summary>
		/// <returns> Returns new unique name.</returns>
		public static string GetUniqueConnectionMarkName()
		{
			// Without a list yet no name can clash, so the first index is returned; for example
			// the result is the connection mark name with "_1" appended.
			if ((RoutedConnectionMarkHandler._gdGVLObject == Guid.Empty) && (RoutedConnectionMarkHandler._gdAppObject != Guid.Empty))
			{
				RoutedConnectionMarkHandler._gdGVLObject = RoutedConnectionMarkHandler.GetGlobalConnectionMarkVariableList();
			}
			if (RoutedConnectionMarkHandler._gdGVLObject == Guid.Empty)
			{
				return string.Format("{0}_1", Common.ST_ROUTED_CONNECTIONMARK_NAME);
			}

			IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(RoutedConnectionMarkHandler._nProjectHandle, RoutedConnectionMarkHandler._gdGVLObject);
			try
			{
				if (typeof(IGVLObject4).IsAssignableFrom(metaObjStub.ObjectType))
				{
					// Tries suffixes 1, 2, 3 and so on until one is not found in the list; for
					// example if "_1" and "_2" are found, "_3" is returned.
					IGVLObject4 iGvlObject = (IGVLObject4)APEnvironment.ObjectMgr.GetObjectToRead(RoutedConnectionMarkHandler._nProjectHandle, RoutedConnectionMarkHandler._gdGVLObject).Object;
					long i = 1;
					while (true)
					{
						string s = string.Format("{0}_{1}", Common.ST_ROUTED_CONNECTIONMARK_NAME, i);
						// The check is a whole-name test on the declaration text, so "_1" is not
						// taken just because "_12" is declared.
						if (GlobalConnectionMarkVariableIsInGvl(iGvlObject, s) == false)
						{
							return s;
						}
						i++;
					}
				}
			}
			catch { }
			// Reached when the list object is not a GVL or any lookup throws; callers get an empty
			// string then.
			return string.Empty;
		}

		/// <summary>
		/// Clears selection in other editor, where another connection mark is hosted.
		/// </summary>
		/// <param name="gdEditor">The host guid.</param>
		public static void ClearSelectionInOtherEditor(Guid gdEditor)
		{
			Debug.Assert(gdEditor != Guid.Empty);

			// Does nothing if the other editor has no open view model.
			ICFCRoutedViewModel routedViewModel = Common.GetImplementationViewModelFromObject(RoutedConnectionMarkHandler._nProjectHandle, gdEditor);
			if (routedViewModel != null)
			{
				routedViewModel.ClearSelectedItems();
			}
		}

		/// <summary>
		/// Gets cell in other editor. 
		/// </summary>
		/// <param name="gdEditor">The host guid.</param>
		/// <param name="nElemId">Id of the element.</param>
		/// <returns> Returns gfx-cell of the requested element.</returns>
		public static IGfxCell GetCellFromOtherEditor(Guid gdEditor, long nElemId)
		{
			Debug.Assert(gdEditor != Guid.Empty);

			// Returns null when the other editor has no open view model.
			ICFCRoutedViewModel routedViewModel = Common.GetImplementationViewModelFromObject(RoutedConnectionMarkHandler._nProjectHandle, gdEditor);
			if (routedViewModel != null)
			{
				return routedViewModel.GetCellForItem(nElemId);
			}
			return null;
		}

		/// <summary>
		/// Gets the implementation object from other editor to modify.
		/// </summary>
		/// <param name="gdEditor">The host guid.</param>
		/// <param name="obj">The meta-object (returns meta-object from another editor).</param>
		/// <returns> Returns implementation object from other editor.</returns>
		public static ICFCImplementationObject GetImplObjFromOtherEditorToModify(Guid gdEditor, out IMetaObject obj)
		{
			return RoutedConnectionMarkHandler.GetImplObjFromEditor(gdEditor, true, out obj);
		}

		/// <summary>
		/// Gets the implementation object from other editor to read.
		/// </summary>
		/// <param name="gdEditor">The host guid.</param>
		/// <returns> Returns implementation object from other editor.</returns>
		public static ICFCImplementationObject GetImplObjFromOtherEditorToRead(Guid gdEditor)
		{
			IMetaObject obj;
			return RoutedConnectionMarkHandler.GetImplObjFromEditor(gdEditor, false, out obj);
		}

		/// <summary>
		/// Gets the implementation object from other editor.
		/// </summary>
		/// <param name="gdEditor">The host guid.</param>
		/// <param name="bToModify">if set to <c>true</c>, meta-object is completly read for modify.</param>
		/// <param name="obj">The meta-object (returns meta-object from another editor).</param>
		/// <returns> Returns implementation object from other editor.</returns>
		private static ICFCImplementationObject GetImplObjFromEditor(Guid gdEditor, bool bToModify, out IMetaObject obj)
		{
			// bToModify chooses between a read object and a modify object; a modify object has to
			// be written back with SetObject by the caller.
			obj = GetObjectFromEditor(gdEditor, bToModify);

			return RoutedConnectionMarkHandler.GetImplObjFromMetaObject(obj);
		}

		/// <summary>
		/// Gets the meta-object from editor.
		/// </summary>
		/// <param name="gdEditor">The host guid.</param>
		/// <param name="bToModify">if set to <c>true</c>, meta-object is completly read for modify.</param>
		/// <returns> Returns meta-object from another editor.</returns>
		private static IMetaObject GetObjectFromEditor(Guid gdEditor, bool bToModify)
		{
			Debug.Assert(gdEditor != Guid.Empty);

			if (bToModify == false)
			{
				return APEnvironment.ObjectMgr.GetObjectToRead(RoutedConnectionMarkHandler._nProjectHandle, gdEditor);
			}
			return APEnvironment.ObjectMgr.GetObjectToModify(RoutedConnectionMarkHandler._nProjectHandle, gdEditor);
		}

		/// <summary>
		/// Gets the implementation object from meta-object.
		/// </summary>
		/// <param name="obj">The meta-object.</param>
		/// <returns> Returns impl-object of the meta-object.</returns>
		private static ICFCImplementationObject GetImplObjFromMetaObject(IMetaObject obj)
		{
			try
			{
				// The implementation is reached through reflection on a property named
				// "Implementation", so any object type that has such a property works here.
				PropertyInfo pInfo = obj.Object.GetType().GetProperty("Implementation");
				if (pInfo != null)
				{
					ICFCImplementationObject implObj = pInfo.GetValue(obj.Object, null) as ICFCImplementationObject;
					if (implObj != null)
					{
						return implObj;
					}
				}
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Gets the current name of connection mark.
		/// </summary>
		/// <param name="gdHost">The host guid.</param>
		/// <param name="nConnMarkId">Id of the connection mark.</param>
		/// <returns> Returns name of requested connection mark.</returns>
		public static string GetCurrentNameOfConnMark(Guid gdHost, long nConnMarkId)
		{
			try
			{
				ICFCElement8 connMark = RoutedConnectionMarkHandler.GetImplObjFromMetaObject(APEnvironment.ObjectMgr.GetObjectToRead(RoutedConnectionMarkHandler._nProjectHandle, gdHost)).Find(nConnMarkId) as ICFCElement8;
				if (connMark != null)
				{
					// The name is taken as the first text of the mark; any failure, such as a
					// missing host, gives an empty string.
					return (connMark.Texts[0] as ICFCText).Text;
				}
			}
			catch { }
			return string.Empty;
		}

		#endregion

		#region -- Source Sink Connections--

		/// <summary>
		/// Gets the key from element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns> Returns key of the element.</returns>
		private static string GetKeyFromElem(ICFCElement8 element)
		{
			Debug.Assert(element != null);

			return RoutedConnectionMarkHandler.GetKey(element.ConnectedSourceHostGuid, element.ConnectedSrcConnMarkId);
		}

		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <param name="gdHost">The host guid.</param>
		/// <param name="nConnectedSrcConnMarkId">ConnectedSrcConnMarkId of the element.</param>
		/// <returns> Returns key from given guid and id.</returns>
		private static string GetKey(Guid gdHost, long nConnectedSrcConnMarkId)
		{
			// The asserts reject keys for an element with no source host or no source mark id,
			// since such a key would match no real source.
			Debug.Assert(gdHost != Guid.Empty);
			Debug.Assert(nConnectedSrcConnMarkId != -1);

			// For example id 5 and host guid G give "5-G"; the id comes first, so two sources with
			// the same id in different editors still get different keys.
			return nConnectedSrcConnMarkId.ToString() + "-" + gdHost.ToString();
		}

		/// <summary>
		/// Gets the sink connections of editor for given connection source mark element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="gdEditor">The host guid.</param>
		/// <returns> Returns all sink connections for given source element.</returns>
		public static ICFCElement8[] GetSinkConnectionsOfEditor(ICFCElement8 element, Guid gdEditor)
		{
			Debug.Assert(element != null);
			Debug.Assert(gdEditor != Guid.Empty);

			LList<ICFCElement8> lEightsSink;
			LList<ICFCElement8> lstEightsSink = new LList<ICFCElement8>();

			string sKey = RoutedConnectionMarkHandler.GetKeyFromElem(element);
			if (RoutedConnectionMarkHandler._sourceConnectionSinkElems.TryGetValue(sKey, out lEightsSink))
			{
				foreach (ICFCElement8 lelFound in lEightsSink)
				{
					if (lelFound.ConnectedSinkHostGuid == gdEditor)
					{
						lstEightsSink.Add(lelFound);
					}
				}
				// When the key is known but no sink is in that editor, an empty new array is
				// returned rather than the shared one.
				return lstEightsSink.ToArray();
			}
			return RoutedConnectionMarkHandler.EMPTY_SINK_ARRAY;
		}

		/// <summary>
		/// Gets all sink connections for given connection source mark element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns> Returns all sink connections for given source element.</returns>
		public static ICFCElement8[] GetAllSinkConnections(ICFCElement8 element)
		{
			Debug.Assert(element != null);

			LList<ICFCElement8> eightsSink;

			string key = RoutedConnectionMarkHandler.GetKeyFromElem(element);
			if (RoutedConnectionMarkHandler._sourceConnectionSinkElems.TryGetValue(key, out eightsSink))
			{
				return eightsSink.ToArray();
			}
			return RoutedConnectionMarkHandler.EMPTY_SINK_ARRAY;
		}

		/// <summary>
		/// Gets the number of sink connections in editor.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="gdEditor">The host guid.</param>
		/// <returns> Returns number of sink connections in host with given guid.</returns>
		public static int NumSinkConnectionsInEditor(ICFCElement8 element, Guid gdEditor)
		{
			Debug.Assert(element != null);
			Debug.Assert(gdEditor != Guid.Empty);

			int nCount = 0;
			LList<ICFCElement8> lEightsSink;

			string sKey = RoutedConnectionMarkHandler.GetKeyFromElem(element);
			if (RoutedConnectionMarkHandler._sourceConnectionSinkElems.TryGetValue(sKey, out lEightsSink))
			{
				foreach (ICFCElement8 lelFound in lEightsSink)
				{
					if (lelFound.ConnectedSinkHostGuid == gdEditor)
					{
						nCount++;
					}
				}
			}
			return nCount;
		}

		#endregion -- Source Sink Connections --

		#region -- Global Variables -- 

		/// <summary>
		/// Gets the global variable for given editor guid and connection mark id.
		/// </summary>
		/// <param name="gdHost">The host guid.</param>
		/// <param name="nConnectedSrcConnMarkId"> ConnectedSrcConnMarkId of the element.</param>
		/// <returns> Returns global variable of requested element.</returns>
		public static ICFCRoutedConnMarkGlobVarDecl GetGlobalVariable(Guid gdHost, Int64 nConnectedSrcConnMarkId)
		{
			ICFCRoutedConnMarkGlobVarDecl globalConnectionVariable;
			string key = RoutedConnectionMarkHandler.GetKey(gdHost, nConnectedSrcConnMarkId);
			if (RoutedConnectionMarkHandler._sourceVariables.TryGetValue(key, out globalConnectionVariable))
			{
				return globalConnectionVariable;
			}

			return null;
		}

		/// <summary>
		/// Gets the global variable for given element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns> Returns global variable of requested element.</returns>
		public static ICFCRoutedConnMarkGlobVarDecl GetGlobalVariable(ICFCElement8 element)
		{
			Debug.Assert(element != null);

			ICFCRoutedConnMarkGlobVarDecl globalConnectionVariable;
			string key = RoutedConnectionMarkHandler.GetKeyFromElem(element);
			if (RoutedConnectionMarkHandler._sourceVariables.TryGetValue(key, out globalConnectionVariable))
			{
				return globalConnectionVariable;
			}

			return null;
		}

		#endregion -- Global Variables -- 

		#region --Add-- 

		/// <summary>
		/// Determines whether element is source connection mark.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns> Returns <c>true</c> if element is a source connection mark, else <c>false</c>.</returns>
		public static bool ElemIsSourceConnectionMark(ICFCElement8 element)
		{
			// The sink host guid decides the role: a mark with no sink host is a source, and any
			// other mark is a sink.
			return (element.ConnectedSinkHostGuid == Guid.Empty);
		}

		/// <summary>
		/// Determines whether element is sink connection mark.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns> Returns <c>true</c> if element is a sink connection mark, else <c>false</c>.</returns>
		public static bool ElemIsSinkConnectionMark(ICFCElement8 element)
		{
			return !(RoutedConnectionMarkHandler.ElemIsSourceConnectionMark(element));
		}

		/// <summary>
		/// Adds source connection to global connection variable.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="globalConnectionVariable">The global connection variable.</param>
		public static void AddSource(ICFCElement8 element, ICFCRoutedConnMarkGlobVarDecl globalConnectionVariable)
		{
			Debug.Assert(element != null);

			RoutedConnectionMarkHandler.AddSourceInInitCall(element, globalConnectionVariable);
		}

		/// <summary>
		/// Adds source connection to global connection variable in init call.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="globalConnectionVariable">The global connection variable.</param>
		private static void AddSourceInInitCall(ICFCElement8 element, ICFCRoutedConnMarkGlobVarDecl globalConnectionVariable)
		{
			Debug.Assert(element != null);

			RoutedConnectionMarkHandler.AddSourceVariable(element, globalConnectionVariable);
			RoutedConnectionMarkHandler.AddSourceConnection(element);
		}

		/// <summary>
		/// Adds source variable.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="globalConnectionVariable">The global connection variable.</param>
		private static void AddSourceVariable(ICFCElement8 element, ICFCRoutedConnMarkGlobVarDecl globalConnectionVariable)
		{
			Debug.Assert(element != null);

			// The first registration for a key wins; later calls with another declaration for the
			// same key leave both the dictionary and the list unchanged.
			if (RoutedConnectionMarkHandler.GetGlobalVariable(element) == null)
			{
				string key = RoutedConnectionMarkHandler.GetKeyFromElem(element);
				RoutedConnectionMarkHandler._sourceVariables[key] = globalConnectionVariable;
				// The list object is created on demand by this call, so registering the first
				// source also adds the global variable list to the application.
				RoutedConnectionMarkHandler.AddGlobalConnectionMarkVariableToGVL(globalConnectionVariable);
			}
		}

		/// <summary>
		/// Adds source connection.
		/// </summary>
		/// <param name="element">The element.</param>
		private static void AddSourceConnection(ICFCElement8 element)
		{
			Debug.Assert(element != null);

			string sKey = RoutedConnectionMarkHandler.GetKeyFromElem(element);

			LList<Guid> lHostGuid;
			if (RoutedConnectionMarkHandler._sourceConnectionSinkGuids.TryGetValue(sKey, out lHostGuid) == false)
			{
				lHostGuid = new LList<Guid>();
				RoutedConnectionMarkHandler._sourceConnectionSinkGuids[sKey] = lHostGuid;
			}

			LList<ICFCElement8> lEightsSink;
			if (RoutedConnectionMarkHandler._sourceConnectionSinkElems.TryGetValue(sKey, out lEightsSink) == false)
			{
				lEightsSink = new LList<ICFCElement8>();
				RoutedConnectionMarkHandler._sourceConnectionSinkElems[sKey] = lEightsSink;
			}
		}

		/// <summary>
		/// Adds sink connection to global connection variable in init call.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="globalConnectionVariable">The global connection variable.</param>
		private static void AddSinkInInitCall(ICFCElement8 element, ICFCRoutedConnMarkGlobVarDecl globalConnectionVariable)
		{
			// A sink registers the shared variable too, so a sink editor loaded before its source
			// editor still declares the variable.
			RoutedConnectionMarkHandler.AddSourceVariable(element, globalConnectionVariable);
			RoutedConnectionMarkHandler.AddSinkConnection(element);
			RoutedConnectionMarkHandler.AddSinkEditorGuid(element);
		}


		/// <summary>
		/// Adds sink connection.
		/// </summary>
		/// <param name="element">The element.</param>
		public static void AddSink(ICFCElement8 element)
		{
			Debug.Assert(element != null);

			RoutedConnectionMarkHandler.AddSinkConnection(element);
			RoutedConnectionMarkHandler.AddSinkEditorGuid(element);
		}

		/// <summary>
		/// Adds sink editor host guid.
		/// </summary>
		/// <param name="element">The element.</param>
		public static void AddSinkEditorGuid(ICFCElement8 element)
		{
			Debug.Assert(element != null);
			// A sink with id -1 has not been placed yet and must not be counted as an editor that
			// holds a sink.
			Debug.Assert(element.Id != -1);
			Debug.Assert(RoutedConnectionMarkHandler.ElemIsSinkConnectionMark(element));

			string key = RoutedConnectionMarkHandler.GetKeyFromElem(element);

			LList<Guid> guids;
			if (RoutedConnectionMarkHandler._sourceConnectionSinkGuids.TryGetValue(key, out guids) == false)
			{
				guids = new LList<Guid>();
				RoutedConnectionMarkHandler._sourceConnectionSinkGuids[key] = guids;
			}
			if (guids.Contains(element.ConnectedSinkHostGuid) == false)
			{
				guids.Add(element.ConnectedSinkHostGuid);
			}
		}

		/// <summary>
		/// Adds sink connection.
		/// </summary>
		/// <param name="element">The element.</param>
		private static void AddSinkConnection(ICFCElement8 element)
		{
			Debug.Assert(element != null);
			Debug.Assert(RoutedConnectionMarkHandler.ElemIsSinkConnectionMark(element));

			string sKey = RoutedConnectionMarkHandler.GetKeyFromElem(element);

			LList<ICFCElement8> lEightsSink;
			if (RoutedConnectionMarkHandler._sourceConnectionSinkElems.TryGetValue(sKey, out lEightsSink) == false)
			{
				lEightsSink = new LList<ICFCElement8>();
				RoutedConnectionMarkHandler._sourceConnectionSinkElems[sKey] = lEightsSink;
			}
			// The list is checked before adding, so repeated calls for the same element keep one
			// entry.
			if (lEightsSink.Contains(element) == false)
			{
				lEightsSink.Add(element);
			}
		}

		#endregion -- Add -- 

		#region --Remove-- 

		/// <summary>
		/// Removes connection depending on the given element.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns> Returns <c>true</c> if a source connection was removed, else <c>false</c>.</returns>
		public static bool RemoveConnection(ICFCElement8 element)
		{
			// Also clears the variable name and type on the element in every case, so the element
			// no longer refers to the shared variable.
			Debug.Assert(element != null);

			bool bResult = false;
			string key = RoutedConnectionMarkHandler.GetKeyFromElem(element);

			LList<Guid> guids;
			RoutedConnectionMarkHandler._sourceConnectionSinkGuids.TryGetValue(key, out guids);
			LList<ICFCElement8> eightsSink;
			RoutedConnectionMarkHandler._sourceConnectionSinkElems.TryGetValue(key, out eightsSink);
			if (RoutedConnectionMarkHandler.ElemIsSourceConnectionMark(element))
			{
				// Removing a source detaches all of its sinks from the shared state; the sink
				// elements themselves are not changed here.
				guids?.Clear();
				eightsSink?.Clear();
			}
			else
			{
				if (eightsSink != null && eightsSink.Count > 0)
				{
					// The sink element is removed before the count, so the count reports the sinks
					// left in that editor without this one.
					eightsSink.Remove(element);
				}
				// The editor guid goes only when this was the editor's last sink for the key.
				if (RoutedConnectionMarkHandler.NumSinkConnectionsInEditor(element, element.ConnectedSinkHostGuid) == 0 && guids != null && guids.Count > 0)
				{
					guids.Remove(element.ConnectedSinkHostGuid);
				}
			}

			// No sink connections left?
			if (eightsSink == null || eightsSink.Count == 0)
			{
				guids?.Clear();
				bResult = true;
				RoutedConnectionMarkHandler.RemoveSourceVariable(element);
				RoutedConnectionMarkHandler.RemoveSourceConnection(element);
			}

			element.RoutedConnMarkGlobalVariableName = string.Empty;
			element.RoutedConnMarkGlobalVariableType = string.Empty;

			return bResult;
		}

		/// <summary>
		/// Determines whether wanted object is a gvl object.
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns> Returns <c>true</c> if object is a gvl object, else <c>false</c>.</returns>
		public static bool ObjectIsGlobalConnectionMarkVariableList(IObject obj)
		{
			Debug.Assert(obj != null);

			// Only the list cached for the current project matches; with no list yet the guid is
			// empty and this is false.
			return ((obj is IGVLObject4) && (obj.MetaObject.ObjectGuid == RoutedConnectionMarkHandler._gdGVLObject));
		}

		/// <summary>
		/// Removes source variable.
		/// </summary>
		/// <param name="element">The element.</param>
		private static void RemoveSourceVariable(ICFCElement8 element)
		{
			Debug.Assert(element != null);

			// The variable is removed from the list before the key, because RemoveSourceVariable
			// finds the variable through that key.
			ICFCRoutedConnMarkGlobVarDecl globalConnectionVariable = RoutedConnectionMarkHandler.GetGlobalVariable(element);
			if (globalConnectionVariable != null)
			{
				RoutedConnectionMarkHandler.RemoveGlobalConnectionMarkVariableFromGVL(globalConnectionVariable);
				RoutedConnectionMarkHandler._sourceVariables.Remove(RoutedConnectionMarkHandler.GetKeyFromElem(element));
			}
		}

		/// <summary>
		/// Removes source connection.
		/// </summary>
		/// <param name="element">The element.</param>
		private static void RemoveSourceConnection(ICFCElement8 element)
		{
			RoutedConnectionMarkHandler._sourceConnectionSinkGuids.Remove(RoutedConnectionMarkHandler.GetKeyFromElem(element));
			RoutedConnectionMarkHandler._sourceConnectionSinkElems.Remove(RoutedConnectionMarkHandler.GetKeyFromElem(element));
		}

		#endregion -- Remove --

		#region -- Connections -- 

		/// <summary>
		/// Pins the is already connected to source connection mark.
		/// </summary>
		/// <param name="gdHost">The host guid.</param>
		/// <param name="nPinId">id of the pin.</param>
		/// <returns> Returns source connection mark or <c>null</c>.</returns>
		public static ICFCElement8 PinIsAlreadyConnectedToSourceConnectionMark(Guid gdHost, long nPinId)
		{
			Debug.Assert(gdHost != Guid.Empty);

			// Get all impl-objects
			ICFCImplementationObject implObj = Common.GetImplementationObjectFromObject(RoutedConnectionMarkHandler._nProjectHandle, gdHost);
			Debug.Assert(implObj != null);

			ICFCPin startPin = implObj.Find(nPinId) as ICFCPin;
			Debug.Assert(startPin != null);

			ICFCPin endPin = null;
			System.Collections.Generic.IList<ICFCConnection> conns = Common.GetAssociatedConnections(implObj, startPin, true);
			foreach (ICFCConnection conn in conns)
			{
				// The far pin is whichever end of the connection is not the given pin.
				endPin = nPinId == conn.DestinationPinId ? conn.SourcePin : conn.DestinationPin;
				if (endPin == null)
				{
					// A connection without its other pin is removed from the items, and the search
					// stops with null even if more connections are left.
					implObj.Items.Remove(conn.Id);
					return null;
				}

				ICFCElement8 element = endPin.OwningList != null ? endPin.OwningList.Owner as ICFCElement8 : null;
				if ((element != null) && (element.IsRoutedOver2Editors is true) && (RoutedConnectionMarkHandler.ElemIsSourceConnectionMark(element) == true))
				{
					return element;
				}
			}

			return null;
		}

		#endregion -- Connections -- 

		#region id="GVL"

		/// <summary>
		/// Adds the global connection mark variable list to application.
		/// </summary>
		private static void AddGlobalConnectionMarkVariableListToApplication()
		{
			Debug.Assert(RoutedConnectionMarkHandler._gdAppObject != Guid.Empty);

			try
			{
				// An existing list with the reserved name is reused, so reloading a project does
				// not create a second list.
				RoutedConnectionMarkHandler._gdGVLObject = RoutedConnectionMarkHandler.GetGlobalConnectionMarkVariableList();

				if (RoutedConnectionMarkHandler._gdGVLObject == Guid.Empty)
				{
					IGVLObject4 gvlObject = APEnvironment.CreateGVLObject() as IGVLObject4;
					// The new list gets a fresh guid and goes directly under the application; any
					// failure is swallowed and leaves whatever guid was set.
					RoutedConnectionMarkHandler._gdGVLObject = Guid.NewGuid();
					APEnvironment.ObjectMgr.AddObject(RoutedConnectionMarkHandler._nProjectHandle, RoutedConnectionMarkHandler._gdAppObject, RoutedConnectionMarkHandler._gdGVLObject, gvlObject, Common.ST_ROUTED_CONNECTIONMARK_GVL, -1);
				}
			}
			catch{ }
		}

		/// <summary>
		/// Removes the global connection mark variable list from application.
		/// </summary>
		private static void RemoveGlobalConnectionMarkVariableListFromApplication()
		{
			try
			{
				// Looked up again by name rather than trusting the cached guid, since the list may
				// have been replaced in the meantime.
				RoutedConnectionMarkHandler._gdGVLObject = RoutedConnectionMarkHandler.GetGlobalConnectionMarkVariableList();

				if (RoutedConnectionMarkHandler._gdGVLObject != Guid.Empty)
				{
					APEnvironment.ObjectMgr.RemoveObject(RoutedConnectionMarkHandler._nProjectHandle, RoutedConnectionMarkHandler._gdGVLObject);
					RoutedConnectionMarkHandler._gdGVLObject = Guid.Empty;
					return;
				}
			}
			catch{ }
		}

		/// <summary>
		/// Determines whether global connection variable list is empty.
		/// </summary>
		/// <param name="gvlObject">The gvl object.</param>
		/// <returns> Returns <c>true</c> if gvl object is empty, else <c>false</c>.</returns>
		private static bool GlobalConnectionMarkVariableListIsEmpty(IGVLObject4 gvlObject)
		{
			Debug.Assert(gvlObject != null);

			string stDeclSnippet = gvlObject.Interface.GetDeclarationSnippet();

			// Treated as empty when no declaration contains the connection mark name prefix, so
			// other declarations in the list do not keep it alive.
			if ((stDeclSnippet != null)  && (stDeclSnippet.Length > 0) && (stDeclSnippet.Contains(Common.ST_ROUTED_CONNECTIONMARK_NAME)))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets the global connection mark variable list.
		/// </summary>
		/// <returns> Returns guid of the existing routed connection mark gvl.</returns>
		private static Guid GetGlobalConnectionMarkVariableList()
		{
			Debug.Assert(RoutedConnectionMarkHandler._gdAppObject != Guid.Empty);

			// Scans every object of the project and returns the first GVL whose name is the
			// reserved one.
			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(RoutedConnectionMarkHandler._nProjectHandle);

			foreach (Guid guid in guids)
			{
				IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(RoutedConnectionMarkHandler._nProjectHandle, guid);
				if ((typeof(IGVLObject4).IsAssignableFrom(metaObjStub.ObjectType)) && (metaObjStub.Name == Common.ST_ROUTED_CONNECTIONMARK_GVL))
				{
					return guid;
				}
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Adds the global connection mark variable to GVL.
		/// </summary>
		/// <param name="globalConnectionVariable">The global connection variable.</param>
		private static void AddGlobalConnectionMarkVariableToGVL(ICFCRoutedConnMarkGlobVarDecl globalConnectionVariable)
		{
			Debug.Assert(globalConnectionVariable != null);

			// Begin and End wrap the list change so that the change is reported as one
			// modification; an exception before End leaves it unbalanced.
			APEnvironment.CFCEventWatcher.BeginCFCModification();

			RoutedConnectionMarkHandler.AddGlobalConnectionMarkVariableListToApplication();
			Debug.Assert(RoutedConnectionMarkHandler._gdGVLObject != Guid.Empty);

			IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(RoutedConnectionMarkHandler._nProjectHandle, RoutedConnectionMarkHandler._gdGVLObject);
			if (typeof(IGVLObject4).IsAssignableFrom(metaObjStub.ObjectType))
			{
				IMetaObject iMetaObj = null;

				try
				{
					iMetaObj = APEnvironment.ObjectMgr.GetObjectToModify(RoutedConnectionMarkHandler._nProjectHandle, RoutedConnectionMarkHandler._gdGVLObject);
					IGVLObject4 iGvlObject = (IGVLObject4)iMetaObj.Object;
					// The name test keeps a declaration from being added twice when another
					// mark already declared it.
					if (GlobalConnectionMarkVariableIsInGvl(iGvlObject, globalConnectionVariable.Name) == false)
					{
						iGvlObject.Interface.Declare(globalConnectionVariable);
					}
				}
				catch { }
				finally
				{
					// SetObject runs in finally, so the modify object is written back even when
					// Declare throws.
					if (iMetaObj != null)
					{
						APEnvironment.ObjectMgr.SetObject(iMetaObj, true, null);
					}
				}
			}

			APEnvironment.CFCEventWatcher.EndCFCModification();
		}

		/// <summary>
		/// Removes the global connection mark variable from GVL.
		/// </summary>
		/// <param name="globalConnectionVariable">The global connection variable.</param>
		/// <returns> Returns <c>true</c> if variable was successfully remove, else <c>false</c>.</returns>
		private static bool RemoveGlobalConnectionMarkVariableFromGVL(ICFCRoutedConnMarkGlobVarDecl globalConnectionVariable)
		{
			Debug.Assert(globalConnectionVariable != null);

			// With no list known there is nothing to remove, so this counts as success.
			if (RoutedConnectionMarkHandler._gdGVLObject == Guid.Empty)
			{
				return true;
			}

			APEnvironment.CFCEventWatcher.BeginCFCModification();

			bool bResult = false;
			IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(RoutedConnectionMarkHandler._nProjectHandle, RoutedConnectionMarkHandler._gdGVLObject);

			if (typeof(IGVLObject4).IsAssignableFrom(metaObjStub.ObjectType))
			{
				IMetaObject iMetaObj = null;
				IGVLObject4 iGvlObject = null;

				try
				{
					iMetaObj = APEnvironment.ObjectMgr.GetObjectToModify(RoutedConnectionMarkHandler._nProjectHandle, RoutedConnectionMarkHandler._gdGVLObject);
					iGvlObject = (IGVLObject4)iMetaObj.Object;

					if (GlobalConnectionMarkVariableIsInGvl(iGvlObject, globalConnectionVariable.Name))
					{
						if (iGvlObject.Interface is IVarDeclObject2)
						{
							bResult = ((IVarDeclObject2)iGvlObject.Interface).RemoveDeclaration(globalConnectionVariable.Name);
						}
					}
					else
					{
						// A variable that is already gone counts as removed.
						bResult = true;
					}
				}
				catch { }
				finally
				{
					if (iMetaObj != null)
					{
						APEnvironment.ObjectMgr.SetObject(iMetaObj, true, null);
					}
					// Checked after the write back, so the list is removed from the application
					// once its last connection mark variable is gone.
					if ((iGvlObject != null) && (RoutedConnectionMarkHandler.GlobalConnectionMarkVariableListIsEmpty(iGvlObject)))
					{
						RoutedConnectionMarkHandler.RemoveGlobalConnectionMarkVariableListFromApplication();
					}
				}
			}

			
			APEnvironment.CFCEventWatcher.EndCFCModification();
			return bResult;
		}

		/// <summary>
		/// Determines whether variable is in gvl.
		/// </summary>
		/// <param name="stGVLName">Name of the gvl.</param>
		/// <param name="stVarName">Name of the var.</param>
		/// <returns> Returns <c>true</c> if variable is in gvl, else <c>false</c>.</returns>
		private static bool GlobalConnectionMarkVariableIsInGvl(string stGVLName, string stVarName)
		{
			Debug.Assert(stGVLName != null);
			Debug.Assert(stVarName != null);

			ISignature[] Signature = APEnvironment.LanguageModelMgr.FindSignaturesByName(RoutedConnectionMarkHandler._nProjectHandle, RoutedConnectionMarkHandler._gdAppObject, Guid.Empty, stGVLName);

			if ((Signature == null) || (Signature.Length == 0))
			{
				return false;
			}

			if (Signature[0] is ISignature2)
			{
				foreach (IVariable2 Variable in APEnvironment.LanguageModelMgr.GetAllVariables((ISignature2)Signature[0]))
				{
					if (Common.IsMatchingVariable(stVarName, Variable))
					{
						return true;
					}
				}
			}
			else
			{
				foreach (IVariable Variable in Signature[0].All)
				{
					if (Common.IsMatchingVariable(stVarName, Variable))
					{
						return true;
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Determines whether variable is in gvl object.
		/// </summary>
		/// <param name="gvlObject">The gvl object.</param>
		/// <param name="stVarName">Name of the var.</param>
		/// <returns> Returns <c>true</c> if variable is in gvl object, else <c>false</c>.</returns>
		private static bool GlobalConnectionMarkVariableIsInGvl(IGVLObject4 gvlObject, string stVarName)
		{
			Debug.Assert(gvlObject != null);
			Debug.Assert(stVarName != null);

			string stDeclaration = gvlObject.Interface.GetDeclarationSnippet();

			// A whole-word match on the declaration text, not a parse.
			if ((stDeclaration != null) && (stDeclaration.Length > 0) && (Regex.IsMatch(stDeclaration, @"\b" + Regex.Escape(stVarName) + @"\b")))
			{
				return true;
			}

			return false;
		}

		#endregion -- GVL -- 

		#endregion --Methods--
	}
}
