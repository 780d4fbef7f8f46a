/*
 * A leaf row of the master parameter table. It stores the identifier of one parameter sub-element
 * together with its display name, unit and description. It does not hold the element itself: it
 * looks the element up through the model's Parameter each time it needs it. Cell reads and writes
 * go to that element, and a write to the value column notifies the model so the view can redraw
 * the row. The node has no children and reports no parent, so the model finds its index through
 * the root sentinel.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	internal class ComponentNode : ITreeTableNode
	{
		private DPMasterParametersTreeModel _model;

		/// <summary>
		/// Key into the parameter's SubElements collection, resolved on every read of Component.
		/// </summary>
		private string _component;
		private string _name;
		private string _unit;
		private string _desc;

		public ComponentNode(DPMasterParametersTreeModel model, string component, string name, string unit, string desc)
		{
			_model = model;
			_component = component;
			_name = name;
			_unit = unit;
			_desc = desc;
		}

		public IDataElement Component
		{
			get 
			{
				// The model's Parameter asks the provider again on each call, so every value read
				// or write repeats this lookup.
				return _model.Parameter.SubElements[_component];
			}
		}

		#region ITreeTableNode-Interface

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new System.InvalidOperationException("No childs are defined for this kind of node");
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Only the value column can be edited, and only while the model is not showing
			// defaults.
			if (nColumnIndex == DPMasterParametersTreeModel.COLIDX_VALUE && !_model.Defaults)
				return true;
			return false;
		}

		public object GetValue(int nColumnIndex)
		{
			string stValue = string.Empty;

			switch (nColumnIndex)
			{
				case DPMasterParametersTreeModel.COLIDX_PARAMETER:
					stValue = _name;
					break;
				case DPMasterParametersTreeModel.COLIDX_VALUE:
					stValue = Component.Value;
					break;
				case DPMasterParametersTreeModel.COLIDX_UNIT:
					stValue = _unit;
					break;
				case DPMasterParametersTreeModel.COLIDX_DESC:
					stValue = _desc;
					break;
			}

			return stValue;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			bool bChanged = false;
			// A null value throws here, before any column is checked.
			string stValue = value.ToString();

			switch (nColumnIndex)
			{
				case DPMasterParametersTreeModel.COLIDX_VALUE:
					Component.Value = stValue;
					bChanged = true;
					break;
			}
			// Only a value-column write raises a change event; writes to other columns are ignored
			// without error.
			if (bChanged)
				_model.RaiseChanged(this);
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new System.InvalidOperationException("No childs are defined for this kind of node");
		}

		#endregion
	}
}
