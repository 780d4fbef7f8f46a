/*
 * Tree-table model for selecting configuration parameter groups. Its root rows are ConfigPgNode
 * objects, and it defines six columns, each with a renderer and an editor. Adding or removing a
 * group re-checks every group, because each group is validated against the full list. RaiseChanged
 * runs the relevant consistency checks before notifying the view, guarded so that the
 * notifications those checks raise do not start another round.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    internal class ConfigPgSelectModel : AbstractTreeTableModel
    {
        /// <summary>
        /// One shared bitmap, scaled to the small system icon size, shown in the name column of
        /// rows with errors.
        /// </summary>
        public static readonly Bitmap WarningIcon = new Bitmap(SystemIcons.Warning.ToBitmap(), SystemInformation.SmallIconSize);

        public bool LocalDevice { get; }

        public ConfigPgSelectModel(TreeTableView view, bool localDevice)
        {
            LocalDevice = localDevice;
            View = view;
            // The column order defines the indices used by ConfigPgNode and ConfigSignalNode.
            UnderlyingModel.AddColumn(Strings.EnableColumn, HorizontalAlignment.Left, PgOnlyCheckboxTreeTableViewRenderer.Singleton, MySeveralCheckStatesEditor.Checkbox, true);
            UnderlyingModel.AddColumn(Strings.PGNSPNColumn, HorizontalAlignment.Left, ConfigPgLabelViewRenderer.NormalString, HexadecimalTextBoxEditor.TextBoxWithHexConversion, true);
            UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left, PgSignalIconLabelRenderer.s_IconLabelRenderer, IconTextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Strings.BitPositionColumn, HorizontalAlignment.Left, ConfigPgLabelViewRenderer.NormalString, HexadecimalTextBoxEditor.TextBoxWithHexConversion, true);
            UnderlyingModel.AddColumn(Strings.Length, HorizontalAlignment.Left, ConfigPgLabelViewRenderer.NormalString, HexadecimalTextBoxEditor.TextBoxWithHexConversion, true);
            UnderlyingModel.AddColumn(Strings.PGTypeColumn, HorizontalAlignment.Left, ConfigPgLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public ConfigPgNode AddConfigPgNode(ConfigParameterGroup item)
        {
            var node = new ConfigPgNode(item, this);
            UnderlyingModel.AddRootNode(node);
            // The new group can change other groups' errors, so all groups are checked.
            CheckConsistency();
            return node;
        }

        public bool RemoveConfigPgNode(ConfigPgNode node)
        {
            // Any exception from removal returns false and skips the check.
            try
            {
                UnderlyingModel.RemoveRootNode(node);
                CheckConsistency();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public List<ConfigPgNode> GetAllNodes()
        {
            var ret = new List<ConfigPgNode>();
            // The sentinel's children are the root rows; anything that is not a ConfigPgNode is
            // skipped.
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                var node = Sentinel.GetChild(i) as ConfigPgNode;
                if (node != null)
                    ret.Add(node);
            }
            return ret;
        }

        public void CheckConsistency()
        {
            foreach (var node in GetAllNodes())
            {
                node.CheckConsistency();
            }
        }

        private bool _inConsistencyCheck;

        /// <summary>
        /// A group change re-checks every group, and a signal change re-checks only its parent. The
        /// flag stops RaiseChanged calls made during those checks from starting nested checks, but
        /// every event still reaches the base class below.
        /// </summary>
        public override void RaiseChanged(TreeTableModelEventArgs e)
        {
            if (!_inConsistencyCheck)
            {
                try
                {
                    _inConsistencyCheck = true;
                    var changeNode = (e.Child ?? e.Parent);
                    if (changeNode is ConfigPgNode)
                        CheckConsistency();
                    else
                        ((changeNode as ConfigSignalNode)?.Parent as ConfigPgNode)?.CheckConsistency();
                }
                finally
                {
                    _inConsistencyCheck = false;
                }
            }
            base.RaiseChanged(e);
        }

        public TreeTableView View { get; }
    }
}
