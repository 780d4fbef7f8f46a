/*
 * Shows a list of update entries as a flat table of four columns, one root row per entry, none
 * with children. Each row reads its checkbox, device name and both versions straight from its
 * UpdateInformation on every draw, so the table always shows the entry's current state. Only the
 * checkbox column can be changed: setting it writes the flag back into the entry and raises a
 * change event on the owning model.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.UpdateDevice
{
    /// <summary>
    /// The devices of an update, one row each: whether to update it (editable), its name, and the versions of its
    /// current and of its new description.
    /// </summary>
    public class UpdateDeviceModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Column indexes used by the nodes; they must match the order in which the constructor
        /// adds the columns.
        /// </summary>
        public const int COLUMN_UPDATE = 0;
        public const int COLUMN_NAME = 1;
        public const int COLUMN_SOURCE = 2;
        public const int COLUMN_DESTINATION = 3;

        public UpdateDeviceModel(LList<UpdateInformation> updateInfo)
        {
            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, false);
            UnderlyingModel.AddColumn(Strings.ODName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn("Version", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn("New version", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            // A null list still gives the four columns, just with no rows.
            if (updateInfo != null)
            {
                foreach (UpdateInformation info in updateInfo)
                    UnderlyingModel.AddRootNode(new UpdateDeviceNode(this, info));
            }
        }

        private class UpdateDeviceNode : ITreeTableNode
        {
            private readonly UpdateDeviceModel _model;

            private readonly UpdateInformation _info;

            public UpdateDeviceNode(UpdateDeviceModel model, UpdateInformation info)
            {
                _model = model;
                _info = info;
            }

            public int ChildCount => 0;

            public bool HasChildren => false;

            public ITreeTableNode Parent => null;

            public ITreeTableNode GetChild(int nIndex) => null;

            public int GetIndex(ITreeTableNode node) => -1;

            public object GetValue(int nColumnIndex)
            {
                switch (nColumnIndex)
                {
                    // A missing device stub or description yields null for that cell rather than
                    // an exception.
                    case COLUMN_UPDATE:
                        return _info.UpdateDevice;
                    case COLUMN_NAME:
                        return _info.DeviceStub?.Name;
                    case COLUMN_SOURCE:
                        return _info.SourceDevDesc?.Version;
                    // Any index past the first three, not only COLUMN_DESTINATION, falls through
                    // to the new description's version.
                    default:
                        return _info.DestinationDevDesc?.Version;
                }
            }

            public bool IsEditable(int nColumnIndex) => nColumnIndex == COLUMN_UPDATE;

            public void SetValue(int nColumnIndex, object value)
            {
                // A value that is not a bool, or any other column, is ignored without raising an
                // event.
                if (nColumnIndex == COLUMN_UPDATE && value is bool)
                {
                    _info.UpdateDevice = (bool)value;
                    // The event names no parent, index -1 and this node as the changed row.
                    _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
                }
            }

            public void SwapChildren(int nIndex1, int nIndex2)
            {
            }
        }
    }
}
