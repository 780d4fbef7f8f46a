using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The concrete model that is used by the parameters dialog to reflect the changed state of it's cells and manage sorting.
	/// </summary>
	internal class ParameterModel : AbstractTreeTableModel
	{
		private IDictionary<ICFCParameter2, ICFCWatchBox> _parameters;
		private ICFCParameterPresenter _presenter;
		private SortOrder _sortOrder;
		private int _sortColumn;
		private LDictionary<string, SectionNode> _sectionNodes = new LDictionary<string, SectionNode>();

		public Guid ObjectGuid { get; private set; }
		public int ProjectHandle { get; private set; }

		/// <summary>
		/// Creates an instance of this dialog's model.
		/// </summary>
		/// <param name="parameters">A collection of parameters. Must not be null.</param>
		/// <param name="presenter">The presenter being May be null.</param>
		/// <exception cref="ArgumentNullException">The exceptions is thrown if the parameters parameter is null.</exception>
		public ParameterModel(IDictionary<ICFCParameter2, ICFCWatchBox> parameters, ICFCParameterPresenter presenter)
		{
			if (parameters == null)
				throw new ArgumentNullException("parameters");

			_parameters = parameters;
			// True when every watch box is null or the dictionary is empty. Only the Value column
			// can receive true as its last argument.
			bool noValueIsDefined = !parameters.Values.Any(p => p != null);
			this.ObjectGuid = Guid.Empty; //signalize that there is not parameters, because application or control is not found
			this.ProjectHandle = -1;

			// The order of these calls fixes the column indices: 0 Parameter, 1 Type, 2 Value, 3
			// InitialValue, 4 Min, 5 Max, 6 Unit, 7 Description. The dialog uses index 2 and
			// SectionNode reads index 0.
			UnderlyingModel.AddColumn(
				Strings.Parameter,
				HorizontalAlignment.Left, 
				IconLabelTreeTableViewRenderer.NormalString, 
				TextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				Strings.Type,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				Strings.Value,
				HorizontalAlignment.Left,
				WatchBoxTreeTableViewRenderer.WatchBoxLabel,
				ParameterValueEditor.Singleton,
				noValueIsDefined);
			UnderlyingModel.AddColumn(
				Strings.InitialValue,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				Strings.Min,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
            UnderlyingModel.AddColumn(
				Strings.Max,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				Strings.Unit,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				Strings.Description,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
            // Assigned before Refill, so Presenter is already set while the nodes are built.
            _presenter = presenter;
            Refill();
		}

		private SectionNode GetOrCreateSectionNode(string section)
		{
			// Parameters with a null or empty category get no section and are added as root nodes.
			if (string.IsNullOrEmpty(section))
				return null;

			// A section is created on the first parameter of its category, so sections appear in
			// order of first occurrence.
			if (!_sectionNodes.ContainsKey(section))
			{
				SectionNode node = new SectionNode(this, null, section);
				UnderlyingModel.AddRootNode(node);
				_sectionNodes[section] = node;
			}
			return _sectionNodes[section];
		}

		/// <summary>
		/// Retrieves all parameters that have been changed from here.
		/// </summary>
		/// <returns>A collection of all changed parameters.</returns>
		public LDictionary<long, string> GetChangedParameters()
		{
			// Walks every root node recursively. The result is keyed by parameter Id, so a
			// repeated Id keeps the last value found.
			LDictionary<long, string> result = new LDictionary<long, string>();
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				ITreeTableNode node = UnderlyingModel.Sentinel.GetChild(i);
				GetChangedParametersRec(node, result);
			}
			return result;
		}

		private void GetChangedParametersRec(ITreeTableNode node, IDictionary<long, string> result)
		{
			if (node is ParameterNode)
			{
				ParameterNode parameter = node as ParameterNode;
				// A null original Value counts as empty. Example: Value null with NewValue "" is
				// not reported, while NewValue "5" is.
				if ((parameter.Parameter.Value ?? string.Empty) != parameter.NewValue)
				{
					result[parameter.Parameter.Id] = parameter.NewValue;
				}
			}
			if (node.HasChildren)
			{
				for (int i = 0; i < node.ChildCount; i++)
				{
					ITreeTableNode childNode = node.GetChild(i);
					GetChangedParametersRec(childNode, result);
				}
			}
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			this.ProjectHandle = nProjectHandle;
			this.ObjectGuid = objectGuid;
		}

		/// <summary>
		/// Provides read access to the sort order of this model.
		/// </summary>
		/// <value>The latest sort order used to sort this model.</value>
		internal SortOrder SortOrder
		{
			get { return _sortOrder; }
		}

		/// <summary>
		/// Provides reads access to the column that is currently sorted.
		/// </summary>
		/// <value>The column that has been last sorted.</value>
		internal int SortColumn
		{
			get { return _sortColumn; }
		}

		/// <summary>
		/// Sorts this model by the specified column and in the specified order.
		/// </summary>
		/// <param name="column">The column used to sort.</param>
		/// <param name="order">The order used to sort this model.</param>
		internal void Sort(int column, SortOrder order)
		{
			// Column and order are stored even for None so the dialog's click cycle sees them.
			// None re-sorts nothing and keeps the current row order.
			_sortColumn = column;
			_sortOrder = order;
			if (_sortOrder != SortOrder.None) // SortOrder.None is used for natural order
				UnderlyingModel.Sort(null, true, new ParameterListComparer(SortColumn, SortOrder));
		}

		private void Refill()
		{
			UnderlyingModel.ClearRootNodes();
			_sectionNodes.Clear();

			// The index counts across all categories, not per section. Example: the third
			// parameter gets index 2 even when it is the first in its section.
			int index = 0;
			foreach (KeyValuePair<ICFCParameter2, ICFCWatchBox> entry in _parameters)
			{
				SectionNode node = GetOrCreateSectionNode(entry.Key.Category);
				var onlineVars = entry.Value;
				ParameterNode pn = new ParameterNode(this, entry.Key, index, onlineVars, null);

				if (node != null)
				{
					// AddChildNode does not set Parent, and it raises the insert event, so Parent
					// is set first.
					pn.Parent = node;
					node.AddChildNode(pn);
				}
				else
					UnderlyingModel.AddRootNode(pn);

				index++;
			}
		}


		internal ICFCParameterPresenter Presenter
		{
			get { return _presenter; }
		}
	}

	/// <summary>
	/// The default comparer used to sort the parameter model.
	/// </summary>
	internal class ParameterListComparer : System.Collections.IComparer, IComparer<IParameterTreeNode>
	{
		private int _sortColumn;
		private SortOrder _sortOrder;

		/// <summary>
		/// Creates an instance of the this comparer.
		/// </summary>
		/// <param name="sortColumn">The column used to sort the models in a data grid viewer.</param>
		/// <param name="sortOrder">The order used to sort the model.</param>
		internal ParameterListComparer(int sortColumn, SortOrder sortOrder)
		{
			_sortColumn = sortColumn;
			_sortOrder = sortOrder;
		}

		#region IComparer Members
		/// <summary>
		/// The comparer, which will compare two parameters according to the sorting that and which column was specified in the constructor.
		/// </summary>
		/// <param name="x">The first participant of the comparison.</param>
		/// <param name="y">The other participant of the comparison.</param>
		/// <returns>A value less than zero if x should be earlier in the list than y, a value greater than zero otherwise.</returns>
		public int Compare(object x, object y)
		{
			// Throws InvalidCastException for items that are not IParameterTreeNode.
			IParameterTreeNode nodeX = (IParameterTreeNode)x;
			IParameterTreeNode nodeY = (IParameterTreeNode)y;

			return Compare(nodeX, nodeY);
		}
		/// <summary>
		/// The comparer, which will compare two parameters according to the sorting that and which column was specified in the constructor.
		/// </summary>
		/// <param name="x">The first participant of the comparison.</param>
		/// <param name="y">The other participant of the comparison.</param>
		/// <returns>A value less than zero if x should be earlier in the list than y, a value greater than zero otherwise.</returns>
		public int Compare(IParameterTreeNode x, IParameterTreeNode y)
        {
            int result = x.CompareTo(y, _sortColumn);
			// Descending only negates the node's result. Ascending and None both use it unchanged.
			if (_sortOrder == SortOrder.Descending)
				result = -result;
            return result;
		}

		#endregion
	}
}
