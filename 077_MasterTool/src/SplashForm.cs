/*
 * Shows application startup progress together with model, version and license details on a
 * borderless form. The options constructor overrides the designer's icon, background, positions
 * and colors, then hides the license table until the five-argument SetLicenseInfo fills and shows
 * it. SetStatusInfo stores the job text and counts, and PropertiesChanged copies them onto the
 * label and progress bar on the UI thread. SplashSetup groups a splash factory with the icon and
 * title to use.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using Key;
using MasterTool.VisualEffects;
using Evsatro.Forms;

namespace MasterTool
{
  class SplashSetup
  {
    public ISplashFactory Factory { get; set; }
    public Icon Icon { get; set; }
    public string Title { get; set; }
  }

  /// <summary>
  /// Default implementation of a SplashScreen combining <see cref="Form"/> and
  /// <see cref="ISplash"/>
  /// </summary>
  public class SplashForm : Form, ISplash
  {
    /// <summary>Initializes a new instance of the <see cref="SplashForm"/> class.</summary>
    public SplashForm()
    {
      this.InitializeComponent();
    }
    
    /// <summary>Initializes a new instance of the <see cref="SplashForm"/> class.</summary>
    /// <param name="options"></param>
    public SplashForm(SplashOptions options) : this()
    {
      // Every value below replaces what InitializeComponent set, so the constructor must run after
      // the parameterless one, which the this() chain guarantees.
      this.Icon = options.FormIcon;
      this._panel.BackgroundImage = options.BackgroundImage;
      this.Text = options.FormTextName;
      if (options.StretchBackgroundImage)
      {
        this._panel.BackgroundImageLayout = ImageLayout.Stretch;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      }
      
      this._currentJobLabel.Location = options.CurrentJobLocation;
      this._progressBar.Location = options.ProgressBarLocation;
      // Using one color for both ends paints the bar as a solid fill rather than a gradient.
      this._progressBar.StartColor = options.ProgressBarColor;
      this._progressBar.EndColor = options.ProgressBarColor;
      this._model.Location = options.ModelLocation;
      this.tableLayoutLicenseInfo.Location = options.LicenseInfoLocation;
      this._currentJobLabel.ForeColor = options.CurrentJobForeColor;
      this._model.ForeColor = options.ModelForeColor;
      this._licensedTo.ForeColor = options.LicenseInfoForeColor;
      this._companyName.ForeColor = options.LicenseInfoForeColor;
      this._serialNumber.ForeColor = options.LicenseInfoForeColor;
      this._code.ForeColor = options.LicenseInfoForeColor;
      this._lincenseTime.ForeColor = options.LicenseInfoForeColor;
      this._validUntil.ForeColor = options.LicenseInfoForeColor;
      this._version.Location = options.VersionLocation;
      this._version.ForeColor = options.VersionForeColor;
      // Clears model and version text and hides the license table; it stays hidden until the
      // five-argument SetLicenseInfo runs.
      this.SetLicenseInfo(string.Empty, string.Empty);
    }

    /// <summary>
    /// Returns the instance itself so callers holding an ISplash can show, position or close it as
    /// a Form.
    /// </summary>
    public Form Form { get { return this; }}

    /// <inheritdoc/>
    public void SetStatusInfo(string currentJob, int completedJobs, int totalJobs)
    {
      // These fields carry the values to PropertiesChanged, which may read them on the UI thread
      // after an Invoke from another thread.
      this._currentJob = currentJob;
      this._completedJobs = completedJobs;
      this._totalJobs = totalJobs;
      this.PropertiesChanged();
    }

    /// <inheritdoc/>
    public void SetLicenseInfo(string model, string version, string companyName, string serialNumber, string validUntil)
    {
      // Must come first because the two-argument overload hides the table; the visibility set
      // below would otherwise be undone.
      this.SetLicenseInfo(model, version);
      this._companyName.Text = companyName;
      this._code.Text = serialNumber;
      this._validUntil.Text = validUntil;
      this.tableLayoutLicenseInfo.Visible = true;
    }

    /// <inheritdoc/>
    public void SetLicenseInfo(string model, string version)
    {
      this._model.Text = model;
      this._version.Text = version;
      this.tableLayoutLicenseInfo.Visible = false;
    }

    private void PropertiesChanged()
    {
      if (this.InvokeRequired)
      {
        // Invoke waits until the UI thread has run this method again, and that call takes the else
        // branch.
        this.Invoke(new MethodInvoker(this.PropertiesChanged));
      }
      else
      {
        this._currentJobLabel.Text = this._currentJob;
        this._progressBar.MinValue = 0;
        // Keeps the range non-empty when no total is known: a total of 0 gives a maximum of 1,
        // while 3 of 10 jobs gives range 0 to 10 with value 3.
        this._progressBar.MaxValue = Math.Max(1, this._totalJobs);
        this._progressBar.Value = this._completedJobs;
        // Processes pending window messages so the new text and bar value are painted even while
        // the caller keeps the UI thread busy.
        Application.DoEvents();
      }
    }

    private string _currentJob;
    private int _completedJobs;
    private int _totalJobs;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
      this._currentJobLabel = new System.Windows.Forms.Label();
      this._panel = new System.Windows.Forms.Panel();
      this._progressBar = new Evsatro.Forms.ProgressBar();
      this._model = new System.Windows.Forms.Label();
      this.tableLayoutLicenseInfo = new System.Windows.Forms.TableLayoutPanel();
      this._companyName = new System.Windows.Forms.Label();
      this._licensedTo = new System.Windows.Forms.Label();
      this._serialNumber = new System.Windows.Forms.Label();
      this._code = new System.Windows.Forms.Label();
      this._lincenseTime = new System.Windows.Forms.Label();
      this._validUntil = new System.Windows.Forms.Label();
      this._version = new System.Windows.Forms.Label();
      this._panel.SuspendLayout();
      this.tableLayoutLicenseInfo.SuspendLayout();
      this.SuspendLayout();
      // 
      // _currentJobLabel
      // 
      resources.ApplyResources(this._currentJobLabel, "_currentJobLabel");
      this._currentJobLabel.BackColor = System.Drawing.Color.Transparent;
      this._currentJobLabel.ForeColor = System.Drawing.Color.White;
      this._currentJobLabel.Name = "_currentJobLabel";
      // 
      // _panel
      // 
      this._panel.BackColor = System.Drawing.Color.White;
      this._panel.BackgroundImage = global::MasterTool.Properties.Resources.SplashScreen_2013_revb;
      this._panel.Controls.Add(this._currentJobLabel);
      this._panel.Controls.Add(this._progressBar);
      this._panel.Controls.Add(this._model);
      this._panel.Controls.Add(this.tableLayoutLicenseInfo);
      this._panel.Controls.Add(this._version);
      resources.ApplyResources(this._panel, "_panel");
      this._panel.Name = "_panel";
      // 
      // _progressBar
      // 
      resources.ApplyResources(this._progressBar, "_progressBar");
      this._progressBar.Animate = false;
      this._progressBar.BackColor = System.Drawing.Color.Transparent;
      this._progressBar.EndColor = System.Drawing.Color.DeepSkyBlue;
      this._progressBar.Name = "_progressBar";
      this._progressBar.StartColor = System.Drawing.Color.DeepSkyBlue;
      // 
      // _model
      // 
      resources.ApplyResources(this._model, "_model");
      this._model.BackColor = System.Drawing.Color.Transparent;
      this._model.ForeColor = System.Drawing.Color.White;
      this._model.Name = "_model";
      // 
      // tableLayoutLicenseInfo
      // 
      resources.ApplyResources(this.tableLayoutLicenseInfo, "tableLayoutLicenseInfo");
      this.tableLayoutLicenseInfo.BackColor = System.Drawing.Color.Transparent;
      this.tableLayoutLicenseInfo.Controls.Add(this._companyName, 1, 0);
      this.tableLayoutLicenseInfo.Controls.Add(this._licensedTo, 0, 0);
      this.tableLayoutLicenseInfo.Controls.Add(this._serialNumber, 0, 1);
      this.tableLayoutLicenseInfo.Controls.Add(this._code, 1, 1);
      this.tableLayoutLicenseInfo.Controls.Add(this._lincenseTime, 0, 2);
      this.tableLayoutLicenseInfo.Controls.Add(this._validUntil, 1, 2);
      this.tableLayoutLicenseInfo.Name = "tableLayoutLicenseInfo";
      // 
      // _companyName
      // 
      resources.ApplyResources(this._companyName, "_companyName");
      this._companyName.BackColor = System.Drawing.Color.Transparent;
      this._companyName.ForeColor = System.Drawing.Color.White;
      this._companyName.Name = "_companyName";
      // 
      // _licensedTo
      // 
      this._licensedTo.BackColor = System.Drawing.Color.Transparent;
      this._licensedTo.ForeColor = System.Drawing.Color.White;
      resources.ApplyResources(this._licensedTo, "_licensedTo");
      this._licensedTo.Name = "_licensedTo";
      // 
      // _serialNumber
      // 
      resources.ApplyResources(this._serialNumber, "_serialNumber");
      this._serialNumber.ForeColor = System.Drawing.Color.White;
      this._serialNumber.Name = "_serialNumber";
      // 
      // _code
      // 
      resources.ApplyResources(this._code, "_code");
      this._code.BackColor = System.Drawing.Color.Transparent;
      this._code.ForeColor = System.Drawing.Color.White;
      this._code.Name = "_code";
      // 
      // _lincenseTime
      // 
      resources.ApplyResources(this._lincenseTime, "_lincenseTime");
      this._lincenseTime.ForeColor = System.Drawing.Color.White;
      this._lincenseTime.Name = "_lincenseTime";
      // 
      // _validUntil
      // 
      resources.ApplyResources(this._validUntil, "_validUntil");
      this._validUntil.BackColor = System.Drawing.Color.Transparent;
      this._validUntil.ForeColor = System.Drawing.Color.White;
      this._validUntil.Name = "_validUntil";
      // 
      // _version
      // 
      this._version.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this._version, "_version");
      this._version.ForeColor = System.Drawing.Color.White;
      this._version.Name = "_version";
      // 
      // SplashForm
      // 
      resources.ApplyResources(this, "$this");
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this._panel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "SplashForm";
      this.ShowInTaskbar = false;
      this.TransparencyKey = System.Drawing.Color.Lime;
      this.Load += new System.EventHandler(this.SplashForm_Load);
      this._panel.ResumeLayout(false);
      this._panel.PerformLayout();
      this.tableLayoutLicenseInfo.ResumeLayout(false);
      this.tableLayoutLicenseInfo.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private IContainer components;
    private Label _currentJobLabel;
    private Label _version;
    private System.Windows.Forms.Label _model;
    private System.Windows.Forms.Label _licensedTo;
    private System.Windows.Forms.Label _companyName;
    private System.Windows.Forms.Label _code;
    private System.Windows.Forms.Label _validUntil;
    private System.Windows.Forms.TableLayoutPanel tableLayoutLicenseInfo;
    private System.Windows.Forms.Label _serialNumber;
    private System.Windows.Forms.Label _lincenseTime;
    private System.Windows.Forms.Panel _panel;
    private Evsatro.Forms.ProgressBar _progressBar;

    private void SplashForm_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Calls to this method are removed from builds without the DEBUG symbol.
    /// </summary>
    [Conditional("DEBUG")]
    private void LoadVisualEffects()
    {
      DateTime now = DateTime.Now;
      var from = new DateTime(now.Year, 12, 1);
      var until = new DateTime(now.Year + 1, 1, 6);
      // Returns unless the current time lies between December 1 of the current year and January 6
      // of the following year.
      if ((now < from) || (now > until))
      {
        return;
      }

      // Returns for release candidates and later stages, so the effect appears only in earlier
      // development stages.
      if (SoftwareInformation.CurrentVersion.Stage >= SoftwareDevelopmentStage.S04_release_candidate)
      {
        return;
      }
      
      CanvasForm.LoadFrom(this);
    }

  }
}
