/*
 * A fixed-size modal form with numeric fields for page width, page height and margin width, and a
 * check box for making them the default. The caller seeds it with Initialize and the SetAsDefault
 * setter, shows it, then reads PageSize, MarginWidth and SetAsDefault.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Asks for the size of the pages and the width of their margin, and whether they become the
    /// default for new pages.
    /// </summary>
    public class EditPageSizeDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Width and height accept 1 to 100000, so a page is never zero-sized. The margin field
        /// allows 0.
        /// </summary>
        private readonly NumericUpDown _widthUpDown = new NumericUpDown { Minimum = 1, Maximum = 100000, Left = 120, Top = 12, Width = 100 };
        private readonly NumericUpDown _heightUpDown = new NumericUpDown { Minimum = 1, Maximum = 100000, Left = 120, Top = 40, Width = 100 };
        private readonly NumericUpDown _marginUpDown = new NumericUpDown { Minimum = 0, Maximum = 100000, Left = 120, Top = 68, Width = 100 };
        private readonly CheckBox _setAsDefaultCheckBox = new CheckBox { Left = 12, Top = 96, Width = 208 };

        public EditPageSizeDialog()
        {
            Text = Strings.EditPageSizeCommand_Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(232, 160);
            Controls.Add(new Label { Text = Strings.PageSizeWidthRange, Left = 12, Top = 14, Width = 104 });
            Controls.Add(_widthUpDown);
            Controls.Add(new Label { Text = Strings.PageSizeHeightRange, Left = 12, Top = 42, Width = 104 });
            Controls.Add(_heightUpDown);
            Controls.Add(new Label { Text = Strings.PageSizeMarginRange, Left = 12, Top = 70, Width = 104 });
            Controls.Add(_marginUpDown);
            // The check box takes its label from the command's description string.
            _setAsDefaultCheckBox.Text = Strings.EditPageSizeCommand_Description;
            Controls.Add(_setAsDefaultCheckBox);
            // The buttons close the form through their DialogResult. Enter and Escape map to them
            // through AcceptButton and CancelButton.
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 64, Top = 126, Width = 75 };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 145, Top = 126, Width = 75 };
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        internal void Initialize(Size pageSize, int nMarginWidth)
        {
            // Values are clamped into each field's range before assignment, because NumericUpDown
            // throws when Value lies outside Minimum and Maximum. For example, a width of 0
            // becomes 1, and a height of 200000 becomes 100000.
            _widthUpDown.Value = Math.Max(_widthUpDown.Minimum, Math.Min(_widthUpDown.Maximum, pageSize.Width));
            _heightUpDown.Value = Math.Max(_heightUpDown.Minimum, Math.Min(_heightUpDown.Maximum, pageSize.Height));
            _marginUpDown.Value = Math.Max(_marginUpDown.Minimum, Math.Min(_marginUpDown.Maximum, nMarginWidth));
        }

        internal Size PageSize
        {
            // The fields are capped at 100000, which fits in an int, so the casts cannot overflow.
            get { return new Size((int)_widthUpDown.Value, (int)_heightUpDown.Value); }
        }

        internal int MarginWidth
        {
            get { return (int)_marginUpDown.Value; }
        }

        internal bool SetAsDefault
        {
            get { return _setAsDefaultCheckBox.Checked; }
            // Lets the caller preset the check box before showing the dialog.
            set { _setAsDefaultCheckBox.Checked = value; }
        }
    }
}
