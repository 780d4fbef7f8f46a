/*
 * Lets the user review, add and delete the IO ranges of a CAN slave, and shows how many Tx and Rx
 * PDOs the configuration would use. The constructor copies the slave's ranges into IoRangeList,
 * and all edits act on that copy. The caller reads IoRangeList and bConfigChanged after the dialog
 * closes. Adding is handed to FormAddIORange and deleting removes the nodes selected in the tree;
 * both then rebuild the view through ShowConfig. _hDeletedObjects collects the indices removed
 * here so the add dialog may reuse them.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.CANopenCommon.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    /// <summary>
    /// Dialog zum Bearbeiten der IO-Ranges
    /// </summary>
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_general.htm")]
    public partial class FormEditIORange : Form
    {
        private CANSlaveParameter _SlaveParameter;
        private IoRangeModel _model;
        /// <summary>
        /// Object indices of ranges deleted in this session; they are passed to FormAddIORange.
        /// </summary>
        private HashSet<uint> _hDeletedObjects;

        /// <summary>
        /// Konstructor
        /// </summary>
        /// <param name="SlaveParameter">Slave-Parameter</param>
        public FormEditIORange(CANSlaveParameter SlaveParameter)
        {
            InitializeComponent();

            bConfigChanged = false;
            _SlaveParameter = SlaveParameter;
            IoRangeList = new List<IoRange>();
            _hDeletedObjects = new HashSet<uint>();

            //clone current ranges
            foreach (var item in SlaveParameter.IoRangeMgr.IoRanges)
            {
                // Cloning keeps additions and deletions made here from changing the slave's own
                // ranges.
                IoRangeList.Add(item.Clone() as IoRange);
            }
        }

        /// <summary>
        /// Wurde in dem Dialog eine Konfiguration geändert?
        /// </summary>
        public bool bConfigChanged { get; private set; }

        /// <summary>
        /// Liste der vorhanden IO-Ranges
        /// </summary>
        public List<IoRange> IoRangeList { get; set; }

        //--------------------------------------------------------------------------
        private void _btAddArea_Click(object sender, EventArgs e)
        {
            FormAddIORange frm = new FormAddIORange(_SlaveParameter, IoRangeList, _hDeletedObjects);

            // Only an OK result adds a range; cancelling leaves the list and the deleted set
            // unchanged.
            if (frm.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                IoRange ioRange;
                frm.GetForm(out ioRange);

                // The new range joins only the local list; the slave parameters are not touched.
                IoRangeList.Add(ioRange);

                //because we added a new object with the index, this is not deleted any more
                _hDeletedObjects.Remove(ioRange.uiIndex);

                ShowConfig();
                bConfigChanged = true;
            }
        }

        private void _btDelete_Click(object sender, EventArgs e)
        {
            if (_treeOverview.SelectedNodes.Count == 0)
                return;

            // Nothing is removed unless the user answers Yes.
            PromptResult dr = APEnvironment.Engine.MessageService.Prompt(Strings.DeleteData, PromptChoice.YesNo, PromptResult.Yes);

            if (dr != PromptResult.Yes)
                return;

            // Each selected node that maps to an IoRangeNode is removed from the list. Its index
            // is recorded as deleted even if the list no longer contained that range.
            foreach (TreeTableViewNode node in _treeOverview.SelectedNodes)
            {
                IoRangeNode ioRangeNode = _treeOverview.GetModelNode(node) as IoRangeNode;
                if (ioRangeNode != null)
                {
                    if (IoRangeList.Contains(ioRangeNode.ItemData))
                    {
                        IoRangeList.Remove(ioRangeNode.ItemData);
                    }
                    _hDeletedObjects.Add(ioRangeNode.ItemData.uiIndex);

                }
            }
            // Rebuilds the tree from the shortened list.
            ShowConfig();
            bConfigChanged = true;
        }

        private void _btOk_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void FormEditIORange_Shown(object sender, EventArgs e)
        {
            ShowConfig();
        }

        private void ShowConfig()
        {
            // A fresh model replaces the old one on every call, so the tree mirrors IoRangeList
            // after each add or delete.
            _model = new IoRangeModel(_treeOverview);
            _treeOverview.Model = _model;

            foreach (var ioRange in IoRangeList)
            {
                _model.AddNode(ioRange);
            }

            //Return width of columns to their full width
            for (int i = 0; i < _treeOverview.Columns.Count; i++)
            {
                _treeOverview.AdjustColumnWidth(i, true);
            }

            //PDO-Info-Ausgabe
            uint uiBitsTx = 0;
            uint uiBitsRx = 0;
            // The ranges are converted to IoRangeBase because the counting helpers take that
            // element type.
            uiBitsTx = SimpleSlaveODCreator.GetNumberBytesTxPdos(IoRangeList.ConvertAll<IoRangeBase>((IoRange src) => { return src; }));
            uiBitsRx = SimpleSlaveODCreator.GetNumberBytesRxPdos(IoRangeList.ConvertAll<IoRangeBase>((IoRange src) => { return src; }));

            // Each PDO carries at most 8 bytes, so the byte totals are rounded up to whole PDOs:
            // 17 bytes give (17 + 7) / 8 = 3.
            uint uiTxPdos = (uiBitsTx + 7) / 8; // Aufrunden
            uint uiRxPdos = (uiBitsRx + 7) / 8; // Aufrunden
            //uiBitsTx/uiBitsRx contain the number of _bytes_ -> BitsToBytes needed

            PDOInfo lPDOListInfo = new PDOInfo(_SlaveParameter.OD);
            // PDOs in the object dictionary that no IO range owns are added on top, since they
            // take PDO slots as well.
            foreach (var item in lPDOListInfo.lTxPDOList.Values)
            {
                if( item.eOwner!= ObjectOwner.IORange)
                {
                    uiTxPdos++;
                }
            }
            foreach (var item in lPDOListInfo.lRxPDOList.Values)
            {
                if (item.eOwner != ObjectOwner.IORange)
                {
                    uiRxPdos++;
                }
            }     

            // Shown as used/maximum, e.g. "3/" followed by MAXPDOCOUNT.
            _tbUsedRxPDOs.Text = uiRxPdos.ToString() + "/" + CANConstants.MAXPDOCOUNT.ToString();
            _tbUsedTxPDOs.Text = uiTxPdos.ToString() + "/" + CANConstants.MAXPDOCOUNT.ToString();

            // Add is disabled only when both byte totals from the ranges reach 8 * MAXPDOCOUNT, so
            // it stays enabled while either direction has room. PDOs with other owners are not
            // part of this test.
            if (uiBitsRx >= 8*CANConstants.MAXPDOCOUNT && uiBitsTx >= 8*CANConstants.MAXPDOCOUNT)
            {
                _btAddArea.Enabled = false;
            }
            else
            {
                _btAddArea.Enabled = true;
            }

            // After the rebuild, the current selection decides whether Delete is available, the
            // same rule _treeOverview_SelectionChanged applies.
            if (_treeOverview.SelectedNodes.Count == 0)
            {
                _btDelete.Enabled = false;
                return;
            }

            _btDelete.Enabled = true;
        }

        private void _treeOverview_SelectionChanged(object sender, EventArgs e)
        {
            if (_treeOverview.SelectedNodes.Count == 0)
            {
                _btDelete.Enabled = false;
                return;
            }

            _btDelete.Enabled = true;
        }
    }
}
