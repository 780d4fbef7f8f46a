/*
 * One row of a flags tree table, bound to the FlagDefinition at position _idx of the model's
 * provider. The node never has children or a parent, so child-related calls return fixed values or
 * throw. Reading maps a column index to the definition's Use, Variable, Declare or Description.
 * Writing is allowed only for Use and Declare, and each write is reported to the model.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ObjectsWin.ObjectComparison;

namespace PELTELOR.ElreVia.SFCObject
{
    internal class FlagNode : ITreeTableNode
	{
		protected FlagsTreeModel _model;
		/// <summary>
		/// Stays -1 until the constructor assigns it. Every value access indexes the provider with
		/// it, so it must be a valid provider position.
		/// </summary>
		private int _idx = -1;

        public FlagNode(FlagsTreeModel model, int idx)
        {
            _model = model;
            _idx = idx;
        }

        #region ITreeTableNode Members

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // Any index throws, so callers must check HasChildren or ChildCount first.
            throw new InvalidOperationException("No children are defined for this kind of node");
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public int GetIndex(ITreeTableNode node)
        {
            // -1 means not found, which holds for any node because this one has no children.
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException("No children are defined for this kind of node");
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Only the two boolean columns are editable. SetValue ignores every other column, so
            // these two checks and the cases there must stay in step.
            return nColumnIndex == FlagsTreeModel.COLIDX_USE || nColumnIndex == FlagsTreeModel.COLIDX_DECLARE;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case FlagsTreeModel.COLIDX_USE:
                    return _model.Provider[_idx].Use;
                case FlagsTreeModel.COLIDX_VARIABLE:
                    return _model.Provider[_idx].Variable;
                case FlagsTreeModel.COLIDX_DECLARE:
                    return _model.Provider[_idx].Declare;
                case FlagsTreeModel.COLIDX_DESCRIPTION:
                    return _model.Provider[_idx].Description;
                default:
                    // An unknown column shows an empty cell instead of failing.
                    return string.Empty;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            bool bChanged = false;
            switch (nColumnIndex)
            {
                case FlagsTreeModel.COLIDX_USE:
                    // The value must be a boxed bool; any other type makes the unboxing cast throw
                    // InvalidCastException before the definition changes.
                    _model.Provider[_idx].Use = (bool)value;
                    bChanged = true;
                    break;
                case FlagsTreeModel.COLIDX_DECLARE:
                    _model.Provider[_idx].Declare = (bool)value;
                    bChanged = true;
                    break;
            }

            // The model is told only when a column was really written. For example, a SetValue on
            // the Variable column changes nothing and raises nothing.
            if(bChanged)
                _model.RaiseChanged(this);
        }

        #endregion
    }
}
