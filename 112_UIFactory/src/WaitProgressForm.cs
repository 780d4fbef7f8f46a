using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;

namespace UIFactory
{
    /// <summary>
    /// A small form without buttons that shows a message and a progress bar while a long task runs.
    /// </summary>
    public class WaitProgressForm : Form, IWaitProgressForm
    {
        private readonly Label messageLabel = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter };

        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom, Minimum = 0, Maximum = 100 };

        public WaitProgressForm()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(360, 70);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.progressBar);
        }

        public string Message
        {
            get { return this.messageLabel.Text; }
            set { this.messageLabel.Text = value; }
        }

        /// <summary>
        /// Values outside 0 to 100 are held at the nearest end.
        /// </summary>
        public int Progress
        {
            get { return this.progressBar.Value; }
            set { this.progressBar.Value = value < 0 ? 0 : value > 100 ? 100 : value; }
        }
    }
}
