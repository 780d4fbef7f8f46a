using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO
{
    /// <summary>
    /// Lets the user pick PDOs to add among the templates (the PDOs of the profile) that the device does not have yet.
    /// </summary>
    public class AddPDOForm : Form
    {
        private readonly ListView _lvPDOs = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true };

        public AddPDOForm()
        {
            Text = Strings.PDOPageName;
            _lvPDOs.Columns.Add(Strings.ODIndex, 100);
            _lvPDOs.Columns.Add(Strings.ODName, 250);
            Button btOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button btCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.AddRange(new Control[] { btOk, btCancel });
            Controls.Add(_lvPDOs);
            Controls.Add(buttons);
            AcceptButton = btOk;
            CancelButton = btCancel;
        }

        /// <summary>
        /// Lists the templates whose index is not among the device's PDOs.
        /// </summary>
        public void SetFormData(SortedList<uint, PDOObject> templates, SortedList<uint, PDOObject> existing)
        {
            _lvPDOs.Items.Clear();
            foreach (PDOObject pdo in templates.Values.Where(t => !existing.ContainsKey(t.uiIndex)))
                _lvPDOs.Items.Add(new ListViewItem(new[] { "16#" + pdo.uiIndex.ToString("X4"), pdo.ComObjName }) { Tag = pdo });
        }

        /// <summary>
        /// Copies of the checked templates.
        /// </summary>
        public List<PDOObject> GetFormData()
        {
            return _lvPDOs.CheckedItems.Cast<ListViewItem>().Select(item => (PDOObject)((PDOObject)item.Tag).Clone()).ToList();
        }
    }
}
