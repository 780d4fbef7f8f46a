/*
 * Leaf nodes for the user parameter tree models: the base node reports no children and no parent,
 * and UsrPrmNode shows one byte of the container's data image as a row whose value cell alone is
 * editable.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{	
    internal abstract class BaseUsrPrmNode : ITreeTableNode
    {
        protected BaseDPUsrPrmTreeModel _model;

        public BaseUsrPrmNode(BaseDPUsrPrmTreeModel model)
        {
            _model = model;
        }

        public abstract Boolean IsEditable(Int32 nColumnIndex);

        public abstract Object GetValue(Int32 nColumnIndex);

        public abstract void SetValue(Int32 nColumnIndex, Object value);

        #region ITreeTableNode Members

        public bool HasChildren {
            get { return false; }
        }

        public int ChildCount {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new InvalidOperationException("No childs are defined for this kind of node");
        }

        /// <summary>
        /// A null parent makes the model's RaiseChanged look the node up among the root nodes.
        /// </summary>
        public ITreeTableNode Parent {
            get { return null; }
        }

        public Int32 GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException("No childs are defined for this kind of node");
        }

        #endregion

    }

	internal class UsrPrmNode : BaseUsrPrmNode
	{
		private Int32 _idx;

        public UsrPrmNode(BaseDPUsrPrmTreeModel model, Int32 idx)
            : base(model)
        {
			_idx = idx;
		}

        public override Boolean IsEditable(Int32 nColumnIndex)
        {
            return (nColumnIndex == BaseDPUsrPrmTreeModel.COLIDX_VALUE) ?
                true : false;
		}

        public override Object GetValue(Int32 nColumnIndex)
        {
            switch (nColumnIndex)
			{
                case BaseDPUsrPrmTreeModel.COLIDX_PARAMETER:
					// E.g. index 3 gives the byte label text followed by "3".
					return string.Format("{0} {1:D}", Strings.DPSlaveUsrPrm_Byte, _idx);

                case BaseDPUsrPrmTreeModel.COLIDX_VALUE:
					// Two hex digits, e.g. 10 shows as 16#0A; the byte is read from the model's
					// current container, so it follows container swaps made by the control.
					return string.Format("16#{0:X2}", _model.UsrPrm.DataImage[_idx]);

                case BaseDPUsrPrmTreeModel.COLIDX_VALUERANGE:
					return " " + Strings.DPSlaveUsrPrm_ValueRangeByte;
					
                default:
					return string.Empty;
			}
		}

        public override void SetValue(Int32 nColumnIndex, Object value)
        {
			Boolean bChanged = false;
            if (nColumnIndex == BaseDPUsrPrmTreeModel.COLIDX_VALUE)
			{
				// The text is parsed by ParameterUtil.GetNumeric and stored at this row's index.
				// The array is then assigned back so the container receives the change, and
				// RaiseChanged redraws the row.
				byte byNewValue = (byte)ParameterUtil.GetNumeric(value.ToString());
				byte[] imImage = _model.UsrPrm.DataImage;
				imImage[_idx] = byNewValue;
				_model.UsrPrm.DataImage = imImage;

				bChanged = true;
			}

			if (bChanged)
			{
				_model.RaiseChanged(this);
			}
		}
	}	
}
