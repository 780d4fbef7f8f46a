using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.SecurityAgent.UI
{
	/// <summary>
	/// The class for the key dialog window.
	/// Create a certificate with this dialog.
	/// </summary>
    [AssociatedOnlineHelpTopic( "elrevia_security_agent.chm::/_csa_dlg_security_screen_devices.htm" )]
    public partial class CreateCertForm : Form
	{
        private uint _nValidity;
        private uint _nKeyLength;

        #region ctor
        /// <summary>
        /// Initializes the window.
        /// </summary>
		public CreateCertForm()
		{
			InitializeComponent();

			_error.SetIconAlignment( _tbValidity, ErrorIconAlignment.MiddleLeft );

            // Starts from the stored options. They are written back only in the OK handler, so
            // Cancel leaves them unchanged.
            _nKeyLength = Options.KeyLength;
            _nValidity = Options.ValidityDays;

            _cbKeyLength.Items.Clear();
            foreach (uint nValue in Options.SelectableKeyLengthValues)
            {
                _cbKeyLength.Items.Add(nValue.ToString());
            }
            _cbKeyLength.SelectedItem = _nKeyLength.ToString();
            _tbValidity.Text = _nValidity.ToString();

            // _bReloading starts true, so the change events raised while the constructor fills the
            // controls are ignored. It is cleared only after the initial values are set.
            _bReloading = false;
		}


        /// <summary>
        /// Get the input-selected key length.
        /// </summary>
        internal uint CertKeyLength
        {
            get { return _nKeyLength; }
        }


        /// <summary>
        /// Set the new validity days and set it to textbox.
        /// Get the input-selected validity days.
        /// </summary>
        internal uint CertValidity
        {
            get { return _nValidity; }
            set
            {
                // Setting the text raises TextChanged, which validates the value once loading is
                // done.
                _nValidity = value;
                _tbValidity.Text = _nValidity.ToString();
            }
        }
        #endregion

        #region button and event slots
        /// <summary>
        /// Stores the new validity days and key length.
        /// </summary>
        private void _btnOk_Click( object sender, EventArgs e )
		{
            Options.KeyLength = _nKeyLength;
            Options.ValidityDays = _nValidity;
		}

        /// <summary>
        /// Show an error if the new validity is invalid.
        /// </summary>
        private void _tbValidity_TextChanged(object sender, EventArgs e)
        {
            if (_bReloading)
            {
                return;
            }
            uint nValidity;
            // Accepts 1..3650 days. Empty, non-numeric, negative or overflowing text fails
            // TryParse. Invalid input keeps the last valid _nValidity and disables OK.
            if (uint.TryParse(_tbValidity.Text, out nValidity) && nValidity > 0 && nValidity < 3651)
            {
                _error.SetError(_tbValidity, "");
                _nValidity = nValidity;
                _btnOk.Enabled = true;
            }
            else
            {
                _error.SetError(_tbValidity, Resources.Error_PleaseCorrectValue + " [1..3650]");
                _btnOk.Enabled = false;
            }
        }

        /// <summary>
        /// Stores the new selected key length.
        /// </summary>
        private void _cbKeyLength_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bReloading)
            {
                return;
            }
            uint nValue;
            // A null selection fails to parse, and then the previous key length is kept.
            if (uint.TryParse(_cbKeyLength.SelectedItem as String, out nValue))
            {
                _nKeyLength = nValue;
            }
        }
        #endregion

        #region Fields
        private bool _bReloading = true;
        #endregion
    }
}
