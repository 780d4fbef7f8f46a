using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy;

namespace PELTELOR.ElreVia.CodeSpy.Common
{
    /// <summary>
    /// Provides a base implementation of ICodeSpyView for all CodeSpy Views.
    /// </summary>
    public class AbstractCodeSpyView : UserControl
    {
        /// <summary>
        /// Column widths saved by StoreColumnWidths. The array stays null until the first store.
        /// </summary>
        private int[] _iaColWidths;

        /// <summary>
        /// Gets the control.
        /// </summary>
        public Control Control => this;
        /// <summary>
        /// Gets the panes.
        /// </summary>
        public Control[] Panes => null;
        /// <summary>
        /// Gets the DockingPosition for this view.
        /// </summary>
        public virtual DockingPosition DefaultDockingPosition => DockingPosition.CenterLeftRight;
        /// <summary>
        /// Gets all DockingPositions allowed for this view.
        /// </summary>
        public virtual DockingPosition PossibleDockingPositions => DockingPosition.All;
        /// <summary>
        /// Returns a flag indicating whether the given command may be executed.
        /// </summary>
        /// <param name="commandGuid">Guid that identifies command</param>
        /// <returns>true if command can be executed, else false</returns>
        public virtual bool CanExecuteStandardCommand(Guid commandGuid) => false;
        /// <summary>
        /// Executes the given command.
        /// </summary>
        /// <param name="commandGuid">Guid that identifies command</param>
        public virtual void ExecuteStandardCommand(Guid commandGuid)
        {
        }
        /// <summary>
        /// Helper method that returns a file name to store compiled pou.
        /// </summary>
        /// <returns></returns>
        protected string GetFilenameToExport()
        {
            string stFile = null;
            // Returns null when the dialog is cancelled, so callers must check before exporting.
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.DefaultExt = "csv";
                dlg.CheckFileExists = false;
                // Starts in the user's Documents folder.
                dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                if (DialogResult.OK == dlg.ShowDialog(APEnvironment.FrameForm))
                {
                    stFile = dlg.FileName;
                }
            }
            return stFile;
        }

        /// <summary>
        /// This method stores column widths.
        /// </summary>
        /// <param name="ttv">TreeTableView containing columns</param>
        protected void StoreColumnWidths(TreeTableView ttv)
        {
            int iCountCols = ttv.Columns.Count;
            // If it is the first call, initialize array;
            if (_iaColWidths == null)
            {
                _iaColWidths = new int[iCountCols];
            }
            // not first call - check size of array;
            else if (_iaColWidths.Length < iCountCols)
            {
                _iaColWidths = new int[iCountCols];
            }
            for (int i = 0; i < iCountCols; i++)
            {
                _iaColWidths[i] = ttv.Columns[i].Width;
            }
        }
        /// <summary>
        /// This method restores column widths.
        /// </summary>
        /// <param name="ttv">TreeTableView whosy columns are to restore.</param>
        protected void RestoreColumnWidths(TreeTableView ttv)
        {
            // RestoreColumnWidths needs a prior StoreColumnWidths with at least as many columns.
            // Otherwise this throws NullReferenceException or IndexOutOfRangeException.
            int iCountCols = ttv.Columns.Count;
            for (int i = 0; i < iCountCols; i++)
            {
                ttv.Columns[i].Width = _iaColWidths[i];
            }
        }
    }
}
