namespace PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet
{
    partial class LMCompiledApplicationSetDetailsView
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
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tabPageStatistics = new System.Windows.Forms.TabPage();
            this._tbStatistics = new System.Windows.Forms.TextBox();
            this._tabPageMemorySettings = new System.Windows.Forms.TabPage();
            this._cbRetainInOwn = new System.Windows.Forms.CheckBox();
            this._tbSegmentSize = new System.Windows.Forms.TextBox();
            this._lSegmentSize = new System.Windows.Forms.Label();
            this._memSettignsSplitContainer = new System.Windows.Forms.SplitContainer();
            this._memSettingsSegments = new PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet.Segments();
            this._memSettingsGaps = new PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet.Gaps();
            this._tabPageMisc = new System.Windows.Forms.TabPage();
            this._tbMisc = new System.Windows.Forms.TextBox();
            this._tabPageReferences = new System.Windows.Forms.TabPage();
            this._tbReferences = new System.Windows.Forms.TextBox();
            this._tabPageDownloadedPOUs = new System.Windows.Forms.TabPage();
            this._tbDownloadedPOUs = new System.Windows.Forms.TextBox();
            this._tabPagePOUsCalledMore = new System.Windows.Forms.TabPage();
            this._tbPOUsCalledMore = new System.Windows.Forms.TextBox();
            this._tabPageSignOnlineChange = new System.Windows.Forms.TabPage();
            this._tbSignOnlineChange = new System.Windows.Forms.TextBox();
            this._tabPageFbMulitpleInstance = new System.Windows.Forms.TabPage();
            this._tbFbMulitpleInstance = new System.Windows.Forms.TextBox();
            this._tabControl.SuspendLayout();
            this._tabPageStatistics.SuspendLayout();
            this._tabPageMemorySettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._memSettignsSplitContainer)).BeginInit();
            this._memSettignsSplitContainer.Panel1.SuspendLayout();
            this._memSettignsSplitContainer.Panel2.SuspendLayout();
            this._memSettignsSplitContainer.SuspendLayout();
            this._tabPageMisc.SuspendLayout();
            this._tabPageReferences.SuspendLayout();
            this._tabPageDownloadedPOUs.SuspendLayout();
            this._tabPagePOUsCalledMore.SuspendLayout();
            this._tabPageSignOnlineChange.SuspendLayout();
            this._tabPageFbMulitpleInstance.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tabControl.Controls.Add(this._tabPageStatistics);
            this._tabControl.Controls.Add(this._tabPageMemorySettings);
            this._tabControl.Controls.Add(this._tabPageMisc);
            this._tabControl.Controls.Add(this._tabPageReferences);
            this._tabControl.Controls.Add(this._tabPageDownloadedPOUs);
            this._tabControl.Controls.Add(this._tabPagePOUsCalledMore);
            this._tabControl.Controls.Add(this._tabPageSignOnlineChange);
            this._tabControl.Controls.Add(this._tabPageFbMulitpleInstance);
            this._tabControl.Location = new System.Drawing.Point(3, 3);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new System.Drawing.Size(749, 371);
            this._tabControl.TabIndex = 10;
            // 
            // _tabPageStatistics
            // 
            this._tabPageStatistics.Controls.Add(this._tbStatistics);
            this._tabPageStatistics.Location = new System.Drawing.Point(4, 22);
            this._tabPageStatistics.Name = "_tabPageStatistics";
            this._tabPageStatistics.Padding = new System.Windows.Forms.Padding(3);
            this._tabPageStatistics.Size = new System.Drawing.Size(741, 345);
            this._tabPageStatistics.TabIndex = 0;
            this._tabPageStatistics.Text = "Statistics";
            this._tabPageStatistics.UseVisualStyleBackColor = true;
            // 
            // _tbStatistics
            // 
            this._tbStatistics.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbStatistics.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._tbStatistics.Location = new System.Drawing.Point(6, 6);
            this._tbStatistics.Multiline = true;
            this._tbStatistics.Name = "_tbStatistics";
            this._tbStatistics.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._tbStatistics.Size = new System.Drawing.Size(732, 336);
            this._tbStatistics.TabIndex = 3;
            // 
            // _tabPageMemorySettings
            // 
            this._tabPageMemorySettings.Controls.Add(this._cbRetainInOwn);
            this._tabPageMemorySettings.Controls.Add(this._tbSegmentSize);
            this._tabPageMemorySettings.Controls.Add(this._lSegmentSize);
            this._tabPageMemorySettings.Controls.Add(this._memSettignsSplitContainer);
            this._tabPageMemorySettings.Location = new System.Drawing.Point(4, 22);
            this._tabPageMemorySettings.Name = "_tabPageMemorySettings";
            this._tabPageMemorySettings.Size = new System.Drawing.Size(741, 345);
            this._tabPageMemorySettings.TabIndex = 3;
            this._tabPageMemorySettings.Text = "Memory Settings";
            this._tabPageMemorySettings.UseVisualStyleBackColor = true;
            // 
            // _cbRetainInOwn
            // 
            this._cbRetainInOwn.AutoCheck = false;
            this._cbRetainInOwn.AutoSize = true;
            this._cbRetainInOwn.Location = new System.Drawing.Point(223, 6);
            this._cbRetainInOwn.Name = "_cbRetainInOwn";
            this._cbRetainInOwn.Size = new System.Drawing.Size(91, 17);
            this._cbRetainInOwn.TabIndex = 8;
            this._cbRetainInOwn.Text = "Retain in own";
            this._cbRetainInOwn.UseVisualStyleBackColor = true;
            // 
            // _tbSegmentSize
            // 
            this._tbSegmentSize.Location = new System.Drawing.Point(79, 3);
            this._tbSegmentSize.Name = "_tbSegmentSize";
            this._tbSegmentSize.ReadOnly = true;
            this._tbSegmentSize.Size = new System.Drawing.Size(100, 20);
            this._tbSegmentSize.TabIndex = 7;
            // 
            // _lSegmentSize
            // 
            this._lSegmentSize.AutoSize = true;
            this._lSegmentSize.Location = new System.Drawing.Point(3, 6);
            this._lSegmentSize.Name = "_lSegmentSize";
            this._lSegmentSize.Size = new System.Drawing.Size(70, 13);
            this._lSegmentSize.TabIndex = 6;
            this._lSegmentSize.Text = "Segment size";
            // 
            // _memSettignsSplitContainer
            // 
            this._memSettignsSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._memSettignsSplitContainer.BackColor = System.Drawing.Color.DarkGray;
            this._memSettignsSplitContainer.Location = new System.Drawing.Point(0, 29);
            this._memSettignsSplitContainer.Name = "_memSettignsSplitContainer";
            this._memSettignsSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _memSettignsSplitContainer.Panel1
            // 
            this._memSettignsSplitContainer.Panel1.Controls.Add(this._memSettingsSegments);
            // 
            // _memSettignsSplitContainer.Panel2
            // 
            this._memSettignsSplitContainer.Panel2.Controls.Add(this._memSettingsGaps);
            this._memSettignsSplitContainer.Size = new System.Drawing.Size(741, 316);
            this._memSettignsSplitContainer.SplitterDistance = 157;
            this._memSettignsSplitContainer.TabIndex = 5;
            // 
            // _memSettingsSegments
            // 
            this._memSettingsSegments.Dock = System.Windows.Forms.DockStyle.Fill;
            this._memSettingsSegments.Location = new System.Drawing.Point(0, 0);
            this._memSettingsSegments.Name = "_memSettingsSegments";
            this._memSettingsSegments.Size = new System.Drawing.Size(741, 157);
            this._memSettingsSegments.TabIndex = 0;
            // 
            // _memSettingsGaps
            // 
            this._memSettingsGaps.BackColor = System.Drawing.SystemColors.Window;
            this._memSettingsGaps.Dock = System.Windows.Forms.DockStyle.Fill;
            this._memSettingsGaps.Location = new System.Drawing.Point(0, 0);
            this._memSettingsGaps.Name = "_memSettingsGaps";
            this._memSettingsGaps.Size = new System.Drawing.Size(741, 155);
            this._memSettingsGaps.TabIndex = 0;
            // 
            // _tabPageMisc
            // 
            this._tabPageMisc.Controls.Add(this._tbMisc);
            this._tabPageMisc.Location = new System.Drawing.Point(4, 22);
            this._tabPageMisc.Name = "_tabPageMisc";
            this._tabPageMisc.Size = new System.Drawing.Size(741, 345);
            this._tabPageMisc.TabIndex = 4;
            this._tabPageMisc.Text = "Misc";
            this._tabPageMisc.UseVisualStyleBackColor = true;
            // 
            // _tbMisc
            // 
            this._tbMisc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbMisc.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._tbMisc.Location = new System.Drawing.Point(5, 4);
            this._tbMisc.Multiline = true;
            this._tbMisc.Name = "_tbMisc";
            this._tbMisc.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._tbMisc.Size = new System.Drawing.Size(732, 336);
            this._tbMisc.TabIndex = 4;
            // 
            // _tabPageReferences
            // 
            this._tabPageReferences.Controls.Add(this._tbReferences);
            this._tabPageReferences.Location = new System.Drawing.Point(4, 22);
            this._tabPageReferences.Name = "_tabPageReferences";
            this._tabPageReferences.Size = new System.Drawing.Size(741, 345);
            this._tabPageReferences.TabIndex = 5;
            this._tabPageReferences.Text = "References";
            this._tabPageReferences.UseVisualStyleBackColor = true;
            // 
            // _tbReferences
            // 
            this._tbReferences.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbReferences.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._tbReferences.Location = new System.Drawing.Point(5, 4);
            this._tbReferences.Multiline = true;
            this._tbReferences.Name = "_tbReferences";
            this._tbReferences.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._tbReferences.Size = new System.Drawing.Size(759, 336);
            this._tbReferences.TabIndex = 4;
            // 
            // _tabPageDownloadedPOUs
            // 
            this._tabPageDownloadedPOUs.Controls.Add(this._tbDownloadedPOUs);
            this._tabPageDownloadedPOUs.Location = new System.Drawing.Point(4, 22);
            this._tabPageDownloadedPOUs.Name = "_tabPageDownloadedPOUs";
            this._tabPageDownloadedPOUs.Size = new System.Drawing.Size(741, 345);
            this._tabPageDownloadedPOUs.TabIndex = 6;
            this._tabPageDownloadedPOUs.Text = "Downloaded POUs";
            this._tabPageDownloadedPOUs.UseVisualStyleBackColor = true;
            // 
            // _tbDownloadedPOUs
            // 
            this._tbDownloadedPOUs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbDownloadedPOUs.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._tbDownloadedPOUs.Location = new System.Drawing.Point(4, 4);
            this._tbDownloadedPOUs.Multiline = true;
            this._tbDownloadedPOUs.Name = "_tbDownloadedPOUs";
            this._tbDownloadedPOUs.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._tbDownloadedPOUs.Size = new System.Drawing.Size(732, 336);
            this._tbDownloadedPOUs.TabIndex = 5;
            // 
            // _tabPagePOUsCalledMore
            // 
            this._tabPagePOUsCalledMore.Controls.Add(this._tbPOUsCalledMore);
            this._tabPagePOUsCalledMore.Location = new System.Drawing.Point(4, 22);
            this._tabPagePOUsCalledMore.Name = "_tabPagePOUsCalledMore";
            this._tabPagePOUsCalledMore.Size = new System.Drawing.Size(741, 345);
            this._tabPagePOUsCalledMore.TabIndex = 7;
            this._tabPagePOUsCalledMore.Text = "POUs, called in more than one task";
            this._tabPagePOUsCalledMore.UseVisualStyleBackColor = true;
            // 
            // _tbPOUsCalledMore
            // 
            this._tbPOUsCalledMore.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbPOUsCalledMore.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._tbPOUsCalledMore.Location = new System.Drawing.Point(4, 4);
            this._tbPOUsCalledMore.Multiline = true;
            this._tbPOUsCalledMore.Name = "_tbPOUsCalledMore";
            this._tbPOUsCalledMore.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._tbPOUsCalledMore.Size = new System.Drawing.Size(732, 336);
            this._tbPOUsCalledMore.TabIndex = 4;
            // 
            // _tabPageSignOnlineChange
            // 
            this._tabPageSignOnlineChange.Controls.Add(this._tbSignOnlineChange);
            this._tabPageSignOnlineChange.Location = new System.Drawing.Point(4, 22);
            this._tabPageSignOnlineChange.Name = "_tabPageSignOnlineChange";
            this._tabPageSignOnlineChange.Size = new System.Drawing.Size(741, 345);
            this._tabPageSignOnlineChange.TabIndex = 8;
            this._tabPageSignOnlineChange.Text = "Signatures with flag OnlineChanged";
            this._tabPageSignOnlineChange.UseVisualStyleBackColor = true;
            // 
            // _tbSignOnlineChange
            // 
            this._tbSignOnlineChange.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbSignOnlineChange.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._tbSignOnlineChange.Location = new System.Drawing.Point(4, 4);
            this._tbSignOnlineChange.Multiline = true;
            this._tbSignOnlineChange.Name = "_tbSignOnlineChange";
            this._tbSignOnlineChange.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._tbSignOnlineChange.Size = new System.Drawing.Size(732, 336);
            this._tbSignOnlineChange.TabIndex = 5;
            // 
            // _tabPageFbMulitpleInstance
            // 
            this._tabPageFbMulitpleInstance.Controls.Add(this._tbFbMulitpleInstance);
            this._tabPageFbMulitpleInstance.Location = new System.Drawing.Point(4, 22);
            this._tabPageFbMulitpleInstance.Name = "_tabPageFbMulitpleInstance";
            this._tabPageFbMulitpleInstance.Size = new System.Drawing.Size(741, 345);
            this._tabPageFbMulitpleInstance.TabIndex = 9;
            this._tabPageFbMulitpleInstance.Text = "Functionblocks having more than one instance";
            this._tabPageFbMulitpleInstance.UseVisualStyleBackColor = true;
            // 
            // _tbFbMulitpleInstance
            // 
            this._tbFbMulitpleInstance.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbFbMulitpleInstance.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._tbFbMulitpleInstance.Location = new System.Drawing.Point(4, 4);
            this._tbFbMulitpleInstance.Multiline = true;
            this._tbFbMulitpleInstance.Name = "_tbFbMulitpleInstance";
            this._tbFbMulitpleInstance.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._tbFbMulitpleInstance.Size = new System.Drawing.Size(732, 336);
            this._tbFbMulitpleInstance.TabIndex = 6;
            // 
            // LMCompiledApplicationSetDetailsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tabControl);
            this.Name = "LMCompiledApplicationSetDetailsView";
            this.Size = new System.Drawing.Size(755, 377);
            this._tabControl.ResumeLayout(false);
            this._tabPageStatistics.ResumeLayout(false);
            this._tabPageStatistics.PerformLayout();
            this._tabPageMemorySettings.ResumeLayout(false);
            this._tabPageMemorySettings.PerformLayout();
            this._memSettignsSplitContainer.Panel1.ResumeLayout(false);
            this._memSettignsSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._memSettignsSplitContainer)).EndInit();
            this._memSettignsSplitContainer.ResumeLayout(false);
            this._tabPageMisc.ResumeLayout(false);
            this._tabPageMisc.PerformLayout();
            this._tabPageReferences.ResumeLayout(false);
            this._tabPageReferences.PerformLayout();
            this._tabPageDownloadedPOUs.ResumeLayout(false);
            this._tabPageDownloadedPOUs.PerformLayout();
            this._tabPagePOUsCalledMore.ResumeLayout(false);
            this._tabPagePOUsCalledMore.PerformLayout();
            this._tabPageSignOnlineChange.ResumeLayout(false);
            this._tabPageSignOnlineChange.PerformLayout();
            this._tabPageFbMulitpleInstance.ResumeLayout(false);
            this._tabPageFbMulitpleInstance.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tabPageStatistics;
        private System.Windows.Forms.TextBox _tbStatistics;
        private System.Windows.Forms.TabPage _tabPageMemorySettings;
        private System.Windows.Forms.TabPage _tabPageMisc;
        private System.Windows.Forms.TabPage _tabPageReferences;
        private System.Windows.Forms.TabPage _tabPageDownloadedPOUs;
        private System.Windows.Forms.TabPage _tabPagePOUsCalledMore;
        private System.Windows.Forms.TabPage _tabPageSignOnlineChange;
        private System.Windows.Forms.TabPage _tabPageFbMulitpleInstance;
        private System.Windows.Forms.TextBox _tbMisc;
        private System.Windows.Forms.TextBox _tbReferences;
        private System.Windows.Forms.TextBox _tbPOUsCalledMore;
        private System.Windows.Forms.TextBox _tbSignOnlineChange;
        private System.Windows.Forms.TextBox _tbFbMulitpleInstance;
        private System.Windows.Forms.TextBox _tbDownloadedPOUs;
        private System.Windows.Forms.CheckBox _cbRetainInOwn;
        private System.Windows.Forms.TextBox _tbSegmentSize;
        private System.Windows.Forms.Label _lSegmentSize;
        private System.Windows.Forms.SplitContainer _memSettignsSplitContainer;
        private Segments _memSettingsSegments;
        private Gaps _memSettingsGaps;
    }
}
