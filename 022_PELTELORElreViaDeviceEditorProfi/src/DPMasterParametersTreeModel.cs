/*
 * Builds a flat four-column table with one root ComponentNode per master parameter component:
 * name, value, unit and description. The table is filled from the parameter supplied by the
 * provider. The constructor adds the columns and fills the rows once; nodes then read and write
 * values through Parameter. UpdateNode pushes an element's new value into its row, and that write
 * raises a row change through RaiseChanged. Invalidate signals a structure change starting at the
 * first row. Defaults decides whether value cells can be edited.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	internal class DPMasterParametersTreeModel : AbstractTreeTableModel
	{
		/// <summary>
		/// These indices must match the order of the AddColumn calls below, because ComponentNode
		/// switches on them.
		/// </summary>
		public const int COLIDX_PARAMETER = 0;
		public const int COLIDX_VALUE = 1;
		public const int COLIDX_UNIT = 2;
		public const int COLIDX_DESC = 3;

		private IParameterProvider _parameterProvider;
		/// <summary>
		/// When true, value cells are read-only. Setting it does not redraw the view.
		/// </summary>
		private bool _bDefaults;

		public DPMasterParametersTreeModel(IParameterProvider parameterProvider, bool bDefaults)
		{
			_parameterProvider = parameterProvider;
			_bDefaults = bDefaults;

			UnderlyingModel.AddColumn(Strings.DPMasterParametersPage_ParameterColumn, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.DPMasterParametersPage_ValueColumn, System.Windows.Forms.HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(Strings.DPMasterParametersPage_UnitColumn, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.DPMasterParametersPage_DescColumn, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			// Rows are built once here; later value changes reach them through UpdateNode or
			// Invalidate.
			Refill();
		}

		public bool Defaults
		{
			get
			{
				return _bDefaults;
			}
			set
			{
				_bDefaults = value;
			}
		}

		public IParameter Parameter
		{
			get
			{
				// Requested read-only and not cached, so each call goes back to the provider.
				return _parameterProvider.GetParameter(false);
			}
		}

		public void UpdateNode(IDataElement dataelement)
		{
			// Linear search over the root rows by identifier. An element that has no row is
			// ignored.
			ComponentNode node = FindNode(dataelement.Identifier);
			if (node != null)
				node.SetValue(COLIDX_VALUE, dataelement.Value);
		}

		private ComponentNode FindNode(string stIdentifier)
		{
			ComponentNode node = null;
			// Only direct children of the sentinel are searched, which covers every row because a
			// ComponentNode has no children.
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				node = UnderlyingModel.Sentinel.GetChild(i) as ComponentNode;
				if (node != null)
				{
					if (node.Component.Identifier == stIdentifier)
						return node;
				}
			}
			return null;
		}

		private void Refill()
		{
			UnderlyingModel.ClearRootNodes();
			IParameter param = Parameter;
			// With no parameter or no sub-elements, the table stays empty after being cleared.
			if (param == null || !param.HasSubElements)
				return;

			IDataElementCollection parameters = param.SubElements;

			// The order of these calls fixes the row order. The gap and retry rows get an empty
			// unit.
			AddNode(parameters[MasterPrmComponents.tSlot.Name], Strings.DPMasterTSlot_Name, Strings.DPMasterTBit_Unit, Strings.DPMasterTSlot_Desc);
			AddNode(parameters[MasterPrmComponents.minTsdr.Name], Strings.DPMasterMinTsdr_Name, Strings.DPMasterTBit_Unit, Strings.DPMasterMinTsdr_Desc);
			AddNode(parameters[MasterPrmComponents.maxTsdr.Name], Strings.DPMasterMaxTsdr_Name, Strings.DPMasterTBit_Unit, Strings.DPMasterMaxTsdr_Desc);
			AddNode(parameters[MasterPrmComponents.tQui.Name], Strings.DPMasterTqui_Name, Strings.DPMasterTBit_Unit, Strings.DPMasterTqui_Desc);
			AddNode(parameters[MasterPrmComponents.tSetup.Name], Strings.DPMasterTset_Name, Strings.DPMasterTBit_Unit, Strings.DPMasterTset_Desc);
			AddNode(parameters[MasterPrmComponents.ttr.Name], Strings.DPMasterTtr_Name, Strings.DPMasterTBit_Unit, Strings.DPMasterTtr_Desc);
			AddNode(parameters[MasterPrmComponents.g.Name], Strings.DPMasterGap_Name, "", Strings.DPMasterGap_Desc);
			AddNode(parameters[MasterPrmComponents.maxRetryLimit.Name], Strings.DPMasterRetry_Name, "", Strings.DPMasterRetry_Desc);
			AddNode(parameters[MasterPrmComponents.minSlaveInterval.Name], Strings.DPMasterSlaveInterval_Name, Strings.DPMaster100micro_Unit, Strings.DPMasterSlaveInterval_Desc);
			AddNode(parameters[MasterPrmComponents.pollTimeout.Name], Strings.DPMasterPoll_Name, Strings.DPMaster10milli_Unit, Strings.DPMasterPoll_Desc);
			AddNode(parameters[MasterPrmComponents.dataControlTime.Name], Strings.DPMasterData_Name, Strings.DPMaster1milli_Unit, Strings.DPMasterData_Desc);
		}

		private void AddNode(IDataElement element, string stName, string stUnit, string stDesc)
		{
			// This check runs only in debug builds. In release a missing sub-element throws when
			// Identifier is read.
			System.Diagnostics.Debug.Assert(element != null);

			// A space is prefixed to every unit, so an empty unit is shown as " ".
			ComponentNode node = new ComponentNode(this, element.Identifier, stName, " " + stUnit, stDesc);
			UnderlyingModel.AddRootNode(node);
		}

		public void RaiseChanged(ComponentNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			// ComponentNode.Parent always returns null, so for these nodes the index comes from
			// the sentinel.
			int iIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
			base.RaiseChanged(new TreeTableModelEventArgs(node, iIndex, node));
		}

		public void Invalidate()
		{
			if (UnderlyingModel.Sentinel.ChildCount > 0)
			{
				// The first row stands in for the whole table, with a null parent argument. With
				// no rows, no event is raised.
				ITreeTableNode node = UnderlyingModel.Sentinel.GetChild(0);
				int iIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
				RaiseStructureChanged(new TreeTableModelEventArgs(null, iIndex, node));
			}
		}
	}
}
