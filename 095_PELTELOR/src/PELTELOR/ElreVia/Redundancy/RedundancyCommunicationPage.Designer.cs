namespace PELTELOR.ElreVia.Redundancy
{
  partial class RedundancyCommunicationPage
  {
    private System.ComponentModel.IContainer components;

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
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RedundancyCommunicationPage));
      this._imageConnection = new System.Windows.Forms.PictureBox();
      this._pbPlc2 = new System.Windows.Forms.PictureBox();
      this._pbPlc1 = new System.Windows.Forms.PictureBox();
      this._updateTimerPlc1 = new System.Windows.Forms.Timer(this.components);
      this._pbLaptop = new System.Windows.Forms.PictureBox();
      this._synchronizePlc2Button = new System.Windows.Forms.Button();
      this._synchronizePlc1Button = new System.Windows.Forms.Button();
      this._switchoverPlc1Button = new System.Windows.Forms.Button();
      this._imageUnderlayPlc1 = new System.Windows.Forms.PictureBox();
      this._imageUnderlayPlc2 = new System.Windows.Forms.PictureBox();
      this._imageOverlayPlc1 = new System.Windows.Forms.PictureBox();
      this._imageOverlayPlc2 = new System.Windows.Forms.PictureBox();
      this._simulationPlc2Button = new System.Windows.Forms.Button();
      this._simulationPlc1Button = new System.Windows.Forms.Button();
      this._switchoverPlc2Button = new System.Windows.Forms.Button();
      this._redundancyStatePlc1ToolTip = new System.Windows.Forms.ToolTip(this.components);
      this._redundancyStatePlc2ToolTip = new System.Windows.Forms.ToolTip(this.components);
      this._pbGw1 = new System.Windows.Forms.PictureBox();
      this._pbGw2 = new System.Windows.Forms.PictureBox();
      this._imageUnderlayGw1 = new System.Windows.Forms.PictureBox();
      this._imageUnderlayGw2 = new System.Windows.Forms.PictureBox();
      this._imageOverlayGw1 = new System.Windows.Forms.PictureBox();
      this._imageOverlayGw2 = new System.Windows.Forms.PictureBox();
      this._lbRedundancyStatePlc1 = new System.Windows.Forms.Label();
      this._lbRedundancyStatePlc2 = new System.Windows.Forms.Label();
      this._toolStrip = new System.Windows.Forms.ToolStrip();
      this._btSelectPlc1 = new System.Windows.Forms.ToolStripButton();
      this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this._btSelectPlc2 = new System.Windows.Forms.ToolStripButton();
      this._toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this._refreshButton = new System.Windows.Forms.ToolStripButton();
      this._lbPlc1 = new System.Windows.Forms.Label();
      this._lbPlc2 = new System.Windows.Forms.Label();
      this._lbInfoPlc1 = new System.Windows.Forms.Label();
      this._lbInfoPlc2 = new System.Windows.Forms.Label();
      this._updateTimerControlStatesPlc1 = new System.Windows.Forms.Timer(this.components);
      this._updateTimerControlStatesPlc2 = new System.Windows.Forms.Timer(this.components);
      this._updateTimerPlc2 = new System.Windows.Forms.Timer(this.components);
      this._activatePlc2Button = new System.Windows.Forms.Button();
      this._activatePlc1Button = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this._imageConnection)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._pbPlc2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._pbPlc1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._pbLaptop)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._pbGw1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._pbGw2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGw1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGw2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageOverlayGw1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageOverlayGw2)).BeginInit();
      this._toolStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // _imageConnection
      // 
      this._imageConnection.BackColor = System.Drawing.Color.White;
      resources.ApplyResources(this._imageConnection, "_imageConnection");
      this._imageConnection.Image = Properties.Resources.ImageBackgroundWithGw;
      this._imageConnection.Name = "_imageConnection";
      this._imageConnection.TabStop = false;
      // 
      // _pbPlc2
      // 
      this._pbPlc2.BackColor = System.Drawing.Color.Transparent;
      this._pbPlc2.Image = Properties.Resources.ImagePlc;
      resources.ApplyResources(this._pbPlc2, "_pbPlc2");
      this._pbPlc2.Name = "_pbPlc2";
      this._pbPlc2.TabStop = false;
      // 
      // _pbPlc1
      // 
      this._pbPlc1.BackColor = System.Drawing.Color.Transparent;
      this._pbPlc1.Image = Properties.Resources.ImagePlc;
      resources.ApplyResources(this._pbPlc1, "_pbPlc1");
      this._pbPlc1.Name = "_pbPlc1";
      this._pbPlc1.TabStop = false;
      // 
      // _updateTimerPlc1
      // 
      this._updateTimerPlc1.Enabled = true;
      this._updateTimerPlc1.Interval = 50;
      // 
      // _pbLaptop
      // 
      this._pbLaptop.BackColor = System.Drawing.Color.Transparent;
      this._pbLaptop.Image = Properties.Resources.ImageLaptop;
      resources.ApplyResources(this._pbLaptop, "_pbLaptop");
      this._pbLaptop.Name = "_pbLaptop";
      this._pbLaptop.TabStop = false;
      // 
      // _synchronizePlc2Button
      // 
      this._synchronizePlc2Button.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._synchronizePlc2Button, "_synchronizePlc2Button");
      this._synchronizePlc2Button.Name = "_synchronizePlc2Button";
      this._synchronizePlc2Button.UseVisualStyleBackColor = false;
      this._synchronizePlc2Button.Click += new System.EventHandler(this.OnSynchronizePlc2ButtonClick);
      // 
      // _synchronizePlc1Button
      // 
      this._synchronizePlc1Button.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._synchronizePlc1Button, "_synchronizePlc1Button");
      this._synchronizePlc1Button.Name = "_synchronizePlc1Button";
      this._synchronizePlc1Button.UseVisualStyleBackColor = false;
      this._synchronizePlc1Button.Click += new System.EventHandler(this.OnSynchronizePlc1ButtonClick);
      // 
      // _switchoverPlc1Button
      // 
      this._switchoverPlc1Button.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._switchoverPlc1Button, "_switchoverPlc1Button");
      this._switchoverPlc1Button.Name = "_switchoverPlc1Button";
      this._switchoverPlc1Button.UseVisualStyleBackColor = false;
      this._switchoverPlc1Button.Click += new System.EventHandler(this.OnSwitchoverPlc1ButtonClick);
      // 
      // _imageUnderlayPlc1
      // 
      this._imageUnderlayPlc1.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._imageUnderlayPlc1, "_imageUnderlayPlc1");
      this._imageUnderlayPlc1.Name = "_imageUnderlayPlc1";
      this._imageUnderlayPlc1.TabStop = false;
      // 
      // _imageUnderlayPlc2
      // 
      this._imageUnderlayPlc2.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._imageUnderlayPlc2, "_imageUnderlayPlc2");
      this._imageUnderlayPlc2.Name = "_imageUnderlayPlc2";
      this._imageUnderlayPlc2.TabStop = false;
      // 
      // _imageOverlayPlc1
      // 
      this._imageOverlayPlc1.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._imageOverlayPlc1, "_imageOverlayPlc1");
      this._imageOverlayPlc1.Name = "_imageOverlayPlc1";
      this._imageOverlayPlc1.TabStop = false;
      // 
      // _imageOverlayPlc2
      // 
      this._imageOverlayPlc2.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._imageOverlayPlc2, "_imageOverlayPlc2");
      this._imageOverlayPlc2.Name = "_imageOverlayPlc2";
      this._imageOverlayPlc2.TabStop = false;
      // 
      // _simulationPlc2Button
      // 
      this._simulationPlc2Button.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._simulationPlc2Button, "_simulationPlc2Button");
      this._simulationPlc2Button.Name = "_simulationPlc2Button";
      this._simulationPlc2Button.UseVisualStyleBackColor = false;
      this._simulationPlc2Button.Click += new System.EventHandler(this.OnSimulationModePlc2ButtonClick);
      // 
      // _simulationPlc1Button
      // 
      this._simulationPlc1Button.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._simulationPlc1Button, "_simulationPlc1Button");
      this._simulationPlc1Button.Name = "_simulationPlc1Button";
      this._simulationPlc1Button.UseVisualStyleBackColor = false;
      this._simulationPlc1Button.Click += new System.EventHandler(this.OnSimulationModePlc1ButtonClick);
      // 
      // _switchoverPlc2Button
      // 
      this._switchoverPlc2Button.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._switchoverPlc2Button, "_switchoverPlc2Button");
      this._switchoverPlc2Button.Name = "_switchoverPlc2Button";
      this._switchoverPlc2Button.UseVisualStyleBackColor = false;
      this._switchoverPlc2Button.Click += new System.EventHandler(this.OnSwitchoverPlc2ButtonClick);
      // 
      // _pbGw1
      // 
      this._pbGw1.BackColor = System.Drawing.Color.Transparent;
      this._pbGw1.Image = Properties.Resources.ImageGateway;
      resources.ApplyResources(this._pbGw1, "_pbGw1");
      this._pbGw1.Name = "_pbGw1";
      this._pbGw1.TabStop = false;
      // 
      // _pbGw2
      // 
      this._pbGw2.BackColor = System.Drawing.Color.Transparent;
      this._pbGw2.Image = Properties.Resources.ImageGateway;
      resources.ApplyResources(this._pbGw2, "_pbGw2");
      this._pbGw2.Name = "_pbGw2";
      this._pbGw2.TabStop = false;
      // 
      // _imageUnderlayGw1
      // 
      this._imageUnderlayGw1.BackColor = System.Drawing.Color.Transparent;
      this._imageUnderlayGw1.Image = Properties.Resources.GatewayStateUnknown;
      this._imageUnderlayGw1.InitialImage = Properties.Resources.GatewayStateUnknown;
      resources.ApplyResources(this._imageUnderlayGw1, "_imageUnderlayGw1");
      this._imageUnderlayGw1.Name = "_imageUnderlayGw1";
      this._imageUnderlayGw1.TabStop = false;
      // 
      // _imageUnderlayGw2
      // 
      this._imageUnderlayGw2.BackColor = System.Drawing.Color.Transparent;
      this._imageUnderlayGw2.Image = Properties.Resources.GatewayStateUnknown;
      this._imageUnderlayGw2.InitialImage = Properties.Resources.GatewayStateUnknown;
      resources.ApplyResources(this._imageUnderlayGw2, "_imageUnderlayGw2");
      this._imageUnderlayGw2.Name = "_imageUnderlayGw2";
      this._imageUnderlayGw2.TabStop = false;
      // 
      // _imageOverlayGw1
      // 
      this._imageOverlayGw1.BackColor = System.Drawing.Color.Transparent;
      this._imageOverlayGw1.Image = Properties.Resources.GatewayStateUnknown;
      this._imageOverlayGw1.InitialImage = Properties.Resources.GatewayStateUnknown;
      resources.ApplyResources(this._imageOverlayGw1, "_imageOverlayGw1");
      this._imageOverlayGw1.Name = "_imageOverlayGw1";
      this._imageOverlayGw1.TabStop = false;
      // 
      // _imageOverlayGw2
      // 
      this._imageOverlayGw2.BackColor = System.Drawing.Color.Transparent;
      this._imageOverlayGw2.Image = Properties.Resources.GatewayStateUnknown;
      this._imageOverlayGw2.InitialImage = Properties.Resources.GatewayStateUnknown;
      resources.ApplyResources(this._imageOverlayGw2, "_imageOverlayGw2");
      this._imageOverlayGw2.Name = "_imageOverlayGw2";
      this._imageOverlayGw2.TabStop = false;
      // 
      // _lbRedundancyStatePlc1
      // 
      resources.ApplyResources(this._lbRedundancyStatePlc1, "_lbRedundancyStatePlc1");
      this._lbRedundancyStatePlc1.Name = "_lbRedundancyStatePlc1";
      // 
      // _lbRedundancyStatePlc2
      // 
      resources.ApplyResources(this._lbRedundancyStatePlc2, "_lbRedundancyStatePlc2");
      this._lbRedundancyStatePlc2.Name = "_lbRedundancyStatePlc2";
      // 
      // _toolStrip
      // 
      this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btSelectPlc1,
            this._toolStripSeparator1,
            this._btSelectPlc2,
            this._toolStripSeparator2,
            this._refreshButton});
      resources.ApplyResources(this._toolStrip, "_toolStrip");
      this._toolStrip.Name = "_toolStrip";
      // 
      // _btSelectPlc1
      // 
      this._btSelectPlc1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      resources.ApplyResources(this._btSelectPlc1, "_btSelectPlc1");
      this._btSelectPlc1.Name = "_btSelectPlc1";
      this._btSelectPlc1.Click += new System.EventHandler(this.OnSelectDevicePlc1ButtonClick);
      // 
      // _toolStripSeparator1
      // 
      this._toolStripSeparator1.Name = "_toolStripSeparator1";
      resources.ApplyResources(this._toolStripSeparator1, "_toolStripSeparator1");
      // 
      // _btSelectPlc2
      // 
      this._btSelectPlc2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      resources.ApplyResources(this._btSelectPlc2, "_btSelectPlc2");
      this._btSelectPlc2.Name = "_btSelectPlc2";
      this._btSelectPlc2.Click += new System.EventHandler(this.OnSelectDevicePlc2ButtonClick);
      // 
      // _toolStripSeparator2
      // 
      this._toolStripSeparator2.Name = "_toolStripSeparator2";
      resources.ApplyResources(this._toolStripSeparator2, "_toolStripSeparator2");
      // 
      // _refreshButton
      // 
      this._refreshButton.CheckOnClick = true;
      this._refreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._refreshButton.Image = Properties.Resources.RefreshSmall;
      resources.ApplyResources(this._refreshButton, "_refreshButton");
      this._refreshButton.Name = "_refreshButton";
      this._refreshButton.CheckedChanged += new System.EventHandler(this.OnRefreshButtonCheckedChanged);
      // 
      // _lbPlc1
      // 
      resources.ApplyResources(this._lbPlc1, "_lbPlc1");
      this._lbPlc1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
      this._lbPlc1.Name = "_lbPlc1";
      // 
      // _lbPlc2
      // 
      resources.ApplyResources(this._lbPlc2, "_lbPlc2");
      this._lbPlc2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
      this._lbPlc2.Name = "_lbPlc2";
      // 
      // _lbInfoPlc1
      // 
      resources.ApplyResources(this._lbInfoPlc1, "_lbInfoPlc1");
      this._lbInfoPlc1.Name = "_lbInfoPlc1";
      // 
      // _lbInfoPlc2
      // 
      resources.ApplyResources(this._lbInfoPlc2, "_lbInfoPlc2");
      this._lbInfoPlc2.Name = "_lbInfoPlc2";
      // 
      // _updateTimerControlStatesPlc1
      // 
      this._updateTimerControlStatesPlc1.Enabled = true;
      this._updateTimerControlStatesPlc1.Interval = 500;
      // 
      // _updateTimerControlStatesPlc2
      // 
      this._updateTimerControlStatesPlc2.Enabled = true;
      this._updateTimerControlStatesPlc2.Interval = 500;
      // 
      // _updateTimerPlc2
      // 
      this._updateTimerPlc2.Enabled = true;
      this._updateTimerPlc2.Interval = 50;
      // 
      // _activatePlc2Button
      // 
      this._activatePlc2Button.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._activatePlc2Button, "_activatePlc2Button");
      this._activatePlc2Button.Name = "_activatePlc2Button";
      this._activatePlc2Button.UseVisualStyleBackColor = false;
      this._activatePlc2Button.Click += new System.EventHandler(this.OnActivatePlc2ButtonClick);
      // 
      // _activatePlc1Button
      // 
      this._activatePlc1Button.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._activatePlc1Button, "_activatePlc1Button");
      this._activatePlc1Button.Name = "_activatePlc1Button";
      this._activatePlc1Button.UseVisualStyleBackColor = false;
      this._activatePlc1Button.Click += new System.EventHandler(this.OnActivatePlc1ButtonClick);
      // 
      // RedundancyCommunicationPage
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      resources.ApplyResources(this, "$this");
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this._activatePlc1Button);
      this.Controls.Add(this._activatePlc2Button);
      this.Controls.Add(this._lbInfoPlc2);
      this.Controls.Add(this._lbInfoPlc1);
      this.Controls.Add(this._lbPlc2);
      this.Controls.Add(this._lbPlc1);
      this.Controls.Add(this._toolStrip);
      this.Controls.Add(this._lbRedundancyStatePlc2);
      this.Controls.Add(this._lbRedundancyStatePlc1);
      this.Controls.Add(this._imageOverlayGw2);
      this.Controls.Add(this._imageOverlayGw1);
      this.Controls.Add(this._imageUnderlayGw2);
      this.Controls.Add(this._imageUnderlayGw1);
      this.Controls.Add(this._pbGw2);
      this.Controls.Add(this._pbGw1);
      this.Controls.Add(this._switchoverPlc2Button);
      this.Controls.Add(this._simulationPlc1Button);
      this.Controls.Add(this._simulationPlc2Button);
      this.Controls.Add(this._imageOverlayPlc2);
      this.Controls.Add(this._imageOverlayPlc1);
      this.Controls.Add(this._imageUnderlayPlc2);
      this.Controls.Add(this._imageUnderlayPlc1);
      this.Controls.Add(this._synchronizePlc1Button);
      this.Controls.Add(this._switchoverPlc1Button);
      this.Controls.Add(this._synchronizePlc2Button);
      this.Controls.Add(this._pbLaptop);
      this.Controls.Add(this._pbPlc1);
      this.Controls.Add(this._pbPlc2);
      this.Controls.Add(this._imageConnection);
      this.Name = "RedundancyCommunicationPage";
      ((System.ComponentModel.ISupportInitialize)(this._imageConnection)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._pbPlc2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._pbPlc1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._pbLaptop)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayPlc2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageOverlayPlc2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._pbGw1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._pbGw2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGw1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageUnderlayGw2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageOverlayGw1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._imageOverlayGw2)).EndInit();
      this._toolStrip.ResumeLayout(false);
      this._toolStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.PictureBox _imageConnection;
    private System.Windows.Forms.PictureBox _pbPlc2;
    private System.Windows.Forms.PictureBox _pbPlc1;
    private System.Windows.Forms.Timer _updateTimerPlc1;
    private System.Windows.Forms.PictureBox _pbLaptop;
    private System.Windows.Forms.Button _synchronizePlc2Button;
    private System.Windows.Forms.Button _synchronizePlc1Button;
    private System.Windows.Forms.Button _switchoverPlc1Button;
    private System.Windows.Forms.PictureBox _imageUnderlayPlc1;
    private System.Windows.Forms.PictureBox _imageUnderlayPlc2;
    private System.Windows.Forms.PictureBox _imageOverlayPlc1;
    private System.Windows.Forms.PictureBox _imageOverlayPlc2;
    private System.Windows.Forms.Button _simulationPlc2Button;
    private System.Windows.Forms.Button _simulationPlc1Button;
    private System.Windows.Forms.Button _switchoverPlc2Button;
    private System.Windows.Forms.ToolTip _redundancyStatePlc1ToolTip;
    private System.Windows.Forms.ToolTip _redundancyStatePlc2ToolTip;
    private System.Windows.Forms.PictureBox _pbGw1;
    private System.Windows.Forms.PictureBox _pbGw2;
    private System.Windows.Forms.PictureBox _imageUnderlayGw1;
    private System.Windows.Forms.PictureBox _imageUnderlayGw2;
    private System.Windows.Forms.PictureBox _imageOverlayGw1;
    private System.Windows.Forms.PictureBox _imageOverlayGw2;
    private System.Windows.Forms.Label _lbRedundancyStatePlc1;
    private System.Windows.Forms.Label _lbRedundancyStatePlc2;
    private System.Windows.Forms.ToolStrip _toolStrip;
    private System.Windows.Forms.ToolStripButton _btSelectPlc2;
    private System.Windows.Forms.Label _lbPlc1;
    private System.Windows.Forms.Label _lbPlc2;
    private System.Windows.Forms.Label _lbInfoPlc1;
    private System.Windows.Forms.Label _lbInfoPlc2;
    private System.Windows.Forms.ToolStripButton _btSelectPlc1;
    private System.Windows.Forms.ToolStripSeparator _toolStripSeparator2;
    private System.Windows.Forms.Timer _updateTimerControlStatesPlc1;
    private System.Windows.Forms.Timer _updateTimerControlStatesPlc2;
    private System.Windows.Forms.ToolStripButton _refreshButton;
    private System.Windows.Forms.ToolStripSeparator _toolStripSeparator1;
    private System.Windows.Forms.Timer _updateTimerPlc2;
    private System.Windows.Forms.Button _activatePlc2Button;
    private System.Windows.Forms.Button _activatePlc1Button;
  }
}
