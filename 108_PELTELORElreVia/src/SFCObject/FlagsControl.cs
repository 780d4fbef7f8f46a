using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Class to view and edit the Flags of transitions.
	/// </summary>
	public class FlagsControl : System.Windows.Forms.UserControl
	{
		#region Controls

		private TreeTableView _flagsTreeTableView;

		#endregion Controls

		#region Members

		private System.ComponentModel.Container components = null;

		private FlagsProvider _provider;

		#endregion Members

		#region Constructor

		public FlagsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion Constructor

		/// <summary>
		/// The provider where the flags will be taken from.
		/// </summary>
		public FlagsProvider Provider
		{
			set
			{
				_provider = value;
			}
			get
			{
				return _provider;
			}
		}

		/// <summary>
		/// Setting this also greys the text, so read-only state is visible.
		/// </summary>
		public bool ReadOnly
		{
			get
            {
                return _flagsTreeTableView.ReadOnly;
            }
			set
			{
                _flagsTreeTableView.ReadOnly = value;

                if (value)
                    _flagsTreeTableView.ForeColor = SystemColors.GrayText;
                else
                    _flagsTreeTableView.ForeColor = Color.Black;
			}
		}

		/// <summary>
		/// Invalidates the associated model.
		/// </summary> 
		public void InvalidateModel()
		{
			this.Model.Invalidate();
		}

		/// <summary>
		/// Disposes of the resources (other than memory) used by the control.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources. </param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Reloads the flags from the provider class.
		/// </summary> 
		public void Reload()
		{
			Debug.Assert(this.Provider != null);

			if (this.Provider != null)
			{
				try
				{
					// Drawing is suspended while the model is swapped. The finally block resumes
					// it even if building the model throws.
					_flagsTreeTableView.BeginUpdate();

					_flagsTreeTableView.Model = new FlagsTreeModel(this.Provider);
					// The tree is shown fully expanded after every reload.
					_flagsTreeTableView.ExpandAll();
				}
				finally
				{
					_flagsTreeTableView.EndUpdate();
				}
			}
		}
		
		/// <summary>
		/// The control resizes itself, at least each time it is resized by the user. But sometimes
		/// it is necessary to fit the columns to the size of the control.
		/// </summary>
		/// <param name="bAll"></param>
		public void AdjustColumnWidths(bool bAll)
		{
			_flagsTreeTableView.FitToControl(true, !bAll, bAll);
		}

		#region Control events

		/// <summary>
		/// Edits are allowed only if the provider can obtain a writable copy; otherwise the edit is
		/// cancelled before it opens. Provider must be set.
		/// </summary>
		private void OnParametersTreeBeforeEdit(object sender, TreeTableViewEditEventArgs e)
		{
			Debug.Assert(this.Provider != null);

			if (this.Provider.GetWriteCopy() == false)
				e.Cancel = true;
		}

		/// <summary>
		/// The size of the tree table will be adjusted if the control has been resized.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnSizeChanged(object sender, EventArgs e)
		{
			if (sender == this)
				this.AdjustColumnWidths(true);
		}
		#endregion

		/// <summary>
		/// Returns the associated FlagsTreeModel instance.
		/// </summary>
		public FlagsTreeModel Model
		{
			get { return _flagsTreeTableView.Model as FlagsTreeModel; }
		}

		#region Designer created code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlagsControl));
			this._flagsTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.SuspendLayout();
			// 
			// _flagsTreeTableView
			// 
			resources.ApplyResources(this._flagsTreeTableView, "_flagsTreeTableView");
			this._flagsTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._flagsTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._flagsTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._flagsTreeTableView.GridLines = true;
			this._flagsTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._flagsTreeTableView.HideSelection = false;
			this._flagsTreeTableView.ImmediateEdit = true;
			this._flagsTreeTableView.Indent = 20;
			this._flagsTreeTableView.KeepColumnWidthsAdjusted = false;
			this._flagsTreeTableView.Model = null;
			this._flagsTreeTableView.MultiSelect = false;
			this._flagsTreeTableView.Name = "_flagsTreeTableView";
			this._flagsTreeTableView.OpenEditOnDblClk = true;
			this._flagsTreeTableView.ReadOnly = false;
			this._flagsTreeTableView.Scrollable = true;
			this._flagsTreeTableView.ShowLines = true;
			this._flagsTreeTableView.ShowPlusMinus = false;
			this._flagsTreeTableView.ShowRootLines = false;
			this._flagsTreeTableView.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this._flagsTreeTableView.BeforeEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this.OnParametersTreeBeforeEdit);
			// 
			// FlagsControl
			// 
			this.Controls.Add(this._flagsTreeTableView);
			this.Name = "FlagsControl";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}
		#endregion
	}
}
