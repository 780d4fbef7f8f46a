using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.StatusControl
{
  partial class J1939StatusControl
  {
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private IContainer components = null;

    private Timer timer1;
    private Panel panel1;
    private Label label5;
    private LedBulb _MIL;
    private Label label4;
    private LedBulb _AWL;
    private Label label1;
    private Label label3;
    private LedBulb _Protect;
    private LedBulb _RSL;
    private Label label2;
    private Panel _pnlLamps;
    private Label _lbLogin;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(J1939StatusControl));
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.panel1 = new System.Windows.Forms.Panel();
      this._pnlLamps = new System.Windows.Forms.Panel();
      this._MIL = new PELTELOR.ElreVia.DeviceEditorJ1939.Controls.LedBulb();
      this.label2 = new System.Windows.Forms.Label();
      this._RSL = new PELTELOR.ElreVia.DeviceEditorJ1939.Controls.LedBulb();
      this._Protect = new PELTELOR.ElreVia.DeviceEditorJ1939.Controls.LedBulb();
      this.label4 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this._AWL = new PELTELOR.ElreVia.DeviceEditorJ1939.Controls.LedBulb();
      this.label1 = new System.Windows.Forms.Label();
      this._lbLogin = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.panel1.SuspendLayout();
      this._pnlLamps.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panel1.Controls.Add(this._pnlLamps);
      this.panel1.Controls.Add(this._lbLogin);
      this.panel1.Controls.Add(this.label5);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // _pnlLamps
      // 
      this._pnlLamps.Controls.Add(this._MIL);
      this._pnlLamps.Controls.Add(this.label2);
      this._pnlLamps.Controls.Add(this._RSL);
      this._pnlLamps.Controls.Add(this._Protect);
      this._pnlLamps.Controls.Add(this.label4);
      this._pnlLamps.Controls.Add(this.label3);
      this._pnlLamps.Controls.Add(this._AWL);
      this._pnlLamps.Controls.Add(this.label1);
      resources.ApplyResources(this._pnlLamps, "_pnlLamps");
      this._pnlLamps.Name = "_pnlLamps";
      // 
      // _MIL
      // 
      this._MIL.Color = System.Drawing.Color.Red;
      resources.ApplyResources(this._MIL, "_MIL");
      this._MIL.Name = "_MIL";
      this._MIL.On = false;
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // _RSL
      // 
      this._RSL.Color = System.Drawing.Color.Red;
      resources.ApplyResources(this._RSL, "_RSL");
      this._RSL.Name = "_RSL";
      this._RSL.On = false;
      // 
      // _Protect
      // 
      this._Protect.Color = System.Drawing.Color.Red;
      resources.ApplyResources(this._Protect, "_Protect");
      this._Protect.Name = "_Protect";
      this._Protect.On = false;
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // _AWL
      // 
      this._AWL.Color = System.Drawing.Color.Gold;
      resources.ApplyResources(this._AWL, "_AWL");
      this._AWL.Name = "_AWL";
      this._AWL.On = false;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // _lbLogin
      // 
      resources.ApplyResources(this._lbLogin, "_lbLogin");
      this._lbLogin.Name = "_lbLogin";
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.Name = "label5";
      // 
      // J1939StatusControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.panel1);
      resources.ApplyResources(this, "$this");
      this.Name = "J1939StatusControl";
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this._pnlLamps.ResumeLayout(false);
      this._pnlLamps.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
