/*
 * Draws a box element on the CFC canvas and handles keyboard navigation and clicks on it. The
 * painted parts are a border below the top grid row, a parameters button when the element has
 * parameters, a red mark for prepared parameters, an optional image, and a bracket with a plus
 * sign for extensible inputs. Painting the cell layer stores the plus sign's bounds in
 * _rPlusBounds, and OnClick later hit-tests that rectangle, so the plus sign only reacts after it
 * has been painted. The navigation methods rely on Texts holding the input texts, then the output
 * texts, then two more texts at Inputs.Count + Outputs.Count and one after it.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class CFCBoxElementCell : CFCBasicElementCell, ICFCBoxElementCell
	{
		#region Fields
		/// <summary>
		/// Optional picture drawn above the cell layer; null means nothing is drawn.
		/// </summary>
		private Image _image = null;
		/// <summary>
		/// Placement of _image, taken as an offset from AbsoluteLocation plus a width and height.
		/// </summary>
		private Rectangle _rImageLocation;
		/// <summary>
		/// Canvas-absolute square of the plus sign, set while painting. It stays Rectangle.Empty
		/// until the first paint with extensible inputs, and Contains on an empty rectangle is
		/// false, so clicks do nothing before then.
		/// </summary>
		private Rectangle _rPlusBounds = Rectangle.Empty;
		#endregion Fields

		#region Constructor
		public CFCBoxElementCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId, true)
		{
		}
		#endregion Constructor

		#region Properties
		public Image Image
		{
			get { return _image; }
			set { _image = value; }
		}
		public Rectangle ImageLocation
		{
			get { return _rImageLocation; }
			set { _rImageLocation = value; }
		}
		#endregion Properties

		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			return GetInputAssistantTargetCell(true);
		}

		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);

			// The border leaves out the top grid row. For example, with GridSize 10 and bounds
			// Y=100, H=80, the border spans Y=110, H=70.
			Rectangle rBoxBounds = this.AbsoluteBounds;
			rBoxBounds.Y += Adapter.GridSize;
			rBoxBounds.Height -= Adapter.GridSize;

			this.DrawBorder(e.Graphics, rBoxBounds);
			DrawBookmarkIfSet(e.Graphics, true);
			DrawBreakpointIfSet(e.Graphics, true);
			DrawCurrentStatementIfSet(e.Graphics, true);
			DrawParameterButton(e.Graphics);
			DrawMessageIndications(e.Graphics);

			DrawExtensibleInputParanthesis(e.Graphics);
		}

		/// <summary>
		/// Finds the vertical span of the extensible input pins and the width of the text cells
		/// next to them, then draws the bracket and the plus sign to the right of that text.
		/// </summary>
		private void DrawExtensibleInputParanthesis(Graphics graphics)
		{
			ICFCElement5 iface = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement5;
			if (iface != null && iface.ContainsExtensibleInputs)
			{
				// This is a lazy query over the element's input ids, so it is evaluated again in
				// each Any and Count call.
				var extensibleInputs = iface.Inputs.OfType<ICFCExtensiblePin>().Where(q => q.IsExtensiblePin).Select(p => p.Id);
				int top = -1, bottom = -1, textWidth = -1;
				foreach (GfxCell cell in this.Cells)
				{
					if (cell is CFCCell && extensibleInputs.Any(p => p == (cell as CFCCell).ItemId))
					{
						var middle = (cell.AbsoluteBounds.Top + cell.AbsoluteBounds.Bottom) / 2;
						// top takes the middle of the first matching cell in Cells order, and
						// bottom takes the largest middle. With pin middles of 45, 55 and 65 in
						// that order, top is 45 and bottom is 65.
						if (top == -1)
							top = middle;
						if (bottom < middle)
							bottom = middle;
					}
					else if (cell is CFCTextCell)
					{
						// This takes the widest text cell whose bottom lies below top. While no
						// extensible pin has been seen yet, top is -1, so every text cell before
						// the first such pin counts.
						if (cell.AbsoluteBounds.Bottom > top)
							textWidth = Math.Max(textWidth, cell.AbsoluteBounds.Width);
					}
				}
				int xStart = AbsoluteBounds.Left + textWidth - 10;//Manual offset
				int xEnd = xStart;
				// The bracket appears only when there are at least two extensible inputs. With a
				// single one, xEnd stays at xStart and only the plus sign is drawn.
				if (extensibleInputs.Count() > 1)
				{
					xEnd = xStart + Adapter.GridSize / 2;
					Point p1 = new Point(xStart, top);
					Point p2 = new Point(xEnd, top);
					Point p3 = new Point(xEnd, bottom);
					Point p4 = new Point(xStart, bottom);
					graphics.DrawLines(Pens.Black, new Point[] { p1, p2, p3, p4 });
				}

				// The half-length of the plus sign's arms is a third of the grid. With GridSize 12
				// the arms are 4 long, the bracket is 6 wide, and the plus centre sits 9 to the
				// right of xEnd, halfway between top and bottom.
				var extensibleButtonRadiusPlus = Adapter.GridSize / 3;
				Point center = new Point(xEnd + extensibleButtonRadiusPlus + 5, (top + bottom) / 2);
				var l = new Point(center.X - extensibleButtonRadiusPlus, center.Y);
				var r = new Point(center.X + extensibleButtonRadiusPlus, center.Y);
				var t = new Point(center.X, center.Y - extensibleButtonRadiusPlus);
				var b = new Point(center.X, center.Y + extensibleButtonRadiusPlus);
				_rPlusBounds = new Rectangle(l.X, t.Y, extensibleButtonRadiusPlus * 2, extensibleButtonRadiusPlus * 2);

				graphics.DrawLine(Pens.Black, l, r);
				graphics.DrawLine(Pens.Black, t, b);
			}
		}

		#region DrawParameterButton
		/// <summary>
		/// Computed again on each access by measuring the button caption with a new Graphics from
		/// the control. The button sits 2 pixels in from the left and one grid row above the
		/// bottom, and its size is the caption size plus 2. The value is Rectangle.Empty when the
		/// element has no parameters or is not an ICFCElement4.
		/// </summary>
		internal Rectangle ParametersButtonBounds
		{
			get
			{
				Rectangle rButtonBounds = Rectangle.Empty;
				ICFCElement4 box = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCElement4;
				if (box != null
				&& box.Parameters != null
				&& box.Parameters.Count > 0)
				{
					Rectangle rBetonBounds = this.AbsoluteBounds;

					// calculate Bounds
					Size sButtonSize;
					using (Graphics gMeasure = this.Control.CreateGraphics())
						sButtonSize = gMeasure.MeasureString(Strings.ParamatersButtonText, this.Font).ToSize();
					rButtonBounds = new Rectangle(
						rBetonBounds.Left + 2, rBetonBounds.Bottom - Adapter.GridSize - 1, sButtonSize.Width + 2, sButtonSize.Height + 2);
				}
				return rButtonBounds;
			}
		}
		private void DrawParameterButton(Graphics g)
		{
			// An empty ParametersButtonBounds means there is no button, so nothing is drawn.
			if (ParametersButtonBounds != Rectangle.Empty)
			{
				// draw button
				Color backgroundColor = (Selected ? Color.FromArgb(240, 200, 215) : Color.FromArgb(202, 217, 240));
				g.FillRectangle(new SolidBrush(backgroundColor), ParametersButtonBounds);
				g.DrawRectangle(new Pen(ControlPaint.Dark(backgroundColor)), ParametersButtonBounds);

				// draw text
				g.DrawString(Strings.ParamatersButtonText, Font, Brushes.Black, ParametersButtonBounds.Location.X + 1, ParametersButtonBounds.Y + 2);
			}
		}
		#endregion DrawParameterButton

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			// The screen mouse position is converted to client coordinates and then to canvas
			// coordinates, the same space as ParametersButtonBounds and _rPlusBounds.
			Point mousePosition = Control.PointToClient(System.Windows.Forms.Control.MousePosition);
			Point gfxMousePosition = Control.PointToCanvas(mousePosition);

			try
			{
				// The parameters button is checked first, so a point inside both rectangles opens
				// parameter editing rather than adding a pin.
				if (this.ParametersButtonBounds.Contains(gfxMousePosition))
				{
					EditParametersCommand cmd = new EditParametersCommand();//The command contains checks, via the selection (through the batch object list), before entering the edit mode
					cmd.ExecuteBatch(new string[] { ItemId.ToString() });
				}
				else if (_rPlusBounds.Contains(gfxMousePosition))
				{
					if (Adapter.Host.ImplementationObject.Find(ItemId) is ICFCElement iface)
					{
						var p = iface.Texts[iface.Inputs.Count - 1] as ICFCText;//For now, template is last text (basically only (extensible-)input-pins are supporsed to be extensible - outputs come after the in- (and in-out-) puts in the *Texts collections)
						// The new input is inserted at index Inputs.Count, after the existing
						// inputs, with the last input's text as its template.
						var action = new AddPinToComplexElementAction(Adapter.Host, ItemId, iface.Inputs.Count, PinDirection.Input, true, p.Text);
						Adapter.Host.PerformAction(action, true, false, true);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure during the click is reported through the message service instead of
				// propagating.
				APEnvironment.MessageService.Error(ex.Message, "ErrorOnBoxDoubleClick");
			}
		}

		#region OnPaintAboveCellLayer
		protected override void OnPaintAboveCellLayer(PaintEventArgs e)
		{
			base.OnPaintAboveCellLayer(e);

			Rectangle rBoxBounds = this.AbsoluteBounds;
			rBoxBounds.Y += Adapter.GridSize;
			rBoxBounds.Height -= Adapter.GridSize;

			if (_image != null)
				e.Graphics.DrawImage(_image, AbsoluteLocation.X + _rImageLocation.X, AbsoluteLocation.Y + _rImageLocation.Y, _rImageLocation.Width, _rImageLocation.Height);
			DrawExecutionOrder(e.Graphics, true);
			DrawCenterExecutionOrder(e.Graphics);
			DrawPreparedParameters(e.Graphics);
		}

		/// <summary>
		/// Shows a red star to the right of the parameters button when prepared parameter values
		/// exist. Any exception during the check or the drawing leaves the mark undrawn.
		/// </summary>
		private void DrawPreparedParameters(Graphics graphics)
		{
			Debug.Assert(graphics != null);

			ICFCItem item = Adapter.Host.ImplementationObject.Find(ItemId);
			Debug.Assert(item != null);

			try
			{
				bool preparedParameters = false;
				CFCEditor cfcEditor = this.Control.Parent as CFCEditor;
				// A non-empty instance path on the parent editor counts as online.
				if ((cfcEditor != null) && (!string.IsNullOrEmpty(cfcEditor.OnlineState.InstancePath)))
				{
					// online requires a look into the preparsed parameter handler
					preparedParameters = APEnvironment.CFCPreparedParameterHandler.GetOrAddParameter(Adapter.Host.ObjectGuid).PreparedValuesPending;
				}
				else
				{
					// no online -> simply check whether prepared parameters are available
					ICFCElement4 iface = item as ICFCElement4;
					preparedParameters = (iface != null) && (iface.PreparedParameters != null) && (iface.PreparedParameters.Count > 0);
				}

				if (preparedParameters)
				{
					Pen thePen = Pens.Red;
					Rectangle rCell = new Rectangle(this.ParametersButtonBounds.Right,
											this.ParametersButtonBounds.Top - 1,
											Adapter.GridSize,
											Adapter.GridSize            // needed, because for stretching, the height may be diferent from the normal grid size
										);

					// The star is traced here. For a 16-pixel cell at (0,0), the centre is (6,8).
					// The three lines are (3,8)-(11,8), (4,4)-(8,12) and (8,4)-(4,12).
					Point center = new Point(rCell.Left + rCell.Width / 2 - 2, rCell.Top + rCell.Height / 2);
					Point rcenter = new Point(rCell.Left + (center.X - rCell.Left) / 2, center.Y);
					Point rc = new Point(center.X + (rCell.Right - center.X) / 2, center.Y);
					graphics.DrawLine(thePen, rcenter, rc);

					Point tcenter = new Point(rcenter.X + (center.X - rcenter.X) / 2, center.Y - (center.Y - rCell.Top) / 2);
					Point bc = new Point(center.X + (rc.X - center.X) / 2, center.Y + (rCell.Bottom - center.Y) / 2);
					graphics.DrawLine(thePen, tcenter, bc);

					Point ttcenter = new Point(tcenter.X + rCell.Width / 4, tcenter.Y);       // top of triangle
					Point bbc = new Point(bc.X - rCell.Width / 4, bc.Y);     // bottom of triangle
					graphics.DrawLine(thePen, ttcenter, bbc);
				}
			}
			catch
			{
			}
		}
		#endregion OnPaintAboveCellLayer

		/// <summary>
		/// Left goes to the first input's text when it is modifiable, otherwise to the first input
		/// pin. Right does the same for the first output, whose text sits at Texts[Inputs.Count].
		/// Up goes to the text at Inputs.Count + Outputs.Count. Down, and a missing input or
		/// output, yield null.
		/// </summary>
		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			ICFCElement iface = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCElement;

			switch (direction)
			{
				case GfxDirection.Left:
					if (iface.Inputs.Count > 0)
					{
						ICFCText itext = iface.Texts[0] as ICFCText;
						if (itext.Modifiable)
							return Adapter.GetCellForItem(itext.Id);
						else
						{
							ICFCPin ipin = iface.Inputs[0] as ICFCPin;
							return Adapter.GetCellForItem(ipin.Id);
						}
					}
					break;
				case GfxDirection.Right:
					if (iface.Outputs.Count > 0)
					{
						ICFCText itext = iface.Texts[iface.Inputs.Count] as ICFCText;
						if (itext.Modifiable)
							return Adapter.GetCellForItem(itext.Id);
						else
						{
							ICFCPin ipin = iface.Outputs[0] as ICFCPin;
							return Adapter.GetCellForItem(ipin.Id);
						}
					}
					break;
				case GfxDirection.Up:
					{
						ICFCText itext = iface.Texts[iface.Inputs.Count + iface.Outputs.Count] as ICFCText;
						return Adapter.GetCellForItem(itext.Id);
					}
			}
			return null;
		}
		/// <summary>
		/// First classifies the text by its index in Texts. For example, with 3 inputs and 2
		/// outputs, indexes 0-2 are input texts, 3-4 are output texts, 5 is the instance name and 6
		/// is the function name; any other index returns null.
		/// </summary>
		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			int inputIndex = -1;
			int outputIndex = -1;
			bool instanceNameCell = false;
			bool functionNameCell = false;

			ICFCElement iface = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCElement;
			ICFCText itext = Adapter.Host.ImplementationObject.Find(textCell.ItemId) as ICFCText;
			int index = iface.Texts.IndexOf(itext.Id);
			if (index >= 0 && index < iface.Inputs.Count)
				inputIndex = index;
			else if (index >= iface.Inputs.Count && index < iface.Inputs.Count + iface.Outputs.Count)
				outputIndex = index - iface.Inputs.Count;
			else if (index == iface.Inputs.Count + iface.Outputs.Count)
				instanceNameCell = true;
			else if (index == iface.Inputs.Count + iface.Outputs.Count + 1)
				functionNameCell = true;
			else
				return null;

			switch (direction)
			{
				// Left of an input text is its pin, and left of an output text is the box itself.
				case GfxDirection.Left:
					if (inputIndex >= 0)
						return Adapter.GetCellForItem(iface.Inputs[inputIndex].Id);
					else if (outputIndex >= 0)
						return this;
					break;
				case GfxDirection.Right:
					if (inputIndex >= 0)
						return this;
					else if (outputIndex >= 0)
						return Adapter.GetCellForItem(iface.Outputs[outputIndex].Id);
					break;
				case GfxDirection.Up:
					// Up moves to the previous text in the same column. From the first input or
					// first output text it moves to the instance name, and from the instance name
					// it moves to the function name.
					if (inputIndex > 0)
						return Adapter.GetCellForItem(iface.Texts[inputIndex - 1].Id);
					else if (outputIndex > 0)
						return Adapter.GetCellForItem(iface.Texts[iface.Inputs.Count + outputIndex - 1].Id);
					else if (inputIndex == 0 || outputIndex == 0)
						return Adapter.GetCellForItem(iface.Texts[iface.Inputs.Count + iface.Outputs.Count].Id);
					else if (instanceNameCell)
						return Adapter.GetCellForItem(iface.Texts[iface.Inputs.Count + iface.Outputs.Count + 1].Id);
					break;
				case GfxDirection.Down:
					// Down moves to the next text in the same column. From the function name it
					// moves to the instance name, and from the instance name it moves to the box
					// itself.
					if ((inputIndex >= 0 && inputIndex < iface.Inputs.Count - 1))
						return Adapter.GetCellForItem(iface.Texts[inputIndex + 1].Id);
					else if (outputIndex >= 0 && outputIndex < iface.Outputs.Count - 1)
						return Adapter.GetCellForItem(iface.Texts[iface.Inputs.Count + outputIndex + 1].Id);
					else if (functionNameCell)
						return Adapter.GetCellForItem(iface.Texts[iface.Inputs.Count + iface.Outputs.Count].Id);
					else if (instanceNameCell)
						return this;
					break;
			}
			return null;
		}
		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			ICFCPin pin = Adapter.Host.ImplementationObject.Find(pinCell.ItemId) as ICFCPin;
			ICFCElement iface = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCElement;
			bool outputCell = pin.Direction == PinDirection.Output;

			// The pin's position in its own list is mapped into Texts. Output pins are offset by
			// Inputs.Count, so with 3 inputs, output pin 1 maps to Texts[4].
			int index = pin.OwningList.IndexOf(pin.Id);
			if (index < 0)
				return null;
			if (outputCell)
				return Adapter.GetCellForItem(iface.Texts[iface.Inputs.Count + index].Id) as CFCTextCell;
			else
				return Adapter.GetCellForItem(iface.Texts[index].Id) as CFCTextCell;
		}
		/// <summary>
		/// Returns the text at Inputs.Count + Outputs.Count, the slot that
		/// GetNeighborCellOfTextCell treats as the instance name, or null when the item is not an
		/// ICFCElement.
		/// </summary>
		internal override CFCTextCell GetNameTextCell()
		{
			ICFCElement iface = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCElement;
			if (iface != null)
				return Adapter.GetCellForItem(iface.Texts[iface.Inputs.Count + iface.Outputs.Count].Id) as CFCTextCell;
			return null;
		}
		#region IGfxCell
		/// <summary>
		/// Explicit IGfxCell members that forward to the inherited members of the same name.
		/// </summary>
		Rectangle IGfxCell.Bounds
		{
			get { return Bounds; }
		}

		string IGfxCell.Text
		{
			get { return Text; }
		}

		bool IGfxCell.Enabled
		{
			get { return Enabled; }
		}

		bool IGfxCell.Visible
		{
			get { return Visible; }
		}

		void IGfxCell.Focus()
		{
			Focus();
		}
		#endregion IGfxCell
	}
}
