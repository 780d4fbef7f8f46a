/*
 * Provides the editor frame that the device editor framework hosts for a redundancy object's
 * communication page. Nearly every frame member forwards to the owning RedundancyEditor:
 * device-object access, selection and marking, standard commands, caption, description and icons.
 * The control returns itself as the editor, the hosted control and the single pane. It is fixed to
 * document docking. Only the project handle and object guid are kept locally, and they supply the
 * editor's identity. The online-state and parameter events are raised through private helpers that
 * skip the call when nothing is subscribed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;


namespace PELTELOR.ElreVia.Redundancy
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_obj_redundancy.htm")]
    public partial class CommunicationPageBaseDeviceEditor : UserControl, IDeviceEditorFrame
    {
        /// <summary>
        /// Identity of the edited object as given to the constructor; reported through
        /// ProjectHandle and ObjectGuid and not used to load anything.
        /// </summary>
        private int                 _nProjectHandle;
        private Guid                _objectGuid;
        /// <summary>
        /// Owner to which almost every frame and editor member delegates; it must be non-null for
        /// those members to work.
        /// </summary>
        private RedundancyEditor    _redundancyEditor;

        #region Construction and destruction
        
        /// <summary>
        /// Parameterless form used by the designer; it builds the layout but leaves the redundancy
        /// editor unset.
        /// </summary>
        public CommunicationPageBaseDeviceEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the owning editor and the object identity; nothing is loaded here, so the values
        /// are only read back later.
        /// </summary>
        public CommunicationPageBaseDeviceEditor(RedundancyEditor redundancyEditor,
            int nProjectHandle, Guid objectGuid)
        {
            this._redundancyEditor  = redundancyEditor;
            this._nProjectHandle    = nProjectHandle;
            this._objectGuid        = objectGuid;
        }

        #endregion // Construction and destruction

        #region IDeviceEditorFrame
                
        /// <summary>
        /// bToModify picks between a writable and a read-only device object, and the choice is
        /// passed through unchanged to the redundancy editor.
        /// </summary>
        public IDeviceObject GetDeviceObject(bool bToModify)
        {
            return this._redundancyEditor.GetDeviceObject(bToModify);
        }

        public event EventHandler OnlineStateChanged;

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return this._redundancyEditor.ComparePositions(nPosition1, nPosition2);
        }

        /// <summary>
        /// The frame acts as its own editor, so callers that use Editor reach the members in the
        /// IEditor region below.
        /// </summary>
        public IEditor Editor
        {
            get { return this; }
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            this._redundancyEditor.GetSelection(out nPosition, out nLength);
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
            this._redundancyEditor.Mark(nPosition, nLength, tag);
        }

        public void Select(long nPosition, int nLength)
        {
            this._redundancyEditor.Select(nPosition, nLength);
        }

        public void UnmarkAll(object tag)
        {
            this._redundancyEditor.UnmarkAll(tag);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return this._redundancyEditor.CanExecuteStandardCommand(commandGuid);
        }

        public string Caption
        {
            get { return this._redundancyEditor.Caption; }
        }

        public Control Control
        {
            get { return this; }
        }
           

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        public string Description
        {
            get { return this._redundancyEditor.Description; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this._redundancyEditor.ExecuteStandardCommand(commandGuid);
        }

        public Icon LargeIcon
        {
            get { return this._redundancyEditor.LargeIcon; }
        }

        /// <summary>
        /// A new one-element array is built on each call, holding only this control.
        /// </summary>
        public System.Windows.Forms.Control[] Panes
        {
            get { return new Control[] { this }; }
        }

        /// <summary>
        /// Document is the only docking position allowed, matching DefaultDockingPosition.
        /// </summary>
        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }

        public Icon SmallIcon
        {
            get { return this._redundancyEditor.SmallIcon; }
        }

        #endregion // IDeviceEditorFrame

        #region IParameterSetEditorFrame

        public event ParameterEventHandler ParameterAdded;
        public event ParameterChangedEventHandler ParameterChanged;
        public event ParameterEventHandler ParameterRemoved;

        #endregion // IParameterSetEditorFrame     

        #region IEditor

        /// <summary>
        /// The meta object comes from the writable device object that the redundancy editor
        /// supplies, so edits go through the editor's copy.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            return this._redundancyEditor.GetDeviceObject(true).MetaObject;
        }

        public IMetaObject GetObjectToRead()
        {
            return this._redundancyEditor.GetDeviceObject(false).MetaObject;
        }

        public Guid ObjectGuid
        {
            get { return this._objectGuid; }
        }

        public int ProjectHandle
        {
            get { return this._nProjectHandle; }
        }

        /// <summary>
        /// Reload, Save and SetObject are empty; loading and committing are handled by the
        /// redundancy editor through GetDeviceObject rather than by this frame.
        /// </summary>
        public void Reload() { }

        public void Save(bool bCommit) { }

        public void SetObject(int nProjectHandle, Guid objectGuid) { }

        #endregion // IEditor

        /// <summary>
        /// Checking for subscribers first avoids calling a null delegate when no handler is
        /// attached; the parameter helpers below follow the same pattern.
        /// </summary>
        private void OnOnlineStateChanged()
        {
            if (this.OnlineStateChanged != null)
                this.OnlineStateChanged(this, new EventArgs());
        }

        private void OnParameterAdded(int nConnectorId, PELTELOR.ElreVia.DeviceObject.IParameter parameter)
        {
            if (this.ParameterAdded != null)
                this.ParameterAdded(this, new ParameterEventArgs(nConnectorId, parameter));
        }

        /// <summary>
        /// astPath is handed to the event arguments as given, together with the connector id and
        /// data element.
        /// </summary>
        private void OnParameterChanged(int nConnectorId, PELTELOR.ElreVia.DeviceObject.IParameter parameter, 
                                        PELTELOR.ElreVia.DeviceObject.IDataElement dataElement, string[] astPath)
        {
            if (this.ParameterChanged != null)
                this.ParameterChanged(this, new ParameterChangedEventArgs(nConnectorId, parameter, dataElement, astPath));
        }

        private void OnParameterRemoved(int nConnectorId, PELTELOR.ElreVia.DeviceObject.IParameter parameter)
        {
            if (this.ParameterRemoved != null)
                this.ParameterRemoved(this, new ParameterEventArgs(nConnectorId, parameter));
        }
    }
}
