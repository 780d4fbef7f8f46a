/*
 * Windows Forms user control with one name text box and two labels; resources set their placement
 * and captions. Other code reaches the text box only through NameControl, which returns it typed
 * as a plain Control.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.RecipeManObject.Implementation;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Summary description for RecipeDefinitionConfigWizardPage.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_recipe_definition.htm")]
    [AssociatedOnlineHelpTopic("core.recipemanager.editor.chm::/Recipe_Definition.htm")]
    public class RecipeDefinitionConfigWizardPage : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Entry box for the name; InitializeComponent creates it and NameControl hands it out.
        /// </summary>
        private TextBox _tbName;
        private Label label1;
        private Label label2;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Default C'Tor
        /// </summary>
        public RecipeDefinitionConfigWizardPage()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit Dispose call; when disposing is
            // false, only the base class cleans up.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecipeDefinitionConfigWizardPage));
            this._tbName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // RecipeDefinitionConfigWizardPage
            // 
            this.Controls.Add(this.label2);
            this.Controls.Add(this._tbName);
            this.Controls.Add(this.label1);
            resources.ApplyResources(this, "$this");
            this.Name = "RecipeDefinitionConfigWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Returned as Control, so callers can read Text or set focus without depending on the
        /// TextBox type.
        /// </summary>
        public Control NameControl { get { return _tbName; } }
    }
}
