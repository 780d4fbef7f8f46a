/*
 * A modal dialog that shows a list of heartbeat entries in a tree table. The caller first passes
 * the entries to SetFormData, which stores clones rather than the originals, together with a
 * default node ID and a default time. Only when the form is shown does the Shown handler build a
 * HeartbeatSelectModel, add one row per stored clone, apply the nonzero defaults and size the
 * columns. OK sets DialogResult.OK and closes the form, while Cancel closes through its button's
 * DialogResult. GetFormData then returns that same list of clones to the caller.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_general.htm")]
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/canopen_remote_device.htm")]
    public class HeartbeatPropertiesForm: System.Windows.Forms.Form
    {
        /// <summary>
        /// The default heartbeat time passed to SetFormData. A value of 0 means it is not applied
        /// to the rows.
        /// </summary>
        private int _iDefaultTime;
        /// <summary>
        /// The default node ID passed to SetFormData. A value of 0 means it is not applied to the
        /// rows.
        /// </summary>
        private int _iDefaultNodeID;
        // Model für die Liste von Heartbeat Producer und Consumer
        private HeartbeatSelectModel _model;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Button _btOK;
        private TreeTableView _parametersTree;

		/// <summary>
		/// Holds the clones made in SetFormData. GetFormData returns this very list, not a copy.
		/// </summary>
		private readonly ArrayList _heartbeatConsumer = new ArrayList();     //Speichern der Heartbeat Consumer

        /// <summary>
        /// Konstruktor
        /// </summary>
        public HeartbeatPropertiesForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Call this before the form is shown, because the Shown handler reads the list and the
        /// defaults only then. Every element must be a HeartbeatProperties, or the foreach cast
        /// throws InvalidCastException. A second call appends to the stored list instead of
        /// replacing it.
        /// </summary>
        public void SetFormData(ArrayList array, int iDefaultNodeID, int iDefaultTime)
        {
            _iDefaultNodeID = iDefaultNodeID;
            _iDefaultTime = iDefaultTime;

            foreach (HeartbeatProperties heartbeat in array)
            {
                var clone = heartbeat.Clone();  //Änderung in copy wirken in Property Dialog erst nach "OK" durch Refresh bzw setFormData
                _heartbeatConsumer.Add(clone);
            }
        }

        public ArrayList GetFormData()
        {
            return _heartbeatConsumer;
        }

        /// <summary>
        /// Passt die Spaltenbreiten an den dargestellten Inhalt an
        /// </summary>
        private void AdjustColumnWidths()
        {
            // Splits the tree's width minus 4 pixels: column 0 gets 20 percent and the other
            // columns share the rest equally. For example, a width of 504 gives 500, so column 0
            // gets 100, and with three columns each of the other two gets (500 - 100) / 2 = 200.
            // With a single column the else branch is never reached, so there is no division by
            // zero.
            for(int i = 0; i < _parametersTree.Columns.Count; i++)
            {
                int iWidth = _parametersTree.Width-4;
                int newWidth;
                if(i==0)
                {
                    newWidth = (int)(iWidth * 0.2);
                }
                else
                {
                    newWidth = (iWidth - (int)(iWidth * 0.2)) / (_parametersTree.Columns.Count - 1);
                }

                _parametersTree.Columns[i].Width = newWidth;
            }
        }

        /// <summary>
        /// Handler wird aufgerufen nachdem das Fenster angezeigt wird (analog zu OnLoad in VB).
        /// Heartbeat-Einträge in die Tabelle einfügen.
        /// Die Spaltenbreiten anpassen.
        /// </summary>
        private void HeartbeatPropertiesForm_Shown(object sender, EventArgs e)
        {
            // Model erzeugen und Tabelle zuweisen
            _model = new HeartbeatSelectModel(_parametersTree);
            // The model is created here rather than in the constructor, so the rows reflect
            // whatever SetFormData stored before the form was shown.
            _parametersTree.Model = _model;

            // Fokus setzen
            _parametersTree.Focus();

            //Fill to Form with values
            for (int i=0; i<_heartbeatConsumer.Count; i++ )
            {
                var properties = (HeartbeatProperties)_heartbeatConsumer[i];     //Temp properties in Dialog befüllen bzw anzeigen

                // A default of 0 leaves the node's own HeartBeatDefault and DefaultNodeID as they
                // are. A nonzero default overrides them on every row.
                var node = _model.AddHeartbeatNode(properties);    //Neuen Knoten erzeugen
                                                                //Werte aus Dialog
                if (_iDefaultTime != 0)
                    node.HeartBeatDefault = _iDefaultTime;
                if (_iDefaultNodeID != 0)
                    node.DefaultNodeID = _iDefaultNodeID;

            }

            AdjustColumnWidths();
        }


        /// <summary>
        /// OK-Button geklickt: Schließen mit DialogResult = OK
        /// </summary>
        private void _btOK_Click(object sender, System.EventArgs e)
        {
            // The OK button has no DialogResult set in the designer, so the result is set here.
            // Cancel relies on the DialogResult of its button.
            DialogResult = DialogResult.OK;
            Close();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeartbeatPropertiesForm));
            this._btCancel = new System.Windows.Forms.Button();
            this._btOK = new System.Windows.Forms.Button();
            this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = false;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = false;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = false;
            this._parametersTree.ToggleOnDblClk = false;
            // 
            // HeartbeatPropertiesForm
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.ControlBox = false;
            this.Controls.Add(this._parametersTree);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HeartbeatPropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Shown += new System.EventHandler(this.HeartbeatPropertiesForm_Shown);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
