using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Model for the flags.
	/// </summary>
	public class FlagsTreeModel : Controls.Controls.AbstractTreeTableModel
	{
		#region Column indices

		/// <summary>
		/// These indices must match the order of the AddColumn calls in the constructor.
		/// </summary>
		public const int COLIDX_USE = 0;
		public const int COLIDX_VARIABLE = 1;
		public const int COLIDX_DECLARE = 2;
		public const int COLIDX_DESCRIPTION = 3;

		#endregion

		/// <summary>
		/// The provider where the flags will be taken from.
		/// </summary>
		private FlagsProvider _provider;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="provider">The provider where the flags will be taken from.</param>
		public FlagsTreeModel(FlagsProvider provider)
		{
			// Provider must not be null; Refill reads its Count right away.
			_provider = provider;

			//columns
			this.UnderlyingModel.AddColumn(Strings.Flags_Column_Use, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			this.UnderlyingModel.AddColumn(Strings.Flags_Column_Variable, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.Flags_Column_Declare, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			this.UnderlyingModel.AddColumn(Strings.Flags_Column_Description, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			// Fill tree with nodes
			this.Refill(provider);
		}

		/// <summary>
		/// The provider where the flags will be taken from.
		/// </summary>
		public FlagsProvider Provider
		{
			get { return _provider; }
		}

		/// <summary>
		/// Raises a change event for one node, with its index taken from its parent. Root nodes are
		/// indexed by the sentinel.
		/// </summary>
		public void RaiseChanged(Controls.Controls.ITreeTableNode node)
		{
			if(node == null)
				throw new ArgumentNullException("node");

			int index;

			if (node.Parent != null)
				index = node.Parent.GetIndex(node);
			else
				index = this.UnderlyingModel.Sentinel.GetIndex(node);

			this.RaiseChanged(new TreeTableModelEventArgs(node.Parent, index, node));
		}
		
		
		/// <summary>
		/// Signals that the structure of the model has changed.
		/// </summary>
		public void Invalidate()
		{
			if (this.UnderlyingModel.Sentinel.ChildCount > 0)
			{
				ITreeTableNode node = this.UnderlyingModel.Sentinel.GetChild(0);

				int idx;

				if (node.Parent != null)
					idx = node.Parent.GetIndex(node);
				else
					idx = this.UnderlyingModel.Sentinel.GetIndex(node);

				this.RaiseStructureChanged(new TreeTableModelEventArgs(null, idx, node));
				
			}
		}

		/// <summary>
		/// Completely regenerates the node list from scratch. 
		/// </summary>
		private void Refill(FlagsProvider provider)
		{
			this.UnderlyingModel.ClearRootNodes();

			for(int i = 0; i < provider.Count; i++)
			{
				FlagNode node = new FlagNode(this, i);
				this.UnderlyingModel.AddRootNode(node);
			}
		}
	}
}
