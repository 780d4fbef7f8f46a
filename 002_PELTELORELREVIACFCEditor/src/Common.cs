/*
 * Static helper code for a graphical CFC editor, shared by its editor, layout and online code. It
 * finds a host object's open editor, implementation object or view model from a project handle and
 * object guid. It also answers questions about the items of an implementation object: which
 * connections touch a pin or element, which element feeds an input, and which items form one
 * connected network. Other members resolve texts, signatures and variables through the language
 * model for item info, tooltips, icons and pin order, keep the routing path table in step when
 * connections go away, replace connection mark pairs by direct connections, read drag and drop
 * selection data, and size single-text elements on the grid. Most connection queries rescan the
 * implementation object's Items on every call, and lookups given a force-load flag retry after
 * ForceLoad; the only mutable state is the cached language model builder and the
 * IsAskedForAdvancedRouting flag.
 */
#region Using Directives
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CFCObject;
using KindOfCall = PELTELOR.ElreVia.CFCObject.KindOfCall;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Breakpoints;

using System.Collections.Generic;
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;


#endregion


namespace PELTELOR.ElreVia.CFCEditor
{
    internal abstract partial class Common
    {
        #region Commands

        /// <summary>
        /// Identifiers of editor commands and CFC element kinds, held as static readonly Guid
        /// values so they are built once when the class is first touched and then shared by every
        /// caller that compares against them.
        /// </summary>
        public static readonly Guid GUID_TOOLBOXVIEWFACTORY = new Guid("{1C243B97-28C7-494b-BF6C-4B158342FA86}");
        public static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        public static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
        public static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        public static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        public static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        public static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        public static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
        public static readonly Guid GUID_GOTODEFINITIONCOMMAND = new Guid("{D19A9182-FC62-4EA5-BD01-CAD58E092281}");
        public static readonly Guid GUID_GOTOINSTANCECOMMAND = new Guid("{017B821E-E365-4BB6-9585-E45BA4D33DBA}");
        public static readonly Guid GUID_PAGEORIENTED_CFCIMPLEMENTATIONOBJECT = new Guid("{30124A67-851D-45EB-873A-0374FA1CFA68}");
        public static readonly Guid GUID_POUIMAGEPROPERTY = new Guid("{BB741845-1EC5-4be9-BB0D-2CF7058AF574}");
        public static readonly Guid GUID_CFCBOXELEMENT = new Guid("{F5BECF35-B1F3-4274-B411-81D4B63A1516}");
        public static readonly Guid GUID_CFCCOMPOSERELEMENT = new Guid("{A4751422-6E5B-4ae2-A4E0-8FFF1ADC15A8}");
        public static readonly Guid GUID_CFCCOMMENTELEMENT = new Guid("{3487D131-7FD4-48ac-9E99-9E275C3B8FF8}");
        public static readonly Guid GUID_CFCSINKCONNECTIONMARK = new Guid("{9e94943e-4951-4da7-a4e2-1f1bb71a6228}");
        public static readonly Guid GUID_CFCSOURCECONNECTIONMARK = new Guid("{CFA51168-A508-4D4F-A62D-D65BD44A895B}");
        public static readonly Guid GUID_VAR_IN_OUT_PIN = new Guid("{1570565E-4CD5-490e-9211-F9985790D5DB}");
        public static readonly Guid GUID_PROPERTIES_COMMAND = new Guid("{748E63E2-68E6-4364-B7DC-8C09A4891A15}");

        #endregion

        private const int EXECUTIONPOINT_REACTIVATION_DEFAULT_DELAY = 100;

        #region Fields
        public static readonly string ST_MINIMAL_NUMBER = "minimal_number";
        public static readonly string ST_DEFAULT_NUMBER = "default_number";

        /// <summary>
        /// Base name that GetUniqueConnectionMarkName treats specially: when asked for a unique
        /// name with exactly this base, it hands the job to RoutedConnectionMarkHandler instead of
        /// numbering source marks found in the implementation object.
        /// </summary>
        public static readonly String ST_ROUTED_CONNECTIONMARK_NAME = "RC";
        public static readonly String ST_ROUTED_CONNECTIONMARK_GVL = "GVL_ConnectionMark";
        /// <summary>
        /// Entry in a pin presentation order attribute value that marks where the pins not named in
        /// the list are inserted. LMM4_GetAllVariables compares each trimmed list entry with this
        /// character turned into a string, so only an entry that is exactly "*" counts as the
        /// separator.
        /// </summary>
        private static readonly Char ATTRIBUTE_PIN_ORDER_SEPERATOR = '*';
        /// <summary>
        /// Shadow drawing parameters. The two colors are computed once, at type initialization,
        /// with ControlPaint.LightLight, which returns a much lighter tint of the gray and red base
        /// colors.
        /// </summary>
        public static readonly int SHADOW_DISTANCE = 1;
        public static readonly Color SHADOW_COLOR = ControlPaint.LightLight(Color.Gray);
        public static readonly Color SHADOW_COLLISION_COLOR = ControlPaint.LightLight(Color.Red);
        public static readonly int SHADOW_WIDTH = 3;
        public static readonly Version V3_4_1_0 = new Version(3, 4, 1, 0);

        /// <summary>
        /// Cached language model builder behind LMBuilder. It is created on the first read and
        /// reused afterwards; if the created builder does not implement ILanguageModelBuilder4 the
        /// field stays null, so the next read tries the creation again.
        /// </summary>
        static ILanguageModelBuilder4 s_lmBuilder = null;
        #endregion

        #region Win32 stuff
        /// <summary>
        /// Win32 WaitMessage blocks the calling thread until a new message arrives in its queue.
        /// WaitForCondition calls it between Application.DoEvents calls so its wait loop sleeps
        /// instead of spinning.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "WaitMessage", SetLastError = true)]
        private static extern bool WaitMessage();
        #endregion


        #region Methods
        /// <summary>
        /// The first focused UI element that is a CFCEditor, as UIHelper finds it.
        /// FindSignaturesByName reads it and guards against a null value before asking whether the
        /// editor is excluded from build.
        /// </summary>
        public static CFCEditor FocusedCFCEditor
        {
            get
            {
                return UIHelper.GetFirstFocusedUiElement<CFCEditor>();
            }
        }

        /// <summary>
        /// Returns the implementation editor of the given editor.
        /// </summary>
        /// <param name="editorToCheck">The editor to check</param>
        /// <param name="parentEditorView">Returns the parent editor view, if any</param>
        /// <returns>The inner implementation editor, if any; otherwise null.</returns>
        public static IEditorView GetImplementationEditor(IEditor editorToCheck, out IEditorView parentEditorView)
        {
            // The inner view is found through reflection: a public property named
            // ImplementationEditorView is looked up on the editor's runtime type, so any editor
            // class with such a property works without sharing an interface.
            IEditorView implementationEditor = null;
            parentEditorView = null;

            // Any exception from the lookup or from the property getter is swallowed, leaving both
            // results null.
            try
            {
                PropertyInfo property = editorToCheck.GetType().GetProperty("ImplementationEditorView");
                if (null != property)
                {
                    implementationEditor = property.GetValue(editorToCheck, null) as IEditorView;
                    if (null != implementationEditor)
                    {
                        // The parent is set only after an inner view was found, so a null result
                        // comes with a null parent. A non-null result can still have a null parent
                        // when the outer editor is not an IEditorView.
                        parentEditorView = editorToCheck as IEditorView;
                    }
                }
            }
            catch
            {
            }

            return implementationEditor;
        }

        /// <summary>
        /// Returns the CFC implementation object for given object guid even if the editor is not open. 
        /// </summary>
        /// <param name="projectHandle">The project handle</param>
        /// <param name="objectGuid">POU Object</param>
        /// <returns>Null if not found otherwise the CFC Implementation object.</returns>
        public static ICFCImplementationObject GetImplementationObjectFromOtherObject(int projectHandle, Guid objectGuid)
        {
            // Reads the object through the object manager rather than through an editor, so it
            // works for objects whose editor is closed. The implementation is taken from a
            // property named Implementation found by reflection on the object's runtime type.
            IMetaObject iObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);

            ICFCImplementationObject implementationObject = null;

            // A missing property, a throwing getter, a value that is not an
            // ICFCImplementationObject, or a null returned by GetObjectToRead (dereferenced inside
            // the try) all end with a null result.
            try
            {
                PropertyInfo pi = iObject.Object.GetType().GetProperty("Implementation");

                if (null != pi)
                {
                    implementationObject = pi.GetValue(iObject.Object, null) as ICFCImplementationObject;
                }
            }
            catch { }
            return implementationObject;
        }

        public static ICFCRoutedViewModel GetImplementationViewModelFromObject(int nProjectHandle, Guid gdHost)
        {
            // Only open editors count here: without an open editor for gdHost, with an inner view
            // that is not a CFCEditor, or with a view model that is not an ICFCRoutedViewModel,
            // the result is null.
            IEditor editor = GetOpenEditorFromObject(nProjectHandle, gdHost);
            if (null == editor)
            {
                return null;
            }

            IEditorView dummy;
            // Only the inner view is needed; the parent view returned through the out parameter is
            // discarded.
            IEditorView iev = GetImplementationEditor(editor, out dummy);
            if (iev is CFCEditor)
            {
                CFCEditor cfcEdit = iev as CFCEditor;
                if (null != cfcEdit.ViewModel && cfcEdit.ViewModel is ICFCRoutedViewModel)
                {
                    return cfcEdit.ViewModel as ICFCRoutedViewModel;
                }
            }
            return null;
        }

        internal static ICFCImplementationObject GetImplementationObjectFromObject(int nProjectHandle, Guid gdHost)
        {
            // Prefers the implementation object held by an open CFC editor. Only when no editor is
            // open does it fall back to reading the stored object through
            // GetImplementationObjectFromOtherObject; an open editor whose inner view is not a
            // CFCEditor gives null without that fallback.
            IEditor editor = GetOpenEditorFromObject(nProjectHandle, gdHost);
            if (null == editor)
            {
                return GetImplementationObjectFromOtherObject(nProjectHandle, gdHost);
            }

            IEditorView dummy;
            IEditorView iev = GetImplementationEditor(editor, out dummy);
            if (iev is CFCEditor)
            {
                CFCEditor cfcEdit = iev as CFCEditor;
                if (cfcEdit.ImplementationObject != null)
                {
                    return cfcEdit.ImplementationObject;
                }
            }
            return null;
        }

        private static IEditor GetOpenEditorFromObject(int nProjectHandle, Guid gdHost)
        {
            // An empty guid returns null before the editor manager is asked. With several editors
            // open on the same object, the first one in the array from GetEditors is used.
            if (Guid.Empty == gdHost)
            {
                return null;
            }

            IEditor[] iev = APEnvironment.Engine.EditorManager.GetEditors(nProjectHandle, gdHost);
            // The assertion states that GetEditors returns an array rather than null; for an empty
            // array FirstOrDefault yields null, which callers treat as no open editor.
            System.Diagnostics.Debug.Assert(null != iev);

            return iev.FirstOrDefault();
        }

        public static string GetEditorNameFromObject(int nProjectHandle, Guid gdHost)
        {
            // Returns the stub's object name, or an empty string when the object manager has no
            // stub for the guid.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdHost);
            if (null != stub)
            {
                return stub.Name;
            }
            return String.Empty;
        }

        public static string GetCaptionEditorNameFromObject(int nProjectHandle, Guid gdHost)
        {
            // Unlike GetEditorNameFromObject this needs an open editor: without one, or when the
            // editor is not an IEditorView, the caption is an empty string.
            IEditor iev = GetOpenEditorFromObject(nProjectHandle, gdHost);
            if (!(iev is IEditorView))
            {
                return String.Empty;
            }

            return ((IEditorView)iev).Caption;
        }

        private static string GetTextOfConnectedElemFromSrcConnMark(int nProjectHandle, Guid gdHost, long nConnectedSrcConnMarkId)
        {
            // Looks up the source connection mark with the given id in gdHost's implementation and
            // returns the "<element text>.<pin name>" text of an element connected to the mark's
            // first input. An empty string comes back when the implementation or element is
            // missing, when the id is not a source connection mark, or when that input has no
            // connection.
            ICFCImplementationObject impObj = GetImplementationObjectFromObject(nProjectHandle, gdHost);
            if (null == impObj)
            {
                return String.Empty;
            }

            ICFCElement8 srcElem = impObj.Find(nConnectedSrcConnMarkId) as ICFCElement8;
            if (null == srcElem || !RoutedConnectionMarkHandler.ElemIsSourceConnectionMark(srcElem))
            {
                return String.Empty;
            }

            // get text of the corresponding sink connection mark
            string[] stResults = GetTextOfConnectedElemFromConnection(nProjectHandle, gdHost, srcElem.Inputs[0].Id);
            if (stResults.Length == 0)
            {
                return String.Empty;
            }
            return stResults[0];
        }

        private static string[] GetTextOfConnectedElemFromConnection(int nProjectHandle, Guid gdHost, long nPinId)
        {
            // Collects one text per connection at the pin. GetAssociatedConnections is called with
            // bIncludeCurroptedConnections true, so connections with a missing end are included;
            // for those the other pin is null and GetTextFromOwnerObject yields an empty string.
            LList<String> result = new LList<string>();

            ICFCImplementationObject impObj = GetImplementationObjectFromObject(nProjectHandle, gdHost);
            if (null == impObj)
            {
                return result.ToArray();
            }

            ICFCPin sinkPin = impObj.Find(nPinId) as ICFCPin;
            Debug.Assert(null != sinkPin);
            ICFCPin outputPin = null;

            foreach (ICFCConnection conn in GetAssociatedConnections(impObj, sinkPin, true))
            {
                // A connection can touch the pin at either end: when the pin is its destination,
                // the source pin is the other end, otherwise the destination pin is.
                outputPin = (nPinId == conn.DestinationPinId) ? conn.SourcePin : conn.DestinationPin;
                result.Add(Common.GetTextFromOwnerObject(outputPin));
            }
            return result.ToArray();
        }

        private static string GetTextFromOwnerObject(ICFCPin pin)
        {
            if (null == pin)
                return String.Empty;

            ICFCElement owner = (ICFCElement)((null != pin.OwningList) ? pin.OwningList.Owner : null);
            Debug.Assert(null != owner);

            // Elements with a single text, such as inputs and outputs, use that text instead.
            int nElementTextIndex = owner.Inputs.Count + owner.Outputs.Count;
            string result = (nElementTextIndex < owner.Texts.Count) ? ((ICFCText)owner.Texts[nElementTextIndex]).Text : ((ICFCText)owner.Texts[0]).Text;
            // The pin's direction name is the default pin part of the result; it is replaced for
            // boxes, selectors and composers below.
            string var = pin.Direction.ToString();
            Guid ownerType = TypeGuidAttribute.FromObject(owner).Guid;
            if (ownerType == APEnvironment.CFCBoxElementTypeGuid || ownerType == APEnvironment.CFCSelectorElementTypeGuid || ownerType == APEnvironment.CFCComposerElementTypeGuid)
            {
                ICFCText txt = null;

                // For boxes, selectors and composers, an input's text sits at its input index and
                // an output's text at Inputs.Count plus its output index. A non-empty pin text
                // becomes the pin part; an empty one keeps the direction name and, when that pin
                // list holds more than one pin, appends the index. Example: the second of three
                // unnamed inputs gives "Input[1]".
                int index = owner.Inputs.IndexOf(pin);
                int length = owner.Inputs.Count;
                if (index >= 0)
                {
                    txt = owner.Texts[index] as ICFCText;
                }
                else if (owner.Outputs.IndexOf(pin) >= 0)
                {
                    index = owner.Outputs.IndexOf(pin);
                    length = owner.Outputs.Count;
                    txt = owner.Texts[owner.Inputs.Count + index] as ICFCText;
                }

                if (!String.IsNullOrEmpty(txt.Text))
                    var = txt.Text;
                else if (length > 1)
                    var = var + "[" + index.ToString() + "]";
            }
            // The result has the form "<element text>.<pin name>".
            return result + "." + var;
        }


        /// <summary>
        /// Returns true if the option "explicit execution order" is explicitly set to false.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public static bool CanUseAutomaticOrderByDataFlow(int nProjectHandle, Guid objectGuid)
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0))
            {
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    Debug.Assert(mos != null, "mos is null.");

                    ICFCProperty property = mos.GetProperty(APEnvironment.CFCPropertyTypeGuid) as ICFCProperty;
                    if (null != property)
                    {
                        if (property.UseExplicitExecutionOrder.HasValue)
                        {
                            return !(property.UseExplicitExecutionOrder.Value);
                        }
                    }
                    //primary project could be null when stand alone editor opens .libcfc files
                    if (APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != nProjectHandle)
                    {
                        return false;
                    }
                    return true;

                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if the option "explicit execution order" is explicitly set to true
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public static bool UseLegacyExecutionOrder(int nProjectHandle, Guid objectGuid)
        {
            // Uses the same checks as CanUseAutomaticOrderByDataFlow but returns the explicit
            // value itself, and every fallback returns true: old compilers, objects that do not
            // exist and objects without an explicit setting. For a primary-project object without
            // a setting, both methods return true.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0))
            {
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    Debug.Assert(mos != null, "mos is null.");

                    ICFCProperty property = mos.GetProperty(APEnvironment.CFCPropertyTypeGuid) as ICFCProperty;
                    if (null != property)
                    {
                        if (property.UseExplicitExecutionOrder.HasValue)
                        {
                            return property.UseExplicitExecutionOrder.Value;
                        }
                    }
                    return true;
                }
            }
            return true;
        }

        public static bool IsEditingCFCObject
        {
            get
            {
                IEditorView iev = APEnvironment.Engine.Frame.EditorViewInFront;
                // Both a foremost editor view and an existing object are required. The check works
                // on the stub's EmbeddedObjectTypes, while EditedCFCObject reads the object and
                // inspects its embedded instances.
                if (null != iev && APEnvironment.ObjectMgr.ExistsObject(iev.Editor.ProjectHandle, iev.Editor.ObjectGuid))
                {
                    IMetaObjectStub os = APEnvironment.ObjectMgr.GetMetaObjectStub(iev.Editor.ProjectHandle, iev.Editor.ObjectGuid);
                    Debug.Assert(null != os);
                    Type[] eot = os.EmbeddedObjectTypes;
                    if (null != eot)
                    {
                        foreach (Type type in eot)
                        {
                            if (typeof(ICFCImplementationObject).IsAssignableFrom(type))
                                return true;
                        }
                    }
                }
                return false;
            }
        }

        public static ICFCImplementationObject EditedCFCObject
        {
            get
            {
                // Returns the first embedded object of the foremost editor's object that is a CFC
                // implementation. The result is null when no view is in front or no embedded
                // object qualifies; unlike IsEditingCFCObject, it does not first check that the
                // object exists.
                IEditorView iev = APEnvironment.Engine.Frame.EditorViewInFront;
                if (null != iev)
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(iev.Editor.ProjectHandle, iev.Editor.ObjectGuid);
                    Debug.Assert(null != mo);
                    IEmbeddedObject[] eo = mo.Object.EmbeddedObjects;
                    if (null != eo)
                    {
                        foreach (IEmbeddedObject obj in eo)
                        {
                            if (obj is ICFCImplementationObject)
                                return (ICFCImplementationObject)obj;
                        }
                    }
                }
                return null;
            }
        }

        internal static Pen GetPenForConnection(ICFCMonitoringConnection connection, GfxEdAdapter ad)
        {
            // Picks a monitoring pen for a connection; null tells the caller to keep its normal
            // pen. With an online reference: a flow-control reference not yet reached paints gray;
            // a reached one in state Ok paints by its value; a Bool connection in state Ok paints
            // by value. Without a reference, a Bool connection with an offline Value paints by
            // that value.
            Pen penToUse = null;

            if (connection.OnlineVarRef != null)
            {
                // Monitoring is resumed for every connection that has a reference, before any
                // color check, including those that end up with no pen.
                connection.OnlineVarRef.ResumeMonitoring();
                // if we are handling a flow-control connection and the execution point hasn`t 
                // reached the current flow control element yet, we`ll highlight the connection to be not active.
                if (connection.OnlineVarRef is IOnlineVarRef5 &&
                    (connection.OnlineVarRef as IOnlineVarRef5).FlowControl &&
                    !(connection.OnlineVarRef as IOnlineVarRef5).Reached)
                {
                    penToUse = new Pen(Color.Gray);
                }
                else if (connection.OnlineVarRef is IOnlineVarRef5 &&
                    (connection.OnlineVarRef as IOnlineVarRef5).FlowControl &&
                    (connection.OnlineVarRef as IOnlineVarRef5).Reached &&
                    connection.OnlineVarRef.State == VarRefState.Ok)
                {
                    // bool.TryParse accepts "True" or "False" in any letter case, so the value's
                    // ToString must produce such text. A value printed as "1" or "0" does not
                    // parse and falls to the default pen in this branch.
                    bool bValue;
                    if (bool.TryParse(connection.OnlineVarRef.Value.ToString(), out bValue))
                        penToUse = (bValue) ? ad.CstPaintColorItems.PenCommonMonitoringBoolTrue : ad.CstPaintColorItems.PenCommonMonitoringBoolFalse;
                    else
                        penToUse = ad.CstPaintColorItems.PenCommonDefaultPinsAndConnections;
                }
                else if (connection.TypeClass == TypeClass.Bool && connection.OnlineVarRef.State == VarRefState.Ok)
                {
                    // Here a value that does not parse leaves penToUse null, unlike the
                    // flow-control branch above, which falls back to the default pen.
                    bool bValue;
                    if (bool.TryParse(connection.OnlineVarRef.Value.ToString(), out bValue))
                        penToUse = (bValue) ? ad.CstPaintColorItems.PenCommonMonitoringBoolTrue : ad.CstPaintColorItems.PenCommonMonitoringBoolFalse;
                }
            }
            else if (connection.TypeClass == TypeClass.Bool && connection.Value != null)
            {
                bool bValue;
                if (bool.TryParse(connection.Value.ToString(), out bValue))
                    penToUse = (bValue) ? ad.CstPaintColorItems.PenCommonMonitoringBoolTrue : ad.CstPaintColorItems.PenCommonMonitoringBoolFalse;
            }
            return penToUse;
        }

        internal static void SetPinPen(GfxEdAdapter adapter, ICFCConnection connection, Pen pen)
        {
            // Gives the pin cells at both ends of the connection the same pen, so both pins are
            // drawn like the connection. Ends whose cell is missing or not a CFCPinCell are left
            // alone, and a null connection changes nothing.
            if (connection != null)
            {
                CFCPinCell pinSourceCell = adapter.GetCellForItem(connection.SourcePinId) as CFCPinCell;
                if (pinSourceCell != null)
                    pinSourceCell.Pen = pen;

                CFCPinCell pinDestCell = adapter.GetCellForItem(connection.DestinationPinId) as CFCPinCell;
                if (pinDestCell != null)
                    pinDestCell.Pen = pen;
            }
        }

        /// <summary>
        /// Returns all connections which are linked to the given pin.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Raised when any of the parameters is null</exception>
        /// <param name="implObj">The imlementation object</param>
        /// <param name="pin">The pin</param>
        /// <returns>The collection of connections</returns>
        internal static IList<ICFCConnection> GetAssociatedConnections(ICFCImplementationObject implObj, ICFCPin pin, bool bIncludeCurroptedConnections = false)
        {
            // Linear scan over all items of the implementation object. By default a connection is
            // skipped when either of its end pins is null; with bIncludeCurroptedConnections true
            // such connections are returned as well. The pin itself is not null-checked: a null
            // pin matches connections that have a null end.
            if (null == implObj)
                throw new System.ArgumentNullException("implObj");

            LList<ICFCConnection> list = new LList<ICFCConnection>();
            foreach (ICFCItem item in implObj.Items)
            {
                ICFCConnection conn = item as ICFCConnection;
                // Pins are compared by reference, so a connection whose pin objects are not set
                // does not match here even when its ids do; IsConnected compares ids instead.
                if (null != conn && (conn.SourcePin == pin || conn.DestinationPin == pin))
                {
                    if (!bIncludeCurroptedConnections)
                    {
                        if (conn.SourcePin != null && conn.DestinationPin != null)
                        {
                            list.Add(conn);
                        }
                    }
                    else
                    {
                        list.Add(conn);
                    }
                }
            }
            return list;
        }


        /// <summary>
        /// Returns all connections which are linked to the given pin.
        /// </summary>
        /// <param name="implObj">The imlementation object</param>
        /// <param name="pin">The pin</param>
        /// <param name="list">The list that contains all associated connections</param>
        private static void LoadConnectionsFromImplementationObject(ICFCImplementationObject implObj, ICFCPin pin, LList<ICFCConnection> list)
        {
            // Appends to the list passed in rather than replacing its content. Unlike the default
            // GetAssociatedConnections, connections with a missing end pin are kept as long as
            // their other end is the given pin.
            foreach (var itemElement in implObj.Items.OfType<ICFCConnection>())
            {
                ICFCConnection connection = itemElement;

                if (null != connection)
                {
                    if (connection.SourcePin == pin || connection.DestinationPin == pin)
                    {
                        list.Add(connection);
                    }
                }
            }

        }


        /// <summary>
        /// Return the connected source pin from an ICFCPin.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Raised when any of the parameters is null</exception>
        /// <param name="implObj">The implementation object of this embedded object</param>
        /// <param name="pin">Ths pin</param>
        /// <returns>The connected source pin</returns>
        internal static ICFCPin GetConnectedSourcePin(ICFCImplementationObject implObj, ICFCPin pin)
        {
            if (null == implObj)
                throw new System.ArgumentNullException("implObj");
            if (null == pin)
                throw new System.ArgumentNullException("pin");

            ICFCPin resultPin = null;
            // Only complete connections are considered, because false is passed for
            // bIncludeCurroptedConnections.
            IList<ICFCConnection> associatedConnections = GetAssociatedConnections(implObj, pin, false);

            if (associatedConnections != null)
            {
                // A result comes only from exactly one connection; a pin with none, or with
                // several (such as an output feeding several inputs), gives null. For an input pin
                // this is the pin feeding it; for an output pin with a single connection it is the
                // pin itself, because the connection's source is returned whichever end matched.
                if (associatedConnections.Count == 1)
                {
                    if (associatedConnections[0].SourcePin != null)
                    {
                        resultPin = associatedConnections[0].SourcePin;
                    }
                    else
                    {
                        resultPin = implObj.Find(associatedConnections[0].SourcePinId) as ICFCPin;
                    }
                }
            }
            return resultPin;

        }


        /// <summary>
        /// Return the connected source element from an ICFCPin.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Raised when any of the parameters is null</exception>
        /// <param name="implObj">The implementation object of this embedded object</param>
        /// <param name="pin">Ths pin</param>
        /// <returns>The connected source element</returns>
        internal static ICFCItem4 GetConnectedInputItem(ICFCImplementationObject implObj, ICFCPin pin)
        {
            if (null == implObj)
                throw new System.ArgumentNullException("implObj");
            if (null == pin)
                throw new System.ArgumentNullException("pin");

            ICFCItem4 resultItem = null;
            // Uses the same single-connection rule as GetConnectedSourcePin, but returns the item
            // owning the source pin; an owner that is not an ICFCItem4 gives null.
            IList<ICFCConnection> associatedConnections = GetAssociatedConnections(implObj, pin, false);

            if (associatedConnections != null)
            {
                if (associatedConnections.Count == 1)
                {
                    if (associatedConnections[0].SourcePin != null)
                    {
                        resultItem = associatedConnections[0].SourcePin.OwningList.Owner as ICFCItem4;
                    }
                    else
                    {
                        resultItem = implObj.Find(associatedConnections[0].SourcePinId).OwningList.Owner as ICFCItem4;
                    }
                }
            }
            return resultItem;
        }

        private static void MakeNetwork(ICFCItem item, int nNetworkNumber, LDictionary<long, int> itemIdToNetworkNumber, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
        {
            // Depth-first flood fill: stamps the item with nNetworkNumber, then recurses into
            // every element connected at one of its inputs or outputs whose number is still
            // negative. Items that are not elements, such as connections, get a number but are not
            // expanded. The recursion gets as deep as the longest chain of newly reached elements.
            Debug.Assert(null != item);
            Debug.Assert(null != itemIdToNetworkNumber);

            // Marking before recursing keeps cycles from looping: an element reached a second time
            // already has a number of at least 0 and is skipped by the checks below.
            itemIdToNetworkNumber[item.Id] = nNetworkNumber;

            if (item is ICFCElement)
            {
                ICFCElement element = (ICFCElement)item;
                for (int i = 0; i < element.Inputs.Count; ++i)
                {
                    ICFCElement connectedElement = GetElementConnectedAtInput(element, i, inputPinIdsToOutputPinIds, implObj);
                    if (null != connectedElement)
                    {
                        if (itemIdToNetworkNumber[connectedElement.Id] < 0)
                        {
                            MakeNetwork(connectedElement, nNetworkNumber, itemIdToNetworkNumber, inputPinIdsToOutputPinIds, implObj);
                        }
                    }
                }
                for (int i = 0; i < element.Outputs.Count; ++i)
                {
                    foreach (ICFCElement connectedElement in GetElementsConnectedAtOutput(element, i, inputPinIdsToOutputPinIds, implObj))
                    {
                        if (itemIdToNetworkNumber[connectedElement.Id] < 0)
                        {
                            MakeNetwork(connectedElement, nNetworkNumber, itemIdToNetworkNumber, inputPinIdsToOutputPinIds, implObj);
                        }
                    }
                }
            }
        }

        private static ICFCElement GetElementConnectedAtInput(ICFCElement element, int nInput, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
        {
            Debug.Assert(null != element);
            Debug.Assert(0 <= nInput);
            Debug.Assert(nInput < element.Inputs.Count);
            Debug.Assert(null != inputPinIdsToOutputPinIds);
            Debug.Assert(null != implObj);

            // Resolves input nInput through the input-to-output pin map built in SeperateNetworks.
            // The result is the element owning the feeding output pin, or null when the input is
            // unconnected, the output pin no longer resolves, or it has no owning list.
            ICFCPin inPin = element.Inputs[nInput] as ICFCPin;
            if (null == inPin)
            {
                return null;
            }
            long nConnectedToOutPinId;
            if (!inputPinIdsToOutputPinIds.TryGetValue(inPin.Id, out nConnectedToOutPinId))
            {
                return null;
            }
            // implObj.Find resolves ids to items; an id that no longer resolves to a pin ends the
            // lookup with null.
            ICFCPin outPin = implObj.Find(nConnectedToOutPinId) as ICFCPin;
            if (null == outPin || null == outPin.OwningList)
            {
                return null;
            }
            return outPin.OwningList.Owner as ICFCElement;
        }

        private static IEnumerable<ICFCElement> GetElementsConnectedAtOutput(ICFCElement element, int nOutput, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
        {
            Debug.Assert(null != element);
            Debug.Assert(0 <= nOutput);
            Debug.Assert(nOutput < element.Outputs.Count);
            Debug.Assert(null != inputPinIdsToOutputPinIds);
            Debug.Assert(null != implObj);

            // The map is keyed by input pin, so finding the consumers of one output needs a scan
            // over all entries; each call costs time in proportion to the number of mapped
            // connections. One output can feed several inputs, hence a list.
            LList<ICFCElement> result = new LList<ICFCElement>();

            ICFCPin outPin = element.Outputs[nOutput] as ICFCPin;
            if (null != outPin)
            {
                foreach (KeyValuePair<long, long> keyAndValue in inputPinIdsToOutputPinIds)
                {
                    long nInPinId = keyAndValue.Key;
                    long nOutPinId = keyAndValue.Value;

                    if (nOutPinId == outPin.Id)
                    {
                        ICFCPin inPin = implObj.Find(nInPinId) as ICFCPin;
                        if (null != inPin && null != inPin.OwningList && inPin.OwningList.Owner is ICFCElement)
                        {
                            result.Add((ICFCElement)inPin.OwningList.Owner);
                        }
                    }
                }
            }
            return result;
        }

        internal static IEnumerable<IEnumerable<ICFCItem>> SeperateNetworks(ICFCImplementationObject impl)
        {
            // Splits an implementation object into groups of items linked by complete connections.
            // It maps each destination pin id to its source pin id, sets every non-page item to
            // -1, flood-fills from each item still at -1 with MakeNetwork, and buckets items by
            // number without connections and pages. Empty buckets are skipped; because of yield,
            // nothing runs until enumeration starts.
            LDictionary<long, long> inputPinIdsToOutputPinIds = new LDictionary<long, long>();
            foreach (ICFCItem item in impl.Items)
            {
                if (item is ICFCConnection)
                {
                    ICFCPin somein = ((ICFCConnection)item).SourcePin;
                    ICFCPin someOut = ((ICFCConnection)item).DestinationPin;
                    if (null != somein && null != someOut)
                    {
                        // The key is the connection's destination pin id and the value its source
                        // pin id. Each destination pin keeps one entry; a second connection into
                        // the same pin overwrites the first.
                        inputPinIdsToOutputPinIds[someOut.Id] = somein.Id;
                    }
                }
            }

            LDictionary<long, int> itemIdToNetworkNumber = new LDictionary<long, int>();
            int nNetworkNumber = 0;

            foreach (ICFCItem item in impl.Items)
            {
                if (!(item is ICFCPage))
                {
                    // -1 marks an item without a network number yet; pages are kept out of the
                    // map, so they are never grouped.
                    itemIdToNetworkNumber[item.Id] = -1;
                }
            }

            foreach (ICFCItem item in impl.Items)
            {
                if (!(item is ICFCPage) && itemIdToNetworkNumber[item.Id] < 0)
                {
                    MakeNetwork(item, nNetworkNumber, itemIdToNetworkNumber, inputPinIdsToOutputPinIds, impl);
                    // Connection items also start their own numbers, since MakeNetwork never
                    // reaches them from elements. Example with items in the order A, B, connection
                    // A-B, C: A gets 0 and B gets 0 through recursion, the connection gets 1, C
                    // gets 2, so nNetworkNumber ends at 3.
                    ++nNetworkNumber;
                }
            }

            LList<ICFCItem>[] networkLists = new LList<ICFCItem>[nNetworkNumber];
            foreach (KeyValuePair<long, int> keyAndValue in itemIdToNetworkNumber)
            {
                // Every number from 0 to nNetworkNumber - 1 was given to at least one item, so
                // every bucket gets created here.
                if (null == networkLists[keyAndValue.Value])
                    networkLists[keyAndValue.Value] = new LList<ICFCItem>();
                ICFCItem item = impl.Find(keyAndValue.Key);
                // Connections are dropped when filling the buckets; a number that only a
                // connection received therefore leaves an empty bucket, which the Count filter
                // below removes. In the example above the result is the groups {A, B} and {C}.
                if (!(item is ICFCConnection) && !(item is ICFCPage))
                {
                    networkLists[keyAndValue.Value].Add(item);
                }
            }

            foreach (LList<ICFCItem> network in networkLists.Where(p => p.Count > 0))
            {
                yield return network;
            }
        }


        /// <summary>
        /// Returns the TypeClass of a CFC connection
        /// </summary>    
        /// <param name="host">The IHost of the CFC file</param>
        /// <param name="pcc">The precompile context or anything else that can identify an identifier</param>
        /// <param name="stPOU">The POU to check</param>
        /// <param name="stSubName">The sub POU name</param>
        /// <param name="connection">The CFC connection to evaluate</param>
        /// <returns>Returns the TypeClass</returns>
        internal static TypeClass? GetTypeClass(IHost host, IPreCompileContext pcc, ICFCConnection connection, string stPOU, string stSubName)
        {
            // Type class of the connection's first expression. An expression that is null or
            // contains "???" gives TYPE_NONE. If the precompile context knows the expression's
            // type, that type's class is returned; otherwise the class is inferred from the source
            // element's statement, and stays null when the source, its owner or its statement is
            // missing.
            TypeClass? typeClass = null;
            string expression = connection.GetExpression(0);
            if (null == expression || expression.Contains("???"))
            {
                return TypeClass.TYPE_NONE;
            }

            IIdentifierInfo[] result = pcc.GetIdentifierInfo(host.ObjectGuid, expression);


            // No declaration was found in any pou. It can be the case of a constant not declared in the global variables list.
            // In this case, the type corresponds to the type of the source of the connection.
            if (null == result || (null != result && (0 == result.Length || null == result[0].Type)))
            {
                // When the connection's source pin object is not set, its id is resolved through
                // the host's implementation object.
                ICFCPin source = (null == connection.SourcePin) ? host.ImplementationObject.Find(connection.SourcePinId) as ICFCPin : connection.SourcePin;
                try
                {
                    if (null != source)
                    {
                        ICFCItem5 owner = (null != source && null != source.OwningList ? source.OwningList.Owner as ICFCItem5 : null);
                        if (null != owner && !String.IsNullOrEmpty(owner.FullStatementsNotImplicit))
                        {
                            // The source's statement text is parsed as the right side of an
                            // assignment to a dummy variable: for statement S the parsed text is "
                            // dummyCFCLazyInference := " followed by S and a line break, and the
                            // parser infers the dummy's type from S.
                            LStringBuilder sb = new LStringBuilder(" dummyCFCLazyInference := ");
                            sb.AppendLine(owner.FullStatementsNotImplicit);
                            IDeclarationInfo[] declInfo = pcc.ParseForUnknownIdentifiers(sb.ToString(), stPOU, stSubName);
                            if (null != declInfo && declInfo.Length > 0)
                            {
                                // The derived type class of the last declaration info entry is the
                                // result; an exception during parsing turns the result into
                                // TYPE_NONE.
                                typeClass = declInfo[declInfo.Length - 1].DerivedType.Class;
                            }
                        }
                    }

                }
                catch (Exception)
                {
                    typeClass = TypeClass.TYPE_NONE;
                }
            }
            else
            {
                typeClass = result[0].Type.Class;
            }
            return typeClass;
        }

        /// <summary>
        /// Returns a list of ICFCConnection, which are linked to something in the given element.
        /// </summary>    
        /// <exception cref="System.ArgumentNullException">Raised when any of the parameters is null</exception>
        /// <param name="implObj">The implementation object</param>
        /// <param name="element">The element to check</param>
        /// <returns>The connections</returns>
        internal static IList<ICFCConnection> GetAssociatedConnections(ICFCImplementationObject implObj, ICFCElement element)
        {
            // Matches connections by the identity of the owning pin list rather than by pin, so
            // any pin of the element qualifies, at either end of the connection. A connection with
            // one missing end still matches through its other end.
            if (null == implObj)
                throw new System.ArgumentNullException("implObj");
            if (null == element)
                throw new System.ArgumentNullException("element");

            LList<ICFCConnection> returnConnections = new LList<ICFCConnection>();
            foreach (ICFCConnection item in implObj.Items.OfType<ICFCConnection>())
            {
                ICFCConnection conn = item;
                if (null != conn)
                {
                    if ((null != conn.SourcePin && conn.SourcePin.OwningList == element.Outputs)
                        || (null != conn.SourcePin && conn.SourcePin.OwningList == element.Inputs)
                        || (null != conn.DestinationPin && conn.DestinationPin.OwningList == element.Outputs)
                        || (null != conn.DestinationPin && conn.DestinationPin.OwningList == element.Inputs))
                    {
                        returnConnections.Add(conn);
                    }
                }
            }
            return returnConnections;
        }

        public static void DrawLineMessageIndication(Graphics g, Pen pen, Rectangle rect)
        {
            // Draws two lines across the rectangle's full width. Rectangle.Bottom is Y + Height,
            // one row below the rectangle, so Bottom - 1 is the last row inside and Bottom - 3 the
            // third-last, leaving one empty row between the lines.
            g.DrawLine(pen, rect.Left, rect.Bottom - 3, rect.Right, rect.Bottom - 3);
            g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
        }

        public static void DrawWavyMessageIndication(Graphics g, Pen pen, Rectangle rect)
        {
            // Zigzag along the row Bottom - 2, repeated every 4 pixels: each period rises one
            // pixel over one pixel, then falls two pixels over two pixels. Example with Left 10
            // and Bottom 20: segments (10,18)-(11,17) and (11,17)-(13,19), then the next period
            // starts at x 14.
            int nY = rect.Bottom - 2;
            for (int nX = rect.Left; nX < rect.Right; nX += 4)
            {
                g.DrawLine(pen, nX, nY, nX + 1, nY - 1);
                g.DrawLine(pen, nX + 1, nY - 1, nX + 3, nY + 1);
            }
        }


        /// <summary>
        /// Returns true if the pin is connected otherwise false.
        /// </summary>    
        /// <exception cref="System.ArgumentNullException">Raised when any of the parameters is null</exception>
        /// <param name="implObj">The implementation object</param>
        /// <param name="pin">The pin to check</param>
        /// <returns>Returns true if the pin is connected otherwise false.</returns>
        public static bool IsConnected(ICFCImplementationObject implObj, ICFCPin pin)
        {
            if (null == implObj)
                throw new System.ArgumentNullException("implObj");
            if (null == pin)
                throw new System.ArgumentNullException("pin");

            // Compares pin ids rather than pin references, so a connection counts even when its
            // pin objects are not set; the scan stops at the first match.
            foreach (ICFCItem item in implObj.Items)
            {
                ICFCConnection conn = item as ICFCConnection;
                if (null != conn)
                {
                    if (conn.SourcePinId == pin.Id || conn.DestinationPinId == pin.Id)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the most left pin, which means its an output pin
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Raised when any of the parameters is null</exception>
        /// <param name="implObj">The implementation object</param>
        /// <param name="pin">The pin to check</param>
        /// <returns>Returns the most left pin, which means its an output pin</returns>
        internal static ICFCPin GetSourcePin(ICFCImplementationObject implObj, ICFCPin pin)
        {
            if (null == implObj)
                throw new System.ArgumentNullException("implObj");
            if (null == pin)
                throw new System.ArgumentNullException("pin");

            // Returns the source pin object of the first connection whose destination id equals
            // the pin's id. The result is null when the pin is not a destination of any
            // connection, or when that connection's source pin object is not set.
            foreach (ICFCItem item in implObj.Items)
            {
                ICFCConnection conn = item as ICFCConnection;
                if (null != conn && conn.DestinationPinId == pin.Id)
                {
                    return conn.SourcePin;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns true if the pin is physical connected with two elements. Only then flow control graph connections are important.
        /// </summary>    
        /// <exception cref="System.ArgumentNullException">Raised when any of the parameters is null</exception>
        /// <param name="implObj">The implementation object</param>
        /// <param name="pin">The pin to check</param>
        /// <returns>Returns true if the pin is physical connected with two elements</returns>
        public static bool IsConnectedWithTwoElements(ICFCImplementationObject implObj, ICFCPin pin)
        {

            if (null == implObj)
                throw new System.ArgumentNullException("implObj");
            if (null == pin)
                throw new System.ArgumentNullException("pin");

            // For each complete connection at the pin, looks at the pin at the far end and returns
            // true as soon as that pin's owner is an ICFCElement.
            IList<ICFCConnection> connections = GetAssociatedConnections(implObj, pin, false);
            if (connections != null)
            {
                foreach (ICFCConnection conn in connections)
                {
                    if ((pin.Id == conn.DestinationPinId ? conn.SourcePin.OwningList.Owner as ICFCElement : conn.DestinationPin.OwningList.Owner as ICFCElement) != null)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if the pin is connected with a normal connection mark.
        /// </summary>    
        /// <exception cref="System.ArgumentNullException">Raised when any of the parameters is null</exception>
        /// <param name="implObj">The implementation object</param>
        /// <param name="pin">The pin to check</param>
        /// <returns>Returns true if the pin is connected with a connection mark</returns>
        public static bool IsConnectedWithNormalConnectionMark(ICFCImplementationObject implObj, ICFCPin pin)
        {
            if (null == implObj)
                throw new System.ArgumentNullException("implObj");
            if (null == pin)
                throw new System.ArgumentNullException("pin");

            // True when a complete connection at the pin ends at a source connection mark whose
            // IsRoutedOver2Editors is false.
            IList<ICFCConnection> connections = GetAssociatedConnections(implObj, pin, false);
            if (connections != null)
            {
                foreach (ICFCConnection conn in connections)
                {
                    // Only the destination end is inspected: for a connection whose destination is
                    // this pin, the judgement rests on this pin's own owner.
                    ICFCElement destElem = conn.DestinationPin.OwningList.Owner as ICFCElement;

                    if (destElem != null
                        && TypeGuidAttribute.FromObject(destElem).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid
                        && destElem is ICFCElement8
                        && !(destElem as ICFCElement8).IsRoutedOver2Editors)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Returns true if the connection is connected between the remote source connection mark and the sink.
        /// </summary>    
        /// <exception cref="System.ArgumentNullException">Raised when the implementation object is null</exception>
        /// <param name="implObj">The implementation object</param>
        /// <param name="connection">The connection to check</param>
        /// <returns>Returns true if the connection ends at a remote source connection mark</returns>
        public static bool ConnectionIsWithRemoteSourceConnectionMark(ICFCImplementationObject implObj, ICFCConnection connection)
        {
            // A null connection gives false instead of an exception. Both ends are resolved by id,
            // so the check works when the pin objects on the connection are not set.
            if (null == implObj)
                throw new System.ArgumentNullException("implObj");

            if (null == connection)
                return false;

            ICFCPin srcPin = implObj.Find(connection.SourcePinId) as ICFCPin;
            if (null == srcPin)
                return false;

            ICFCPin destPin = implObj.Find(connection.DestinationPinId) as ICFCPin;
            if (null == destPin)
                return false;

            // The source must be an output and the destination an input; after that, the result is
            // true only when the destination's owner is a source connection mark with
            // IsRoutedOver2Editors set.
            if (srcPin.Direction != PinDirection.Output)
                return false;

            if (destPin.Direction != PinDirection.Input)
                return false;

            ICFCElement8 destElement = destPin.OwningList.Owner as ICFCElement8;
            if (null == destElement)
                return false;

            return (TypeGuidAttribute.FromObject(destElement).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid && destElement.IsRoutedOver2Editors);
        }

        public static bool IsHidden(IVariable variable)
        {
            // A null variable counts as hidden, the same as a variable carrying the hide
            // attribute.
            if (null == variable)
                return true;
            return variable.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE);
        }

        public static Icon GetIcon(IIdentifierInfo iii)
        {
            if (null == iii)
                throw new System.ArgumentNullException("iii");

            // The variable flag is checked first, so an identifier that is both a variable and a
            // signature gets a variable icon; with neither flag set the result is null.
            if ((iii.Flags & IdentifierInfoFlag.Variable) != 0)
                return GetIcon(iii.Variable);
            else
                if ((iii.Flags & IdentifierInfoFlag.Signature) != 0)
                    return GetIcon(iii.Signature);
            return null;
        }

        private static Icon GetIcon(ISignature signature)
        {
            // Finds the signature's precompile context to tell which project owns the object: an
            // empty LibraryPath means the primary project, otherwise the project whose Id equals
            // the path, ignoring case. The object's stub in that project is asked for an icon with
            // false and, if none, with true. Without a matching project the handle stays -1, and
            // any exception in the lookup gives null.
            if (null == signature)
                return null;

            IPreCompileContext ppc;
            APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out ppc);
            // Without a precompile context the owning project cannot be determined, so no icon is
            // returned.
            if (null == ppc)
                return null;
            int projectHandle = -1;
            string libid = ppc.LibraryPath;
            if (null == libid || 0 == libid.Length)
            {
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                IProject[] projects = APEnvironment.Engine.Projects.Projects;
                Debug.Assert(null != projects);
                foreach (IProject project in projects)
                {
                    if (0 == String.Compare(project.Id, libid, StringComparison.OrdinalIgnoreCase))
                    {
                        projectHandle = project.Handle;
                        break;
                    }
                }
            }

            try
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, signature.ObjectGuid);
                Debug.Assert(null != mos);
                Icon icon = APEnvironment.Engine.Frame.GetIconForObject(mos, false);
                if (null == icon)
                    icon = APEnvironment.Engine.Frame.GetIconForObject(mos, true);
                return icon;
            }
            catch
            {
                return null;
            }
        }

        private static Icon GetIcon(IVariable variable)
        {
            if (null == variable)
                return null;

            // Picks an embedded icon resource by the first matching flag, in the fixed order
            // input, output, in-out, static, temp, enumeration, then the property attribute, where
            // a transition property is checked before a plain one; anything else gets the general
            // variable icon. A variable flagged both Input and Static therefore shows the input
            // icon.
            if (variable.GetFlag(VarFlag.Input))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarInputSmall.ico");
            if (variable.GetFlag(VarFlag.Output))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarOutputSmall.ico");
            if (variable.GetFlag(VarFlag.InOut))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarInOutSmall.ico");
            if (variable.GetFlag(VarFlag.Static))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarStatSmall.ico");
            if (variable.GetFlag(VarFlag.Temp))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarTempSmall.ico");
            if (variable.GetFlag(VarFlag.IsEnumeration))
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.EnumSmall.ico");
            if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
                    return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.TransitionSmall.ico");
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.PropertySmall.ico");
            }
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.CFCEditor.Resources.VarSmall.ico");
        }

        internal static IEnumerable<ISignature2> FindSignaturesByName(int nProjectHandle, Guid callingObjectGuid, string stName, bool bForceLoadLibraries)
        {
            // Tries up to four searches, each only when the ones before found nothing: the normal
            // search; for a focused CFC editor excluded from build, a search with Guid.Empty as
            // extra argument; for a dotted name, a search with its prefix replaced by the name
            // GetTypePrefix resolves; and with bForceLoadLibraries, the Guid.Empty search after
            // ForceLoad. The result can be null or empty.
            IEnumerable<ISignature2> result = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, callingObjectGuid, stName).OfType<ISignature2>();

            CFCEditor cfcEdit = FocusedCFCEditor;
            if (null == result || !result.Any())
            {
                //search in the builtin libraries if nothing is found on the standard search path
                if (null != cfcEdit && cfcEdit.IsExcludedFromBuild)
                {
                    result = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, Guid.Empty, callingObjectGuid, stName).OfType<ISignature2>();
                }
            }
            // dotIndex > 0 requires a dot after the first character; a leading dot or no dot skips
            // the prefix retry.
            int dotIndex = stName.LastIndexOf('.');
            if (null == result || !result.Any())
            {
                if (dotIndex > 0)
                {
                    try
                    {
                        // Example: for stName "inst.Method", stFB is "inst"; if GetTypePrefix
                        // resolves "inst" to an identifier named N, the search is repeated with
                        // "N.Method". Replace substitutes every occurrence of stFB in stName, not
                        // only the prefix; any exception here is ignored.
                        string stFB = stName.Substring(0, dotIndex);
                        string stNewAlias = String.Empty;
                        string prefix = GetTypePrefix(stName, callingObjectGuid);
                        if (!String.IsNullOrEmpty(prefix))
                        {
                            stNewAlias = stName.Replace(stFB, prefix);
                            result = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, callingObjectGuid, stNewAlias).OfType<ISignature2>();
                        }
                    }
                    catch { }
                }
            }
            // The force-load retry passes Guid.Empty, like the build-excluded search, not the form
            // used by the first search.
            if ((null == result || !result.Any()) && bForceLoadLibraries)
            {

                ForceLoad();
                result = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, Guid.Empty, callingObjectGuid, stName).OfType<ISignature2>();
            }
            return result;
        }

        internal static string GetTypePrefix(string stTypeString, Guid callingObjectGuid)
        {
            // Looks up the part before the last dot as an identifier in the calling object's
            // precompile context and returns the name reported for the first match when that match
            // has a type. An empty string comes back when there is no dot, the dot is the first
            // character, no context is found or the first match has no type.
            int iLast = stTypeString.LastIndexOf('.');
            if (iLast > 0)
            {
                string stCheck = stTypeString.Substring(0, iLast);
                IPreCompileContext iPCC;
                APEnvironment.LanguageModelMgr.FindSignature(callingObjectGuid, out iPCC);
                if (null != iPCC)
                {
                    IIdentifierInfo[] idInfo = iPCC.GetIdentifierInfo(callingObjectGuid, stCheck);
                    if (null != idInfo && idInfo.Length > 0)
                    {

                        IIdentifierInfo iIdentifier = idInfo[0];
                        if (null != iIdentifier && null != iIdentifier.Type)
                        {
                            return iIdentifier.Name;
                        }
                    }
                }
            }
            return String.Empty;;
        }

        /// <summary>
        /// The cells must already be selected.
        /// </summary>
        internal static bool CanPrepareBoxForForce(GfxEdAdapter adapter)
        {
            if (null == adapter)
                return false;
            if (0 == adapter.SelectedItems.Length)
                return false;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
                return false;
            
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0))
            {
                foreach (long id in adapter.SelectedItems)
                {
                    ICFCElement6 element6 = adapter.Host.ImplementationObject.Find(id) as ICFCElement6;
                    if (null != element6)
                    {
                        if (!element6.CanForceValue)
                            return false;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        internal static bool CanForceValue(GfxEdAdapter adapter)
        {
            if (null == adapter)
                return false;

            if (1 == adapter.SelectedItems.Length && 
                !String.IsNullOrEmpty(adapter.Host.OnlineState.InstancePath)
                && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0))
            {
                foreach (long idAt in adapter.SelectedItems)
                {
                    ICFCItem item = adapter.Host.ImplementationObject.Find(idAt);

                    ICFCPin pin = item as ICFCPin;
                    if (null != pin)
                    {
                        if (PinDirection.Input == pin.Direction)
                        {
                            ICFCElement6 element = (null != pin.OwningList) ? pin.OwningList.Owner as ICFCElement6 : null;
                            if (null != element)
                            {
                                Guid elementType = TypeGuidAttribute.FromObject(element).Guid;

                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0)
                                        && elementType == APEnvironment.CFCBoxElementTypeGuid
                                        && element.KindOfCall == KindOfCall.DisabledField)
                                {
                                    return true;
                                }
                                else if (elementType == APEnvironment.CFCBoxElementTypeGuid
                                    && element.KindOfCall == KindOfCall.DisabledField
                                    && element.Forced)
                                {
                                    return true;
                                }
                            }
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        internal static ISignature2 FindSignature(Guid guidObject, out IPreCompileContext precom, bool bForceLoadLibraries)
        {
            // Looks the signature up by object guid; a result that is not an ISignature2 counts as
            // a miss. On a miss with bForceLoadLibraries, ForceLoad completes loading and the
            // lookup is repeated once, so precom comes from whichever call ran last.
            ISignature2 result = APEnvironment.LanguageModelMgr.FindSignature(guidObject, out precom) as ISignature2;
            if (null == result && bForceLoadLibraries)
            {

                ForceLoad();
                result = APEnvironment.LanguageModelMgr.FindSignature(guidObject, out precom) as ISignature2;
            }
            return result;
        }

        internal static IVariable2[] LMM4_GetAllVariables(ISignature2 sign, bool bForceLoadLibraries)
        {
            // Returns the signature's variables reordered for pin presentation: inputs and in-outs
            // first, then outputs, then everything else. Each of the first two groups follows its
            // order attribute when the signature has one, and otherwise keeps the order the
            // language model returned. An empty first fetch is repeated after ForceLoad when
            // bForceLoadLibraries is set; a null fetch is returned as null.
            IVariable2[] reval = APEnvironment.LanguageModelMgr.GetAllVariables(sign);

            if ((null == reval || reval.Length == 0) && bForceLoadLibraries)
            {
                ForceLoad();
                reval = APEnvironment.LanguageModelMgr.GetAllVariables(sign);
            }


            // The input attribute comes first in this array, which is what puts input pins before
            // output pins in the result.
            string[] orderAttributes = new string[] { CFCEditorAttributeProvider.ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS.Name, CFCEditorAttributeProvider.ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS.Name };


            if (null != reval)
            {
                LList<IVariable2> orderedResult = new LList<IVariable2>(reval.Length);
                IEnumerable<IVariable2> inputsAndInOut = reval.Where(p => p.GetFlag(VarFlag.Input) || p.GetFlag(VarFlag.InOut));
                IEnumerable<IVariable2> outputs = reval.Where(p => p.GetFlag(VarFlag.Output));
                IEnumerable<IVariable2> other = reval.Where(p => !p.GetFlag(VarFlag.Input) && !p.GetFlag(VarFlag.InOut) && !p.GetFlag(VarFlag.Output));

                foreach (string order in orderAttributes)
                {
                    IList<string> orderedNames;
                    IEnumerable<IVariable2> allVariables = (order == CFCEditorAttributeProvider.ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS.Name) ? inputsAndInOut : outputs;
                    // Names in the attribute are matched against OrgName ignoring case, and
                    // unknown names are skipped. The "*" entry inserts, at its position, the
                    // group's variables not named anywhere in the list. Example: inputs A, B, C
                    // with order "C,*" give C, A, B; order "C" gives the same, because without a
                    // separator the unnamed variables are appended at the end.
                    if (GetPinOrderFromAttribute(sign, order, out orderedNames))
                    {
                        foreach (string variableName in orderedNames)
                        {
                            if (variableName == ATTRIBUTE_PIN_ORDER_SEPERATOR.ToString())
                            {
                                InsertUndefinedVariables(orderedResult, allVariables, orderedNames);
                            }
                            else
                            {
                                IVariable2 currentVar = allVariables.FirstOrDefault(p => p.OrgName.Equals(variableName, StringComparison.InvariantCultureIgnoreCase));
                                if (null != currentVar)
                                    orderedResult.Add(currentVar);
                            }
                        }
                        //if no seperator was present, make sure all defined variables are added.
                        if (orderedNames.IndexOf(ATTRIBUTE_PIN_ORDER_SEPERATOR.ToString()) < 0)
                        {
                            InsertUndefinedVariables(orderedResult, allVariables, orderedNames);
                        }
                    }
                    else
                    {
                        orderedResult.AddRange(allVariables);
                    }
                }
                // Variables that are neither input, in-out nor output follow at the end in their
                // original order.
                orderedResult.AddRange(other);
                return orderedResult.ToArray();
            }


            return reval;
        }

        private static void InsertUndefinedVariables(LList<IVariable2> orderedResult, IEnumerable<IVariable2> allVariables, IList<string> orderedNames)
        {
            // Appends, in their original order, the group's variables whose OrgName does not
            // appear in orderedNames, compared ignoring case.
            orderedResult.AddRange(allVariables.Where(p => !orderedNames.Any(q => q.Equals(p.OrgName, StringComparison.InvariantCultureIgnoreCase)))); ;
        }

        internal static bool GetPinOrderFromAttribute(ISignature sign, string stAttributeName, out IList<string> orderedNames)
        {
            // Returns false when the signature is null or lacks the attribute; orderedNames is
            // then an empty list, never null.
            orderedNames = new LList<string>();

            if (null == sign || !sign.HasAttribute(stAttributeName))
                return false;

            string value = sign.GetAttributeValue(stAttributeName);

            try
            {
                // Entries are trimmed but not filtered: "B, A ,*" gives "B", "A", "*", and "A,,B"
                // gives an empty middle entry that matches no variable. An empty value gives one
                // empty entry and true; a null value throws in Split, which the catch turns into
                // false.
                foreach (string orderValue in value.Split(','))
                {
                    orderedNames.Add(orderValue.Trim());
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        private static void ForceLoad()
        {
            // Works on the primary project whatever project handle the caller searched in, then
            // processes the queued library precompile contexts. Callers use it as the last step
            // before repeating a lookup that found nothing.
            APEnvironment.ObjectMgr.FinishLoadProject(APEnvironment.Engine.Projects.PrimaryProject.Handle);

            APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
        }

        internal static Operator GetOperator(string stString)
        {
            // Recognizes two token shapes and returns Nop for anything else, including an empty
            // string. Exactly one identifier token whose operator is not Range returns the
            // operator the scanner assigns to it. Exactly two identifier tokens, a Range operator
            // followed by a To operator, return Range.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stString, false, false, false, false);
            IToken token;
            IToken tokenNext = null;
            IToken tokenAfterNext = null;

            // Each GetNext fills the out token; the lookahead stops at Eof, so at most three
            // tokens are read.
            scanner.GetNext(out token);
            if (token.Type != TokenType.Eof)
            {
                scanner.GetNext(out tokenNext);
                if (tokenNext.Type != TokenType.Eof)
                {
                    scanner.GetNext(out tokenAfterNext);
                }
            }

            if (token.Type == TokenType.Identifier &&
                scanner.GetOperator(token) != Operator.Range &&
                tokenNext != null && tokenNext.Type == TokenType.Eof)
            {
                return scanner.GetOperator(token);
            }
            else if (token.Type == TokenType.Identifier &&
                scanner.GetOperator(token) == Operator.Range &&
                tokenNext != null && tokenNext.Type == TokenType.Identifier &&
                scanner.GetOperator(tokenNext) == Operator.To &&
                tokenAfterNext != null && tokenAfterNext.Type == TokenType.Eof)
            {
                return scanner.GetOperator(token);
            }
            else
            {
                return Operator.Nop;
            }
        }

        public static string GetVariableToDeclare(string stDeclarationText, out IType type)
        {
            // Parses the text as a variable declaration list and returns the variable name only
            // when the list holds exactly one declaration naming exactly one variable. type is set
            // as soon as one declaration statement is found, so a declaration with two names
            // returns an empty string but still a type.
            type = null;

            // Trimming and then appending the ';' when missing makes input with or without the
            // final semicolon parse the same.
            string stTemp = stDeclarationText.Trim();
            if (!stTemp.EndsWith(";"))
            {
                stTemp += ";";
            }

            IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(stTemp, false, false, false, false);
            IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser3;

            if (null != parser)
            {
                ISequenceStatement state = parser.ParseVariableDeclarationList() as ISequenceStatement;

                if (null != state && state.Statements.Length == 1)
                {
                    IVariableDeclarationStatement declarationStatement = state.Statements[0] as IVariableDeclarationStatement;
                    if (null != declarationStatement)
                    {
                        type = declarationStatement.DeclaredType;
                        IExpression[] identifierlist = declarationStatement.VariableNames;
                        if (null != identifierlist && identifierlist.Length == 1 && identifierlist[0] is IVariableExpression)
                        {
                            return ((IVariableExpression)identifierlist[0]).Name;
                        }
                    }
                }
            }

            return String.Empty;
        }

        internal static ICFCPin GetFreeInput(ICFCImplementationObject implObj, ICFCElement element)
        {
            // Returns the first input in list order without a complete connection. An input whose
            // only connections have a missing end counts as free, because the default
            // GetAssociatedConnections overload leaves such connections out.
            Debug.Assert(null != implObj);
            Debug.Assert(null != element);

            foreach (ICFCPin pin in element.Inputs)
            {
                IList<ICFCConnection> linkedConnections = GetAssociatedConnections(implObj, pin);
                if (null == linkedConnections || 0 == linkedConnections.Count)
                {
                    return pin;
                }
            }
            return null;
        }

        internal static ICFCPin GetFreeOutput(ICFCImplementationObject implObj, ICFCElement element)
        {
            // Same rule as GetFreeInput, applied to the element's outputs.
            Debug.Assert(null != implObj);
            Debug.Assert(null != element);

            foreach (ICFCPin pin in element.Outputs)
            {
                IList<ICFCConnection> linkedConnections = GetAssociatedConnections(implObj, pin);
                if (null == linkedConnections || 0 == linkedConnections.Count)
                {
                    return pin;
                }
            }
            return null;
        }

        internal static ICFCText GetTextForPin(ICFCPin pin)
        {
            // Maps a pin to the text that names it. For boxes, selectors and composers, the pin's
            // index in Inputs, or Inputs.Count plus its index in Outputs, selects the text; input
            // and output elements use their single text. Other element kinds, and pins in neither
            // list, give null. Example: the first output of a box with 3 inputs uses Texts[3].
            ICFCElement owner = (ICFCElement)((null != pin.OwningList) ? pin.OwningList.Owner : null);
            if (null == owner)
            {
                return null;
            }

            Guid ownerType = TypeGuidAttribute.FromObject(owner).Guid;

            if (ownerType == APEnvironment.CFCBoxElementTypeGuid || ownerType == APEnvironment.CFCSelectorElementTypeGuid || ownerType == APEnvironment.CFCComposerElementTypeGuid)
            {
                ICFCText txt = null;
                {
                    if (owner.Inputs.IndexOf(pin) >= 0)
                    {
                        txt = owner.Texts[owner.Inputs.IndexOf(pin)] as ICFCText;
                    }
                    else if (owner.Outputs.IndexOf(pin) >= 0)
                    {
                        txt = owner.Texts[owner.Inputs.Count + owner.Outputs.IndexOf(pin)] as ICFCText;
                    }
                }
                return txt;
            }
            else if (ownerType == APEnvironment.CFCInputElementTypeGuid || ownerType == APEnvironment.CFCOutputElementTypeGuid)
            {
                return (ICFCText)owner.Texts[0];
            }
            
            return null;
        }

        internal static ICFCPin GetPinForText(ICFCText boxtext)
        {
            // Reverse of GetTextForPin: the text's index picks an input below Inputs.Count, an
            // output below Inputs.Count + Outputs.Count, and null beyond that, where the element's
            // own texts sit. Example: for a box with 2 inputs and 2 outputs, index 3 maps to
            // Outputs[1] and index 4 to null. An input element's text maps to its first output, an
            // output element's text to its first input.
            if (null == boxtext)
                return null;

            ICFCElement owner = (ICFCElement)((null != boxtext.OwningList) ? boxtext.OwningList.Owner : null);
            if (null == owner)
            {
                return null;
            }

            Guid ownerType = TypeGuidAttribute.FromObject(owner).Guid;
            if (ownerType == APEnvironment.CFCBoxElementTypeGuid || ownerType == APEnvironment.CFCSelectorElementTypeGuid || ownerType == APEnvironment.CFCComposerElementTypeGuid)
            {
                ICFCPin txt = null;
                // Texts is searched by the text's id; -1 means the text is not in its owner's
                // list.
                int nIndex = owner.Texts.IndexOf(boxtext.Id);
                if (nIndex == -1)
                {
                    return null;
                }

                if (nIndex < owner.Inputs.Count)
                {
                    txt = owner.Inputs[nIndex] as ICFCPin;
                }
                else if (nIndex >= owner.Inputs.Count && nIndex < (owner.Inputs.Count + owner.Outputs.Count))
                {
                    txt = owner.Outputs[nIndex - owner.Inputs.Count] as ICFCPin;
                }
                else
                {
                    return null;
                }
                return txt;
            }
            else if (ownerType == APEnvironment.CFCInputElementTypeGuid)
            {
                return (ICFCPin)owner.Outputs[0];
            }
            else if (ownerType == APEnvironment.CFCOutputElementTypeGuid)
            {
                return (ICFCPin)owner.Inputs[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The item info of the variable that the expression reaches (or, without a variable, of
        /// the signature): the expression as local instance path, a text naming the variable with
        /// its type and comment, the variable's type and the namespace of the context.
        /// </summary>
        internal static ItemInfo GetItemInfo(IPreCompileContext pcc, ISignature signature, IVariable variable, string stExpression)
        {
            // The info text is "name: type", with the variable's comment after a CRLF when it has
            // one, and OrgName is preferred over Name. Without a variable, the text is the
            // signature's name or, if there is no signature either, the expression itself, and the
            // type stays null. QualifiedOnly is read only from contexts implementing
            // IPreCompileContext12.
            string stInfo;
            IType type = null;
            if (null != variable)
            {
                type = variable.Type;
                stInfo = String.Format("{0}: {1}", variable.OrgName ?? variable.Name, variable.Type);
                if (!String.IsNullOrEmpty(variable.Comment))
                    stInfo += "\r\n" + variable.Comment;
            }
            else
            {
                stInfo = (null != signature) ? (signature.OrgName ?? signature.Name) : stExpression;
            }
            string stNamespace = (null != pcc) ? pcc.Namespace : null;
            bool bQualifiedOnly = pcc is IPreCompileContext12 && ((IPreCompileContext12)pcc).QualifiedAccessOnly;
            return new ItemInfo(stExpression, stInfo, type, stNamespace, bQualifiedOnly);
        }

        /// <summary>
        /// Milliseconds to wait between disabling and enabling a breakpoint again, so that the
        /// controller leaves the execution point before the breakpoint is active again.
        /// </summary>
        internal static int DetermineBPReactivationDelay(IBP breakpoint)
        {
            // The value depends only on whether a breakpoint is given: 100 for any breakpoint, 0
            // for null.
            return (null != breakpoint) ? BP_REACTIVATION_DELAY : 0;
        }

        private const int BP_REACTIVATION_DELAY = 100;

        internal static ItemInfo GetItemInfoForPin(IPreCompileContext pcc, ICFCPin pin, Guid objectGuid, int projectHandle)
        {
            // Goes through the pin's naming text, so pins of element kinds without such a text
            // give null.
            ItemInfo itemInfo = null;
            ICFCText text = GetTextForPin(pin);
            if (null != text)
            {
                itemInfo = GetItemInfoForText(pcc, text, objectGuid, projectHandle);
            }
            return itemInfo;
        }

        internal static ItemInfo GetItemInfoForRoutedConnectionMark(IPreCompileContext pcc, ICFCElement8 element, Guid objectGuid, int nProjectHandle)
        {                
            // Handles source and sink marks only. It resolves the mark's global variable name in
            // the context, then keeps the item info's instance path, type, namespace and qualified
            // flag but replaces the info text with a tooltip listing the routed partners from
            // CreateRoutedConnectionMarkInfo. A new tooltip service is created on every call, with
            // its comment size limits from ToolTipCommentSizeCallback.
            if (null == element)
                return null;

            Guid guidElementType = TypeGuidAttribute.FromObject(element).Guid;
            if (guidElementType == APEnvironment.CFCSourceConnectionMarkTypeGuid
                || guidElementType == APEnvironment.CFCSinkConnectionMarkTypeGuid)
            {
                ISignature anchorSignature;
                // The expression resolved here is the mark's routed global variable name, not the
                // mark's text.
                IVariable variable = Common.FindVariableByExpressionText(pcc, element.RoutedConnMarkGlobalVariableName, objectGuid, out anchorSignature);
                if (null == variable)
                    return null;
                ItemInfo itemInfo = Common.GetItemInfo(pcc, anchorSignature, variable, element.RoutedConnMarkGlobalVariableName);

                string stInfoText = CreateRoutedConnectionMarkInfo(element, variable, nProjectHandle);
                var toolTipService = APEnvironment.CreateToolTipService();
                toolTipService.SetToolTipCommentSizeCallback(ToolTipCommentSizeCallback);
                string stToolTip = toolTipService.CreateInfoToolTip(stInfoText);

                return new ItemInfo(itemInfo.LocalInstancePath, stToolTip, itemInfo.Type, itemInfo.Namespace, itemInfo.QualifiedOnly);
            }

            return null;
        }

        private static void ToolTipCommentSizeCallback(out int? nCommentWidth, out int? nCommentHeight)
        {
            // Reads two optional integers from the CFCEditor section of the OEM customization;
            // each value stays null when its key is absent.
            nCommentWidth = null;
            nCommentHeight = null;

            if (APEnvironment.Engine.OEMCustomization.HasValue("CFCEditor", "MaxTooltipCommentLength"))
            {
                nCommentWidth = APEnvironment.Engine.OEMCustomization.GetIntValue("CFCEditor", "MaxTooltipCommentLength");
            }

            if (APEnvironment.Engine.OEMCustomization.HasValue("CFCEditor", "MaxTooltipCommentRowCount"))
            {
                nCommentHeight = APEnvironment.Engine.OEMCustomization.GetIntValue("CFCEditor", "MaxTooltipCommentRowCount");
            }
        }

        internal static IType GetItemInfoTypeForSpecialConnections(IPreCompileContext pcc, ICFCPin pinSrc, ICFCPin pinDest, IHost host, PinDirection direction)
        {
            // Derives a type by parsing element statements. For Output, the source element's full
            // statement is assigned to a placeholder named __test and the derived type of the
            // first declaration info is returned. For Input, the source's statement is replaced by
            // __test inside the destination's statement, so the placeholder's type is inferred
            // from how the destination uses it. Missing owners or an empty parse give null.
            if (direction == PinDirection.Output)
            {
                // The null-conditional access covers a pin without an owning list; an owner that
                // is not an ICFCItem5 also gives null.
                ICFCItem5 item = ((null != pinSrc) ? pinSrc.OwningList?.Owner : null) as ICFCItem5;
                if (null == item)
                    return null;
                IDeclarationInfo info = pcc.ParseForUnknownIdentifiers(String.Format("{0} := {1}", "__test",item.FullStatementsNotImplicit), host.ImplementationObject.OwnerObject.MetaObject.Name, String.Empty)?.FirstOrDefault();
                if (null != info)
                {
                    return info.DerivedType;                    
                }
            }
            else if (direction == PinDirection.Input)
            {
                ICFCItem5 itemSource = ((null != pinSrc) ? pinSrc.OwningList?.Owner : null) as ICFCItem5;
                ICFCItem5 itemDest = ((null != pinDest) ? pinDest.OwningList?.Owner : null) as ICFCItem5;
                if (null == itemSource || null == itemDest)
                    return null;
                // Example: a destination statement D(S) with source statement S becomes D(__test).
                // String.Replace substitutes every occurrence of the source's text, not only the
                // first.
                string stFullStatment = itemDest.FullStatementsNotImplicit.Replace(itemSource.FullStatementsNotImplicit, "__test");

                IDeclarationInfo info = pcc.ParseForUnknownIdentifiers(stFullStatment, host.ImplementationObject.OwnerObject.MetaObject.Name, String.Empty)?.FirstOrDefault();
                if (null != info)
                {
                    return info.DerivedType;
                }
            }
            return null;
        }

        internal static bool CheckHasElementAnyConnection(ICFCImplementationObject impl, ICFCElement element)
        {
            // True as soon as one input or output pin has a complete connection; inputs are
            // checked before outputs. A null element gives false, while a null impl throws from
            // GetAssociatedConnections once a pin is checked.
            if (element == null) return false;

            foreach (ICFCPin innerPin in element.Inputs)
            {
                if (GetAssociatedConnections(impl, innerPin).Any())
                {
                    return true;
                }
            }

            foreach (ICFCPin innerPin in element.Outputs)
            {
                if (GetAssociatedConnections(impl, innerPin).Any())
                {
                    return true;
                }
            }

            return false;
        }


        internal static string CreateRoutedConnectionMarkInfo(ICFCElement8 element, IVariable variable, int nProjectHandle)
        {
            // For a source mark, adds one formatted line per connection of each sink mark found by
            // RoutedConnectionMarkHandler, naming the sink's host object and the element at the
            // sink's first output. For a sink mark, a single line names the source's host object
            // and the element feeding the source mark. Each line includes the variable's type; a
            // null element or variable gives an empty string.
            StringBuilder sb = new StringBuilder();
            if (null != element && null != variable)
            {
                if (RoutedConnectionMarkHandler.ElemIsSourceConnectionMark(element))
                {
                    ICFCElement8[] sinkElements = RoutedConnectionMarkHandler.GetAllSinkConnections(element);
                    for (int i = 0; i < sinkElements.Length; i++)
                    {
                        // A sink can belong to another host object, identified by
                        // ConnectedSinkHostGuid; that object's name and the texts of the elements
                        // at the sink's first output fill the format.
                        string info = GetEditorNameFromObject(nProjectHandle, sinkElements[i].ConnectedSinkHostGuid);
                        string[] conns = GetTextOfConnectedElemFromConnection(nProjectHandle, sinkElements[i].ConnectedSinkHostGuid, sinkElements[i].Outputs[0].Id);
                        for (int j = 0; j < conns.Length; ++j)
                        {
                            sb.Append(String.Format(Strings.RCMRoutedConnectionMarkInfoSource, info, conns[j], variable.Type.ToString()));
                            sb.Append(Environment.NewLine);
                        }
                    }
                    // Removes exactly one trailing Environment.NewLine, the one appended after the
                    // last line; with no lines the builder is empty and nothing is removed.
                    if (sb.Length > 0)
                        sb.Remove(sb.Length - Environment.NewLine.Length, Environment.NewLine.Length);
                }
                else
                {
                    string info = GetEditorNameFromObject(nProjectHandle, element.ConnectedSourceHostGuid);
                    string conn = GetTextOfConnectedElemFromSrcConnMark(nProjectHandle, element.ConnectedSourceHostGuid, element.ConnectedSrcConnMarkId);
                    sb.Append(String.Format(Strings.RCMRoutedConnectionMarkInfoSink, info, conn, variable.Type.ToString()));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Static, so the flag is shared by all editors in the process.
        /// </summary>
        internal static bool IsAskedForAdvancedRouting { get; set; }

        internal static bool CheckUserForAdvancedRoutingExplicit()
        {
            // Shows an OK-only prompt, then turns off the AdviseAdvancedRouting option; the method
            // returns true no matter how the prompt was closed. The last argument is a key string
            // passed to the message service.
            APEnvironment.MessageService.Prompt(Strings.ExplicitAdvancedRoutingInfoText, PromptChoice.OK, PromptResult.OK, "CFCEditorShowExplicitAdvancedRoutingText");
            OptionsHelper.AdviseAdvancedRouting = false;
            return true;
        }

        internal static ItemInfo GetItemInfoForText(IPreCompileContext pcc, ICFCText text, Guid objectGuid, int projectHandle)
        {
            // Resolves item info for a text inside an element. Box, selector and composer texts
            // are split into the type text, a box's optional instance text, and pin texts; input
            // and output elements resolve their text directly; routed connection marks go to
            // GetItemInfoForRoutedConnectionMark; other marks and other elements give null.
            ICFCElement owner = (ICFCElement)((null != text.OwningList && text.OwningList.Owner is ICFCElement) 
                                                                    ? text.OwningList.Owner : null);
            if (null == owner)
            {
                return null;
            }

            Guid ownerType = TypeGuidAttribute.FromObject(owner).Guid;

            if (ownerType == APEnvironment.CFCBoxElementTypeGuid || ownerType == APEnvironment.CFCSelectorElementTypeGuid || ownerType == APEnvironment.CFCComposerElementTypeGuid)
            {
                ICFCText firstText = null;
                ICFCText typeText = null;

                // The type text sits at Inputs.Count + Outputs.Count for boxes, at 0 for selectors
                // and at Inputs.Count for composers.
                if (ownerType == APEnvironment.CFCBoxElementTypeGuid)
                {
                    firstText = owner.Texts[owner.Inputs.Count + owner.Outputs.Count] as ICFCText;
                }
                else if (ownerType == APEnvironment.CFCSelectorElementTypeGuid)
                {
                    firstText = owner.Texts[0] as ICFCText;
                }
                else if (ownerType == APEnvironment.CFCComposerElementTypeGuid)
                {
                    firstText = owner.Texts[owner.Inputs.Count] as ICFCText;
                }
                string stCheck1 = (null != firstText) ? firstText.Text : null;

                // The instance text exists only when Texts has more entries than pins plus one.
                // Example: a box with 2 inputs and 1 output has its type at Texts[3] and, when
                // Texts.Count is at least 5, its instance at Texts[4].
                if (ownerType == APEnvironment.CFCBoxElementTypeGuid && (owner.Inputs.Count + owner.Outputs.Count + 1) < owner.Texts.Count)
                {
                    typeText = owner.Texts[owner.Inputs.Count + owner.Outputs.Count + 1] as ICFCText;
                }
                string stCheck2 = (null != typeText) ? typeText.Text : null;
                string stVariable = null;
                // Any text other than the type and instance texts is treated as a pin name and
                // looked up among the type signature's variables.
                if (text != firstText && text != typeText)
                {
                    stVariable = text.Text;
                }

                if (null != stVariable)
                {
                    // A pin name needs the type's signature; without one there is no item info.
                    ISignature anchorSignature = FindSignatureByTypeText(projectHandle, objectGuid, stCheck1, owner.KindOfCall);
                    if (null == anchorSignature)
                    {
                        return null;
                    }

                    IVariable variable = null;
                    // ISignature2 signatures get their variables from the language model manager,
                    // others from the signature's All list; names are compared through
                    // IsMatchingVariable, so localized names match too.
                    if (anchorSignature is ISignature2)
                    {
                        foreach (IVariable2 currentVar in APEnvironment.LanguageModelMgr.GetAllVariables((ISignature2)anchorSignature))
                        {
                            if (IsMatchingVariable(stVariable, currentVar))
                            {
                                variable = currentVar;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (IVariable currentVar in anchorSignature.All)
                        {
                            if (IsMatchingVariable(stVariable, currentVar))
                            {
                                variable = currentVar;
                                break;
                            }
                        }
                    }
                    if (null == variable)
                    {
                        return null;
                    }
                    string stExpression;
                    // The expression prefers the instance: "inst.pin" when an instance text
                    // exists, otherwise "Type.pin". Example: instance text "fb1" and pin text "IN"
                    // give "fb1.IN".
                    if (null != stCheck2)
                        stExpression = String.Format("{0}.{1}", stCheck2, stVariable);
                    else if (null != stCheck1)
                        stExpression = String.Format("{0}.{1}", stCheck1, stVariable);
                    else
                        stExpression = null;
                    return GetItemInfo(pcc, anchorSignature, variable, stExpression);
                }
                else if (!String.IsNullOrEmpty(stCheck2))
                {
                    ISignature variableSignature;
                    // Without a pin text, a box's instance text is resolved as an expression and
                    // reported as that variable.
                    IVariable variable = FindVariableByExpressionText(pcc, stCheck2, objectGuid, out variableSignature);
                    if (null == variable)
                    {
                        return null;
                    }

                    return GetItemInfo(pcc, variableSignature, variable, stCheck2);
                }
                else if (null != stCheck1)
                {
                    // Only the type text is left, so the info describes the signature itself, with
                    // no variable and no type.
                    var anchorSignature = FindSignatureByTypeText(projectHandle, objectGuid, stCheck1, owner.KindOfCall);
                    if (null == anchorSignature)
                    {
                        return null;
                    }

                    return GetItemInfo(pcc, anchorSignature, null, stCheck1);
                }
                else
                {
                    //no condition matched
                    return null;
                }
            }
            else if (ownerType == APEnvironment.CFCInputElementTypeGuid || ownerType == APEnvironment.CFCOutputElementTypeGuid)
            {
                // Input and output elements carry an expression as their text, which is resolved
                // as a variable in the object's context.
                IVariable variable = FindVariableByExpressionText(pcc, text.Text, objectGuid, out ISignature anchorSignature);
                if (null == variable)
                {
                    return null;
                }

                return GetItemInfo(pcc, anchorSignature, variable, text.Text);
            }
            else if (ownerType == APEnvironment.CFCSinkConnectionMarkTypeGuid || ownerType == APEnvironment.CFCSourceConnectionMarkTypeGuid)
            {
                if (owner is ICFCElement8)
                {
                    if ((owner as ICFCElement8).IsRoutedOver2Editors)
                    {
                        return GetItemInfoForRoutedConnectionMark(pcc, (ICFCElement8)owner, objectGuid, projectHandle);
                    }
                    else
                    {
                        return null; //no toolTip and tokenization for normal connectionmarks
                    }
                }
                else
                {
                    return null;
                }
            }

            return null;
        }

        public static bool IsMatchingVariable(string stName, IVariable variable)
        {         
            string stLocalizedName = String.Empty;
            // TryGetLocalization fills stLocalizedName only on success; on failure, or without a
            // localization manager, the variable's OrgName is compared instead. The comparison is
            // ordinal and ignores case.
            if (null == APEnvironment.LocalizationManagerOrNull || !APEnvironment.LocalizationManagerOrNull.TryGetLocalization(variable.OrgName, out stLocalizedName))
            {//use full name if localization isn't possible
                stLocalizedName = variable.OrgName;
            }

            return (0 == String.Compare(stName, stLocalizedName, StringComparison.OrdinalIgnoreCase));
        }

        public static ILanguageModelBuilder4 LMBuilder
        {
            get
            {
                // Created on the first read and cached in s_lmBuilder for later reads.
                if (null == s_lmBuilder)
                {
                    s_lmBuilder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder4;
                }
                return s_lmBuilder;
            }
        }

        /// <summary>
        /// Strips the PARAMS prefix from the given type text, if present.
        /// </summary>
        /// <param name="stTypeCandidate">The type text</param>
        /// <returns>The base type text</returns>
        internal static string GetParamsBaseType(string stTypeCandidate)
        {
            string stType = stTypeCandidate;
            try
            {
                // Drops the last ')' and the four characters after it and keeps the rest; text not
                // starting with PARAMS in any letter case, or without a ')' after position 0, is
                // returned unchanged. Example: with the last ')' at index 8 in a 14-character
                // text, the result is the character at index 13; in a 9-character text ending at
                // that ')', 13 exceeds 9 and the original text is returned.
                if (stType != null && stType.StartsWith("PARAMS", StringComparison.InvariantCultureIgnoreCase) && stType.LastIndexOf(")") > 0)
                {
                    if (stType.LastIndexOf(")") + 5 <= stType.Length)
                        stType = stType.Substring(stType.LastIndexOf(")") + 5);
                    else
                        stType = stTypeCandidate;
                }
            }
            catch (Exception)
            {
                stType = stTypeCandidate;
            }
            return stType;
        }

        private static IVariable FindVariableByExpressionText(IPreCompileContext pcc, string stExpressionText, Guid objectGuid, out ISignature signature)
        {
            // Strips a trailing bit index before the lookup, so "x.3" resolves the variable x.
            // Returns the first identifier info's variable and signature; a null context gives
            // null through the null-conditional call.
            signature = null;

            string stSanitizedExpressionText;
            TryRemoveBitAccessFromExpressionText(stExpressionText, out stSanitizedExpressionText);

            IIdentifierInfo[] result = pcc?.GetIdentifierInfo(objectGuid, stSanitizedExpressionText);
            if (null == result || 0 == result.Length)
            {
                return null;
            }

            signature = result[0].Signature;
            return result[0].Variable;
        }

        /// <summary>
        /// If the full expression text contains a bit access, this method tries to remove it. 
        /// To validate that the expression without bit access exists, use the sanitized expression text afterwards.
        /// </summary>
        /// <param name="fullText">The full expression text</param>
        /// <returns>True if a valid bit access number was set at the end of the full text. 
        /// False if no '.' char was found or invalid number (i.e. above 63).</returns>
        private static bool TryRemoveBitAccessFromExpressionText(string fullText, out string sanitizedText)
        {            
            // Removes a trailing segment that parses as an unsigned integer below 64 and follows a
            // non-empty segment. Examples: "a.b.5" becomes "a.b"; "a.64" and "a.b" stay unchanged;
            // ".5" stays because the segment before the dot is empty. The result compares lengths,
            // so it is true exactly when something was removed.
            sanitizedText = fullText;
            try
            {
                if (fullText.Contains("."))
                {
                    string[] splittedByDot = fullText.Split('.');
                    if (splittedByDot.Length > 1 && splittedByDot[splittedByDot.Length - 2] != string.Empty && uint.TryParse(splittedByDot[splittedByDot.Length - 1], out uint bitIndex) && (bitIndex < 64))
                    {
                        sanitizedText = fullText.Substring(0, fullText.LastIndexOf("."));
                    }
                }
            }
            catch
            {
            }            
            

            return sanitizedText.Length < fullText.Length;
        }

        internal static bool CanUseShortenedExpressionText(GfxEdAdapter adapter, string fullText, out string shortenedText)
        {
            // Produces a shorter display text for dotted expressions. Texts without a dot, numbers
            // and empty texts are kept whole. The expression is parsed, each non-operator leaf is
            // shortened by ShortenSubstring, and the full text is rewritten by plain string
            // replacement; the result is true only when the text got shorter, and any exception
            // gives false.
            shortenedText = fullText;
            CFCEditor cfcEditor = adapter.Host as CFCEditor;
            // HideNamespaces false turns shortening off for CFC editors; hosts that are not a
            // CFCEditor skip this check.
            if (cfcEditor != null && !cfcEditor.HideNamespaces)
            {
                return false;
            }
            if (String.IsNullOrEmpty(fullText))
                return false;
            if (!fullText.Contains("."))
                return false;
            // A text that parses as a number, such as "1.5" where '.' is the decimal separator, is
            // kept whole, since its dot does not separate names.
            if (Double.TryParse(fullText, out _))
                return false;
            try
            {
                IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(fullText, false, false, false, false);
                IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser2;

                if (null == parser)
                    return false;

                IExpression expression = parser.ParseExpression();
                var expressions = new Dictionary<string, string>();
                GetShortenedExpressions(expression, adapter, expressions);
                foreach (var kvp in expressions)
                {
                    shortenedText = shortenedText.Replace(kvp.Key, kvp.Value);
                }
            }
            catch
            {
                return false;
            }

            return shortenedText.Length < fullText.Length;
        }

        private static void GetShortenedExpressions(IExpression expr, GfxEdAdapter adapter, Dictionary<string, string> expressions)
        {
            // Recurses through operator expressions and records every leaf's text mapped to its
            // shortened form; identical leaves share one dictionary entry.
            var opExpression = expr as IOperatorExpression;
            if (opExpression != null)
            {
                foreach (IExpression operand in opExpression.Operands)
                {
                    Common.GetShortenedExpressions(operand, adapter, expressions);
                }
                return;
            }
            else
                expressions[expr.ToString()] = ShortenSubstring(adapter, expr.ToString());
        }

        private static string ShortenSubstring(GfxEdAdapter adapter, string subString)
        {
            // If the text does not resolve to a variable, only the last dotted segment is kept for
            // names whose anchor signature comes from a library, and the whole text otherwise. For
            // a resolved variable the last segment is kept, plus the one before it when a bit
            // index was stripped or the anchor signature has the Parameters flag. Example: "a.b.3"
            // gives "b.3".
            string[] splitted = subString.Split('.');
            var removedBitAccess = TryRemoveBitAccessFromExpressionText(subString, out string sanitizedSubString);
            ISignature anchorSignature;
            // The precompile context is looked up again for each leaf through
            // GetPrecompileContext, which walks the object tree up to the application.
            if (null == Common.FindVariableByExpressionText(Common.GetPrecompileContext(adapter.Host.ProjectHandle, adapter.Host.ObjectGuid), sanitizedSubString, adapter.Host.ObjectGuid, out anchorSignature))
            {
                if (anchorSignature != null && !String.IsNullOrEmpty(anchorSignature.LibraryPath))
                    return splitted[splitted.Length - 1];
                return subString;
            }
            bool isFunctionBlockOrGVL = anchorSignature != null && anchorSignature.GetFlag(SignatureFlag.Parameters);
            string stReturnValue = splitted[splitted.Length - 1];
            if (splitted.Length > 1 && (removedBitAccess || isFunctionBlockOrGVL))
                stReturnValue = splitted[splitted.Length - 2] + "." + stReturnValue;
            return stReturnValue;
        }

        private static ISignature FindSignatureByTypeText(int projectHandle, Guid objectGuid, string stTypeText, KindOfCall kindOfCall)
        {
            // Maps a type text to a signature by call kind. For Afp, Fb, DisabledField and
            // LibraryTree the whole text is the name; methods and properties use the part before
            // the last dot; sub-elements look up that part and then the sub-signature named by the
            // part after the dot, ignoring case. With several matches the first is used; a needed
            // dot that is missing, and other kinds, give null.
            switch (kindOfCall)
            {
                case KindOfCall.Afp:
                case KindOfCall.Fb:
                case KindOfCall.DisabledField:
                case KindOfCall.LibraryTree:
                    ISignature[] signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(projectHandle, objectGuid, stTypeText);
                    if (null == signatures || 0 == signatures.Length)
                    {
                        return null;
                    }
                    return signatures[0];
                case KindOfCall.Method:
                    {
                        // Example: "FB.M" as a method or property looks up the signature "FB".
                        int iDotPos = stTypeText.LastIndexOf('.');
                        if (iDotPos < 0)
                        {
                            return null;
                        }

                        ISignature[] signs = APEnvironment.LanguageModelMgr.FindSignaturesByName(projectHandle, objectGuid, stTypeText.Substring(0, iDotPos));
                        if (null == signs || 0 == signs.Length)
                        {
                            return null;
                        }

                        return signs[0];
                    }
                case KindOfCall.Property:
                    {
                        int iDotPos = stTypeText.LastIndexOf('.');
                        if (iDotPos < 0)
                        {
                            return null;
                        }

                        ISignature[] signs = APEnvironment.LanguageModelMgr.FindSignaturesByName(projectHandle, objectGuid, stTypeText.Substring(0, iDotPos));
                        if (null == signs || 0 == signs.Length)
                        {
                            return null;
                        }

                        return signs[0];
                    }
                case KindOfCall.SubElement:
                    {
                        int iDotPos = stTypeText.LastIndexOf('.');
                        if (iDotPos < 0)
                        {
                            return null;
                        }

                        string sInst = stTypeText.Substring(0, iDotPos);
                        string stDef = stTypeText.Substring(iDotPos + 1);
                        ISignature[] signs = APEnvironment.LanguageModelMgr.FindSignaturesByName(projectHandle, objectGuid, sInst);
                        if (null == signs || 0 == signs.Length)
                        {
                            return null;
                        }

                        ISignature[] subsigns = signs[0].SubSignatures;
                        if (null == subsigns)
                        {
                            return null;
                        }

                        foreach (ISignature subsig in subsigns)
                        {
                            if (0 == String.Compare(subsig.OrgName, stDef, StringComparison.OrdinalIgnoreCase))
                            {
                                return subsig;
                            }
                        }
                        return null;
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        internal static IPreCompileContext GetPrecompileContext(int projectHandle, Guid objectGuid)
        {
            // Uses the application object that contains objectGuid; an object outside any
            // application passes Guid.Empty to the language model manager.
            Guid applicationGuid = Common.GetApplicationGuid(projectHandle, objectGuid);

            return APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);
        }

        /// <summary>
        /// Resolves the alias by searching as long as the end of the aliasing chain is reached.
        /// The endpoint is either a built-in type or an aggregate type, or anything else that cannot have further aliasing
        /// </summary>        
        /// <param name="preCompileContext">Required to find signatures</param>
        /// <param name="sign">Marks the start of the search</param>
        /// <returns>The resolved base type, or the last known user defined type</returns>
        internal static IType DetermineAliasBaseType(IPreCompileContext preCompileContext, ISignature sign)
        {
            // Follows alias signatures: each step takes the type of the alias's first entry in
            // All; a user-defined type continues with the signature of that name, anything else is
            // returned as the base. Cycles end at a signature met twice, and the last user-defined
            // type seen is returned, as it is when a name does not resolve. Example: A aliasing B
            // and B aliasing A stops on A's second visit and returns the type named A from B's
            // declaration.
            HashSet<ISignature> badCaseDetection = new HashSet<ISignature>();
            IType lastKnownTypeUserdef = null;

            while (null != sign && sign.GetFlag(SignatureFlag.Alias))
            {
                if (!badCaseDetection.Add(sign))
                {// early break (e.g. Application.Application)
                    break;
                }

                IType allType = sign.All[0].Type;
                if (TypeClass.TYPE_USERDEF == allType.Class)
                {
                    IUserdefType2 userDefType = allType as IUserdefType2;
                    if (null != userDefType)
                    {
                        sign = preCompileContext.GetSignature(userDefType.NameExpression.ToString());
                        lastKnownTypeUserdef = allType;
                        continue;
                    }
                }
                return allType;
            }

            return lastKnownTypeUserdef;
        }

        internal static Guid GetApplicationGuid(int projectHandle, Guid objectGuid)
        {
            // Walks up the parent chain, starting with objectGuid itself, until an object whose
            // type implements IApplicationObject; returns its guid, or Guid.Empty when the root is
            // passed. An application object returns its own guid.
            Guid parentGuid = Guid.Empty;
            Guid currentGuid = objectGuid;

            while (Guid.Empty != currentGuid)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, currentGuid);
                Debug.Assert(null != mos);

                if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
                {
                    parentGuid = currentGuid;
                    break;
                }

                currentGuid = mos.ParentObjectGuid;
            }
            return parentGuid;
        }

        internal static ICFCElement4 GetElementFromObject(IHost host, long elementId)
        {
            // Finds the element and refreshes the descriptive data of its library parameters from
            // its type's signature. Type and instance names come from the routed global variable
            // for routed marks, otherwise from the two texts after the pin texts.
            ICFCElement4 element = host.ImplementationObject.Find(elementId) as ICFCElement4;
            Debug.Assert(null != element);

            string doInstanceTypeString = String.Empty;
            string doInstanceNameString = String.Empty;
            if (element is ICFCElement8 && (element as ICFCElement8).IsRoutedOver2Editors)
            {
                doInstanceTypeString = (element as ICFCElement8).RoutedConnMarkGlobalVariableType;
                doInstanceNameString = (element as ICFCElement8).RoutedConnMarkGlobalVariableName;
            }
            else
            {
                doInstanceTypeString = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count]).Text;
                doInstanceNameString = ((ICFCText)element.Texts[element.Inputs.Count + element.Outputs.Count + 1]).Text;
            }

            // The search allows force loading, so a type that is not found at first triggers
            // ForceLoad before giving up.
            IEnumerable<ISignature2> signs = FindSignaturesByName(host.ProjectHandle, host.ObjectGuid, doInstanceTypeString, true);

            Debug.Assert(null != signs);
            if (signs.Any())
            {
                ISignature2 sig = signs.First();
                // Inputs are walked from last to first. Only for action signatures, each input
                // carrying the input_constant attribute becomes a fresh parameter, and the
                // element's library parameter with the same identifier (ignoring case) copies its
                // category, unit, min, max and description; retain variables get " (RETAIN)"
                // appended and their retain flag set.
                for (int i = sig.AllInputs.Length - 1; i >= 0; --i)
                {
                    if (sig.POUType == Operator.Action && sig.AllInputs[i].HasAttribute("input_constant"))
                    {
                        bool bIsRetain = sig.AllInputs[i].GetFlag(VarFlag.RetainVariable);
                        string stRetain = "";
                        if (bIsRetain)
                        {
                            stRetain = " (RETAIN)";
                        }

                        //==========================Specify the element description with attributes

                        ICFCParameter2 para = GetParameterFromSignature(doInstanceNameString, sig.AllInputs[i]);
                        if (null != para)
                        {
                            // Only parameters of Library origin are updated; a parameter of
                            // another origin with the same identifier is left as it is.
                            ICFCParameter2 paraElem = element.Parameters.OfType<ICFCParameter2>().FirstOrDefault(p => p.Origin == ParameterOrigin.Library && p.Identifier.Equals(para.Identifier, StringComparison.InvariantCultureIgnoreCase));
                            if (null != paraElem)
                            {
                                paraElem.Category = para.Category;
                                paraElem.Unit = para.Unit;
                                paraElem.Min = para.Min;
                                paraElem.Max = para.Max;
                                paraElem.Description = para.Description + stRetain;
                                ICFCParameterWithRetain paraWithRetain = paraElem as ICFCParameterWithRetain;
                                if (null != paraWithRetain)
                                {
                                    paraWithRetain.IsRetainVariable = bIsRetain;
                                }
                            }
                        }
                    }
                }
            }
            return element;
        }


        /// <summary>
        /// Creates a library parameter from the given variable.
        /// </summary>
        /// <param name="stInstance">The instance name</param>
        /// <param name="variable">The variable</param>
        /// <returns>The parameter, or null if the variable is null</returns>
        internal static ICFCParameter2 GetParameterFromSignature(string stInstance, IVariable variable)
        {
            // Builds a library-origin parameter: identifier and type from the variable, category,
            // min, max and unit from attributes (empty strings when absent), description from the
            // comment, initial value from the initial expression's text when there is one, and the
            // retain flag when the created object supports it.
            if (null == variable)
                return null;

            ICFCParameter2 param = APEnvironment.CreateCFCParameter();
            Debug.Assert(null != param);

            param.Identifier = variable.OrgName;
            param.Type = variable.Type;
            param.Category = GetValueFromAttribute(variable, CFCEditorAttributeProvider.ATTRIBUTE_PARAMETER_CATEGORY.Name);
            param.Max = GetValueFromAttribute(variable, CFCEditorAttributeProvider.ATTRIBUTE_PARAMETER_MAX.Name);
            param.Min = GetValueFromAttribute(variable, CFCEditorAttributeProvider.ATTRIBUTE_PARAMETER_MIN.Name);
            param.Unit = GetValueFromAttribute(variable, CFCEditorAttributeProvider.ATTRIBUTE_PARAMETER_UNIT.Name); ;
            param.Description = variable.Comment;
            param.Origin = ParameterOrigin.Library;
            param.Instance = stInstance;

            IExpression iInitial = variable.Initial;
            if (null != iInitial)
            {
                param.InitialValue = iInitial.ToString();
            }
            ICFCParameterWithRetain paramWithRetain = param as ICFCParameterWithRetain;
            if (null != paramWithRetain)
            {
                paramWithRetain.IsRetainVariable = variable.GetFlag(VarFlag.RetainVariable);
            }
            return param;
        }

        internal static string GetPOUName(int projectHandle, Guid objectGuid, out string stSubName)
        {
            stSubName = String.Empty;

            // For actions and methods, returns the parent object's name and puts the object's own
            // name into stSubName; for other objects returns the object's name and leaves
            // stSubName empty.
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            Debug.Assert(null != mos);

            if (typeof(ActionObject.IActionObject).IsAssignableFrom(mos.ObjectType) ||
                typeof(MethodObject.IPOUMethodObject).IsAssignableFrom(mos.ObjectType))
            {
                IMetaObjectStub parentMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, mos.ParentObjectGuid);
                Debug.Assert(null != parentMos);
                stSubName = mos.Name;
                return parentMos.Name;
            }
            else
            {
                return mos.Name;
            }
        }

        internal static ICFCElement GetSourceConnectionMark(ICFCImplementationObject implObj, string name, long? doNotConsiderThisOneId, out bool ambiguous)
        {
            // Visits all items and collects source connection marks whose text equals name,
            // ignoring case; the element with id doNotConsiderThisOneId, when given, is excluded.
            // The first match is returned, and ambiguous is set when more than one exists.
            CollectItemsVisitor visitor = new CollectItemsVisitor(item =>
            {
                ICFCElement element = item as ICFCElement;
                if (null == element)
                    return false;

                if (doNotConsiderThisOneId.HasValue && element.Id == doNotConsiderThisOneId.Value)
                    return false;                

                if (TypeGuidAttribute.FromObject(element).Guid != APEnvironment.CFCSourceConnectionMarkTypeGuid)
                    return false;

                // The assertions state that a connection mark carries exactly one text, its name.
                Debug.Assert(element.Texts != null);
                Debug.Assert(element.Texts.Count == 1);

                String elemText = ((ICFCText)element.Texts[0]).Text;
                return String.Equals(name, elemText, StringComparison.OrdinalIgnoreCase);
            });

            implObj.Accept(visitor);

            ICFCElement result = null;
            ambiguous = false;
            foreach (ICFCElement element in visitor.Result)
            {
                if (null == result)
                {
                    result = element;
                }
                else
                {
                    ambiguous = true;
                }
            }

            return result;
        }

        internal static bool IsElementTextInputText(ICFCElement element, ICFCItem text)
        {
            if (null == element)
                throw new System.ArgumentNullException("element");
            if (null == text)
                throw new System.ArgumentNullException("text");

            // Uses the layout where input pin texts come first, so an index below Inputs.Count is
            // an input's text. A text not in the list has index -1, which is also below
            // Inputs.Count and therefore counts as an input text.
            if (element.Texts.IndexOf(text.Id) < element.Inputs.Count)
                return true;

            return false;
        }

        internal static IEnumerable<ICFCItem> GetSinkConnectionMarks(ICFCImplementationObject implObj, string name)
        {
            // Same visitor filter as GetSourceConnectionMark but for sink marks, returning all
            // matches as the visitor's collection.
            CollectItemsVisitor visitor = new CollectItemsVisitor(item =>
            {
                ICFCElement element = item as ICFCElement;
                if (null == element)
                    return false;

                if (TypeGuidAttribute.FromObject(element).Guid != APEnvironment.CFCSinkConnectionMarkTypeGuid)
                    return false;

                Debug.Assert(element.Texts != null);
                Debug.Assert(element.Texts.Count == 1);

                string elemText = ((ICFCText)element.Texts[0]).Text;
                return String.Equals(name, elemText, StringComparison.OrdinalIgnoreCase);
            });

            implObj.Accept(visitor);
            return visitor.Result;
        }

        internal static string GetUniqueConnectionMarkName(ICFCImplementationObject implObj, string baseName, bool alwaysAppendNumber)
        {
            // Returns baseName when no source mark uses it yet (unless alwaysAppendNumber),
            // otherwise the first free "baseName-n" counting up from 1. Only source marks are
            // checked, so a name used only by sinks counts as free. Example: with marks "M" and
            // "M-1", the result is "M-2"; every candidate costs a full visit of the implementation
            // object.
            if(baseName == ST_ROUTED_CONNECTIONMARK_NAME)
            {
                return RoutedConnectionMarkHandler.GetUniqueConnectionMarkName();
            }


            bool ambiguous;

            // try without prepended number
            if (!alwaysAppendNumber && null == GetSourceConnectionMark(implObj, baseName, null, out ambiguous))
            {
                return baseName;
            }

            int number = 1;
            while (true)
            {
                // try with prepended number
                string name = String.Format("{0}-{1}", baseName, number);
                if (null == GetSourceConnectionMark(implObj, name, null, out ambiguous))
                {
                    return name;
                }

                ++number;
            }
        }

        internal static ICFCConnection[] GetPageConnections(GfxEdAdapter adapter, Rectangle filterRect)
        {
            // A ConnectionRoutingVisitor collects the connections for the filter rectangle; a null
            // Connections result is turned into an empty array.
            ConnectionRoutingVisitor visitor = new ConnectionRoutingVisitor(adapter, filterRect);
            adapter.Host.ImplementationObject.Accept(visitor);

            if (null == visitor.Connections)
            {
                return new LList<ICFCConnection>().ToArray();
            }

            return visitor.Connections;
        }

        internal static IEnumerable<ICFCPage> GetPages(ICFCImplementationObject implObj)
        {
            // Deferred: the visitor runs when enumeration starts, and again for each new
            // enumeration.
            CollectItemsVisitor visitor = new CollectItemsVisitor(item =>
            {
                return item is ICFCPage;
            });

            implObj.Accept(visitor);

            foreach (var element in visitor.Result)
            {
                yield return (ICFCPage)element;
            }
        }

        internal static IEnumerable<ICFCElement> GetPageElements(ICFCImplementationObject implObj, ICFCPage page)
        {
            // Elements match when their OwningPage is the given page object; items not
            // implementing ICFCElement2 are skipped.
            CollectItemsVisitor visitor = new CollectItemsVisitor(item =>
            {
                return item is ICFCElement2 && ((ICFCElement2)item).OwningPage == page;
            });

            implObj.Accept(visitor);

            foreach (var element in visitor.Result)
            {
                yield return (ICFCElement)element;
            }
        }

        internal static ICFCRoutingConnection CreateCFCRoutingConnection(long connectionId, long? correspondingPageId)
        {
            // A null correspondingPageId leaves the routing connection without a page.
            ICFCRoutingConnection2 routingConnection = APEnvironment.CreateCFCRoutingConnection();
            routingConnection.ConnectionId = connectionId;
            routingConnection.CorrespondingPageId = correspondingPageId;
            return routingConnection;
        }

        internal static long? GetSelectedPageId(IHost host)
        {
            // Exactly one selected page gives its id; none, several, or a null array give null.
            if (null != host.SelectedPageIds && 1 == host.SelectedPageIds.Length)
            {
                return host.SelectedPageIds[0];
            }
            return null;
        }

        internal static ICFCRoutingConnection CreateCFCRoutingConnection(long connectionId, IHost host)
        {
            // Same as the overload above, with the page taken from the host's single selected
            // page.
            long? pageId = GetSelectedPageId(host);
            ICFCRoutingConnection2 routingConnection = APEnvironment.CreateCFCRoutingConnection();
            routingConnection.ConnectionId = connectionId;
            routingConnection.CorrespondingPageId = pageId;
            return routingConnection;
        }


        /// <summary>
        /// removes the connection from the routing table
        /// </summary>
        /// <param name="table"></param>
        /// <param name="connection"></param>
        /// <param name="bConnectionDeleted"></param>
        internal static void RemoveConnectionOutOfRoutingTable(ICFCConnectionPathTable table, ICFCConnection connection, bool bConnectionDeleted)
        {
            // Tables implementing ICFCConnectionPathTable3 return their stored entry, which can be
            // locked; a locked entry is removed only when bConnectionDeleted is true, and a
            // connection without an entry removes nothing. For other tables a fresh entry carrying
            // the connection's id is passed to RemoveConnection.
            ICFCRoutingConnection2 routingConnection = null;
            if (table is ICFCConnectionPathTable3)
            {
                routingConnection = (table as ICFCConnectionPathTable3).GetConnection(connection.Id) as ICFCRoutingConnection2;
            }
            else
            {
                routingConnection = APEnvironment.CreateCFCRoutingConnection();
            }

            if (null != routingConnection && (!routingConnection.IsLocked || bConnectionDeleted))
            {
                // Runs before RemoveConnection, so the table can still return this path's points.
                RemoveJointFlagsIfNecessary(routingConnection, table);

                routingConnection.ConnectionId = connection.Id;
                table.RemoveConnection(routingConnection);
            }
        }

        private static void RemoveJointFlagsIfNecessary(ICFCRoutingConnection2 connection, ICFCConnectionPathTable table)
        {
            // Takes the last joint of this path in point order, then, for every other path
            // returned by GetConnections(null) that starts at the same first point, clears the
            // IsJoint flag on its point equal to that joint. Example: paths P and Q both start at
            // S and have joint J; removing P clears J's joint flag on Q.
            if (null == connection || null == table)
                return;

            ICFCPoint[] points = table.GetPoints(connection);
            if (null != points)
            {
                ICFCPoint source = points.First();
                if (points.Any(p => p.IsJoint))
                {
                    // Ordering by the index in points keeps the path's own order, so Last picks
                    // the joint nearest the end of the path.
                    ICFCPoint lastJoint = points.Where(p => p.IsJoint).OrderBy(q => Array.IndexOf(points, q)).Last();
                    foreach (var otherConnection in table.GetConnections(null))
                    {
                        ICFCPoint[] otherPoints = table.GetPoints(otherConnection);

                        if (otherConnection == connection)
                            continue;

                        // Paths starting at another point are not touched; Equals decides whether
                        // two points are the same.
                        if (null == otherPoints || !otherPoints.First().Equals(source))
                            continue;

                        ICFCPoint otherJoint = otherPoints.FirstOrDefault(p => null != p && p.Equals(lastJoint));
                        if (null != otherJoint)
                        {
                            otherJoint.Flags &= ~PointFlags.IsJoint;
                        }
                    }
                }
            }
        }

        internal static void RemoveAssociatedConnectionsOutOfRoutingTable(ICFCRoutingImplementationObject impl, ICFCElement element)
        {
            // Removes the routing entries of all connections at the element; locked entries stay,
            // because bConnectionDeleted is false.
            foreach (ICFCConnection conn in GetAssociatedConnections((ICFCImplementationObject)impl, element))
            {
                RemoveConnectionOutOfRoutingTable(impl.RoutingPaths, conn, false);
            }
        }

        /// <summary>
        /// Removes all connections of an element and also all connections to an element
        /// </summary>
        /// <param name="impl"></param>
        /// <param name="element"></param>
        internal static void RemoveAllAssociatedConnectionsOutOfRoutingTable(ICFCRoutingImplementationObject impl, ICFCElement element)
        {
            IList<ICFCConnection> associatedConnections = GetAssociatedConnections((ICFCImplementationObject)impl, element);            

            // This is a lazy query over Items, filtered and counted again for each associated
            // connection. Entries of sibling connections sharing the same source pin are removed
            // too, locked ones excepted.
            IEnumerable<ICFCConnection> connections = (impl as ICFCImplementationObject).Items.OfType<ICFCConnection>();
            
            foreach (ICFCConnection connection in associatedConnections)
            {
                RemoveConnectionOutOfRoutingTable(impl.RoutingPaths, connection, false);

                // Check for other connections -> these connections needs to routed again because of the necessary unify point otherwise we`ll be having connections with missing horizontal segments
                IEnumerable<ICFCConnection> otherConnections = connections.Where(p => p.SourcePinId == connection.SourcePinId && p.Id != connection.Id);
                if (otherConnections != null && otherConnections.Count() > 0)
                {
                    foreach (ICFCConnection otherConnection in otherConnections)
                    {
                        RemoveConnectionOutOfRoutingTable(impl.RoutingPaths, otherConnection, false);
                    }
                }
            }
        }

        internal static void RemoveConnectionMarks(Action<IUndoableAction> action, IHost host, IEnumerable<long> selectedItems)
        {
            Debug.Assert(null != action);
            Debug.Assert(null != host);
            Debug.Assert(null != selectedItems);

            // Replaces connection mark pairs by direct connections. For each selected mark, mark
            // pin, or pin connected to a mark, the mark's name is found; its source mark and all
            // its sinks are scheduled for removal, and each pin fed by a sink is remembered with
            // the pin feeding the source mark and the sink's element group. One RemoveAction then
            // removes all ids, and one AddAction per remembered pin adds the new connection.
            LHashSet<long> itemToRemoveIds = new LHashSet<long>();
            LDictionary<long, long> connectedPinIdToSourcePinMap = new LDictionary<long, long>();
            LDictionary<long, Guid?> connectedPinIdToElementGroupMap = new LDictionary<long, Guid?>();

            foreach (long itemId in selectedItems)
            {
                ICFCItem item = host.ImplementationObject.Find(itemId);
                Debug.Assert(null != item);

                string mark = null;
                if (item is ICFCPin)
                {
                    ICFCPin pin = (ICFCPin)item;
                    if (pin.OwningList.Owner is ICFCElement)
                    {
                        ICFCElement owningElement = (ICFCElement)pin.OwningList.Owner;
                        if (TypeGuidAttribute.FromObject(owningElement).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid
                            || TypeGuidAttribute.FromObject(owningElement).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
                        {
                            Debug.Assert(null != owningElement.Texts);
                            Debug.Assert(owningElement.Texts.Count > 0);
                            mark = ((ICFCText)owningElement.Texts[0]).Text;
                        }
                        else
                        {
                            // For an ordinary pin the mark is found through its connections: a
                            // sink mark feeding it, or a source mark it feeds; with several such
                            // connections, the last match wins.
                            IList<ICFCConnection> connections = GetAssociatedConnections(host.ImplementationObject, pin);
                            if (null != connections)
                            {
                                foreach (ICFCConnection conn in connections)
                                {
                                    ICFCElement source = conn.SourcePin.OwningList.Owner as ICFCElement;
                                    ICFCElement destination = conn.DestinationPin.OwningList.Owner as ICFCElement;

                                    if (null != source && TypeGuidAttribute.FromObject(source).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
                                    {
                                        Debug.Assert(null != source.Texts);
                                        Debug.Assert(source.Texts.Count > 0);
                                        mark = ((ICFCText)source.Texts[0]).Text;
                                    }
                                    else if (null != destination && TypeGuidAttribute.FromObject(destination).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
                                    {
                                        Debug.Assert(null != destination.Texts);
                                        Debug.Assert(destination.Texts.Count > 0);
                                        mark = ((ICFCText)destination.Texts[0]).Text;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (item is ICFCElement)
                {
                    ICFCElement element = (ICFCElement)item;

                    if (TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCSourceConnectionMarkTypeGuid
                        || TypeGuidAttribute.FromObject(element).Guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
                    {
                        Debug.Assert(null != element.Texts);
                        Debug.Assert(element.Texts.Count > 0);
                        mark = ((ICFCText)element.Texts[0]).Text;
                    }
                }

                if (mark != null)
                {
                    bool ambiguous;
                    // Marks are paired by name, so starting from a sink's name still finds its
                    // source; ambiguity is ignored and the first source found is used. A source
                    // without connections leaves its marks in place.
                    ICFCElement source = GetSourceConnectionMark(host.ImplementationObject, mark, null, out ambiguous);
                    if (null != source)
                    {
                        IList<ICFCConnection> connections = GetAssociatedConnections(host.ImplementationObject, source);
                        if (null != connections && 0 != connections.Count)
                        {
                            // The source pin id of the source mark's first connection becomes the
                            // new source for everything its sinks fed.
                            long sourcePinId = connections[0].SourcePinId;
                            IEnumerable<ICFCItem> sinks = GetSinkConnectionMarks(host.ImplementationObject, mark);

                            if (null != sinks)
                            {
                                foreach (var sink in sinks)
                                {
                                    if (sink is ICFCElement)
                                    {
                                        IList<ICFCConnection> thisSinksConnections = GetAssociatedConnections(host.ImplementationObject, (ICFCElement)sink);
                                        if (null != thisSinksConnections)
                                        {
                                            foreach (ICFCConnection conn in thisSinksConnections)
                                            {
                                                // Keyed by destination pin, so the maps merge the
                                                // data of all selected marks; a pin reached twice
                                                // keeps the later source.
                                                connectedPinIdToSourcePinMap[conn.DestinationPinId] = sourcePinId;
                                                if (sink is ICFCItem5)
                                                {
                                                    connectedPinIdToElementGroupMap[conn.DestinationPinId] = ((ICFCItem5)sink).ElementGroupId;
                                                }
                                            }
                                        }
                                    }
                                }

                                itemToRemoveIds.Add(source.Id);
                                foreach (ICFCItem sink in sinks)
                                {
                                    itemToRemoveIds.Add(sink.Id);
                                }
                            }
                        }
                    }
                }
            }

            // One removal action covers all ids and runs before the new connections are added; the
            // hash set drops ids collected twice when several selected items name the same mark.
            long[] ids = new long[itemToRemoveIds.Count];
            itemToRemoveIds.CopyTo(ids);
            action(new RemoveAction(host, ids, true, false));

            foreach (var keyAndValue in connectedPinIdToSourcePinMap)
            {
                ICFCConnection connection = APEnvironment.CreateCFCConnection();
                Debug.Assert(null != connection);
                connection.SourcePin = (ICFCPin)host.ImplementationObject.Find(keyAndValue.Value);
                connection.DestinationPin = (ICFCPin)host.ImplementationObject.Find(keyAndValue.Key);
                Guid? elementGroup;
                if (connectedPinIdToElementGroupMap.TryGetValue(keyAndValue.Key, out elementGroup))
                {
                    ((ICFCItem5)connection).ElementGroupId = elementGroup;
                }
                action(new AddAction(host, connection, -1, false, true));
            }
        }

        internal static IEnumerable<ICFCRoutingConnection> GetRoutingConnectionsByConnectionIds(IEnumerable<long> connectionIds, IHost host)
        {
            ICFCConnectionPathTable table = host.RoutingImplementationObject.RoutingPaths;
            // Restricts the lookup to the single selected page when exactly one is selected,
            // otherwise passes null to GetConnections. Entries are yielded in the order of
            // connectionIds, ids without an entry are skipped, and each id costs a linear search.
            long? pageId = (null != host.SelectedPageIds && 1 == host.SelectedPageIds.Length) ? host.SelectedPageIds[0] : default(long?);
            ICFCRoutingConnection[] routingConnections = table.GetConnections(pageId);

            foreach (var connectionId in connectionIds)
            {
                ICFCRoutingConnection routingConnection = routingConnections.FirstOrDefault(p => p.ConnectionId == connectionId);
                if (null != routingConnection)
                {
                    yield return routingConnection;
                }
            }
        }

        internal static string GetValueFromAttribute(IVariable variable, string stAttributeName)
        {
            // A missing attribute gives an empty string; a present one returns its value
            // unchanged.
            if (variable.HasAttribute(stAttributeName))
            {
                return variable.GetAttributeValue(stAttributeName);
            }
            return String.Empty;
        }

        internal static void UpdateValueFromAttribute(IVariable variable, string stAttributeName, Func<string> GetValue, Action<string> SetValue)
        {
            // SetValue is called only when the attribute exists and its value differs from
            // GetValue() ignoring case, so a difference in letter case alone causes no update.
            if (variable.HasAttribute(stAttributeName))
            {
                string stValue = variable.GetAttributeValue(stAttributeName);
                if (!stValue.Equals(GetValue(), StringComparison.InvariantCultureIgnoreCase))
                {
                    SetValue(stValue);
                }
            }
        }

        internal static ICFCItem GetOwner(ICFCItem item)
        {
            // Returns the item that owns the item's list, or null when there is no list, no owner,
            // or an owner that is not an ICFCItem.
            if (null != item
                && null != item.OwningList
                && null != item.OwningList.Owner
                && item.OwningList.Owner is ICFCItem)
            {
                return item.OwningList.Owner as ICFCItem;
            }
            return null;
        }


        internal static IEnumerable<string> ChunkUpTo(string str, int maxChunkSize)
        {
            // Splits into consecutive pieces of maxChunkSize characters, the last one possibly
            // shorter. Example: "abcdefg" with 3 gives "abc", "def", "g". An empty string yields
            // nothing; maxChunkSize must be positive, since 0 never advances i.
            for (int i = 0; i < str.Length; i += maxChunkSize)
                yield return str.Substring(i, Math.Min(maxChunkSize, str.Length - i));
        }

        internal static bool IsVariableExpression(string stText)
        {
            // True when the text parses as a variable expression; a text that parses as anything
            // else, such as an operator expression, gives false.
            IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(stText, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser2;
            if (null != parser && parser.ParseExpression() is IVariableExpression)
            {
                return true;
            }

            return false;
        }

        /// <summary> 
        /// Returns true if the point is on the line 
        /// </summary> 
        internal static bool IsOnLine(Point p1, Point p2, Point p, float width = 0.5f)
        {
            // Hit test with GDI+: the point counts as on the segment when it lies inside the
            // outline that a pen of the given width would draw along it, so a larger width gives a
            // wider tolerance.
            bool retVal = false;

            using (GraphicsPath gp = new GraphicsPath())
            {
                using (Pen pen = new Pen(Brushes.Black, width))
                {
                    gp.AddLine(p1, p2);
                    retVal = gp.IsOutlineVisible(p, pen);
                }
            }
            return retVal;
        }

        internal static IVariable GetProcessValueVariableAtPin(ICFCPin pin, ICFCImplementationObject impl, Guid objectGuid, int nProjectHandle)
        {
            // Resolves the type of the pin through its naming text; for a user-defined type,
            // returns the first entry of that type's signature carrying the process value
            // attribute. A missing pin or text, a type that is not user-defined, no matching
            // entry, or any exception give null.
            try
            {
                if (null != pin)
                {
                    IPreCompileContext preCon = GetPrecompileContext(nProjectHandle, objectGuid);
                    ICFCText text = GetTextForPin(pin);
                    if (null != text)
                    {
                        var itemInfo = GetItemInfoForPin(preCon, pin, objectGuid, nProjectHandle);
                        if (null != itemInfo && null != itemInfo.Type && itemInfo.Type.Class == TypeClass.TYPE_USERDEF)
                        {
                            // The user-defined type is looked up by its text, with force loading
                            // allowed.
                            var signs = FindSignaturesByName(nProjectHandle, objectGuid, itemInfo.Type.ToString(), true);
                            if (null != signs && signs.Any())
                            {                                
                                return signs.First().All.FirstOrDefault(p => p.HasAttribute(CFCEditorAttributeProvider.ATTRIBUTE_PROCESS_VALUE.Name));
                            }
                        }
                    }
                }
            }
            catch
            {
                return null;
            }
            
            return null;
        }

        internal static IVariable GetProcessValueVariableAtInput(ICFCPin inputPin, ICFCImplementationObject impl, Guid objectGuid, int nProjectHandle, out ProcessValueAccess access)
        {
            // For input and in-out pins, first follows the single connection to the feeding output
            // pin; a process value found there is reported as Read. Otherwise the input's own type
            // is checked and access becomes Write, even when nothing is found there. Output pins,
            // and exceptions before the first check, leave access at None.
            access = ProcessValueAccess.None;
            IVariable pvVarDeclaration = null;
            try
            {
                if (inputPin.Direction == PinDirection.Input || inputPin.Direction == PinDirection.InOut)
                {
                    //first check if the variable is connected
                    pvVarDeclaration = GetProcessValueVariableAtPin(Common.GetConnectedSourcePin(impl, inputPin), impl, objectGuid, nProjectHandle);

                    //if not, check the input itself
                    if (null == pvVarDeclaration)
                    {
                        pvVarDeclaration = GetProcessValueVariableAtPin(inputPin, impl, objectGuid, nProjectHandle);
                        access = ProcessValueAccess.Write;
                    }
                    else
                    {
                        access = ProcessValueAccess.Read;
                    }
                }
            }
            catch
            {
            }

            return pvVarDeclaration;
        }

        internal static string CreateRoutedConnectionMarkVariableName(string stHostObjectGuid, string stNewText)
        {
            // Builds the global variable name by turning hyphens into underscores in both parts
            // and joining them with "_edt_". Example: text "A-1" and guid text "12ab-34" give
            // "A_1_edt_12ab_34".
            return (stNewText.Replace('-', '_') + "_edt_" + stHostObjectGuid.Replace('-', '_'));
        }

        internal static string GetRoutedConnectionMarkName(string stRoutedConnectionMarkVariableName)
        {
            // Takes everything before the first "_edt_"; hyphens turned into underscores are not
            // restored, so "A-1" comes back as "A_1". A name without the separator makes IndexOf
            // return -1 and Substring throw.
            return stRoutedConnectionMarkVariableName.Substring(0, stRoutedConnectionMarkVariableName.IndexOf("_edt_"));
        }

        /// <summary>
        /// Function reading the data object to parse out the selection and its project handle for the language model method called. 
        /// </summary>   
        /// <param name="dataObject">The IDataObject from the frame</param>
        /// <param name="expression">The relevant expression given back from the IDataObject</param>
        /// <param name="projectHandle">The relevant project object the selection was made in from the IDataObject</param>
        /// <param name="objectGuid">The corresponding object guid</param>
        /// <param name="pcc">The corresponding IPreCompileContext for the expression</param>
        /// <param name="length">The length in chars of the selection</param>
        /// <remarks>If the drag source opened a library in ReadOnly, a global precompile context is necessary, which is why it is returned as out parameter. 
        /// The projecthandle is given back and can then be used to get the libary's main project.
        /// All variables are set to invalid values whenever anything goes wrong. Check for them after calling this method.
        /// </remarks>
        internal static void GetSelectionFromDataObject(IDataObject dataObject, out String expression, out int projectHandle, out Guid objectGuid, out IPreCompileContext pcc, out int length, out OnlineUI.OnlineState onlineState)
        {
            // The selection data is a semicolon-separated string: project handle, object guid,
            // position, length, online application guid and instance path, where "(null)" means no
            // path. The expression is searched first as a variable, then as a source token, and at
            // last taken from the object's content string and narrowed by
            // ExtractVariableExpression. Exceptions are swallowed, so the outputs keep whatever
            // was assigned before the failure.
            expression = null;
            projectHandle = -1;
            objectGuid = Guid.Empty;            
            pcc = null;
            length = 0;

            onlineState.InstancePath = null;
            onlineState.OnlineApplication = Guid.Empty;            

            // Without the "AP_EditorSelectionData" format all outputs keep their initial values.
            if (dataObject != null && dataObject.GetDataPresent("AP_EditorSelectionData"))
            {
                try
                {
                    String[] stArray = ((String)dataObject.GetData("AP_EditorSelectionData")).Split(';');

                    projectHandle = int.Parse(stArray[0]);
                    objectGuid = new Guid(stArray[1]);
                    long position = long.Parse(stArray[2]);
                    length = int.Parse(stArray[3]);

                    onlineState.OnlineApplication = new Guid(stArray[4]);
                    onlineState.InstancePath = stArray[5];
                    if(onlineState.InstancePath == "(null)")
                    {
                        onlineState.InstancePath = null;
                    }


                    long longPosition;
                    short shortPosition;

                    // The short part of the position is moved back by the length so it points at
                    // the selection's start. Example: short part 20 with length -5 becomes short
                    // part 15 and length 5.
                    if (length < 0)
                    {
                        //this is drag & drop
                        length = -length;
                        PositionHelper.SplitPosition(position, out longPosition, out shortPosition);
                        shortPosition = (short)(shortPosition - length);
                        position = PositionHelper.CombinePosition(longPosition, shortPosition);
                    }

                    PositionHelper.SplitPosition(position, out longPosition, out shortPosition);
                    ISourcePosition iSP = new SourcePosition(projectHandle, objectGuid, longPosition, shortPosition, (short)length);

                    IExprement exp = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(iSP, WhatToFind.Variable, out pcc);
                    if (null == exp)
                    {
                        exp = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(iSP, WhatToFind.SourceToken, out pcc);
                    }
                    if(null != exp)
                    { 
                        expression = exp.ToString();
                    }
                    else
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                        Debug.Assert(null != mo);
                        IObject io = mo.Object;

                        Debug.Assert(null != io);

                        expression = io.GetContentString(ref position, ref length, true);

                        //extract isolated variable from content string.
                        if (!String.IsNullOrWhiteSpace(expression))
                        {
                            // ExtractVariableExpression replaces pcc as well, so when the
                            // narrowing finds nothing, pcc ends up null.
                            IExprement varExpr = ExtractVariableExpression(expression, iSP, out pcc);
                            if (null != varExpr)
                            {
                                expression = varExpr.ToString();
                            }
                        }
                    }
                }
                catch { }
            }
        }

        private static IPreCompileContext GetLibPrecompileContext(int projecthandle)
        {
            // Null for ordinary projects; for a library project, the library precompile context
            // looked up by the project's Id.
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(projecthandle);
            IPreCompileContext libppcOpen = null;
            if (project.Library)
                libppcOpen = APEnvironment.LanguageModelMgr.GetLibraryPrecompileContext(project.Id);

            return libppcOpen;
        }

        /// <summary>
        /// New version for libraryreadonly opening.
        /// </summary>
        /// <param name="dataObject">The IDataObject from the navigator</param>
        /// <param name="hostGuid">The guid of the host object</param>
        /// <param name="name">The name of the dragged object</param>
        /// <param name="projectHandle">The source project handle</param>
        /// <param name="objectGuid">The guid of the dragged object</param>
        /// <param name="pcc">The corresponding IPreCompileContext</param>
        internal static void GetSelectionFromNavigatorDataObject(IDataObject dataObject, Guid hostGuid, out String name, out int projectHandle, out Guid objectGuid, out IPreCompileContext pcc)
        {
            // Deserializes the navigator drag payload with a binary archive reader and handles a
            // drag of exactly one object; with several objects it returns inside the loop before
            // setting anything. The name comes from a signature found through the library context,
            // the pre-compile service, or the object guid, with the object's stub name as
            // fallback.
            name = null;
            projectHandle = -1;
            objectGuid = Guid.Empty;
            pcc = null;

            if (dataObject != null && dataObject.GetDataPresent("NavigatorDragData"))
            {
                byte[] array = dataObject.GetData("NavigatorDragData") as byte[];

                if (null != array && array.Length > 0)
                {
                    // A payload that is not navigator drag data leaves all outputs at their
                    // initial values.
                    using (ChunkedMemoryStream memoryStream = new ChunkedMemoryStream(array))
                    {
                        IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
                        reader.Initialize(memoryStream);

                        object dragData = reader.Load();
                        if (dragData is NavigatorControl.INavigatorDragData)
                        {
                            NavigatorControl.INavigatorDragData navData = dragData as NavigatorControl.INavigatorDragData;

                            foreach (Guid guidTemp in navData.ObjectGuids)
                            {
                                if (navData.ObjectGuids.Length != 1)
                                    return;

                                projectHandle = navData.SourceProjectHandle;
                                objectGuid = guidTemp;

                                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                                ISignature6 signTemp = null;

                                // Library projects are searched through the library context by the
                                // object's stub name; for other projects the pre-compile service
                                // search also yields the context.
                                pcc = GetLibPrecompileContext(projectHandle);
                                if (null != pcc)
                                {
                                    ISignature[] signatures = pcc.FindSignature(mos.Name);
                                    if (signatures.Any())
                                        signTemp = signatures.First() as ISignature6;
                                }
                                else
                                {
                                    IEnumerable<ISignature> signatures = APEnvironment.LMServiceProvider.PreCompileService.FindSignaturesByName(projectHandle, objectGuid, mos.Name);
                                    if (signatures.Any())
                                    {
                                        signTemp = signatures.First() as ISignature6;
                                        pcc = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(signTemp);
                                    }
                                }

                                // As a last resort the signature is looked up by object guid,
                                // which also fills pcc.
                                if(null == pcc)
                                    signTemp = APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out pcc) as ISignature6;

                                if (null != signTemp)
                                {
                                    name = (null != signTemp) ? signTemp.NameExpression?.ToString() : null;
                                }
                                else
                                {
                                    name = mos.Name;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method strips the content sting of leading or trailing whitespaces as well as semicolons and colons.
        /// Which gives the up- (and down-) wards search a higher probability to find the variable expression.
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="sourceposition"></param>
        /// <param name="pcc"></param>
        /// <returns></returns>
        private static IExprement ExtractVariableExpression(string expression, ISourcePosition sourceposition, out IPreCompileContext pcc)
        {
            // Counts leading whitespace to move the start offset, then counts characters of the
            // trimmed text up to the first whitespace, ';' or ':' as the length. The language
            // model is asked only when start or length changed. Example: content "  abc;" at
            // offset 10 gives offset 12 and length 3.
            pcc = null;
            IExprement varExpr = null;
            int positionOffset = sourceposition.PositionOffset;
            int lenght;

            foreach (char c in expression)
            {
                if (!String.IsNullOrWhiteSpace(c.ToString()))
                    break;
                positionOffset++;
            }

            lenght = 0;
            foreach (char c in expression.TrimStart())
            {
                if (String.IsNullOrWhiteSpace(c.ToString()) || c == ';' || c == ':')
                    break;
                lenght++;
            }

            if (positionOffset != sourceposition.PositionOffset || lenght != expression.Length)
            {
                SourcePosition variableSourcePosition = new SourcePosition(sourceposition.ProjectHandle, sourceposition.ObjectGuid, sourceposition.Position, (short)positionOffset, (short)lenght);
                varExpr = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(variableSourcePosition, WhatToFind.SourceToken, out pcc);
            }

            return varExpr;
        }

        internal static void WaitForCondition(Func<bool> condition, int timeout)
        {
            // Pending messages run first, so a condition that becomes true through them returns
            // without creating a timer.
            Application.DoEvents();
            if (condition())
            {
                return;
            }

            bool bHaveToWait = true;

            using (Timer timer = new Timer())
            {
                // Interval is in milliseconds, and Tick stops the timer, so it fires at most once.
                // This Windows Forms timer raises Tick through this thread's message loop, so the
                // flag is cleared only while DoEvents runs; other UI handlers can also run during
                // the wait.
                timer.Interval = timeout;
                timer.Tick += (sender, args) =>
                              {
                                  timer.Stop();
                                  bHaveToWait = false;
                                  return;
                              };
                timer.Start();

                // WaitMessage blocks until the next message, so the loop does not spin between
                // DoEvents calls.
                while (bHaveToWait && !condition())
                {
                    WaitMessage();
                    Application.DoEvents();
                }
            }

            // The condition is checked once more after the loop, so a condition met just as the
            // timer fired still counts as success; otherwise TimeoutException is thrown.
            if (!condition())
            {
                throw new TimeoutException();
            }
        }

        internal static bool NeedsAlternativeBGColorForExecutionPoint(GfxEdAdapter adapter, long itemID, out Color alternativeColorToUse)
        {
            // Offline hosts never need the color. Online, the item id is searched among the values
            // of the adapter's forced value cache, and a hit returns true with the color (0, 204,
            // 0).
            alternativeColorToUse = Color.Transparent;

            if (adapter.Host.OnlineState.OnlineApplication == Guid.Empty)
            {
                return false;
            }

            if (adapter.ForcedValueCache.Values.Contains(itemID))
            {
                alternativeColorToUse = Color.FromArgb(0, 204, 0);                
                return true;
            }

            return false;
        }

        

#endregion

        /// <summary>
        /// Lays out an element that has exactly one text; other elements return at once. An element
        /// without a size is sized from its text, snapped up to the grid, or from the page margin
        /// width for margin elements; an element with a size fits its text to its width. Then the
        /// text is placed one grid cell in, and a single input and a single output pin are placed
        /// beside the element.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Moved existing code to this class; complexity is due to necessary switch case.")]
        internal static void LayoutSimpleElement(ICFCElement element, GfxEdAdapter adapter, Graphics measurementGraphics, GfxCell textCell = null)
        {
            Debug.Assert(null != element);
            Debug.Assert(null != element.Texts);

            if (element.Texts.Count != 1)
                return;

            ICFCText text = element.Texts[0] as ICFCText;

            GfxCell elementCell = adapter.GetCellForItem(element.Id);
            // textCell can come from the caller; otherwise it is the cell of the element's single
            // text.
            if (null == textCell)
                textCell = (null == text) ? null : adapter.GetCellForItem(text.Id);

            Debug.Assert(null != elementCell);
            Debug.Assert(null != textCell);

            // A zero size triggers full sizing, including recomputing the displayed text.
            if (elementCell.Size == Size.Empty)
            {
                if (textCell is CFCSynEdTextCell)
                {
                    // Instance texts are shown in full; other texts are shortened when
                    // CanUseShortenedExpressionText allows it, and shown raw otherwise.
                    if (!(textCell as CFCSynEdTextCell).IsInstanceText
                        && CanUseShortenedExpressionText(adapter, textCell.Text, out String shortened))
                    {
                        (textCell as CFCSynEdTextCell).DisplayText = shortened;
                    }
                    else
                    {
                        (textCell as CFCSynEdTextCell).DisplayText = textCell.Text;
                    }
                }

                if (element is ICFCElement2)
                {
                    switch ((element as ICFCElement2).PageArea)
                    {
                        case PageArea.FreeDrawing:
                            AdaptSize(elementCell, adapter, measurementGraphics, textCell);
                            break;
                        case PageArea.MarginLeft:
                        case PageArea.MarginRight:
                            // Margin elements take the margin size only when they belong to a page
                            // and the host has a page selection; otherwise they are sized from
                            // their text like free elements.
                            if ((element as ICFCElement2).OwningPageId != -1 && null != adapter.Host.SelectedPageIds)
                                AdaptSize(element, adapter, elementCell, textCell);
                            else
                                AdaptSize(elementCell, adapter, measurementGraphics, textCell);
                            break;
                        case PageArea.LeftBorder:
                            // Border elements take the margin size when their cell overlaps the
                            // neighbouring margin rectangle, and are sized from their text
                            // otherwise.
                            if (adapter.GetMarginRect(element as ICFCElement2, PageArea.MarginLeft).IntersectsWith(elementCell.AbsoluteBounds))
                            {
                                AdaptSize(element, adapter, elementCell, textCell);
                            }
                            else
                            {
                                AdaptSize(elementCell, adapter, measurementGraphics, textCell);
                            }
                            break;
                        case PageArea.RightBorder:
                            if (adapter.GetMarginRect(element as ICFCElement2, PageArea.MarginRight).IntersectsWith(elementCell.AbsoluteBounds))
                            {
                                AdaptSize(element, adapter, elementCell, textCell);
                            }
                            else
                            {
                                AdaptSize(elementCell, adapter, measurementGraphics, textCell);
                            }
                            break;
                        default:
                            AdaptSize(elementCell, adapter, measurementGraphics, textCell);
                            break;
                    }

                }
                else
                {
                    // Elements without page information use the same text-based sizing as the
                    // first AdaptSize overload.
                    Size preferredSize = textCell.GetPreferredSize(measurementGraphics);
                    textCell.Size = new Size(
                                    ((preferredSize.Width / adapter.GridSize) + 1) * adapter.GridSize,
                                    ((preferredSize.Height / adapter.GridSize) + 1) * adapter.GridSize);

                    elementCell.Size = new Size(
                                    textCell.Size.Width + 2 * adapter.GridSize,
                                    textCell.Size.Height);
                }
            }
            else
            {
                // With a size already given, the text takes the element's width minus one grid
                // cell on each side.
                textCell.Size = new Size(
                       elementCell.Width - 2 * adapter.GridSize,
                       elementCell.Size.Height);
            }

            // GridToPixel converts grid units to pixels: the text starts one cell right of the
            // element's origin, beside the input pin cell.
            textCell.Location = adapter.GridToPixel(new Point(1, 0));

            if (null != element.Inputs && 1 == element.Inputs.Count)
            {
                GfxCell inputCell = adapter.GetCellForItem(element.Inputs[0].Id);
                Debug.Assert(null != inputCell);
                // The single input pin takes the one-cell square left of the element, at grid x
                // -1; the single output pin takes the one-cell square starting at the element's
                // right edge.
                inputCell.Bounds = adapter.GridToPixel(new Rectangle(-1, 0, 1, 1));
            }

            if (null != element.Outputs && 1 == element.Outputs.Count)
            {
                GfxCell outputCell = adapter.GetCellForItem(element.Outputs[0].Id);
                Debug.Assert(null != outputCell);
                outputCell.Bounds = new Rectangle(
                                new Point(elementCell.Width, 0),
                                adapter.GridToPixel(new Size(1, 1)));
            }
        }

        private static void AdaptSize(GfxCell elementCell, GfxEdAdapter adapter, Graphics measurementGraphics, GfxCell textCell)
        {
            // Snapping always adds one cell after the integer division: with grid 10, a preferred
            // width of 37 becomes (3 + 1) × 10 = 40, and an exact 40 becomes 50. The element is
            // one grid cell wider than the text on each side.
            Size preferredSize = textCell.GetPreferredSize(measurementGraphics);
            textCell.Size = new Size(
                            ((preferredSize.Width / adapter.GridSize) + 1) * adapter.GridSize,
                            ((preferredSize.Height / adapter.GridSize) + 1) * adapter.GridSize);

            elementCell.Size = new Size(
                            textCell.Size.Width + 2 * adapter.GridSize,
                            textCell.Size.Height);
        }

        private static void AdaptSize(ICFCElement element, GfxEdAdapter adapter, GfxCell elementCell, GfxCell textCell)
        {
            // Width is the page's margin width minus two cells, with the option default when the
            // page gives 0 or less; height is one grid cell. Example: margin 10 and grid 8 give an
            // element 64 pixels wide and a text 48 pixels wide.
            ICFCPage owningPage = (element as ICFCElement2).OwningPage;
            Debug.Assert(null != owningPage);
            int nMarginWidth = owningPage.MarginWidth;
            if (nMarginWidth <= 0)
            {
                nMarginWidth = OptionsHelper.DefaultMarginWidth;
            }
            elementCell.Size = new Size((nMarginWidth - 2) * adapter.GridSize, adapter.GridSize);
            textCell.Size = new Size(elementCell.Width - 2 * adapter.GridSize, elementCell.Height);
        }
    }
}
