/*
 * Tree models that present a user parameter container as rows in three columns: parameter, value
 * and value range. The plain model adds one row per byte of the data image. The extended model
 * adds one row per visible, public parameter definition from a provider and can switch to symbolic
 * values. Both use the base's RaiseChanged to redraw a row and Invalidate to signal a structure
 * change; Update swaps the container without rebuilding the rows.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// Manages a treeview containing user specified parameters of a Profibus Slave Device.
	/// </summary>
	internal abstract class BaseDPUsrPrmTreeModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Column positions used by the nodes' GetValue, SetValue and IsEditable; they match the
		/// order in which the constructors add columns.
		/// </summary>
		public const Int32 COLIDX_PARAMETER = 0;
		public const Int32 COLIDX_VALUE = 1;
		public const Int32 COLIDX_VALUERANGE = 2;

		protected IUsrPrmContainer _usrprm;

		public abstract bool SupportsSymbolic { get; }

		public abstract bool Symbolic { get; set; }

		public BaseDPUsrPrmTreeModel(IUsrPrmContainer usrprm)
		{
			_usrprm = usrprm;
		}

		public IUsrPrmContainer UsrPrm {
			get { return _usrprm; }
			set{ _usrprm = value; }
		}
		
		/// <summary>
		/// Finds the node's position under its parent, or among the root nodes when it has none,
		/// and reports that row as changed; the nodes shown here have a null parent, so the root
		/// lookup is used.
		/// </summary>
		public void RaiseChanged(ITreeTableNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			int index;
			if (node.Parent != null)
				index = node.Parent.GetIndex(node);
			else
				index = UnderlyingModel.Sentinel.GetIndex(node);

			base.RaiseChanged(new TreeTableModelEventArgs(node, index, node));
		}

		/// <summary>
		/// Raises a structure change anchored on the first root node; an empty tree raises nothing.
		/// </summary>
		public void Invalidate()
		{
            if(UnderlyingModel.Sentinel.ChildCount > 0)
            {
                ITreeTableNode child = UnderlyingModel.Sentinel.GetChild(0);
                int index;
                if (child.Parent != null)
                    index = child.Parent.GetIndex(child);
                else
                    index = UnderlyingModel.Sentinel.GetIndex(child);
                RaiseStructureChanged(new TreeTableModelEventArgs(null, index, child));
            }
        }

        /// <summary>
        /// Rows are not rebuilt, so a plain model built for 8 bytes still has 8 rows after a
        /// container of another length is passed in.
        /// </summary>
        public virtual void Update(IUsrPrmContainer container)
        {
            this.UsrPrm = container;
            Invalidate();
        }
	}
	
	/// <summary>
	/// Manages a treeview displaying all internal parameters.
	/// </summary>
	internal class DPSlaveUsrPrmTreeModel : BaseDPUsrPrmTreeModel
	{
		public DPSlaveUsrPrmTreeModel(IUsrPrmContainer usrprm)
            : base(usrprm)
        {
			UnderlyingModel.AddColumn(
				Strings.DPSlaveUsrPrm_ParameterColumn,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);

			UnderlyingModel.AddColumn(
				Strings.DPSlaveUsrPrm_ValueColumn,
				HorizontalAlignment.Right,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				true);

			UnderlyingModel.AddColumn(
				Strings.DPSlaveUsrPrm_ValueRangeColumn,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);

			// Rows follow the image as it is now, e.g. a 4-byte image gives rows for indices 0 to
			// 3, and a null image leaves the tree empty.
			Refill();
		}

        public override bool SupportsSymbolic {
			get { return false; }
		}

        /// <summary>
        /// Symbolic display is not offered here, so the setter discards the value.
        /// </summary>
        public override bool Symbolic {
			get { return false; }
            set { }
		}

		private void Refill()
		{
			UnderlyingModel.ClearRootNodes();

			byte[] image = _usrprm.DataImage;
			if (image != null)
			{
				for (int i = 0; i < image.Length; ++i)
				{
					AddNode(i);
				}
			}
		}

		private void AddNode(int idx)
		{
			UsrPrmNode node = new UsrPrmNode(this, idx);
			
			UnderlyingModel.AddRootNode(node);
		}
	}


	/// <summary>
	/// Manages a treeview displaying all external parameters.
	/// </summary>
	internal class DPSlaveExtUsrPrmTreeModel : BaseDPUsrPrmTreeModel
	{
		/// <summary>
		/// Symbolic flag set at construction and by the control's check box.
		/// </summary>
		private Boolean _symbolic;
		public DPSlaveExtUsrPrmTreeModel(IUsrPrmContainer usrprm, IExtUsrPrmDataProvider provider, Boolean symbolic)
            : base(usrprm)
        {
			_symbolic = symbolic;
			UnderlyingModel.AddColumn(
				Strings.DPSlaveUsrPrm_ParameterColumn,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);

			// The value column uses the generic renderer and editor instead of a plain text box.
			UnderlyingModel.AddColumn(
				Strings.DPSlaveUsrPrm_ValueColumn,
				HorizontalAlignment.Right,
				GenericCellTreeTableViewRenderer.Generic,
				GenericCellTreeTableViewEditor.Silent,
				true);

			UnderlyingModel.AddColumn(
				Strings.DPSlaveUsrPrm_ValueRangeColumn,
				HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);

			Refill(provider);
		}

        public override bool SupportsSymbolic {
			get { return true; }
		}

        public override bool Symbolic {
			get { return _symbolic; }
			set { _symbolic = value; }
		}

		private void Refill(IExtUsrPrmDataProvider provider)
		{
			UnderlyingModel.ClearRootNodes();
		
			// A provider without data makes construction throw ArgumentException, which reaches
			// the control's Reload; a null data image just leaves the tree empty.
			if (provider.HasData)
			{
				// Only fill the view when a parameter block exists.
				if (_usrprm.DataImage != null)
				{
					foreach (ExtUserPrmDataRef dataref in provider.DataRef)
					{
						ExtUserPrmData extuserprmdata = null;
						if (provider.Data.TryGetValue((UInt16)dataref.lRefNumber, out extuserprmdata))
						{							
							// A bitfield entry is checked with RangeIsPublic as one byte at its
							// offset; any other entry uses its data type's size.
							Int64 size = 1; // may be any element of bitfield!
							if (!extuserprmdata.DataType.IsBitfield)
								size = extuserprmdata.DataType.Size;
							// Add nodes which are publicly visible and not ignored in user parameter data:
							if (extuserprmdata != null && 
								extuserprmdata.Visible && 
								provider.RangeIsPublic(dataref.lOffset, size))
							{								
									AddNode(dataref, extuserprmdata, provider);								
							}
						}
					}
				}
			}
			else
			{
				throw new ArgumentException("The GSD does not contain ExtUsrPrmData");
			}
		}

		private void AddNode(ExtUserPrmDataRef dataref, ExtUserPrmData data, IExtUsrPrmDataProvider provider)
		{
			ExtUsrPrmNode node = new ExtUsrPrmNode(this, dataref, data, provider);

			UnderlyingModel.AddRootNode(node);
		}
	}
}
