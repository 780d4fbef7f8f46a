/*
 * Dialog that shows a current version and a new version in two labels; its OK button closes it.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    public partial class ConversionDialog : Form
    {
        public ConversionDialog(Version CurVersion, Version NewVersion)
        {
            InitializeComponent();
            this.lbCurVersion.Text = CurVersion.ToString();
            this.lbNewVersion.Text = NewVersion.ToString();
        }
    }
}
