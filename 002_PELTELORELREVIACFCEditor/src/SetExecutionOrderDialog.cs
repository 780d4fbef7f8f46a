/*
 * Shows a modal dialog with an item's current execution order and lets the user enter a new one
 * within a given range. The caller sets the current value and bounds through Initialize before
 * showing the form, because OnLoad copies them into the controls. Each edit of the new-order box
 * is re-parsed, and NewOrder returns the last parsed value.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.CFCEditor
{
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_cmd_cfc_set_execution_order.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.CFCEditor.CFC.chm::/Set_Execution_Order.htm")]
    public class SetExecutionOrderDialog : System.Windows.Forms.Form
    {
        private int _currentOrder;
        private int _minimumOrder;
        private int _maximumOrder;
        private int _newOrder;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _newLabel;
        private System.Windows.Forms.TextBox _newTextBox;
        private System.Windows.Forms.TextBox _currentTextBox;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;

        public SetExecutionOrderDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the form loads, since OnLoad reads these three fields.
        /// </summary>
        internal void Initialize(int currentOrder, int minimumOrder, int maximumOrder)
        {
            _currentOrder = currentOrder;
            _minimumOrder = minimumOrder;
            _maximumOrder = maximumOrder;
        }

        internal int NewOrder
        {
            get
            {
                return _newOrder;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _currentTextBox.Text = _currentOrder.ToString();
            // The label's resource text is used as a format string, so it receives the bounds as
            // its first and second arguments, for example "1" and "50".
            _newLabel.Text = string.Format(_newLabel.Text, _minimumOrder.ToString(), _maximumOrder.ToString());
            _newTextBox.Text = _currentOrder.ToString();
        }

        private void _newTextBox_TextChanged(object sender, System.EventArgs e)
        {
            // TryParse overwrites _newOrder even on failure, so NewOrder is only meaningful when
            // OK could be pressed; with bounds 1 to 10, "12" parses but disables OK.
            _okButton.Enabled = Int32.TryParse(_newTextBox.Text, out _newOrder) && _newOrder >= _minimumOrder && _newOrder <= _maximumOrder;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetExecutionOrderDialog));
            _newLabel = new System.Windows.Forms.Label();
            _newTextBox = new System.Windows.Forms.TextBox();
            _currentTextBox = new System.Windows.Forms.TextBox();
            _cancelButton = new System.Windows.Forms.Button();
            _okButton = new System.Windows.Forms.Button();
            System.Windows.Forms.Label currentLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(currentLabel, "label1");
            currentLabel.Name = "label1";
            // 
            // _newLabel
            // 
            resources.ApplyResources(_newLabel, "_newLabel");
            _newLabel.Name = "_newLabel";
            // 
            // _newTextBox
            // 
            resources.ApplyResources(_newTextBox, "_newTextBox");
            _newTextBox.Name = "_newTextBox";
            _newTextBox.TextChanged += new System.EventHandler(_newTextBox_TextChanged);
            // 
            // _currentTextBox
            // 
            resources.ApplyResources(_currentTextBox, "_currentTextBox");
            _currentTextBox.Name = "_currentTextBox";
            _currentTextBox.ReadOnly = true;
            // 
            // _cancelButton
            // 
            _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            _okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(_okButton, "_okButton");
            _okButton.Name = "_okButton";
            _okButton.UseVisualStyleBackColor = true;
            // 
            // SetExecutionOrderDialog
            // 
            this.AcceptButton = _okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = _cancelButton;
            this.Controls.Add(_okButton);
            this.Controls.Add(_cancelButton);
            this.Controls.Add(currentLabel);
            this.Controls.Add(_currentTextBox);
            this.Controls.Add(_newTextBox);
            this.Controls.Add(_newLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetExecutionOrderDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
