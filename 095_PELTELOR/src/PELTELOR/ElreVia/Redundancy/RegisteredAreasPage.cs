/*
 * Editor page with a variables tab and an addresses tab, one for registered variables and one for
 * registered addresses. The constructor creates both child tabs, but it adds the addresses tab
 * only when the redundancy object returned for false is not LocatedHidden. Reload still reloads
 * both child tabs, even the one that is not shown.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Redundancy.Properties;

namespace PELTELOR.ElreVia.Redundancy
{
    public partial class RegisteredAreasPage : UserControl, IBaseRedundancyEditor, IRedundancyEditorPage
    {
        private RegisteredVariablesTab _variablesPage;
        private RegisteredAddressesTab _addressesPage;

        private TabPage _variablesTab;
        private TabPage _addressesTab;

        /// <summary>
		/// Constructor
		/// </summary>
        public RegisteredAreasPage(IRedundancyEditorFrame editorFrame)
		{
            InitializeComponent();
			_variablesPage = new RegisteredVariablesTab(editorFrame);
			_variablesPage.Dock = System.Windows.Forms.DockStyle.Fill;
            
            _addressesPage = new RegisteredAddressesTab(editorFrame);
			_addressesPage.Dock = System.Windows.Forms.DockStyle.Fill;
            
            _variablesTab = new TabPage(Resources.VariablesTabName);
            _variablesTab.Controls.Add(_variablesPage);
            _tabControl.TabPages.Add(_variablesTab);
            // The addresses tab is left out for a hidden redundancy object; _addressesTab stays
            // null, while _addressesPage exists and is still reloaded.
            if (!editorFrame.GetRedundancyObject(false).LocatedHidden)
            {
                _addressesTab = new TabPage(Resources.AddressesTabName);
                _addressesTab.Controls.Add(_addressesPage);
                _tabControl.TabPages.Add(_addressesTab);
            }
        }

        public string PageIdentifier
        {
            get { return ("RegisteredAreasPage"); }
        }

        public bool HasOnlineMode
        {
            get { return false; }
        }

        public string PageName
        {
            get { return Resources.RegisterAreasPageName; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// The page reports itself as its only editor page.
        /// </summary>
        public IRedundancyEditorPage[] Pages
        {
            get { return new IRedundancyEditorPage[] { this }; }
        }

        public void Reload()
        {
            _variablesPage.Reload();
            _addressesPage.Reload();
        }

        
        /// <summary>
        /// bCommit is ignored; the page keeps no settings of its own to write.
        /// </summary>
        public void Save(bool bCommit)
        {
        }
    }

}
