/*
 * Shows safety I/O ranges in a tree table view. The model's constructor swaps the base index
 * column for a plain-data-object column and adds an inverted-data-object column and a
 * force-new-SRDO checkbox column. AddNode wraps each range in a node and hands it to the base
 * model. Each node answers cell requests: the inverted column comes from the range's
 * uiInverseIndex, and the other columns come from the base, with the name cell's icon swapped for
 * a safe input or output icon.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.IoRanges
{
    class SafetyIoRangeModel : DeviceEditorCANbusDevice.IoRanges.IoRangeModelBase
    {
        public SafetyIoRangeModel(TreeTableView view)
          : base(view)
        {
            // A value of -1 means the base created no index column. Otherwise that column is
            // removed, and a column with the plain-data-object caption is added in its place, with
            // its new index stored back.
            if (base.ColumnIndex_Index != -1)
                base.UnderlyingModel.RemoveColumn(base.ColumnIndex_Index);

            base.ColumnIndex_Index = base.UnderlyingModel.AddColumn(Strings.PlainDataObject, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox);
            Column_InverseIndex = base.UnderlyingModel.AddColumn(Strings.InvertedDataObject, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox);


            ColumnIndex_NewTelegram = ColumnIndex_NewTelegram = base.UnderlyingModel.AddColumn(Strings.TreetableColumnForceNewSRDO, HorizontalAlignment.Right, CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly, CheckBoxTreeTableViewEditor.CheckBox);
        }

        public int Column_InverseIndex;

        public SafetyIoRangeNode AddNode(Safety.IoRanges.SafetyIoRange item)
        {
            SafetyIoRangeNode node = new SafetyIoRangeNode(item, this);
            base.AddNode(node);

            return node;
        }
    }

    class SafetyIoRangeNode : DeviceEditorCANbusDevice.IoRanges.IoRangeNodeBase
    {
        public SafetyIoRangeNode(Safety.IoRanges.SafetyIoRange item, SafetyIoRangeModel model)
          : base(item, model)
        {
        }

        public new Safety.IoRanges.SafetyIoRange ItemData { get { return base.ItemData as Safety.IoRanges.SafetyIoRange; } }

        public new SafetyIoRangeModel Model { get { return base.Model as SafetyIoRangeModel; } }
        public override object GetValue(int nColumnIndex)
        {
            // The inverted column is answered here from uiInverseIndex without consulting the
            // base, formatted as an unsigned integer.
            if(nColumnIndex == Model.Column_InverseIndex)
            {
                return conv.GetInteger(ItemData.uiInverseIndex, Core.LanguageModel.TypeClass.UInt);
            }

            object res = base.GetValue(nColumnIndex);

            // Only the name cell is changed. When the base returns icon-label data, a new cell
            // keeps that label and shows the safe output icon for Output ranges and the safe input
            // icon for every other IO type.
            if(nColumnIndex == Model.ColumnIndex_RangeName)
            {
                IconLabelTreeTableViewCellData data = res as IconLabelTreeTableViewCellData;
                if (data != null)
                    res = new IconLabelTreeTableViewCellData(
                       ItemData.IOType == DeviceEditorCANbusDevice.IoRanges.IoRangeType.Output ? IconHelper.s_imgSafeOutputChannel : IconHelper.s_imgSafeInputChannel,
                       data.Label);
            }

            return res;
        }
    }
}
