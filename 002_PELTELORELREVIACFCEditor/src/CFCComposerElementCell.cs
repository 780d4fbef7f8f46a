/*
 * Provides the editor cell for a composer element, whose text list is read as one label per input
 * followed by the name text at index Inputs.Count. Each method looks the element up again by
 * ItemId in the host's implementation object and maps texts and pins to their cells through the
 * adapter. The name lookup, painting, navigation and pin-to-text mapping all depend on that text
 * order. Painting draws a divider line left of the name and adds bookmark, breakpoint,
 * current-statement, execution-order and message marks.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class CFCComposerElementCell : CFCBasicElementCell, ICFCComposerElementCell
	{
		public CFCComposerElementCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId, true)
		{
		}

		internal override CFCTextCell GetNameTextCell()
		{
			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			// A missing element yields null instead of a cell.
			if (element != null)
			{
				// With three inputs, Texts[0..2] are input labels and Texts[3] is the name.
				return Adapter.GetCellForItem(element.Texts[element.Inputs.Count].Id) as CFCTextCell;
			}
			return null;
		}

		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			// Checking for an empty list first keeps Texts[Count - 1] from reading index -1.
			if (element == null || element.Texts.Count == 0)
			{
				return null;
			}
			// The last text is the target, e.g. Texts[3] when there are four texts.
			ICFCText text = element.Texts[element.Texts.Count - 1] as ICFCText;
			return Adapter.GetCellForItem(text.Id) as CFCTextCell;
		}

		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);
			Rectangle bounds = AbsoluteBounds;
			DrawBorder(e.Graphics, bounds);

			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			// These asserts only run in debug builds; elsewhere a missing element or cell fails at
			// the following dereference.
			System.Diagnostics.Debug.Assert(element != null);
			ICFCText nameText = element.Texts[element.Inputs.Count] as ICFCText;
			System.Diagnostics.Debug.Assert(nameText != null);
			GfxCell nameCell = Adapter.GetCellForItem(nameText.Id);
			System.Diagnostics.Debug.Assert(nameCell != null);

			Point nameLoc = nameCell.AbsoluteLocation;
			// The divider sits half a grid left of the name cell, e.g. name at X=100 with GridSize
			// 10 gives a vertical line at X=95 over the element's full height.
			using (Pen pen = new Pen(DarkBackColor))
				e.Graphics.DrawLine(pen, nameLoc.X - Adapter.GridSize / 2, bounds.Top, nameLoc.X - Adapter.GridSize / 2, bounds.Bottom);

			DrawBookmarkIfSet(e.Graphics, false);
			DrawBreakpointIfSet(e.Graphics, false);
			DrawCurrentStatementIfSet(e.Graphics, false);
			DrawExecutionOrder(e.Graphics, false);
			DrawCenterExecutionOrder(e.Graphics);
			DrawMessageIndications(e.Graphics);
		}

		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			switch (direction)
			{
				case GfxDirection.West:
					// West prefers the first input's label when it can be edited, otherwise the
					// first input pin; with no inputs it falls through to null.
					if (element.Inputs.Count > 0)
					{
						ICFCText text = element.Texts[0] as ICFCText;
						if (text.Modifiable)
							return Adapter.GetCellForItem(text.Id);
						else
						{
							ICFCPin pin = element.Inputs[0] as ICFCPin;
							return Adapter.GetCellForItem(pin.Id);
						}
					}
					break;
				case GfxDirection.East:
					// East assumes at least one output pin exists.
					ICFCPin outpin = element.Outputs[0] as ICFCPin;
					return Adapter.GetCellForItem(outpin.Id);
				case GfxDirection.North:
					ICFCText nameText = element.Texts[element.Inputs.Count] as ICFCText;
					return Adapter.GetCellForItem(nameText.Id);
			}

			return null;
		}

		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			int iInputIdx = -1;
			bool bIsName = false;
			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			ICFCText text = Adapter.Host.ImplementationObject.Find(textCell.ItemId) as ICFCText;
			// The text's position classifies it: below Inputs.Count it is an input label, equal to
			// Inputs.Count it is the name, and anything else, including -1 for a text not in the
			// list, yields null.
			int idx = element.Texts.IndexOf(text.Id);

			if (idx >= 0 && idx < element.Inputs.Count)
				iInputIdx = idx;
			else if (idx == element.Inputs.Count)
				bIsName = true;
			else
				return null;

			switch (direction)
			{
				// West from an input label goes to its pin, and from the name back to the element
				// cell.
				case GfxDirection.West:
					if (iInputIdx >= 0)
						return Adapter.GetCellForItem(element.Inputs[iInputIdx].Id);
					else if (bIsName)
						return this;
					break;
				case GfxDirection.East:
					// East from an input label goes to the element cell, and from the name to the
					// first output pin if there is one.
					if (iInputIdx >= 0)
						return this;
					else if (bIsName && element.Outputs.Count > 0)
						return Adapter.GetCellForItem(element.Outputs[0].Id);
					break;
				case GfxDirection.North:
					// North and South step between neighbouring input labels only, e.g. label 2
					// goes north to Texts[1]; South from the last label returns null rather than
					// reaching the name.
					if (iInputIdx >= 1 && iInputIdx < element.Inputs.Count)
						return Adapter.GetCellForItem(element.Texts[iInputIdx - 1].Id);
					break;
				case GfxDirection.South:
					if (iInputIdx >= 0 && iInputIdx < element.Inputs.Count - 1)
						return Adapter.GetCellForItem(element.Texts[iInputIdx + 1].Id);
					break;
			}

			return null;
		}

		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			ICFCPin pin = Adapter.Host.ImplementationObject.Find(pinCell.ItemId) as ICFCPin;
			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			bool bIsOutput = (pin.Direction == PinDirection.Output);
			// The pin's position in its own list decides the label; a pin not found there gives
			// null.
			int i = pin.OwningList.IndexOf(pin.Id);
			if (i < 0)
				return null;
			// Every output pin maps to the name text, while input pin i maps to its label
			// Texts[i].
			if (bIsOutput)
				return Adapter.GetCellForItem(element.Texts[element.Inputs.Count].Id) as CFCTextCell;
			else
				return Adapter.GetCellForItem(element.Texts[i].Id) as CFCTextCell;
		}

		#region ICFCComposerElementCell Members

		/// <summary>
		/// Explicit interface members that forward to the inherited properties and Focus.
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
		#endregion
	}
}
