using System;
using System.Net;
using System.Windows.Forms;

namespace iptb
{
    /// <summary>
    /// A text box for an IPv4 address in dotted form.
    /// </summary>
    public class IPTextBox : TextBox
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private string _toolTipText;

        /// <summary>
        /// Raised whenever the address text changes.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// The four bytes of the address shown; a text that is no IPv4 address gives four zeros.
        /// </summary>
        public byte[] IpByteArray
        {
            get
            {
                IPAddress address;
                return IPAddress.TryParse(this.Text, out address) && address.GetAddressBytes().Length == 4
                    ? address.GetAddressBytes()
                    : new byte[4];
            }

            set
            {
                this.Text = new IPAddress(value).ToString();
            }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                _toolTipText = value;
                _toolTip.SetToolTip(this, value);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ValueChanged?.Invoke(this, e);
        }
    }
}
