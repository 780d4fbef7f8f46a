/*
 * A fixed-size modal form listing one row per TypeClass with its colour, where double-clicking a
 * row opens a colour picker for it. The caller fills it with Initialize, shows it, then reads
 * GetDefinedColors. _colors holds the working values and each row's Tag holds its key, which keeps
 * the list and the dictionary in step. Edits go into _colors as soon as the picker closes with OK,
 * so the caller uses the dialog result to decide whether to take them.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Edits the colours of the connection lines by the type class of the data they carry.
    /// </summary>
    public class EditLineColorsDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Full-row select lets a double click anywhere on a row select it. The fixed bounds fit
        /// inside the 284 by 256 client area set in the constructor.
        /// </summary>
        private readonly ListView _listView = new ListView { View = View.Details, FullRowSelect = true, Left = 12, Top = 12, Width = 260, Height = 200 };
        /// <summary>
        /// Working copy of the colours, keyed by type class. Initialize fills it, the picker
        /// changes it, and GetDefinedColors copies it out.
        /// </summary>
        private readonly LDictionary<TypeClass, Color> _colors = new LDictionary<TypeClass, Color>();

        public EditLineColorsDialog()
        {
            Text = Strings.EditLineColorsCommand_Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(284, 256);
            // The first column shows the type class and has no header text. The second shows the
            // colour's name.
            _listView.Columns.Add(string.Empty, 140);
            _listView.Columns.Add(Strings.Color, 100);
            _listView.DoubleClick += OnListViewDoubleClick;
            Controls.Add(_listView);
            // Both buttons close the dialog through their DialogResult. AcceptButton and
            // CancelButton also map Enter and Escape to them.
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 116, Top = 222, Width = 75 };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 197, Top = 222, Width = 75 };
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        internal void Initialize(LDictionary<TypeClass, Color> colors)
        {
            // Both are cleared first, so a second call replaces the rows instead of adding to
            // them. A null argument gives an empty list.
            _colors.Clear();
            _listView.Items.Clear();
            foreach (var pair in colors ?? new LDictionary<TypeClass, Color>())
            {
                _colors[pair.Key] = pair.Value;
                // The row's background shows the colour itself, and its Tag keeps the key for the
                // double-click handler.
                ListViewItem item = new ListViewItem(new[] { pair.Key.ToString(), pair.Value.Name }) { Tag = pair.Key, BackColor = pair.Value };
                _listView.Items.Add(item);
            }
        }

        /// <summary>
        /// The colours as they stand in the dialog.
        /// </summary>
        internal LDictionary<TypeClass, Color> GetDefinedColors()
        {
            // A new dictionary is returned, so later edits in the dialog do not reach what the
            // caller holds.
            LDictionary<TypeClass, Color> result = new LDictionary<TypeClass, Color>();
            foreach (var pair in _colors)
            {
                result[pair.Key] = pair.Value;
            }
            return result;
        }

        /// <summary>
        /// A double click on a type chooses its colour.
        /// </summary>
        private void OnListViewDoubleClick(object sender, EventArgs e)
        {
            // Only the first selected row is used. With none selected, the click does nothing.
            ListViewItem item = _listView.SelectedItems.Cast<ListViewItem>().FirstOrDefault();
            if (item == null)
            {
                return;
            }
            TypeClass typeClass = (TypeClass)item.Tag;
            // The picker opens on the row's current colour and is disposed once it closes.
            using (ColorDialog dialog = new ColorDialog { Color = _colors[typeClass] })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // On OK only, the dictionary, the row background and the colour-name cell are
                    // updated together, so the list matches what GetDefinedColors returns.
                    _colors[typeClass] = dialog.Color;
                    item.BackColor = dialog.Color;
                    item.SubItems[1].Text = dialog.Color.Name;
                }
            }
        }
    }
}
