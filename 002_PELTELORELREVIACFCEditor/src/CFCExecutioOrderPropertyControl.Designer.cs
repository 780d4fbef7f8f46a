using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CFCEditor
{
    public partial class CFCExecutioOrderPropertyControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CFCExecutioOrderPropertyControl));
            this._cbSelection = new System.Windows.Forms.ComboBox();
            this._btnAcceptAll = new System.Windows.Forms.Button();
            this._lbExecutionOrder = new System.Windows.Forms.Label();
            this._pbExecutionOrder = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._lbExplanation = new System.Windows.Forms.Label();
            this._lnkHelp = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this._pbExecutionOrder)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cbSelection
            // 
            this._cbSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbSelection.FormattingEnabled = true;
            resources.ApplyResources(this._cbSelection, "_cbSelection");
            this._cbSelection.Name = "_cbSelection";
            this._cbSelection.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // _btnAcceptAll
            // 
            resources.ApplyResources(this._btnAcceptAll, "_btnAcceptAll");
            this._btnAcceptAll.Name = "_btnAcceptAll";
            this._btnAcceptAll.UseVisualStyleBackColor = true;
            this._btnAcceptAll.Click += new System.EventHandler(this.OnAcceptAllClick);
            // 
            // _lbExecutionOrder
            // 
            resources.ApplyResources(this._lbExecutionOrder, "_lbExecutionOrder");
            this._lbExecutionOrder.Name = "_lbExecutionOrder";
            // 
            // _pbExecutionOrder
            // 
            this._pbExecutionOrder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._pbExecutionOrder.Image = (System.Drawing.Image)Strings.AutoDataFlowMode;
            resources.ApplyResources(this._pbExecutionOrder, "_pbExecutionOrder");
            this._pbExecutionOrder.Name = "_pbExecutionOrder";
            this._pbExecutionOrder.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LemonChiffon;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this._lbExplanation);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // _lbExplanation
            // 
            resources.ApplyResources(this._lbExplanation, "_lbExplanation");
            this._lbExplanation.Name = "_lbExplanation";
            // 
            // _lnkHelp
            // 
            resources.ApplyResources(this._lnkHelp, "_lnkHelp");
            this._lnkHelp.Name = "_lnkHelp";
            this._lnkHelp.TabStop = true;
            this._lnkHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
            // 
            // CFCExecutioOrderPropertyControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._lnkHelp);
            this.Controls.Add(this._pbExecutionOrder);
            this.Controls.Add(this._lbExecutionOrder);
            this.Controls.Add(this._btnAcceptAll);
            this.Controls.Add(this._cbSelection);
            this.Name = "CFCExecutioOrderPropertyControl";
            ((System.ComponentModel.ISupportInitialize)(this._pbExecutionOrder)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox _cbSelection;
        private System.Windows.Forms.Button _btnAcceptAll;
        private System.Windows.Forms.Label _lbExecutionOrder;
        private System.Windows.Forms.PictureBox _pbExecutionOrder;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.LinkLabel _lnkHelp;
        private System.Windows.Forms.Label _lbExplanation;
    }
}
