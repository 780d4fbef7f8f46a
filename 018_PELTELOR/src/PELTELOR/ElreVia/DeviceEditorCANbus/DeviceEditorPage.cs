/*
 * A user control that is itself an editor page. As IEditorPage it returns itself as the Control,
 * no icon, a page name from Strings.ModuleEditorPageName and the fixed identifier "CANModulePage".
 * Its layout comes only from the resources applied in InitializeComponent.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public class DeviceEditorPage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance
	{
        /// <summary>
        /// InitializeComponent never creates this container, so it stays null and Dispose skips it.
        /// </summary>
        private readonly System.ComponentModel.Container components;

		public DeviceEditorPage()
		{
			InitializeComponent();
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceEditorPage));
            this.SuspendLayout();
            // 
            // DeviceEditorPage
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "DeviceEditorPage";
            this.ResumeLayout(false);

        }
		#endregion

        #region IEditorPage implementation

        public System.Windows.Forms.Control Control => this;

        public System.Drawing.Icon Icon => null;

        public string PageName => Strings.ModuleEditorPageName;

        public string PageIdentifier => "CANModulePage";
        #endregion

    }
}
