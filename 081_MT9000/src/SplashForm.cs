/*
 * A borderless splash window that shows a model and version line, optional license details, the
 * current job text and a progress bar, and can be dragged from any point on it. The constructor
 * builds the controls, blanks the status and license display, then attaches the drag handlers to
 * every nested control. A left press on any of them, or on the form, starts a drag. Moves then
 * shift the window until the left button is released. SetStatusInfo stores the job counts and
 * pushes them to the progress bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using MT9000.Properties;

using MasterTool;

namespace MT9000
{
    public class SplashForm : Form, ISplash
    {
        #region Private Fields
        private IContainer components;

        private Label ModelLabel;
        private TableLayoutPanel LicenseLayout;
        private Label LicenseToLabel;
        private Label SerialNumberLabel;
        private Label LicenseTimeLabel;
        private Label LicensedValueLabel;
        private Label SerialNumberValueLabel;
        private Label LicenseTimeValueLabel;
        private Label JobLabel;
        private CustomizedProgressBar customizedProgressBar1;
        private CustomizedProgressBar customizedProgressBar;
        private bool isDragging;
        private int _completedJobs;
        private Point startMouseDrag;
        private int _totalJobs;
        #endregion

        public SplashForm()
        {
            InitializeComponent();
            if (DesignMode)
                return;
            SetStatusInfo(string.Empty, 0, 0);
            SetLicenseInfo(string.Empty, string.Empty);

            // Hooks every descendant control, not only the top-level ones, so a press on a label
            // inside LicenseLayout also drags the window. The form itself is hooked in
            // InitializeComponent.
            foreach (Control control in GetControls(Controls))
            {
                control.MouseDown += OnFormMouseDown;
                control.MouseMove += OnFormMouseMove;
                control.MouseUp += OnFormMouseUp;

            }
        }

        #region Public Properties
        public Form Form => this;
        #endregion

        #region Public methods
        public void SetLicenseInfo(string mode, string version, string licensedTo, string serialNumber, string licenseTime)
        {
            // The two-argument overload hides LicenseLayout, so it must run before the layout is
            // made visible again.
            SetLicenseInfo(mode, version);
            LicenseLayout.Visible = true;
            LicensedValueLabel.Text = licensedTo;
            SerialNumberValueLabel.Text = serialNumber;
            LicenseTimeValueLabel.Text = licenseTime;
        }
        public void SetLicenseInfo(string model, string version)
        {
            ModelLabel.Text = $"{model} {version}";
            LicenseLayout.Visible = false;
        }

        public void SetStatusInfo(string currentJob, int completedJobs, int totalJobs)
        {
            JobLabel.Text = currentJob;
            _completedJobs = completedJobs;
            _totalJobs = totalJobs;
            SetProgressbar();
        }
        #endregion

        #region Private methods
        private static IEnumerable<Control> GetControls(Control.ControlCollection collection)
        {
            // Pre-order walk: each control is yielded before its children. For example, a panel
            // holding two labels yields the panel, then both labels.
            return collection.OfType<Control>().SelectMany(control => GetControls(control), (parent, control) => control);
        }

        private static IEnumerable<Control> GetControls(Control control)
        {
            yield return control;
            foreach (var c in GetControls(control.Controls))
                yield return c;
        }

        private void OnFormMouseUp(object sender, MouseEventArgs e)
        {
            // Releasing another button leaves a drag in progress.
            if (!HasLeftButton(e))
                return;
            isDragging = false;
        }

        private void OnFormMouseDown(object sender, MouseEventArgs e)
        {
            if (!HasLeftButton(e))
                return ;
            isDragging = true;
            startMouseDrag = e.Location;
        }
        private void OnFormMouseMove(object sender, MouseEventArgs e)
        {
            if (!isDragging)
                return;
            // Both points are in the coordinates of the control that received the event, so their
            // difference is the pointer's movement. For example, a press at (10,10) followed by a
            // move to (15,12) shifts the form by (5,2). Because the window moves with the pointer,
            // the pressed point stays under it.
            Size deltaPoint = (Size)e.Location - (Size)startMouseDrag;
            Location += deltaPoint;
        }

        private static bool HasLeftButton(MouseEventArgs e)
        {
            // True whenever Left is among the pressed buttons, even if other buttons are also
            // down.
            return e.Button.HasFlag(MouseButtons.Left);
        }

        private void SetProgressbar()
        {
            // Keeps Maximum at 1 or more. The constructor's zero total therefore gives Maximum 1
            // and Value 0.
            customizedProgressBar.Maximum = Math.Max(1, _totalJobs);
            customizedProgressBar.Value = _completedJobs;
        } 
        #endregion

        #region Designer-Generated

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ModelLabel = new System.Windows.Forms.Label();
            this.LicenseLayout = new System.Windows.Forms.TableLayoutPanel();
            this.LicenseToLabel = new System.Windows.Forms.Label();
            this.SerialNumberLabel = new System.Windows.Forms.Label();
            this.LicenseTimeLabel = new System.Windows.Forms.Label();
            this.LicensedValueLabel = new System.Windows.Forms.Label();
            this.SerialNumberValueLabel = new System.Windows.Forms.Label();
            this.LicenseTimeValueLabel = new System.Windows.Forms.Label();
            this.JobLabel = new System.Windows.Forms.Label();
            this.customizedProgressBar = new MT9000.CustomizedProgressBar();
            this.customizedProgressBar1 = new MT9000.CustomizedProgressBar();
            this.LicenseLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // ModelLabel
            // 
            this.ModelLabel.AutoSize = true;
            this.ModelLabel.BackColor = System.Drawing.Color.Transparent;
            this.ModelLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ModelLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(158)))), ((int)(((byte)(213)))));
            this.ModelLabel.Location = new System.Drawing.Point(62, 217);
            this.ModelLabel.Name = "ModelLabel";
            this.ModelLabel.Size = new System.Drawing.Size(116, 17);
            this.ModelLabel.TabIndex = 1;
            this.ModelLabel.Text = "Advanced 3.61";
            // 
            // LicenseLayout
            // 
            this.LicenseLayout.AutoSize = true;
            this.LicenseLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.LicenseLayout.BackColor = System.Drawing.Color.Transparent;
            this.LicenseLayout.ColumnCount = 2;
            this.LicenseLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.LicenseLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.LicenseLayout.Controls.Add(this.LicenseToLabel, 0, 0);
            this.LicenseLayout.Controls.Add(this.SerialNumberLabel, 0, 1);
            this.LicenseLayout.Controls.Add(this.LicenseTimeLabel, 0, 2);
            this.LicenseLayout.Controls.Add(this.LicensedValueLabel, 1, 0);
            this.LicenseLayout.Controls.Add(this.SerialNumberValueLabel, 1, 1);
            this.LicenseLayout.Controls.Add(this.LicenseTimeValueLabel, 1, 2);
            this.LicenseLayout.Location = new System.Drawing.Point(59, 245);
            this.LicenseLayout.Name = "LicenseLayout";
            this.LicenseLayout.RowCount = 3;
            this.LicenseLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LicenseLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LicenseLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.LicenseLayout.Size = new System.Drawing.Size(167, 39);
            this.LicenseLayout.TabIndex = 2;
            // 
            // LicenseToLabel
            // 
            this.LicenseToLabel.AutoSize = true;
            this.LicenseToLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LicenseToLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(158)))), ((int)(((byte)(213)))));
            this.LicenseToLabel.Location = new System.Drawing.Point(3, 0);
            this.LicenseToLabel.Name = "LicenseToLabel";
            this.LicenseToLabel.Size = new System.Drawing.Size(65, 13);
            this.LicenseToLabel.TabIndex = 0;
            this.LicenseToLabel.Text = "Licensed to:";
            // 
            // SerialNumberLabel
            // 
            this.SerialNumberLabel.AutoSize = true;
            this.SerialNumberLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.SerialNumberLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(158)))), ((int)(((byte)(213)))));
            this.SerialNumberLabel.Location = new System.Drawing.Point(3, 13);
            this.SerialNumberLabel.Name = "SerialNumberLabel";
            this.SerialNumberLabel.Size = new System.Drawing.Size(74, 13);
            this.SerialNumberLabel.TabIndex = 1;
            this.SerialNumberLabel.Text = "Serial number:";
            // 
            // LicenseTimeLabel
            // 
            this.LicenseTimeLabel.AutoSize = true;
            this.LicenseTimeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.LicenseTimeLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(158)))), ((int)(((byte)(213)))));
            this.LicenseTimeLabel.Location = new System.Drawing.Point(3, 26);
            this.LicenseTimeLabel.Name = "LicenseTimeLabel";
            this.LicenseTimeLabel.Size = new System.Drawing.Size(69, 13);
            this.LicenseTimeLabel.TabIndex = 2;
            this.LicenseTimeLabel.Text = "License time:";
            // 
            // LicensedValueLabel
            // 
            this.LicensedValueLabel.AutoSize = true;
            this.LicensedValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.LicensedValueLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(158)))), ((int)(((byte)(213)))));
            this.LicensedValueLabel.Location = new System.Drawing.Point(83, 0);
            this.LicensedValueLabel.Name = "LicensedValueLabel";
            this.LicensedValueLabel.Size = new System.Drawing.Size(68, 13);
            this.LicensedValueLabel.TabIndex = 3;
            this.LicensedValueLabel.Text = "<License-to>";
            // 
            // SerialNumberValueLabel
            // 
            this.SerialNumberValueLabel.AutoSize = true;
            this.SerialNumberValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.SerialNumberValueLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(158)))), ((int)(((byte)(213)))));
            this.SerialNumberValueLabel.Location = new System.Drawing.Point(83, 13);
            this.SerialNumberValueLabel.Name = "SerialNumberValueLabel";
            this.SerialNumberValueLabel.Size = new System.Drawing.Size(81, 13);
            this.SerialNumberValueLabel.TabIndex = 4;
            this.SerialNumberValueLabel.Text = "<serial-number>";
            // 
            // LicenseTimeValueLabel
            // 
            this.LicenseTimeValueLabel.AutoSize = true;
            this.LicenseTimeValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.LicenseTimeValueLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(158)))), ((int)(((byte)(213)))));
            this.LicenseTimeValueLabel.Location = new System.Drawing.Point(83, 26);
            this.LicenseTimeValueLabel.Name = "LicenseTimeValueLabel";
            this.LicenseTimeValueLabel.Size = new System.Drawing.Size(74, 13);
            this.LicenseTimeValueLabel.TabIndex = 5;
            this.LicenseTimeValueLabel.Text = "<license-time>";
            // 
            // JobLabel
            // 
            this.JobLabel.BackColor = System.Drawing.Color.Transparent;
            this.JobLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.JobLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(223)))), ((int)(((byte)(228)))));
            this.JobLabel.Location = new System.Drawing.Point(62, 370);
            this.JobLabel.Name = "JobLabel";
            this.JobLabel.Size = new System.Drawing.Size(678, 20);
            this.JobLabel.TabIndex = 3;
            this.JobLabel.Text = "<Job>";
            this.JobLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // customizedProgressBar
            // 
            this.customizedProgressBar.BackColor = System.Drawing.Color.Transparent;
            this.customizedProgressBar.Location = new System.Drawing.Point(60, 393);
            this.customizedProgressBar.Name = "customizedProgressBar";
            this.customizedProgressBar.Size = new System.Drawing.Size(680, 26);
            this.customizedProgressBar.TabIndex = 4;
            this.customizedProgressBar.Text = "customizedProgressBar2";
            this.customizedProgressBar.Value = 45;
            // 
            // customizedProgressBar1
            // 
            this.customizedProgressBar1.BackColor = System.Drawing.Color.Transparent;
            this.customizedProgressBar1.ForeColor = System.Drawing.Color.LightGreen;
            this.customizedProgressBar1.Location = new System.Drawing.Point(46, 390);
            this.customizedProgressBar1.Name = "customizedProgressBar1";
            this.customizedProgressBar1.Size = new System.Drawing.Size(706, 21);
            this.customizedProgressBar1.TabIndex = 4;
            this.customizedProgressBar1.Text = "customizedProgressBar1";
            this.customizedProgressBar1.Value = 50;
            // 
            // SplashForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::MT9000.Properties.Resources.mt9000SplashFormLoading;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.customizedProgressBar);
            this.Controls.Add(this.JobLabel);
            this.Controls.Add(this.LicenseLayout);
            this.Controls.Add(this.ModelLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "SplashForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SplashForm";
            this.MouseDown += OnFormMouseDown;
            this.MouseMove += OnFormMouseMove;
            this.MouseUp += OnFormMouseUp;
            this.LicenseLayout.ResumeLayout(false);
            this.LicenseLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
