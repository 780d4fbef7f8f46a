/*
 * Connects an edit-parameters view to one CFC element. InitializeView re-fetches the element and
 * maps each declared parameter to a watch box when online, or to null when offline, then hands
 * that map to the view. While online, values read from the PLC are converted to IEC text and
 * compared with the stored parameter values, and the shared prepared-parameter handler for the
 * object is kept in step by adding or clearing pending entries. When the view closes, and before
 * this application logs in, offline edits collected by the view are written back as one compound
 * action. Event subscriptions are always dropped before they are added again, and they are dropped
 * again on close and in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Presenter of the edit parameters view
    /// </summary>
    [TypeGuid("{7330521E-1259-4244-88C1-8A153730A689}")]
    public class CFCParameterPresenter : ICFCParameterPresenter, IDisposable
    {
        #region private vars

        /// <summary>
        /// Set to null by Dispose, which is also how Dispose recognises that it has already run.
        /// </summary>
        ICFCParameterView _view;

        ICFCElement4 _element;
        readonly GfxEdAdapter _gfxEdAdapter;
        readonly string _stInstance;
        readonly bool _bLoggedOut;

        /// <summary>
        /// One entry per non-prepared parameter; the value is null when offline or when no watch
        /// box could be created.
        /// </summary>
        LDictionary<ICFCParameter2, ICFCWatchBox> _parameterToWatchBox = new LDictionary<ICFCParameter2, ICFCWatchBox>();

        /// <summary>
        /// Reverse lookup that lets the shared change handler find the parameter behind a changed
        /// variable reference.
        /// </summary>
        LDictionary<IOnlineVarRef, ICFCParameter2> _onlineVarRefToParameter = new LDictionary<IOnlineVarRef, ICFCParameter2>();

        /// <summary>
        /// Prepared value last seen on each variable reference, used to notice when it turns back
        /// to null.
        /// </summary>
        LDictionary<IOnlineVarRef, object> _onlineVarRefToPreparedValue = new LDictionary<IOnlineVarRef, object>();
        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CFCParameterPresenter()
        {
            // Leaves view, element and adapter unset, so InitializeView throws on the null element
            // check until the other constructor is used.
            IsDisposed = false;
        }

        internal CFCParameterPresenter(ICFCParameterView view, ICFCElement element, GfxEdAdapter gfxEdAdapter)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            if (element == null)
                throw new ArgumentNullException("element");
            if (gfxEdAdapter == null)
                throw new ArgumentNullException("gfxedadapter");
            // The element must implement ICFCElement4, otherwise construction fails with a plain
            // Exception.
            if (!(element is ICFCElement4))
                throw new Exception("ICFCElement4 required");

            _view = view;
            _element = element as ICFCElement4;
            _gfxEdAdapter = gfxEdAdapter;

            // Reads the text at index inputs + outputs + 1; with 2 inputs and 1 output that is
            // Texts[4]. Its text becomes the prefix of every monitored variable path.
            ICFCText text = _element.Texts[_element.Inputs.Count + _element.Outputs.Count + 1] as ICFCText;
            _stInstance = text.Text;
        }

        #endregion

        /// <summary>
        /// Raised after the view has been closed
        /// </summary>
        internal event EventHandler<EventArgs> ViewClosed;

        private void OnOnlineStateChanged(object sender, EventArgs e)
        {
            // Any change of the host's online state rebuilds the watch boxes and re-seeds the
            // pending values from scratch.
            InitializeView();
        }

        /// <summary>
        /// Represents the Id of the element
        /// </summary>
        internal long ElementId
        {
            get { return _element.Id; }
        }

        /// <summary>
        /// Initialize the edit parameters view with the specific parameters of the given element
        /// </summary>
        public void InitializeView()
        {
            if (_element == null)
                throw new Exception("element has not been initialized, yet.");

            // ElementId is evaluated from the old element before the field is replaced. If the
            // lookup yields null, no watch boxes are built, and the next call throws at the null
            // check above.
            _element = Common.GetElementFromObject(_gfxEdAdapter.Host, ElementId);
            _parameterToWatchBox.Clear();

            // Detaching first means repeated calls never leave handlers subscribed twice. Removing
            // a handler that was never added is harmless for C# events.
            DetachFromEvents();

            if (_element != null && _element.Parameters != null)
                InitializeWatchboxesAndParameters();

            AttachToEvents();
        }

        private void InitializeWatchboxesAndParameters()
        {
            // A snapshot of the parameters that implement ICFCParameter2; all other parameters get
            // no entry.
            LList<ICFCParameter2> parameters = new LList<ICFCParameter2>(_element.Parameters.OfType<ICFCParameter2>());

            for (int i = 0; i < parameters.Count; i++)
            {
                ICFCParameter2 param = parameters[i];

                // Prepared parameters are shown through PreparedParameters, not as their own watch
                // boxes.
                if (param.Origin == ParameterOrigin.PreparedParameter)
                    continue;

                WatchBox watchbox = null;
                // Online means the host has a non-empty instance path. Example: instance "fb1" and
                // identifier "x" give "fb1.x", and a pointer parameter gives "fb1.x^" so that the
                // target is monitored.
                if (!string.IsNullOrEmpty(_gfxEdAdapter.Host.OnlineState.InstancePath) && !_bLoggedOut)
                {
                    //Online
                    string stVariable = string.Format("{0}.{1}", _stInstance, param.Identifier);
                    if (param.Type.Class == TypeClass.Pointer)
                        stVariable += "^";
                    //creating the watchbox
                    watchbox = _gfxEdAdapter.InlineMonitoring.GetParameterWatchBox(param, stVariable);

                    if (watchbox != null && watchbox.OnlineVarRef != null)
                    {
                        // Monitoring is resumed before the handler is attached and the mapping is
                        // registered. The current value then seeds the pending prepared values
                        // right away.
                        watchbox.OnlineVarRef.ResumeMonitoring();
                        watchbox.OnlineVarRef.Changed += OnOnlineVarRefChanged;
                        _onlineVarRefToParameter[watchbox.OnlineVarRef] = param;
                        UpdateParameterHandler(param, watchbox.OnlineVarRef);
                    }
                }
                // Null values matter later: ClearPreparedParameters treats any non-null entry as a
                // sign of online mode.
                _parameterToWatchBox[param] = (ICFCWatchBox)watchbox;
            }
            // The view receives the complete map, including the null entries for unmonitored
            // parameters.
            _view.SetParameters(_parameterToWatchBox);
        }

        private void UpdateParameterHandler(ICFCParameter2 parameter, IOnlineVarRef onlineVarRef)
        {
            // Works only on references in state Ok, so faulted or pending reads never change
            // pending values.
            if (parameter == null || onlineVarRef.State != VarRefState.Ok)
                return;

            object onlineValue = onlineVarRef.Value ?? string.Empty;
            if (onlineValue == null)
                return;

            // The pending set is shared per object GUID, so every presenter of the same editor
            // uses the same store.
            IPendingPreparedParameters pendingPreparedParameters = APEnvironment.CFCPreparedParameterHandler.GetOrAddParameter(ObjectGuid);
            string stOnlineValue = GetIECValue(parameter, onlineValue);
            // With no stored value, the online text is compared with the initial value,
            // case-insensitively. It is added as pending when it differs, or when this parameter
            // already has a pending entry, so that entry is refreshed.
            if (string.IsNullOrEmpty(parameter.Value))
            {
                if (parameter.InitialValue == null || !parameter.InitialValue.Equals(stOnlineValue, StringComparison.InvariantCultureIgnoreCase)
                    || pendingPreparedParameters.ParameterIdToValue.Any(p => { return p.Key == parameter.Id; }))
                {
                    pendingPreparedParameters.AddValue(parameter.Id, stOnlineValue, ElementId);
                }
            }
            else
            {
                // Example: stored "5" and online "7" adds a pending "7"; an online "5" removes any
                // pending entry, because nothing would change.
                if (!parameter.Value.Equals(stOnlineValue, StringComparison.InvariantCultureIgnoreCase))
                    pendingPreparedParameters.AddValue(parameter.Id, stOnlineValue, ElementId);
                else
                    pendingPreparedParameters.ClearParameter(parameter.Id);
            }
        }

        /// <summary>
        /// For user-defined types, the alias is resolved through the application's precompile
        /// context to find the base class. For example, an alias of a time type is then formatted
        /// as a duration. Any failure during this falls back to the declared class.
        /// </summary>
        private TypeClass GetEffectiveTypeClass(ICFCParameter param)
        {
            TypeClass effectiveTypeClass = param.Type.Class;
            IUserdefType2 userDef = param.Type as IUserdefType2;
            if (userDef != null)
            {//Alias
                try
                {
                    Guid aguid = Common.GetApplicationGuid(_gfxEdAdapter.Host.ProjectHandle, _gfxEdAdapter.Host.ObjectGuid);
                    ILanguageModelManager21 lmMgr = (ILanguageModelManager21)(APEnvironment.LanguageModelMgr);
                    IPreCompileContext pcContext = lmMgr.GetPrecompileContext(aguid);
                    ISignature signature = pcContext.GetSignature(userDef.NameExpression.ToString());
                    IType baseType = Common.DetermineAliasBaseType(pcContext, signature);
                    if (baseType != null)
                        effectiveTypeClass = baseType.Class;
                }
                catch
                {
                    effectiveTypeClass = param.Type.Class;
                }
            }
            return effectiveTypeClass;
        }

        private string GetIECValue(ICFCParameter parameter, object onlineValue)
        {
            // The converter renders numbers in decimal; the two boolean flags are passed as they
            // are.
            IConverterToIEC converter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Decimal);
            string stOnlineValue = string.Empty;
            if (onlineValue == null)
                return stOnlineValue;

            try
            {
                // For time and date classes the raw value must first parse. If it does not, the
                // result stays empty rather than falling back to ToString.
                TypeClass effectiveTypeClass = GetEffectiveTypeClass(parameter);
                switch (effectiveTypeClass)
                {
                    case TypeClass.Time:
                    case TypeClass.LTime:
                        {
                            long value;
                            // Durations arrive as a long count that the converter turns into IEC
                            // duration text.
                            if (long.TryParse(onlineValue.ToString(), out value))
                                stOnlineValue = converter.GetDuration(value);
                        } break;

                    case TypeClass.TimeOfDay:
                        {
                            DateTime dt;
                            // DateTime.TryParse uses the current culture to read the raw value's
                            // text.
                            if (DateTime.TryParse(onlineValue.ToString(), out dt))
                                stOnlineValue = converter.GetTimeOfDay(dt);
                        } break;

                    case TypeClass.Date:
                        {
                            DateTime dt;
                            if (DateTime.TryParse(onlineValue.ToString(), out dt))
                                stOnlineValue = converter.GetDate(dt);
                        } break;

                    case TypeClass.DateAndTime:
                        {
                            DateTime dt;
                            if (DateTime.TryParse(onlineValue.ToString(), out dt))
                                stOnlineValue = converter.GetDateAndTime(dt);
                        } break;

                    case TypeClass.Enum:
                        {
                            string effectiveNamespace;
                            // Example: namespace "Lib" and value "RED" give "Lib.RED".
                            if (UseQualifiedAccess(parameter, out effectiveNamespace))
                                stOnlineValue = string.Format("{0}.{1}", effectiveNamespace, onlineValue);
                            else
                                stOnlineValue = onlineValue.ToString();
                        } break;

                    default:
                        stOnlineValue = converter.GetLiteralText(onlineValue, effectiveTypeClass);
                        break;
                }
            }
            catch (Exception)
            {
                // Any converter or type-resolution exception yields the raw ToString text instead
                // of an empty string.
                stOnlineValue = onlineValue.ToString();
            }
            return stOnlineValue;
        }

        /// <summary>
        /// Returns a namespace for enum literals. For a compound type name split on dots, only
        /// exactly two parts count: "Lib.Color" gives "Lib", while "A.B.C" gives false. For a
        /// simple name, the parameter's NamespaceLibrary is used when it is non-empty.
        /// </summary>
        private bool UseQualifiedAccess(ICFCParameter parameter, out string stNamespace)
        {
            stNamespace = string.Empty;

            IUserdefType2 udt = parameter.Type as IUserdefType2;
            if (udt != null && udt.NameExpression is ICompoAccessExpression)
            {
                string[] effectiveName = udt.NameExpression.ToString().Split('.');
                if (effectiveName.Length == 2)
                {
                    stNamespace = effectiveName[0];
                    return true;
                }
            }
            else
            {
                ICFCParameter3 param = parameter as ICFCParameter3;
                if (param != null && !string.IsNullOrEmpty(param.NamespaceLibrary))
                {
                    stNamespace = param.NamespaceLibrary;
                    return true;
                }
            }
            return false;
        }

        //Event handling
        private void OnViewClosing(object sender, EventArgs e)
        {
            // Order on close: detach, suspend monitoring when online, save offline edits, then
            // raise ViewClosed. The catch ends the suspend loop at the first failing watch box, so
            // later ones are not suspended.
            DetachFromEvents();
            if (!string.IsNullOrEmpty(_gfxEdAdapter.Host.OnlineState.InstancePath))
            {
                try
                {
                    foreach (ICFCWatchBox watchbox in _parameterToWatchBox.Values)
                    {
                        if (watchbox != null)
                        {
                            watchbox.OnlineVarRef.SuspendMonitoring();
                            watchbox.OnlineVarRef.Changed -= OnOnlineVarRefChanged;
                        }
                    }
                }
                catch { } //RefState of a suspended var could have faulted in the meantime
            }
            // Called in both modes, but it only writes when no instance path is set.
            SaveParameters();

            var eventHandler = ViewClosed;
            if (eventHandler != null)
                eventHandler(this, EventArgs.Empty);
        }

        private void SaveParameters()
        {
            // Only offline edits are written; online values go through the pending prepared
            // parameters instead.
            if (string.IsNullOrEmpty(_gfxEdAdapter.Host.OnlineState.InstancePath))
            {
                try
                {
                    IDictionary<long, string> dict = _view.ChangedParameters;

                    Debug.Assert(dict != null);

                    // Nothing is written when the view reports no changes or the host refuses
                    // modification.
                    if (dict.Any() && _gfxEdAdapter.Host.AttemptToModify())
                    {
                        try
                        {
                            // All parameter changes form one compound action. EndCompoundAction
                            // sits in finally, so the compound is closed even if an action throws.
                            _gfxEdAdapter.Host.BeginCompoundAction();
                            foreach (long parameterId in dict.Keys)
                            {
                                ICFCParameter parameter = _gfxEdAdapter.Host.ImplementationObject.Find(parameterId) as ICFCParameter;
                                string actualValue = dict[parameterId];

                                Debug.Assert(parameter != null);
                                Debug.Assert(actualValue != null);

                                _gfxEdAdapter.Host.PerformAction(new ChangeParameterAction(_gfxEdAdapter.Host, parameter, actualValue, false), true, false, true);
                            }
                        }
                        finally
                        {
                            _gfxEdAdapter.Host.EndCompoundAction();
                        }
                    }
                }
                catch { }
            }
        }

        private void AttachToEvents()
        {
            // The online-manager event is global, so this subscription keeps the presenter
            // reachable until DetachFromEvents runs.
            _view.ViewClosing += OnViewClosing;
            if (_gfxEdAdapter != null && _gfxEdAdapter.Host is CFCEditor)
                ((CFCEditor)_gfxEdAdapter.Host).OnlineStateChanged += OnOnlineStateChanged;

            APEnvironment.OnlineMgr.BeforeApplicationLogin += OnOnlineMgrBeforeApplicationLogin;
        }

        private void OnOnlineMgrBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            // Only logins of the application that owns this editor's object trigger a save of
            // pending offline edits.
            if (e.ObjectGuid == Common.GetApplicationGuid(_gfxEdAdapter.Host.ProjectHandle, _gfxEdAdapter.Host.ObjectGuid))
            {
                SaveParameters();
            }
        }

        private void DetachFromEvents()
        {
            _view.ViewClosing -= OnViewClosing;
            if (_gfxEdAdapter != null && _gfxEdAdapter.Host is CFCEditor)
                ((CFCEditor)_gfxEdAdapter.Host).OnlineStateChanged -= OnOnlineStateChanged;

            APEnvironment.OnlineMgr.BeforeApplicationLogin -= OnOnlineMgrBeforeApplicationLogin;
        }

        private void OnOnlineVarRefChanged(IOnlineVarRef onlineVarRef)
        {
            try
            {
                ICFCParameter2 parameter;
                // The return still runs the finally block, so the dialog's monitoring is refreshed
                // for every change event.
                if (onlineVarRef == null || !_onlineVarRefToParameter.TryGetValue(onlineVarRef, out parameter))
                    return;


                IPendingPreparedParameters pendingPreparedParameters = APEnvironment.CFCPreparedParameterHandler.GetOrAddParameter(ObjectGuid);
                try
                {
                    object preparedValue;
                    // When the reference's prepared value has gone back to null while a non-null
                    // one was remembered, that remembered value is converted and kept as a pending
                    // entry for the parameter.
                    if (onlineVarRef.PreparedValue == null && _onlineVarRefToPreparedValue.TryGetValue(onlineVarRef, out preparedValue) && preparedValue != null)
                    {
                        string stOnlineValue = GetIECValue(parameter, preparedValue);
                        pendingPreparedParameters.AddValue(parameter.Id, stOnlineValue, ElementId);
                    }
                    // Records the current prepared value, null included, for the next change
                    // event.
                    _onlineVarRefToPreparedValue[onlineVarRef] = onlineVarRef.PreparedValue;
                }catch
                {
                } //RefState could faulted in the meantime
            }
            finally //adapt monitor(Init Value etc)
            {
                EditParametersDialog dialog = _view as EditParametersDialog;
                if (dialog != null)
                    dialog.InvalidateMonitoring();
            }
        }

        #region ICFCParameterPresenter Members
        /// <summary>
        /// Returns the GUID of the object of this editor object
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _gfxEdAdapter.Host.ObjectGuid; }
        }

        /// <summary>
        /// Returns the object manager handle
        /// </summary>
        public int ProjectHandle
        {
            get { return _gfxEdAdapter.Host.ProjectHandle; }
        }

        /// <summary>
        /// Gets an enumeration of ICFCParameters for a specified origin
        /// </summary>
        /// <param name="orgin">Interested ParameterOrigin</param>
        /// <returns>Enumeration of ICFCParameters</returns>
        public IEnumerable<ICFCParameter2> GetParameters(ParameterOrigin orgin)
        {
            // Enumeration is deferred: _element is read when the caller iterates, and
            // non-ICFCParameter2 items come out as null. Origins other than these two yield
            // nothing.
            if (orgin == ParameterOrigin.Declaration)
            {
                foreach (ICFCParameter param in _element.Parameters)
                    yield return param as ICFCParameter2;
            }
            else if (orgin == ParameterOrigin.PreparedParameter && _element != null && _element.PreparedParameters != null)
            {
                foreach (ICFCParameter param in _element.PreparedParameters)
                    yield return param as ICFCParameter2;
            }
        }

        private bool Offline
        {
            get
            {
                // Offline when the host has no online application or the logged-out flag is set.
                return _gfxEdAdapter.Host.OnlineState.OnlineApplication == Guid.Empty || _bLoggedOut;
            }
        }
        /// <summary>
        /// Gets an dictionary of prepared parameters, always latest value from server
        /// </summary>
        /// <returns> A IDictionary of parameter and prepared value </returns>
        public IDictionary<long, object> PreparedParameters
        {
            get
            {
                IDictionary<long, object> dict = null;
                IEnumerable<long> parameterIds;
                IPendingPreparedParameters pendingPreparedParameters = APEnvironment.CFCPreparedParameterHandler.GetOrAddParameter(ObjectGuid);

                // Offline, the ids come from the host's prepared parameters for this element;
                // online, they come from the shared pending store.
                if (Offline) //Take values from Gfx
                    parameterIds = _gfxEdAdapter.Host.ParameterImplementationObject.ParameterManager.GetAllParameters(ParameterOrigin.PreparedParameter, _element).Select(p => { return p.Id; });
                else //online
                    parameterIds = pendingPreparedParameters.GetParameters(ElementId);

                foreach (long preparedParameterId in parameterIds)
                {
                    object preparedValue = null;
                    ICFCParameter param = null;
                    // An id is first matched against the declaration parameters. A prepared
                    // parameter is instead mapped to the declaration parameter with the same
                    // identifier. Example: prepared id 42 named "x" and declared id 7 named "x"
                    // give dict[7].
                    if (_element.Parameters != null)
                        param = _element.Parameters.OfType<ICFCParameter>().FirstOrDefault(p => { return p.Id == preparedParameterId; });
                    if (param == null && _element.PreparedParameters != null)
                    {
                        ICFCParameter tmp = _element.PreparedParameters.OfType<ICFCParameter>().FirstOrDefault(p => { return p.Id == preparedParameterId; });
                        if (tmp != null)
                        {
                            if (_element.Parameters != null)
                                param = _element.Parameters.OfType<ICFCParameter>().FirstOrDefault(p => { return p.Identifier == tmp.Identifier; });
                            // Only offline, a matched prepared parameter supplies its stored value
                            // directly.
                            if (Offline && param != null)//Offline Values
                                preparedValue = tmp.Value;
                        }
                    }
                    if (param != null)
                    {
                        // When there is no offline value, the pending store is asked; a missing
                        // entry leaves null in the result.
                        if (preparedValue == null)//no offline value
                            pendingPreparedParameters.ParameterIdToValue.TryGetValue(preparedParameterId, out preparedValue);
                        if (dict == null)
                            dict = new LDictionary<long, object>();
                        dict[param.Id] = preparedValue;
                    }
                }
                // Returns null, not an empty dictionary, when no id matched a parameter.
                return dict;
            }
        }

        public void ClearPreparedParameters()
        {
            // A non-null watch box means the view was built online, so only pending entries for
            // this element are cleared. The ids are copied first so the loop does not enumerate a
            // set that ClearParameter may change.
            if (_parameterToWatchBox.Values.Any(p => { return p != null; }))
            {
                IPendingPreparedParameters pendingPreparedParameters = APEnvironment.CFCPreparedParameterHandler.GetOrAddParameter(ObjectGuid);
                foreach (long parameterId in new LList<long>(pendingPreparedParameters.GetParameters(ElementId)))
                {
                    pendingPreparedParameters.ClearParameter(parameterId);
                }
            }
            else
                _gfxEdAdapter.Host.PerformAction(new ClearParametersAction(_gfxEdAdapter.Host, ElementId, false, true), true, false, true);
            // Offline, the prepared parameters are removed through a host action, and the view
            // refreshes in both cases.
            _view.Refresh();
        }

        /// <summary>
        /// Allows to save prepared parameter. Only possible while Offline
        /// </summary>
        public bool CanSavePreparedParameters
        {
            get
            {
                // True only for CFCEditor hosts that report prepared parameters can be incurred.
                if (_gfxEdAdapter.Host is CFCEditor && ((CFCEditor)_gfxEdAdapter.Host).CanIncurPreparedParameters)
                    return true;
                return false;
            }
        }

        public void SavePreparedParameters()
        {
            if (_gfxEdAdapter.Host is CFCEditor)
            {
                CFCEditor cfcEditor = _gfxEdAdapter.Host as CFCEditor;
                if (cfcEditor.CanIncurPreparedParameters)
                {
                    if (cfcEditor.AttemptToModify())
                    {
                        // After the prepared values are applied, the instance text is updated and
                        // the element is fetched anew, and the view is rebuilt from it.
                        cfcEditor.IncurPreparedParameters();
                        _gfxEdAdapter.HandleInstanceTextChanged(ElementId);
                        _element = _gfxEdAdapter.Host.ParameterImplementationObject.Find(ElementId) as ICFCElement4;
                        InitializeView();
                    }
                }
            }
        }

        public void Dispose()
        {
            // Only the first call does any work, because the view is then null. A presenter
            // created without a view never marks itself disposed.
            if (_view != null)
            {
                DetachFromEvents();
                _view.Close();
                _view.Dispose();
                _view = null;
                IsDisposed = true;
            }
        }

        #endregion

        internal bool IsDisposed { get; set; }
    }
}
