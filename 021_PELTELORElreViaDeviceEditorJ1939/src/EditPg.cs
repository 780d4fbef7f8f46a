/*
 * Hosts a MemoryView showing the byte layout of one parameter group and relays events between it
 * and a SignalEditorPage. Calls coming from the view go out to the page with PgIndex attached, and
 * Pg-list calls from outside are forwarded into the view. The window title combines the group name
 * with the associated device object's name and is rebuilt only when that name changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.MemoryView;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public sealed class EditPg : Form
    {
        private IContainer components;
        private MemoryView _memoryView;
        /// <summary>
        /// Starts empty so the first title update runs, unless the group name itself is empty.
        /// </summary>
        private string _currentPgName = string.Empty;

        public EditPg(ConfigParameterGroup parameterGroup, SignalEditorPage editorPage, int pgIndex)
        {
            SelectedPg = parameterGroup;
            EditorPage = editorPage;
            PgIndex = pgIndex;
            InitializeComponent();
            // This uses only SelectedPg and EditorPage, so both must be assigned before this call;
            // it follows InitializeComponent, whose resources would replace the title.
            UpdateWindowTitle();
        }

        public ConfigParameterGroup SelectedPg { get; set; }
        private int PgIndex { get; }

        public SignalEditorPage EditorPage { get; set; }

        /// <summary>
        /// Passes straight through to the memory view, so it is usable only after
        /// InitializeComponent has created it.
        /// </summary>
        public bool Readonly
        {
            get { return this._memoryView.Readonly; }
            set { this._memoryView.Readonly = value; }
        }

        private void UpdateWindowTitle()
        {
            // Skips the device-object lookup when the name is unchanged; a rename is picked up
            // when PgListRaiseModelChanged calls this again.
            if (_currentPgName == SelectedPg.sName)
                return;
            _currentPgName = SelectedPg.sName;
            IDeviceObject deviceObject = EditorPage.Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            this.Text = string.Format(Strings.DataLayoutEditorTitle, SelectedPg.sName, ((IObject)deviceObject).MetaObject.Name);
        }

        private void Edit_PG_Load(object sender, EventArgs e)
        {
            // The model is attached at load rather than in InitializeComponent, which sets it to
            // null.
            this._memoryView.PgModel = this.SelectedPg;
        }

        public void RaiseSelectionChanged(ConfigSignal item)
        {
            _memoryView.SetSelectionFromTreeTableView(item);
        }
        
        /// <summary>
        /// Runs the other way from the overload above: the view reports an index and the page
        /// selects that signal within this group.
        /// </summary>
        public void RaiseSelectionChanged(int selectedSignalIndex)
        {
            EditorPage?.SelectSignal(PgIndex, selectedSignalIndex);            
        }

        public void PgListDeleteSignal()
        {
            this._memoryView.RaiseSignalListChanged();
        }
        
        public void PgListRaiseModelChanged()
        {
            UpdateWindowTitle();
            this._memoryView.OnPgListModelChanged();
        }

        /// <summary>
        /// Adding and deleting both just make the view reread the signal list.
        /// </summary>
        public void PgListAddSignal()
        {
            this._memoryView.RaiseSignalListChanged();
        }

        private void Edit_PG_Resize(object sender, EventArgs e)
        {
            _memoryView.OnResizeWindow();
        }

        public void RaiseChanged()
        {
            if (_memoryView.SelectedSignals.Count>0) {
                // Only the first selected signal is reported, by its position in the group's
                // SignalList; with no selection nothing is raised.
                EditorPage?.RaiseSignalPositionChanged(PgIndex, this._memoryView.PgModel.SignalList.IndexOf(this._memoryView.SelectedSignals[0].Signal));
            }
        }

        public void RaiseSignalDeleted()
        {
            this.EditorPage?.RaiseSignalDeleted();
        }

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EditPg));
            this._memoryView = new MemoryView();
            this.SuspendLayout();
            resources.ApplyResources(this._memoryView, "_memoryView");
            this._memoryView.MaximumBytesInMemory = 1785;
            this._memoryView.Name = "_memoryView";
            this._memoryView.PgModel = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._memoryView);
            this.DoubleBuffered = true;
            this.MinimizeBox = false;
            this.Name = "EditPg";
            this.ShowIcon = false;
            this.Load += new EventHandler(this.Edit_PG_Load);
            this.Resize += new EventHandler(this.Edit_PG_Resize);
            this.ResumeLayout(false);
        }
    }
}
