/*
 * Lets the user pick parameter groups in a form with two tabs: one lists the groups of a PG
 * database, filtered by a search text, and the other binds text boxes to a custom group model. The
 * constructor lays out the controls, wires the events, then opens the starting database, which
 * runs a search to fill the tree. Each database change or search-text change rebuilds the tree's
 * model, and each selection change refills the chosen-group list and re-checks the OK button.
 * Clicking OK on the custom tab swaps that list for the custom group, and the caller then reads
 * GetSelectedPGs. The dialog owns the open factory and DAO, releasing them before reopening and on
 * Dispose.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
    using PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages;

    /// <summary>
    /// Chooses the parameter groups to add to an ECU's signal page: groups of a PG database (with
    /// their signals), found by text, or one custom group entered by hand.
    /// </summary>
    public class AddPGDialog : Form
    {
        /// <summary>
        /// Backs the custom tab's text boxes through data binding; its Error decides whether OK is
        /// enabled on that tab.
        /// </summary>
        private readonly CustomPGModel _customPgModel = new CustomPGModel();
        /// <summary>
        /// Refilled on every tree selection change and replaced by the single custom group when OK
        /// is clicked on the custom tab.
        /// </summary>
        private readonly List<ParameterGroup> _selectedPgs = new List<ParameterGroup>();
        /// <summary>
        /// Same order as the combo box items, so a combo index picks the matching database.
        /// </summary>
        private readonly List<DatabaseNode> _databases;
        /// <summary>
        /// Owned by the dialog: replaced in OpenDatabase and disposed there and in Dispose.
        /// </summary>
        private DAOFactory _factory;
        private IPGDAO _pgDAO;
        /// <summary>
        /// Rebuilt by every search; null until the first search has run.
        /// </summary>
        private PGSelectModel _model;

        private readonly TabControl _tabControl = new TabControl { Dock = DockStyle.Fill };
        private readonly ComboBox _cmbDatabase = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox _tbSearch = new TextBox { Dock = DockStyle.Top };
        private readonly TreeTableView _pgTreeTable = new TreeTableView { Dock = DockStyle.Fill, MultiSelect = true, HeaderStyle = ColumnHeaderStyle.Clickable };
        private readonly Button _btOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
        private readonly Button _btCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public AddPGDialog(string databasePath, bool bLocalDevice, bool bTxPgs)
        {
            _customPgModel.Tx = bTxPgs;
            _customPgModel.SetLocalDevice(bLocalDevice);

            TabPage databasePage = new TabPage(Strings.DatabasePageName);
            // The Fill control is added first so the Top-docked controls added later claim their
            // edge first, which leaves the combo box at the very top, the search box under it and
            // the tree filling the rest.
            databasePage.Controls.Add(_pgTreeTable);
            databasePage.Controls.Add(_tbSearch);
            databasePage.Controls.Add(_cmbDatabase);
            TabPage customPage = new TabPage(Strings.Default);
            TableLayoutPanel customFields = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            AddField(customFields, Strings.PGN, "PGN");
            AddField(customFields, Strings.Name, "Name");
            AddField(customFields, Strings.LengthBytes, "Length");
            AddField(customFields, Strings.Priority, "Priority");
            AddField(customFields, Strings.Description, "Description");
            customPage.Controls.Add(customFields);
            _tabControl.TabPages.Add(databasePage);
            _tabControl.TabPages.Add(customPage);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // With right-to-left flow, Cancel, added first, sits rightmost and OK sits to its
            // left.
            buttons.Controls.Add(_btCancel);
            buttons.Controls.Add(_btOK);
            Controls.Add(_tabControl);
            // Added after the tab control so the bottom-docked button bar takes its edge before
            // the tab control fills the rest.
            Controls.Add(buttons);
            AcceptButton = _btOK;
            CancelButton = _btCancel;

            _databases = J1939Helper.GetDatabases();
            _cmbDatabase.Items.AddRange(_databases.Select(database => database.DisplayName).ToArray());
            // The starting database is opened directly below, not through this handler, so the
            // combo box shows no selection until the user picks one.
            _cmbDatabase.SelectedIndexChanged += (sender, e) => OpenDatabase(_databases[_cmbDatabase.SelectedIndex].FilePath);
            _tbSearch.TextChanged += (sender, e) => SearchPGs(_tbSearch.Text);
            _pgTreeTable.SelectionChanged += PGTreeTable_SelectionChanged;
            _pgTreeTable.ColumnClick += (sender, e) => _model?.SortByColumn(e.Column);
            _tabControl.SelectedIndexChanged += (sender, e) => UpdateOkButton();
            _customPgModel.PropertyChanged += (sender, e) => UpdateOkButton();
            _btOK.Click += BtOK_Click;

            // A case-insensitive match on the path prefers the known database's own path, while an
            // unknown path is still opened as given.
            DatabaseNode databaseNode = _databases.FirstOrDefault(database => database.FilePath.Equals(databasePath, StringComparison.InvariantCultureIgnoreCase));
            OpenDatabase(databaseNode != null ? databaseNode.FilePath : databasePath);
        }

        private void AddField(TableLayoutPanel panel, string stLabel, string stProperty)
        {
            TextBox textBox = new TextBox { Dock = DockStyle.Fill };
            // Writes the text to the named model property on every change rather than when the box
            // is left.
            textBox.DataBindings.Add("Text", _customPgModel, stProperty, true, DataSourceUpdateMode.OnPropertyChanged);
            panel.Controls.Add(new Label { Text = stLabel, AutoSize = true });
            panel.Controls.Add(textBox);
        }

        /// <summary>
        /// Groups chosen in the database, with their signals, or the custom group.
        /// </summary>
        public IEnumerable<ParameterGroup> GetSelectedPGs()
        {
            // Returns the dialog's own list rather than a copy.
            return _selectedPgs;
        }

        /// <summary>
        /// Opens the PG database of the path and lists all its groups; a path that can't be opened
        /// leaves the list empty.
        /// </summary>
        public void OpenDatabase(string stDatabasePath)
        {
            // The previous DAO and factory are released before the new ones are made, so only one
            // database is open at a time.
            _pgDAO?.Close();
            _factory?.Dispose();
            _factory = string.IsNullOrEmpty(stDatabasePath) ? null : DAOFactory.GetDaoFactory(stDatabasePath);
            // A factory without a connection leaves no DAO, and SearchPGs then shows an empty
            // tree.
            _pgDAO = _factory?.Connection != null ? _factory.GetPgDao() : null;
            // Reuses the current search text so the filter still applies to the newly opened
            // database.
            SearchPGs(_tbSearch.Text);
        }

        /// <summary>
        /// Lists the groups whose text contains the search text, or all groups for an empty text.
        /// </summary>
        public void SearchPGs(string stText)
        {
            _model = new PGSelectModel(_pgTreeTable);
            if (_pgDAO != null)
            {
                // The text is wrapped in % on both sides, so "Engine" becomes "%Engine%".
                List<ParameterGroup> list = string.IsNullOrEmpty(stText) ? _pgDAO.GetAllPGs() : _pgDAO.FindByText(string.Format("%{0}%", stText));
                // Signals are loaded for the whole result before the nodes are built, so every
                // group node can show its signals.
                _pgDAO.LoadSignalRelations(list);
                foreach (ParameterGroup pg in list)
                {
                    _model.AddPGNode(pg);
                }
            }
            _pgTreeTable.Model = _model;
        }

        private void PGTreeTable_SelectionChanged(object sender, EventArgs e)
        {
            _selectedPgs.Clear();
            foreach (TreeTableViewNode node in _pgTreeTable.SelectedNodes)
            {
                // Selected rows whose model node is not a PGNode are skipped, so only groups are
                // collected.
                PGNode pgNode = _pgTreeTable.GetModelNode(node) as PGNode;
                if (pgNode != null)
                {
                    _selectedPgs.Add(pgNode.ItemData);
                }
            }
            UpdateOkButton();
        }

        private void UpdateOkButton()
        {
            // The database tab needs at least one selected group; the custom tab needs a null or
            // empty Error, e.g. selecting two groups on tab 0 enables OK.
            _btOK.Enabled = _tabControl.SelectedIndex == 0 ? _selectedPgs.Count > 0 : string.IsNullOrEmpty(_customPgModel.Error);
        }

        /// <summary>
        /// Runs before the form closes, so GetSelectedPGs afterwards returns the right list.
        /// </summary>
        private void BtOK_Click(object sender, EventArgs e)
        {
            // The custom tab gives the one group entered by hand instead of the database selection.
            if (_tabControl.SelectedIndex != 0)
            {
                _selectedPgs.Clear();
                _selectedPgs.Add(_customPgModel.PG);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Both references are nulled, so a second Dispose does nothing further to them.
            _pgDAO?.Close();
            _pgDAO = null;
            _factory?.Dispose();
            _factory = null;
        }
    }
}
