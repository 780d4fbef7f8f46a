using System.Windows.Forms;

namespace SafetySupport.ModulePages
{
	public partial class SafetyCpuStatusControl : UserControl
	{
		private System.ComponentModel.IContainer components;
		private TableLayoutPanel mainLayout;
		private GroupBox lastImportGroup;
		private TableLayoutPanel lastImportLayout;
		private Label fileLabel;
		private Label usedInputLabel;
		private TextBox filePathText;
		private Label savedLabel;
		private TextBox savedAtText;
		private Label usedOutputLabel;
		private TextBox usedInputText;
		private TextBox usedOutputText;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyCpuStatusControl));
			mainLayout = new TableLayoutPanel();
			lastImportGroup = new GroupBox();
			lastImportLayout = new TableLayoutPanel();
			savedLabel = new Label();
			fileLabel = new Label();
			filePathText = new TextBox();
			usedInputLabel = new Label();
			savedAtText = new TextBox();
			usedOutputLabel = new Label();
			usedInputText = new TextBox();
			usedOutputText = new TextBox();
			mainLayout.SuspendLayout();
			lastImportGroup.SuspendLayout();
			lastImportLayout.SuspendLayout();
			SuspendLayout();
			// 
			// mainLayout
			// 
			resources.ApplyResources(mainLayout, "mainLayout");
			mainLayout.Controls.Add(lastImportGroup, 0, 0);
			mainLayout.Name = "mainLayout";
			// 
			// lastImportGroup
			// 
			resources.ApplyResources(lastImportGroup, "lastImportGroup");
			lastImportGroup.Controls.Add(lastImportLayout);
			lastImportGroup.Name = "lastImportGroup";
			lastImportGroup.TabStop = false;
			// 
			// lastImportLayout
			// 
			resources.ApplyResources(lastImportLayout, "lastImportLayout");
			lastImportLayout.Controls.Add(savedLabel, 0, 1);
			lastImportLayout.Controls.Add(fileLabel, 0, 0);
			lastImportLayout.Controls.Add(filePathText, 1, 0);
			lastImportLayout.Controls.Add(usedInputLabel, 0, 3);
			lastImportLayout.Controls.Add(savedAtText, 1, 1);
			lastImportLayout.Controls.Add(usedOutputLabel, 0, 4);
			lastImportLayout.Controls.Add(usedInputText, 1, 3);
			lastImportLayout.Controls.Add(usedOutputText, 1, 4);
			lastImportLayout.Name = "lastImportLayout";
			// 
			// savedLabel
			// 
			resources.ApplyResources(savedLabel, "savedLabel");
			savedLabel.Name = "savedLabel";
			// 
			// fileLabel
			// 
			resources.ApplyResources(fileLabel, "fileLabel");
			fileLabel.Name = "fileLabel";
			// 
			// filePathText
			// 
			resources.ApplyResources(filePathText, "filePathText");
			filePathText.Name = "filePathText";
			filePathText.ReadOnly = true;
			// 
			// usedInputLabel
			// 
			resources.ApplyResources(usedInputLabel, "usedInputLabel");
			usedInputLabel.Name = "usedInputLabel";
			// 
			// savedAtText
			// 
			resources.ApplyResources(savedAtText, "savedAtText");
			savedAtText.Name = "savedAtText";
			savedAtText.ReadOnly = true;
			// 
			// usedOutputLabel
			// 
			resources.ApplyResources(usedOutputLabel, "usedOutputLabel");
			usedOutputLabel.Name = "usedOutputLabel";
			// 
			// usedInputText
			// 
			resources.ApplyResources(usedInputText, "usedInputText");
			usedInputText.Name = "usedInputText";
			usedInputText.ReadOnly = true;
			// 
			// usedOutputText
			// 
			resources.ApplyResources(usedOutputText, "usedOutputText");
			usedOutputText.Name = "usedOutputText";
			usedOutputText.ReadOnly = true;
			// 
			// SafetyCpuStatusControl
			// 
			Controls.Add(mainLayout);
			Name = "SafetyCpuStatusControl";
			resources.ApplyResources(this, "$this");
			mainLayout.ResumeLayout(false);
			mainLayout.PerformLayout();
			lastImportGroup.ResumeLayout(false);
			lastImportGroup.PerformLayout();
			lastImportLayout.ResumeLayout(false);
			lastImportLayout.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
