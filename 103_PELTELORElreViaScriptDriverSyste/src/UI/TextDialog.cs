using System.Windows.Forms;

namespace PELTELOR.ElreVia.ScriptDriverSystem.UI
{
    /// <summary>
    /// Dialog that queries a single line of text, the counterpart of <see cref="MultilineTextDialog" />.
    /// </summary>
    public class TextDialog : Form
    {
        private readonly Label _messageLabel = new Label { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6) };
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Top };
        private readonly Button _okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button _cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        /// <summary>
        /// Initializes a new instance of the <see cref="TextDialog" /> class.
        /// </summary>
        public TextDialog()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(_cancelButton);
            buttons.Controls.Add(_okButton);
            Controls.Add(_textBox);
            Controls.Add(_messageLabel);
            Controls.Add(buttons);
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(400, 110);
        }

        /// <summary>
        /// Sets a value indicating whether the dialog is cancellable.
        /// </summary>
        public bool Cancellable
        {
            set { _cancelButton.Enabled = _cancelButton.Visible = value; }
            get { return _cancelButton.Enabled; }
        }

        /// <summary>
        /// Gets or sets the user string.
        /// </summary>
        public string UserString
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _messageLabel.Text = value;
                }
            }
            get { return _messageLabel.Text; }
        }
    }
}
