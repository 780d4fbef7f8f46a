/*
 * Lets the user pick signals from a database on the first tab or define one custom signal on the
 * second, and hands the result out through GetSelectedSignals. Setting DatabasePath reopens the
 * factory and signal DAO and rebuilds the database combobox. Searches run on a background task,
 * and a search id plus a cancellation token drop stale results before they fill the tree-table
 * model. Typing in the search box is debounced by a timer. _bFromDatabase tracks the active tab
 * and decides whether OK takes the tree selection or the custom model's signal.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
    using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
    using PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages;

    public class AddSignalDialog : Form, IHasAssociatedOnlineHelpTopic2
    {
        #region Online Help Support

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Takes the first entry of GetOnlineHelpUrls, which holds exactly one URL, so MoveNext
        /// always succeeds here.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            using (IEnumerator<string> enumerator = GetOnlineHelpUrls().GetEnumerator())
            {
                enumerator.MoveNext();
                return enumerator.Current;
            }
        }

        /// <summary>
        /// _bTxSignals picks the transmit or receive help page; it is fixed in the constructor.
        /// </summary>
        public IEnumerable<string> GetOnlineHelpUrls()
        {
            return new List<string>
            {
                this._bTxSignals ? 
                    "core_canbus_configuration_editor.chm::/_can_edt_j1939_ecu_txsignals.htm" : 
                    "core_canbus_configuration_editor.chm::/_can_edt_j1939_ecu_rxsignals.htm"
            };
        }

        #endregion Online Help Support

        DAOFactory _factory;
        ISignalDAO _sigDAO;
        SignalSelectModel _model;
        /// <summary>
        /// Returned by reference from GetSelectedSignals and cleared and refilled in place, so
        /// callers see the live list.
        /// </summary>
        readonly List<ConfigSignal> _selectedSignals = new List<ConfigSignal>();
        /// <summary>
        /// Static, so the last used tab is shared by every dialog instance: saved in FormClosed and
        /// restored in Load.
        /// </summary>
        private static int s_selectedTabIndex = 0;
        private List<DatabaseNode> _databases;
        private string _databasePath;
        private readonly bool _bTxSignals;
        /// <summary>
        /// Incremented per started search; a finished search compares its captured id with this to
        /// tell whether a newer one began.
        /// </summary>
        private uint _searchId;
        /// <summary>
        /// Together with _lastSearchDatabase, lets SearchSignals skip a repeat of the same text on
        /// the same database; they are set only after a search's result is shown.
        /// </summary>
        private string _lastSearchString;
        private string _lastSearchDatabase;
        /// <summary>
        /// Makes the first visit to the database tab assign the model once before searching.
        /// </summary>
        private bool _signalViewAlreadyDisplayed;
        private System.Windows.Forms.Timer _typingTimer;
		public string DatabasePath
        {
            get => _databasePath;
            set
            {
                // The guard stops the loop with UpdateDatabaseCombobox: selecting an entry raises
                // _cmbDatabase_SelectedIndexChanged, which assigns that entry's path back, and an
                // equal value reloads nothing.
                if (_databasePath != value)
                {
                    _databasePath = value;
                    // The DAO is closed before the factory that produced it is disposed.
                    _sigDAO?.Close();
                    _factory?.Dispose();
                    _factory = DAOFactory.GetDaoFactory(_databasePath);
                    // A factory without a connection shows an error on the combobox; a null
                    // factory clears the error and leaves _sigDAO null, so SearchSignals returns
                    // at once.
                    if (_factory != null && _factory.Connection == null)
                    {
                        _errorProvider.SetIconPadding(_cmbDatabase, 3);
                        _errorProvider.SetError(_cmbDatabase, Strings.DatabaseNotSupported);
                    }
                    else
                    {
                        _errorProvider.SetError(_cmbDatabase, string.Empty);
                    }
                    _sigDAO = _factory?.GetSignalDao();
                    _model = null;
                    _SignalTreeTable.Model = null;
                    // Clearing the cached database forces the next SearchSignals to query again
                    // even with unchanged search text.
                    _lastSearchDatabase = null;
                    _Description.Text = string.Empty;
                    UpdateDatabaseCombobox();
                }
            }
        }
		
        bool _bFromDatabase = true;
        readonly CustomSignalModel _CustomSignalModel = new CustomSignalModel();
        CancellationTokenSource _tokenSource = new CancellationTokenSource();

        /// <summary>
        /// The combobox lists are assigned before the binding gets its data source, so the
        /// SelectedValue bindings resolve against filled lists.
        /// </summary>
        public AddSignalDialog(string databasePath, bool bTxSignals)
        {
            this.InitializeComponent();
            ((ISupportInitialize)(this._AddSignalBinding)).BeginInit();
            _cbDatatype.DataSource = _CustomSignalModel.DataTypeList;
            _cbDatatype.DisplayMember = "Value";
            _cbDatatype.ValueMember = "Key";
            _cbByteOrder.DataSource = _CustomSignalModel.ByteOrderList;
            _cbByteOrder.DisplayMember = "Value";
            _cbByteOrder.ValueMember = "Key";
            _bTxSignals = bTxSignals;
            // A null databasePath equals the null field, so the setter body does not run: the
            // combobox stays empty and _sigDAO stays null.
            DatabasePath = databasePath;
            _AddSignalBinding.DataSource = _CustomSignalModel;
            ((ISupportInitialize)(this._AddSignalBinding)).EndInit();
            // Subscribed last, so property changes made during binding setup do not reach the
            // OK-button logic.
            _CustomSignalModel.PropertyChanged += _CustomSignalModel_PropertyChanged;
        }

        /// <summary>
        /// Selects the entry whose path matches case-insensitively, else the first entry, else
        /// none; setting SelectedIndex raises SelectedIndexChanged. The info icon appears only when
        /// no database is installed.
        /// </summary>
        private void UpdateDatabaseCombobox()
        {
            _databases = J1939Helper.GetDatabases();
            _cmbDatabase.Items.Clear();
            _cmbDatabase.Items.AddRange(_databases.Select(database => database.DisplayName).ToArray());
            DatabaseNode databaseNode = _databases.FirstOrDefault(database => database.FilePath.Equals(this._databasePath, StringComparison.InvariantCultureIgnoreCase));
            if (databaseNode != null)
            {
                _cmbDatabase.SelectedIndex = _databases.IndexOf(databaseNode);
            }
            else if (_databases.Any())
            {
				_cmbDatabase.SelectedIndex = 0;
            }
            _infoProvider.SetIconPadding(_cmbDatabase, 3);
            _infoProvider.SetError(_cmbDatabase, !_databases.Any() ? Strings.NoDatabaseInstalled : string.Empty);
        }

        /// <summary>
        /// Only on the custom tab does validation drive OK; on the database tab the tree selection
        /// does.
        /// </summary>
        private void _CustomSignalModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_bFromDatabase)
            {
                _btOK.Enabled = string.IsNullOrEmpty(_CustomSignalModel.Error);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<ConfigSignal> GetSelectedSignals()
        {
            return _selectedSignals;
        }

        /// <summary>
        /// Stopping the timer keeps a pending tick from searching after the window handle is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            _typingTimer?.Stop();
            this._SignalTreeTable.Model = null;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// A fresh model is built for each result list, so earlier nodes and sort order are
        /// dropped.
        /// </summary>
        void FillTreeTable(List<Signal> list)
        {
            _model = new SignalSelectModel(_SignalTreeTable);
            foreach (Signal signal in list)
            {
                _model.AddSignalNode(signal);
            }
            SetModel();
        }

        /// <summary>
        /// EndUpdate sits in finally so the view resumes drawing even if assigning the model
        /// throws.
        /// </summary>
        void SetModel()
        {
            try
            {
                _SignalTreeTable.BeginUpdate();
                _SignalTreeTable.Model = _model;
                this._SignalTreeTable.DistributeColumnWidths(1, 8);
            }
            finally
            {
                _SignalTreeTable.EndUpdate();
            }
        }

        /// <summary>
        /// Searches only when the text or the database changed. An empty text loads all signals;
        /// otherwise it is wrapped in % signs, so "rpm" is passed as "%rpm%". Exceptions inside the
        /// task are swallowed, leaving an empty list that still fills the tree.
        /// </summary>
        async Task SearchSignals(string stText)
        {
            if (!this.IsHandleCreated || _sigDAO == null)
            {
                return;
            }

            if (_lastSearchString != stText || _lastSearchDatabase != DatabasePath)
            {
                // Example: typing gives search 5, then search 6 starts; when search 5 returns, 5
                // differs from 6 and its result is dropped, and its text is not cached.
                uint mySearchId = ++this._searchId;
                // Cancelling the old token makes a search not yet started throw at its await,
                // which the outer catch turns into a silent return.
                this._tokenSource.Cancel();
                this._tokenSource = new CancellationTokenSource();
                var list = new List<Signal>();
                try
                {
                    await Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            list = !string.IsNullOrEmpty(stText) ? 
                                _sigDAO.FindByText(String.Format("%{0}%", stText)) :
                                _sigDAO.GetAllSignals();
                        }
                        catch (Exception) {} //we have to catch all exceptions within task
                    }, this._tokenSource.Token);
                }
                catch (Exception) { return; } //we have to catch all possible exceptions from task-execution
                if (mySearchId != this._searchId || this._tokenSource.IsCancellationRequested)
                {
                    return;
                }
                this._lastSearchString = stText;
                this._lastSearchDatabase = this.DatabasePath;
                FillTreeTable(list);
            }
        }

        /// <summary>
        /// Saves the tab index into the static field so the next dialog opens on the same tab.
        /// </summary>
        private void AddSignalDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            _CustomSignalModel.SetDefaultValues();
            _numSPN.Focus();
            s_selectedTabIndex = _tabControl.SelectedIndex;
        }

        /// <summary>
        /// Only the Selected action triggers work, not deselection.
        /// </summary>
        private async void _tabControl_Selected(object sender, TabControlEventArgs e)
        {
            if (e.Action == TabControlAction.Selected)
            {
                await OnTabpageSelected(e.TabPageIndex);
            }
        }

        /// <summary>
        /// Tab 0 searches and then re-reads the tree selection to set OK and _selectedSignals; any
        /// other tab enables OK by the custom model's validation error and empties the database
        /// selection.
        /// </summary>
        private async Task OnTabpageSelected(int pageIndex)
        {
            if (pageIndex == 0) //db access tabpage
            {
                if (!_signalViewAlreadyDisplayed)
                {
                    SetModel();
                    _signalViewAlreadyDisplayed = true;
                }
                await SearchSignals(_tbSearch.Text);
                SignalTreeTable_SelectionChanged(this, null);
                _bFromDatabase = true;
            }
            else
            {
                _btOK.Enabled = string.IsNullOrEmpty(_CustomSignalModel.Error);
                _bFromDatabase = false;
                _selectedSignals.Clear();
            }
        }
		
        /// <summary>
        /// Does nothing before a model exists.
        /// </summary>
        private void SignalTreeTable_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            _model?.SortByColumn(e.Column);
        }

        /// <summary>
        /// Only SignalNode entries become ConfigSignals, and OK is enabled only if at least one was
        /// selected. The description is shown only when exactly one node is selected and it is a
        /// signal.
        /// </summary>
        private void SignalTreeTable_SelectionChanged(object sender, EventArgs e)
        {
            bool bChecked = false;
            _selectedSignals.Clear();
            _Description.Text = string.Empty;
            if (_SignalTreeTable.SelectedNodes.Count > 0)
            {
                foreach (TreeTableViewNode selectedNode in _SignalTreeTable.SelectedNodes)
                {
                    ITreeTableNode node = _SignalTreeTable.GetModelNode(selectedNode);
                    if (node is SignalNode)
                    {
                        SignalNode snode = node as SignalNode;
                        _selectedSignals.Add(new ConfigSignal(snode.ItemData));
                        bChecked = true;
                    }
                }

                //Show the description, only for one signal
                if (_SignalTreeTable.SelectedNodes.Count == 1)
                {
                    SignalNode singleSignalNode = _SignalTreeTable.GetModelNode(_SignalTreeTable.SelectedNodes[0]) as SignalNode;
                    if (singleSignalNode != null)
                    {
                        _Description.Text = singleSignalNode.ItemData.sDescription;
                    }
                }
            }
            _btOK.Enabled = bChecked;
        }

        /// <summary>
        /// On the database tab _selectedSignals already holds the tree selection; on the custom tab
        /// it is replaced by the custom model's single signal. The button's DialogResult then
        /// closes the form.
        /// </summary>
        private void _btOK_Click(object sender, EventArgs e)
        {
            if (!_bFromDatabase)
            {
                _selectedSignals.Clear();
                _selectedSignals.Add(_CustomSignalModel.Signal);
            }
        }

        /// <summary>
        /// Filters single characters only, so a sequence such as "1e-+" can still be typed;
        /// converting the whole text is left to the data binding.
        /// </summary>
        private void DoubleValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            //allow digits (0-9), backspace, + - . , E e
            if (char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar) || 
                e.KeyChar == '.' || e.KeyChar == '-' || e.KeyChar == '+' || 
                e.KeyChar == 'e' || e.KeyChar == 'E')
            {
                return;
            }

            //replace , by .
            if (e.KeyChar == ',')
            {
                // Rewriting the key char lets a comma typed as decimal separator arrive as a dot.
                e.KeyChar = '.';
                return;
            }

            e.Handled = true;
        }

        #region Handle default button between treeview and descriptiontextbox
        /// <summary>
        /// While the search or description box has focus, Enter must not press OK, so the accept
        /// button is cleared there and restored on leave.
        /// </summary>
        private void _tbSearch_Enter(object sender, EventArgs e)
        {
            this.AcceptButton = null;
        }

        private void _tbSearch_Leave(object sender, EventArgs e)
        {
            this.AcceptButton = _btOK;
        }

        private void _tbDesc_Enter(object sender, EventArgs e)
        {
            this.AcceptButton = null;
        }

        private void _tbDesc_Leave(object sender, EventArgs e)
        {
            this.AcceptButton = _btOK;
        }

        /// <summary>
        /// Maps the combobox index back to _databases, whose order UpdateDatabaseCombobox used to
        /// fill the items.
        /// </summary>
        private async void _cmbDatabase_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.DatabasePath = _databases[_cmbDatabase.SelectedIndex].FilePath;
            await SearchSignals(this._tbSearch.Text);
        }

        #endregion
        /// <summary>
        /// Each keystroke restarts the 300 ms timer, so typing three characters 100 ms apart gives
        /// one search, 300 ms after the third.
        /// </summary>
        private void _tbSearch_TextChanged(object sender, EventArgs e)
        {
            if (this._typingTimer == null)
            {
                this._typingTimer = new System.Windows.Forms.Timer {Interval = 300};
                this._typingTimer.Tick += this.HandleTypingTimerTimeout;
            }
            this._typingTimer.Stop();
            this._typingTimer.Start();
        }

        private async void HandleTypingTimerTimeout(object sender, EventArgs e)
        {
            // Stopped first so the timer fires once per pause in typing.
            this._typingTimer.Stop();
            await SearchSignals(this._tbSearch.Text);
        }

        private async void AddSignalDialog_Load(object sender, EventArgs e)
        {
            ControlsHelper.SendMessageWrapper(_tbSearch.Handle, 0x1501, 0, Strings.SearchCueSignal);
            // If the saved tab is already selected, no Selected event will fire, so the tab setup
            // runs directly; otherwise setting SelectedIndex raises Selected, which runs it.
            if (this._tabControl.SelectedIndex == s_selectedTabIndex)
            {
                await OnTabpageSelected(this._tabControl.SelectedIndex);
            }
            else
            {
                this._tabControl.SelectedIndex = s_selectedTabIndex;
            }
        }

        /// <summary>
        /// After the base dispose, the DAO is closed before its factory is disposed, as in
        /// DatabasePath; the typing timer is created outside components and is disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            this._sigDAO?.Close();
            this._sigDAO = null;
            this._factory?.Dispose();
            this._factory = null;
            this._typingTimer?.Stop();
            this._typingTimer?.Dispose();
        }

        #region Windows Form Designer generated code

        private IContainer components;
        private TabControl _tabControl;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private SplitContainer splitContainer1;
        private TextBox _tbSearch;
        private Button _btCancel;
        private Button _btOK;
        private TreeTableView _SignalTreeTable;
        private RichTextBox _Description;
        private Label label1;
        private NumericUpDown _numSPN;
        private Label label4;
        private NumericUpDown _numLength;
        private RichTextBox _tbDesc;
        private Label label3;
        private TextBox _tbName;
        private Label label2;
        private GroupBox groupBox2;
        private Label label7;
        private ComboBox _cbDatatype;
        private Label label6;
        private Label label5;
        private TextBox _tbOffset;
        private TextBox _tbScaling;
        private GroupBox groupBox1;
        private Label label9;
        private TextBox _tbUnit;
        private Label label8;
        private ComboBox _cbByteOrder;
        private Label label10;
        private CheckBox _chkConversion;
        private BindingSource _AddSignalBinding;
        private ErrorProvider _errorProvider;
        private ComboBox _cmbDatabase;
        private Label label11;
        private ErrorProvider _infoProvider;

        /// <summary>
        /// The custom-signal editors bind to _AddSignalBinding with OnPropertyChanged updates, so
        /// the model validates on every change and _errorProvider shows its errors. _numSPN's
        /// maximum, built with low word -1, is 4294967295, and _numLength ranges from 1 to 1785.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddSignalDialog));
            this._tabControl = new TabControl();
            this.tabPage1 = new TabPage();
            this._cmbDatabase = new ComboBox();
            this.label11 = new Label();
            this._tbSearch = new TextBox();
            this.splitContainer1 = new SplitContainer();
            this._SignalTreeTable = new TreeTableView();
            this._Description = new RichTextBox();
            this.tabPage2 = new TabPage();
            this.groupBox2 = new GroupBox();
            this.label10 = new Label();
            this._chkConversion = new CheckBox();
            this._AddSignalBinding = new BindingSource(this.components);
            this.label9 = new Label();
            this._tbUnit = new TextBox();
            this.label8 = new Label();
            this._cbByteOrder = new ComboBox();
            this.label7 = new Label();
            this._cbDatatype = new ComboBox();
            this.label6 = new Label();
            this.label5 = new Label();
            this._tbOffset = new TextBox();
            this._tbScaling = new TextBox();
            this.groupBox1 = new GroupBox();
            this.label1 = new Label();
            this._numSPN = new NumericUpDown();
            this.label2 = new Label();
            this.label4 = new Label();
            this._tbName = new TextBox();
            this._numLength = new NumericUpDown();
            this.label3 = new Label();
            this._tbDesc = new RichTextBox();
            this._btCancel = new Button();
            this._btOK = new Button();
            this._errorProvider = new ErrorProvider(this.components);
            this._infoProvider = new ErrorProvider(this.components);
            this._tabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize)(this._AddSignalBinding)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this._numSPN)).BeginInit();
            ((ISupportInitialize)(this._numLength)).BeginInit();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            ((ISupportInitialize)(this._infoProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Controls.Add(this.tabPage1);
            this._tabControl.Controls.Add(this.tabPage2);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Selected += new TabControlEventHandler(this._tabControl_Selected);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this._cmbDatabase);
            this.tabPage1.Controls.Add(this.label11);
            this.tabPage1.Controls.Add(this._tbSearch);
            this.tabPage1.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // _cmbDatabase
            // 
            this._cmbDatabase.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbDatabase.FormattingEnabled = true;
            resources.ApplyResources(this._cmbDatabase, "_cmbDatabase");
            this._cmbDatabase.Name = "_cmbDatabase";
            this._cmbDatabase.SelectedIndexChanged += new EventHandler(this._cmbDatabase_SelectedIndexChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // _tbSearch
            // 
            resources.ApplyResources(this._tbSearch, "_tbSearch");
            this._tbSearch.Name = "_tbSearch";
            this._tbSearch.TextChanged += new EventHandler(this._tbSearch_TextChanged);
            this._tbSearch.Enter += new EventHandler(this._tbSearch_Enter);
            this._tbSearch.Leave += new EventHandler(this._tbSearch_Leave);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this._SignalTreeTable);
            this.splitContainer1.Panel2.Controls.Add(this._Description);
            // 
            // _SignalTreeTable
            // 
            this._SignalTreeTable.AllowColumnReorder = false;
            this._SignalTreeTable.AutoRestoreSelection = true;
            resources.ApplyResources(this._SignalTreeTable, "_SignalTreeTable");
            this._SignalTreeTable.BackColor = SystemColors.Window;
            this._SignalTreeTable.BorderStyle = BorderStyle.Fixed3D;
            this._SignalTreeTable.CausesValidation = false;
            this._SignalTreeTable.DoNotShrinkColumnsAutomatically = true;
            this._SignalTreeTable.ForceFocusOnClick = false;
            this._SignalTreeTable.GridLines = true;
            this._SignalTreeTable.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._SignalTreeTable.HideSelection = false;
            this._SignalTreeTable.ImmediateEdit = false;
            this._SignalTreeTable.Indent = 20;
            this._SignalTreeTable.KeepColumnWidthsAdjusted = false;
            this._SignalTreeTable.Model = null;
            this._SignalTreeTable.MultiSelect = true;
            this._SignalTreeTable.Name = "_SignalTreeTable";
            this._SignalTreeTable.NoSearchStrings = true;
            this._SignalTreeTable.OnlyWhenFocused = false;
            this._SignalTreeTable.OpenEditOnDblClk = false;
            this._SignalTreeTable.ReadOnly = false;
            this._SignalTreeTable.Scrollable = true;
            this._SignalTreeTable.ShowLines = true;
            this._SignalTreeTable.ShowPlusMinus = true;
            this._SignalTreeTable.ShowRootLines = true;
            this._SignalTreeTable.ToggleOnDblClk = false;
            this._SignalTreeTable.ColumnClick += new ColumnClickEventHandler(this.SignalTreeTable_ColumnClick);
            this._SignalTreeTable.SelectionChanged += new EventHandler(this.SignalTreeTable_SelectionChanged);
            // 
            // _Description
            // 
            resources.ApplyResources(this._Description, "_Description");
            this._Description.Name = "_Description";
            this._Description.ReadOnly = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this._chkConversion);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this._tbUnit);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this._cbByteOrder);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this._cbDatatype);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this._tbOffset);
            this.groupBox2.Controls.Add(this._tbScaling);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _chkConversion
            // 
            resources.ApplyResources(this._chkConversion, "_chkConversion");
            this._chkConversion.DataBindings.Add(new Binding("Checked", this._AddSignalBinding, "Conversion", true, DataSourceUpdateMode.OnPropertyChanged));
            this._chkConversion.Name = "_chkConversion";
            this._chkConversion.UseVisualStyleBackColor = true;
            // 
            // _AddSignalBinding
            // 
            this._AddSignalBinding.DataSource = typeof(CustomSignalModel);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _tbUnit
            // 
            this._tbUnit.DataBindings.Add(new Binding("Text", this._AddSignalBinding, "Unit", true, DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tbUnit, "_tbUnit");
            this._tbUnit.Name = "_tbUnit";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _cbByteOrder
            // 
            this._cbByteOrder.DataBindings.Add(new Binding("SelectedValue", this._AddSignalBinding, "BigEndian", true, DataSourceUpdateMode.OnPropertyChanged));
            this._cbByteOrder.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbByteOrder.FormattingEnabled = true;
            resources.ApplyResources(this._cbByteOrder, "_cbByteOrder");
            this._cbByteOrder.Name = "_cbByteOrder";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _cbDatatype
            // 
            this._cbDatatype.DataBindings.Add(new Binding("SelectedValue", this._AddSignalBinding, "DataType", true, DataSourceUpdateMode.OnPropertyChanged));
            this._cbDatatype.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbDatatype.FormattingEnabled = true;
            resources.ApplyResources(this._cbDatatype, "_cbDatatype");
            this._cbDatatype.Name = "_cbDatatype";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _tbOffset
            // 
            this._tbOffset.DataBindings.Add(new Binding("Text", this._AddSignalBinding, "Offset", true, DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tbOffset, "_tbOffset");
            this._tbOffset.Name = "_tbOffset";
            this._tbOffset.KeyPress += new KeyPressEventHandler(this.DoubleValue_KeyPress);
            // 
            // _tbScaling
            // 
            this._tbScaling.DataBindings.Add(new Binding("Text", this._AddSignalBinding, "Scaling", true, DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tbScaling, "_tbScaling");
            this._tbScaling.Name = "_tbScaling";
            this._tbScaling.KeyPress += new KeyPressEventHandler(this.DoubleValue_KeyPress);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._numSPN);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this._tbName);
            this.groupBox1.Controls.Add(this._numLength);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this._tbDesc);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _numSPN
            // 
            this._numSPN.DataBindings.Add(new Binding("Value", this._AddSignalBinding, "SPN", true, DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numSPN, "_numSPN");
            this._numSPN.Maximum = new decimal(new int[] { -1, 0, 0, 0 });
            this._numSPN.Name = "_numSPN";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _tbName
            // 
            this._tbName.DataBindings.Add(new Binding("Text", this._AddSignalBinding, "Name", true, DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            // 
            // _numLength
            // 
            this._numLength.DataBindings.Add(new Binding("Value", this._AddSignalBinding, "BitSize", true, DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numLength, "_numLength");
            this._numLength.Maximum = new decimal(new int[] { 1785, 0, 0, 0 });
            this._numLength.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numLength.Name = "_numLength";
            this._numLength.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _tbDesc
            // 
            resources.ApplyResources(this._tbDesc, "_tbDesc");
            this._tbDesc.DataBindings.Add(new Binding("Text", this._AddSignalBinding, "Description", true, DataSourceUpdateMode.OnPropertyChanged));
            this._tbDesc.Name = "_tbDesc";
            this._tbDesc.Enter += new EventHandler(this._tbDesc_Enter);
            this._tbDesc.Leave += new EventHandler(this._tbDesc_Leave);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = DialogResult.OK;
            this._btOK.Name = "_btOK";
            this._btOK.UseVisualStyleBackColor = true;
            this._btOK.Click += new EventHandler(this._btOK_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            this._errorProvider.DataSource = this._AddSignalBinding;
            // 
            // _infoProvider
            // 
            this._infoProvider.ContainerControl = this;
            resources.ApplyResources(this._infoProvider, "_infoProvider");
            // 
            // AddSignalDialog
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._tabControl);
            this.Name = "AddSignalDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosed += new FormClosedEventHandler(this.AddSignalDialog_FormClosed);
            this.Load += new EventHandler(this.AddSignalDialog_Load);
            this._tabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((ISupportInitialize)(this._AddSignalBinding)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)(this._numSPN)).EndInit();
            ((ISupportInitialize)(this._numLength)).EndInit();
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            ((ISupportInitialize)(this._infoProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
