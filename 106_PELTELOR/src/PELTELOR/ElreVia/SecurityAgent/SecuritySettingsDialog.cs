/*
 * Shows a list of security settings in an editable tree-table view inside a dialog with OK and
 * Cancel buttons. The constructor builds the controls, creates a model, binds it to the view and
 * fills it from the list passed in. Callers read the `Settings` property to get the model's list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SecurityAgent
{
  public class SecuritySettingsDialog : Form
  {
    private SecuritySettingsModel _model = null;

    /// <summary>
    /// Returns null only if no model exists; the constructor always creates one.
    /// </summary>
    internal IList<ISecuritySetting> Settings
    {
      get { return _model?.Settings; }
    }

    /// <summary>
    /// Column indexes in the view: component key, value, description.
    /// </summary>
    internal const int ColumnComponentKey = 0;
    internal const int ColumnValue = 1;
    internal const int ColumnDescription = 2;

    #region Initialization

    public SecuritySettingsDialog(IList<ISecuritySetting> settings)
      : base()
    {
      InitializeComponent();

      //create model
      _model = new SecuritySettingsModel();
      _ttvSecuritySettings.Model = _model;
      _ttvSecuritySettings.Dock = DockStyle.Fill;

      _ttvSecuritySettings.KeepColumnWidthsAdjusted = true;
      _ttvSecuritySettings.MultiSelect = false;
      _ttvSecuritySettings.ShowLines = false;
      _ttvSecuritySettings.GridLines = true;
      _ttvSecuritySettings.ShowRootLines = true;
      _ttvSecuritySettings.OpenEditOnDblClk = true;
      _ttvSecuritySettings.Indent = 20;
      _ttvSecuritySettings.DistributeColumnWidths(new int[] { 320, 20, 80, 620 });
      _ttvSecuritySettings.AllowDrop = false;

      //add to UI
      _panelSecuritySettings.Controls.Add(_ttvSecuritySettings);
      // Layout stays suspended while the model refills, so the view lays out once, at
      // `ResumeLayout`.
      _ttvSecuritySettings.SuspendLayout();

      //refill parameters
      _model.Refill(settings);

      _ttvSecuritySettings.ResumeLayout();
    }


    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }
    #endregion
    #region Component Designer

    private IContainer    components = null;
    private Button        _btnCancel;
    private Button        _btnOK;
    private Panel         _panelSecuritySettings;
    /// <summary>
    /// Created in the field initializer, not in `InitializeComponent`, so the constructor must
    /// configure it and add it to the panel.
    /// </summary>
    private TreeTableView _ttvSecuritySettings = new TreeTableView();

    /// <summary>
    /// Applies localized resources by control name. It makes OK and Cancel the accept and cancel
    /// buttons, so Enter or Escape closes the dialog with that result.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(SecuritySettingsDialog));

      _btnCancel = new Button();
      _btnOK = new Button();
      _panelSecuritySettings = new Panel();
      SuspendLayout();

      //resources - included due translation
      resources.ApplyResources(_btnCancel, "_btnCancel" );
      resources.ApplyResources(_btnOK, "_btnOK");
      resources.ApplyResources(_panelSecuritySettings, "_panelSecuritySettings");
      resources.ApplyResources(this, "$this" );

      //_btnCancel
      _btnCancel.DialogResult = DialogResult.Cancel;
      _btnCancel.Name = "_btnCancel";
      _btnCancel.UseVisualStyleBackColor = true;

      //_btnOK
      _btnOK.DialogResult = DialogResult.OK;
      _btnOK.Name = "_btnOK";
      _btnOK.UseVisualStyleBackColor = true;

      //_panelSecuritySettings
      _panelSecuritySettings.Name = "_panelSecuritySettings";

      //SecuritySettingsDialog
      AcceptButton = _btnOK;
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = _btnCancel;
      Controls.Add(_panelSecuritySettings);
      Controls.Add(_btnOK);
      Controls.Add(_btnCancel);
      FormBorderStyle = FormBorderStyle.SizableToolWindow;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "SecuritySettingsDialog";
      ShowIcon = false;
      ShowInTaskbar = false;
      ResumeLayout(false);
    }
    #endregion
  }
}
