using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Dialog for choosing a network adapter.
    /// </summary>
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_obj_redundancy.htm")]
    public partial class SelectNetworkAdapterDialog : Form
    {
        private NetworkAdapterModel _model;

        /// <summary>
        /// Constructor
        /// </summary>
        public SelectNetworkAdapterDialog()
        {
            InitializeComponent();

            // The model is built on the tree and then assigned as its model.
            _model = new NetworkAdapterModel(_adapterTree);
            _adapterTree.Model = _model;

            // disable 'Ok' button if no node is selected
            if (_adapterTree.SelectedNodes.Count > 0)
            {
                _okButton.Enabled = true;
            }
            else
            {
                _okButton.Enabled = false;
            }
        }

        #region Methods

        /// <summary>
        /// Add an adapter to the model.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public void AddAdapter(NetworkAdapter adapter)
        {
            // Every added adapter reruns the width pass. All columns but the last fit their
            // content; the last fills the rest, less 5 pixels, when narrower than that. Example:
            // tree 400, first columns 120 and 150, last becomes 400 - 5 - 270 = 125.
            _model.AddAdapter(adapter);

            // manage current width of columns
            int cumWidth = 0;
            for (int cIndex = 0; cIndex < _adapterTree.Columns.Count; cIndex++)
            {
                if (cIndex < (_adapterTree.Columns.Count - 1))
                {
                    _adapterTree.AdjustColumnWidth(cIndex, true);
                    cumWidth += _adapterTree.Columns[cIndex].Width;
                }
                else
                {
                    _adapterTree.AdjustColumnWidth(cIndex, true);
                    // adjust with of last column
                    if (_adapterTree.Columns[cIndex].Width < _adapterTree.Width - 5)
                    {
                        _adapterTree.Columns[cIndex].Width = _adapterTree.Width - 5 - cumWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Get the selected network adapter if any.
        /// </summary>
        /// <returns></returns>
        public NetworkAdapter GetSelectedAdapter()
        {
            // Only the first selected node is returned. Returns null when nothing is selected or
            // the cast fails, since the exception is swallowed.
            if (_adapterTree.SelectedNodes.Count > 0)
            {
                try
                {
                    TreeTableViewNode node = _adapterTree.SelectedNodes[0];
                    NetworkAdapterNode adapterNode = (NetworkAdapterNode)_adapterTree.GetModelNode(node);

                    if (adapterNode != null)
                    {
                        return adapterNode.Adapter;
                    }
                }
                catch { }
            }
            return null;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// OK has no handler; its DialogResult (OK) closes the dialog. Cancel closes by disposing,
        /// and its DialogResult is Abort.
        /// </summary>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// A double-click accepts the dialog with OK, as the OK button does.
        /// </summary>
        private void OnAdapterTreeDoubleClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// OK is enabled only while at least one node is selected.
        /// </summary>
        private void OnAdapterTreeSelectionChanged(object sender, EventArgs e)
        {
            if (_adapterTree.SelectedNodes.Count > 0)
            {
                _okButton.Enabled = true;
            }
            else
            {
                _okButton.Enabled = false;
            }
        }
        #endregion
    }
}
