/*
 * Base class for connector editors. It holds the connector ID, a parameter filter delegate and the
 * editor frame that hosts the editor. Setting the frame moves the subclass's OnParameterChanged
 * handler from the previous frame to the new one, so parameter changes reach only the current
 * editor. Subclasses supply the pages, reload and save behaviour, and whether the generic editor
 * is hidden.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    public abstract class AbstractDeviceEditor : IConnectorEditor, IBaseDeviceEditor
    {

        private HideParameterDelegate _ParameterDelegate;

        /// <summary>
        /// Parameter filter which is passed to parameter pages.
        /// </summary>
        /// <value>Delegate to returns whether a specified parameter is visible.</value>
        public HideParameterDelegate ParameterDelegate
        {
            set
            {
                _ParameterDelegate = value;
            }
            get { return _ParameterDelegate; }
        }
        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        protected abstract void OnParameterChanged(Object sender, ParameterChangedEventArgs e);

        public abstract bool HideGenericEditor { get; }

        private int _ConnectorId;

        public int ConnectorId
        {
            set { _ConnectorId = value; }
            get { return _ConnectorId; }
        }

        /// <summary>
        /// The associated parent property frame. Call Save methods to manage data.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            // Detaching from the old frame first stops duplicate handler calls. Assigning null
            // detaches the handler but leaves the previous frame as the getter's value.
            set 
            {
                if (_ParentFrame != null) _ParentFrame.ParameterChanged -= OnParameterChanged;
                if (value == null) return;
                _ParentFrame = value;
                _ParentFrame.ParameterChanged += OnParameterChanged;
            }
            get { return _ParentFrame; }
        }

        public abstract void Reload();

        public abstract void Save(bool bCommit);

        public abstract IEditorPage[] Pages
        {get;}

        
    }
}
