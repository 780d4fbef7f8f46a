using System;
using System.Windows.Forms;

namespace tztb
{
    /// <summary>
    /// A text box for a time zone value.
    /// </summary>
    public class TZTextBox : TextBox
    {
        static Action<string> _showErrorMessageCallbackTztb;

        /// <summary> Sets errors callback to show user mistakes. </summary>
        /// <param name="showErrorMessageCallback"> Callback for show error message to the user. </param>
        public static void SetCallbacksForTztb(Action<string> showErrorMessageCallback)
        {
            // A null callback is ignored so the previous handler stays in place.
            _showErrorMessageCallbackTztb = showErrorMessageCallback ?? _showErrorMessageCallbackTztb;
        }

        /// <summary> Tool tip text shown for the box. </summary>
        public string ToolTipText { get; set; }

        /// <summary> The time zone's parts (hours, minutes), as the text holds them separated by ':'. </summary>
        public string[] TZStringArray
        {
            get { return Text.Split(':'); }
            set { Text = string.Join(":", value); }
        }

        /// <summary> Raised whenever the time zone text changes. </summary>
        public event EventHandler ValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, e);
        }
    }
}
