/*
 * Collects a password, typed twice, for exporting or importing a certificate container, and in
 * import mode also shows an exportable check box; OK is enabled only while both boxes match, and
 * the caller reads Password and ExportableState after the dialog closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SecurityAgent.UI
{
  public partial class ExportImportCertContainerDialog : Form
  {
    private Button _btn_OK;
    private Button _btn_Cancel;
    private TextBox _tbConfirmPassword;
    private TextBox _tbPassword;
    private CheckBox _checkBoxExportable;
    private PictureBox _pictureEye;

    public ExportImportCertContainerDialog(Boolean isForImport)
    {
      InitializeComponent();
      // Both boxes start empty and so equal, which is why OK starts enabled.
      _btn_OK.Enabled = true;
      if (isForImport)
      {
        _checkBoxExportable.Visible = true;
        Text = Resources.DialogP2Import_Caption;
        ExportableState = false;
      }
      else
      {
        _checkBoxExportable.Visible = false;
        Text = Resources.DialogP2Export_Caption;
      }
    }

    internal Boolean ExportableState
    {
      get; private set;
    }

    internal String Password
    {
      get { return _tbPassword.Text; }
    }

    private void OnPictureEye_MouseUp(object sender, MouseEventArgs e)
    {
      _pictureEye.Image = Resources.Eye.ToBitmap();
      _tbPassword.UseSystemPasswordChar = true;
    }

    /// <summary>
    /// While the eye is held down the password box shows clear text, with '\0' removing any mask
    /// character; the confirmation box stays masked, and MouseUp masks the password again.
    /// </summary>
    private void OnPictureEye_MouseDown(object sender, MouseEventArgs e)
    {
      _pictureEye.Image = Resources.EyeOff.ToBitmap();
      _tbPassword.UseSystemPasswordChar = false;
      _tbPassword.PasswordChar = '\0';
    }


    private void OnCheckBoxExportable_CheckedChanged(Object sender, EventArgs e)
    {
      ExportableState = _checkBoxExportable.Checked;
    }

    private void OnPasswordControlTextChanged(Object sender, EventArgs e)
    {
      if (_tbPassword.Text != _tbConfirmPassword.Text)
      {
        _btn_OK.Enabled = false;
      }
      else
      {
        _btn_OK.Enabled = true;
      }
    }

    private void OnCancelButtonClick(Object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
    }

    private void OnOkButtonClick(Object sender, EventArgs e)
    {
      // The OK button has no DialogResult of its own, so this assignment is what closes the dialog
      // with OK.
      DialogResult = DialogResult.OK;
    }
  }
}
