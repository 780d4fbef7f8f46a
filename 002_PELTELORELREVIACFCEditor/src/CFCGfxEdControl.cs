using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Graphics editor canvas that adds nested multi-selection tracking, a filter rectangle that
	/// blocks clicks, and padlock areas that block mouse-downs.
	/// </summary>
	public class CFCGfxEdControl : GfxEdControl
	{
		/// <summary>
		/// Init control
		/// </summary>
		public CFCGfxEdControl(): base()
		{
		}

		/// <summary>
		/// 	<see cref = "MultiSelectionDone" />
		/// </summary>
		public event EventHandler MultiSelectionDone;

		/// <summary>
		/// 	<see cref = "MultiSelectionDone" />
		/// </summary>
		/// <param name = "e">A <see cref = "EventArgs" /> that contains the event data.</param>
		protected virtual void OnMultiSelectionDone(EventArgs e)
		{
			if (MultiSelectionDone != null)
				MultiSelectionDone(this, e);
		}

		/// <summary>
		/// Begin the feature that user can select multiple object in gfx editor
		/// </summary>
		internal void BeginMultiSelection()
		{
			// Calls may nest. Each Begin needs a matching End before MultiSelectionDone is raised.
			++_nBeginMultiSelection;
		}

		/// <summary>
		/// End the feature that user can select multiple object in gfx editor
		/// </summary>
		internal void EndMultiSelection()
		{
			// The count is clamped at zero, so an unmatched End does not go negative. Note that
			// every End made at zero raises the event again.
			_nBeginMultiSelection = Math.Max(0, _nBeginMultiSelection - 1);
			if (_nBeginMultiSelection == 0)
				OnMultiSelectionDone(EventArgs.Empty);
		}

		/// <summary>
		/// Gets a value indicating whether [during multi selection].
		/// </summary>
		/// <value><c>true</c> if [during multi selection]; otherwise, <c>false</c>.</value>
		internal bool DuringMultiSelection
		{
			get { return _nBeginMultiSelection > 0; }
		}

		/// <summary>
		/// Gets or sets the filter rect.
		/// </summary>
		/// <value>The filter rect.</value>
		public System.Drawing.Rectangle? FilterRect
		{
			get { return _filterRect; }
			set { _filterRect = value; }
		}

		#region Padlock functioninality

		/// <summary>
		/// Keyed by padlock id. Bounds are in client coordinates, because they are compared with
		/// the cursor converted by PointToClient.
		/// </summary>
		private LDictionary<long, Rectangle> _padLockRectangles = new LDictionary<long, Rectangle>();

		/// <summary>
		/// Get padlock rectangles.
		/// </summary>
		/// <value>Dictionary of padlock Id and rectangles bounds</value>
		public IDictionary<long, Rectangle> PadLockRectangles
		{
			get { return _padLockRectangles; }
		}
		
		#endregion
		
		/// <summary>
		/// Gets or sets a value indicating whether [oppress rubberline].
		/// </summary>
		/// <value><c>true</c> if [oppress rubberline]; otherwise, <c>false</c>.</value>
		public bool OppressRubberline
		{
			get { return _bOppressRubberline; }
			set { _bOppressRubberline = value; }
		}

		/// <summary>
		/// Handling the drilldown filterrect.
		/// </summary>
		/// <param name = "e">A <see cref = "MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Filter and padlock tests use the current cursor position in client coordinates. The
			// cell lookup below uses the event position converted to canvas coordinates.
			Point p = Control.MousePosition;

			Point mousePosition = base.PointToClient(p);
		    bool bShowDrilldown = true;
		    
            // Clicking a child of a selected cell also selects the child, except when the parent
            // is a CFCBoxElementCell.
            if (SelectedCells.Count > 0)
            {                
                Point mPos = new Point(e.X, e.Y);
                Point mPosBoard = base.PointToCanvas(mPos);

                GfxCell clickedCell = GetCellAt(mPosBoard);
                if (clickedCell != null && clickedCell.Parent != null && clickedCell.Parent.Selected &&
                    !(clickedCell.Parent is CFCBoxElementCell))
                    clickedCell.Selected = true;
            }
            // A mouse-down inside any padlock rectangle never reaches the base handling.
            foreach (Rectangle r in _padLockRectangles.Values)
			{
                if (r.Contains(mousePosition))
		            bShowDrilldown = false;
			}

			// Mouse-downs inside the filter rectangle are swallowed, and those outside it pass on
			// unless a padlock blocked them.
			if (_filterRect != null)
			{
				if (!_filterRect.Value.Contains(mousePosition) && bShowDrilldown)
					base.OnMouseDown(e);
			}
			else if (bShowDrilldown)
			{
				base.OnMouseDown(e);
			}
		}

        /// <summary>
        /// Handling the drilldown filterrect.
        /// </summary> 
        /// <param name = "e">A <see cref = "MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			Point p = Control.MousePosition;
			Point mousePosition = base.PointToClient(p);

			if (_filterRect != null)
			{
				if (_filterRect.Value.Contains(mousePosition))
				{
					// Inside the filter rectangle the button-up still reaches the base handling,
					// so the press state ends. It gets the position -1,-1 instead of the real
					// point.
					base.OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, -1, -1, e.Delta));
				}
				else
					base.OnMouseUp(e);
			}
			else
				base.OnMouseUp(e);
		}
		
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// While the rubber line is suppressed, moves report only the left button. Any other
			// button is passed as None.
			if (_bOppressRubberline)
			{
				base.OnMouseMove(new MouseEventArgs(e.Button == MouseButtons.Left ? MouseButtons.Left : MouseButtons.None, 
					e.Clicks, e.X, e.Y, e.Delta));
			}
			else 
				base.OnMouseMove(e);
		}

		private System.Nullable<Rectangle> _filterRect;

		private bool _bOppressRubberline;

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CFCGfxEdControl
			// 
			this.Name = "CFCGfxEdControl";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Nesting depth of BeginMultiSelection calls. Zero means no multi-selection is in
		/// progress.
		/// </summary>
		private int _nBeginMultiSelection;
	}
}
