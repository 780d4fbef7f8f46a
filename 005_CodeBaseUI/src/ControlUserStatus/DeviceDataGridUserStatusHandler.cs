/*
 * Saves and restores the column widths of a DeviceDataGrid through the manager's callback and
 * option key. Each width change is stored as one value named after its column index. Restore
 * writes stored widths back, and a flag keeps the change events this raises from being saved
 * again.
 */
using PELTELOR.ElreVia.Core.Options;
using CodeBaseUI.Grid;
using System;
using System.Linq;
using System.Windows.Forms;

namespace CodeBaseUI.ControlUserStatus
{
    public class DeviceDataGridUserStatusHandler : IControlUserStatusHandler
    {
        private readonly DeviceDataGrid _deviceDataGrid;
        /// <summary>
        /// Set only while Restore runs, so width changes made by Restore are not written back as
        /// user changes.
        /// </summary>
        private bool _isRestoring;

        public DeviceDataGridUserStatusHandler(DeviceDataGrid deviceDataGrid) 
        {
            _deviceDataGrid = deviceDataGrid;
            _deviceDataGrid.ColumnWidthChanged += OnColumnWidthChanged;
        }

        public Control Control
        {
            get { return _deviceDataGrid; }
        }

        public SaveOptionCallback SaveControlStatus { get; set; }

        public void Restore(IOptionKey controlSubKey)
        {
            try
            {
                _isRestoring = true;

                // Only columns that exist now are read; stored widths for higher indices are
                // ignored.
                foreach (int columnIndex in Enumerable.Range(0, _deviceDataGrid.ColumnCount))
                {
                    string columnValueName = GetColumnWithValueName(columnIndex);
                    // Values that are missing or not an int are skipped and leave that column as
                    // it is.
                    if (controlSubKey.HasValue(columnValueName, typeof(int)))
                    {
                        int columnWidth = (int)controlSubKey[columnValueName];
                        // Keeps a column from becoming invisible: a stored 0 becomes 5, while 120
                        // stays 120.
                        _deviceDataGrid.Columns[columnIndex].Width = Math.Max(5, columnWidth);
                    }
                }
            }
            finally
            {
                // Cleared in finally so a failed restore does not stop later changes from being
                // saved.
                _isRestoring = false;
            }
        }

        private static string GetColumnWithValueName(int columnIndex)
        {
            // Column index 2 gives "Columns[2].Width".
            return $"{nameof(DataGridView.Columns)}[{columnIndex}].{nameof(DataGridViewColumn.Width)}";
        }

        private  void OnColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // With no callback assigned, changes are dropped silently.
            if (_isRestoring || SaveControlStatus == null)
            {
                return;
            }
            SaveControlStatus((Control)sender, GetColumnWithValueName(e.Column.Index), e.Column.Width);
        }
    }
}
