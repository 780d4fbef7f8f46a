/*
 * Shows DBC content in a tree-table bound to a DbcContentSelectionModel, lets header clicks sort
 * it and lets clicks on the icons of cells 0 and 3 flip a boolean value in the model. The model
 * must be given through Model, whose setter copies the signal-conversion checkbox state into it;
 * the checkbox handler keeps that flag in step afterwards. Ctrl+A selects each node in the view's
 * Nodes collection inside one BeginUpdate/EndUpdate pair.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.NetworkImport.Dialogs
{
    public partial class DbcContentSelectionDialog : Form
    {
        private DbcContentSelectionModel _model;

        public DbcContentSelectionDialog()
        {
            InitializeComponent();
        }

        public DbcContentSelectionModel Model
        {
            get => _model;
            // The value must be non-null, since it is dereferenced before the view is bound to it.
            set
            {
                _model = value;
                _model.EnableSignalConversion = _enableSignalConversion.Checked;
                _dbcContentView.Model = _model;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled at form level so Ctrl+A reaches this code before the focused control;
            // returning true marks the key as consumed.
            if (keyData == (Keys.Control | Keys.A))
            {
                try
                {
                    _dbcContentView.BeginUpdate();

                    foreach (TreeTableViewNode node in _dbcContentView.Nodes)
                    {
                        node.Selected = true;
                    }
                }
                finally
                {
                    _dbcContentView.EndUpdate();
                }

                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void _dbcContentView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (_model == null)
            {
                return;
            }

            try
            {
                _dbcContentView.BeginUpdate();

                // Repeated clicks on the sorted column cycle its order: Ascending gives
                // Descending, Descending gives None, and None gives Ascending again.
                if (e.Column == _model.SortColumn)
                {
                    if (_model.SortOrder == SortOrder.Ascending)
                    {
                        _model.Sort(e.Column, SortOrder.Descending);
                    }
                    else
                    {
                        _model.Sort(e.Column, _model.SortOrder == SortOrder.Descending ? SortOrder.None : SortOrder.Ascending);
                    }
                    _dbcContentView.SetColumnHeaderSortOrderIcon(e.Column, _model.SortOrder);
                }
                else
                {
                    // The old column's arrow is cleared first, so only the newly sorted column
                    // shows a sort icon.
                    _dbcContentView.SetColumnHeaderSortOrderIcon(_model.SortColumn, SortOrder.None);
                    _model.Sort(e.Column, SortOrder.Ascending);
                    _dbcContentView.SetColumnHeaderSortOrderIcon(e.Column, _model.SortOrder);
                }
            }
            finally
            {
                _dbcContentView.EndUpdate();
            }
        }

        private void _dbcContentView_MouseDown(object sender, MouseEventArgs e)
        {
            TreeTableViewNode node = _dbcContentView.GetNodeAt(e.X, e.Y);
            var modelNode = _dbcContentView.GetModelNode(node);
            if (modelNode != null)
            {
                // Only the icon area of cells 0 and 3 is a hit target; a click anywhere else
                // leaves the value unchanged and just does normal selection.
                Rectangle rectImage = node.GetBounds(0, CellBoundsPortion.Icon);
                Rectangle rectCheckBox = node.GetBounds(3, CellBoundsPortion.Icon);

                Rectangle hitTestRectImage = new Rectangle(rectImage.X, rectImage.Y, rectImage.Width, rectImage.Height);
                Rectangle hitTestRectCheckBox = new Rectangle(rectCheckBox.X, rectCheckBox.Y, rectCheckBox.Width, rectCheckBox.Height);

                int column = -1;
                if (hitTestRectImage.Contains(e.X, e.Y))
                {
                    column = 0;
                }
                else if (hitTestRectCheckBox.Contains(e.X, e.Y))
                {
                    column = 3;
                }

                if (column >= 0)
                {
                    try
                    {
                        _dbcContentView.BeginUpdate();

                        // The cell value is cast to bool. The new value comes from the clicked row
                        // only, and that same value is written to every selected row, so a mixed
                        // selection ends up uniform rather than each row being toggled on its own.
                        bool isChecked = !(bool)modelNode.GetValue(column);
                        modelNode.SetValue(column, isChecked);

                        if (node.Selected)
                        {
                            foreach (TreeTableViewNode selectedNode in _dbcContentView.SelectedNodes)
                            {
                                _dbcContentView.GetModelNode(selectedNode)?.SetValue(column, isChecked);
                            }
                        }
                    }
                    finally
                    {
                        _dbcContentView.EndUpdate();
                    }
                }
            }
        }

        private void _enableSignalConversion_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on every checkbox change once a model is set, so the model always holds the
            // current state.
            _model.EnableSignalConversion = _enableSignalConversion.Checked;
        }
    }
}
