/*
 * Checks node IDs, COB-IDs and timings across the CAN network under a manager device. For each
 * category it shows an OK or error icon and label, and enables that category's fix button only
 * when errors exist. The check runs when the dialog is shown and again after each fix, so the
 * display always follows the latest results held in _checksettings. COB-ID problems are fixed in a
 * separate dialog. Timing fixes run the corrector up to twice. CRC fixes are grouped into one undo
 * step, and their row appears only when the manager has a safety connector.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_manager_general.htm")]
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/canopen_manager_dialog.htm")]
    public partial class CheckAndFix : Form
    {
        /// <summary>
        /// Manager device that is passed to the checker and to the COB-ID dialog.
        /// </summary>
        private readonly IDeviceObject _managerdevice;
        /// <summary>
        /// Results of the latest check, replaced on every RefreshView call; the fix handlers work
        /// from it.
        /// </summary>
        private CheckCANbusSettings _checksettings;

        /// <summary>
        /// Consistency Check for a complete CANbus network
        /// </summary>
        /// <param name="managerdevice"></param>
        public CheckAndFix(IDeviceObject managerdevice)
        {
            InitializeComponent();
            _managerdevice = managerdevice;
        }

        private void _btCOBIDConflicts_Click(object sender, EventArgs e)
        {
            using (COBIDConflictsForm dlg = new COBIDConflictsForm(_managerdevice))
            {
                dlg.ShowDialog(this);
                // Rechecks after the COB-ID dialog closes, so changes made there show up.
                RefreshView();
            }
        }

        private void CheckAndFix_Shown(object sender, EventArgs e)
        {
            RefreshView();
        }

        private void RefreshView()
        {
            bool bChangedCursor = false;
            try
            {
                // The cursor is switched only if it is not already busy. The fix handlers set the
                // wait cursor before calling this method, so this method leaves it alone and they
                // restore it themselves.
                if (Cursor.Current != Cursors.WaitCursor)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    bChangedCursor = true;
                }

                _checksettings = new CheckCANbusSettings();
                // Starting from default leaves every other flag in the specification false; only
                // these three checks run.
                CheckCANbusSettings.CheckSpecification specification = default(CheckCANbusSettings.CheckSpecification);
                specification.bNodeIDCheck = true;
                specification.bCOBIDCheck = true;
                specification.bTimingCheck = true;
                _checksettings.CheckErrors(_managerdevice, specification);

                //COBID
                if (_checksettings.ConflictedNodeIdsByName.Count + _checksettings.DoubleCobIds.Count + _checksettings.InvalidCobIds.Count > 0)
                {
                    _picCOBIDConflict.Image = IconHelper.sErrorBmpSmall;
                    _btFixCOBIDs.Enabled = true;
                    _lblCOBIDConflict.Text = Strings.Errors;
                }
                else
                {
                    _picCOBIDConflict.Image = IconHelper.sOKBmpSmall;
                    _btFixCOBIDs.Enabled = false;
                    _lblCOBIDConflict.Text = Strings.NoError;
                }

                //Timing
                if (_checksettings.liTimingErrors.Count > 0)
                {
                    _picTimingConflict.Image = IconHelper.sErrorBmpSmall;
                    _btFixTimings.Enabled = true;
                    _lblTimingConflict.Text = Strings.Errors;
                }
                else
                {
                    _picTimingConflict.Image = IconHelper.sOKBmpSmall;
                    _btFixTimings.Enabled = false;
                    _lblTimingConflict.Text = Strings.NoError;
                }

                // CRC results matter only when a safety connector exists; without one, the CRC row
                // is hidden.
                if (DeviceEditorCANbus.CANHelper.GetSafetyManagerConnector(_managerdevice) != null)
                {
                    if (_checksettings.Safetycheck.CRCErrors.Count > 0)
                    {
                        _picCRCErrors.Image = IconHelper.sErrorBmpSmall;
                        _btFixCRCs.Enabled = true;
                        _lblCRCErrors.Text = Strings.Errors;
                    }
                    else
                    {
                        _picCRCErrors.Image = IconHelper.sOKBmpSmall;
                        _btFixCRCs.Enabled = false;
                        _lblCRCErrors.Text = Strings.NoError;
                    }
                }
                else
                //only Safety Devices with SRDOs have CRCs
                {
                    _lblCRCErrors.Visible = false;
                    _btFixCRCs.Visible = false;
                    tableLayoutPanel4.Visible = false;
                    label4.Visible = false;
                    // The hidden third row is dropped from the table, leaving the COB-ID and
                    // timing rows.
                    tableLayoutPanel1.RowCount = 2; // this changes the order of the rows ... so the heights are changing a little bit
                }
            }
            finally
            {
                if (bChangedCursor)
                    Cursor.Current = Cursors.Default;
            }

        }

        /// <summary>
        /// The corrector works on the last check results and their cycle time. RefreshView then
        /// replaces _checksettings, so the count test and the second run use the new results.
        /// </summary>
        private void _btFixTimings_Click(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                TimingCorrector.FixTimings(_checksettings, _checksettings.CycleTime);
                RefreshView();

                //repair twice to see if all issues are solved. If the first repair run was successfull the second one will do nothing
                if (_checksettings.liTimingErrors.Count > 0)
                {
                    TimingCorrector.FixTimings(_checksettings, _checksettings.CycleTime);
                    RefreshView();
                }
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        private void _btFixCRCs_Click(object sender, EventArgs e)
        {
            try
            {
                // Undo actions are tied to the primary project.
                int hProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                Core.Objects.IUndoManager undomgr = APEnvironment.ObjectMgr.GetUndoManager(hProject);

                try
                {
                    // Groups all CRC fixes into one undo step. The finally block closes it even if
                    // a fix throws.
                    undomgr.BeginCompoundAction(Strings.FixTimings);

                    // Loops over the results of the last check. RefreshView replaces them only
                    // after the loop ends, so the list does not change while it is being read.
                    foreach (Safety.CrcError crcErr in _checksettings.Safetycheck.CRCErrors)
                    {
                        Safety.CRCCorrector.FixCRCs(crcErr.ObjectGuid);
                    }
                }
                finally
                {
                    undomgr.EndCompoundAction();
                }

                RefreshView();

            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }
    }
}
