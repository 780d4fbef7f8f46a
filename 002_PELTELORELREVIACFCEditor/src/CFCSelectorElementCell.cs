/*
 * Provides the editor cell for a selector element, whose text list is read as the name at index 0
 * followed by one label per output. Each method looks the element up again by ItemId in the host's
 * implementation object and maps texts and pins to their cells through the adapter, so painting,
 * navigation and pin-to-text mapping all rely on that order. Painting draws a divider right of the
 * name text and adds bookmark and message marks.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class CFCSelectorElementCell : CFCBasicElementCell, ICFCSelectorElementCell
	{
		public CFCSelectorElementCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId, false)
		{
		}

		internal override CFCTextCell GetNameTextCell()
		{
			return GetTextCellOfSimpleElement();
		}

		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			// The input assistant targets Texts[0], the name text; an empty list or missing
			// element gives null.
			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			if (element == null || element.Texts.Count == 0)
			{
				return null;
			}
			ICFCText text = element.Texts[0] as ICFCText;
			return Adapter.GetCellForItem(text.Id) as CFCTextCell;
		}

		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);
			Rectangle bounds = AbsoluteBounds;
			DrawBorder(e.Graphics, bounds);

			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			// These asserts only run in debug builds; otherwise a missing element or cell fails at
			// the next dereference.
			System.Diagnostics.Debug.Assert(element != null);
			ICFCText nameText = element.Texts[0] as ICFCText;
			System.Diagnostics.Debug.Assert(nameText != null);
			GfxCell nameCell = Adapter.GetCellForItem(nameText.Id);
			System.Diagnostics.Debug.Assert(nameCell != null);

			Point nameLoc = nameCell.AbsoluteLocation;
			// The divider goes half a grid past the name cell's right edge, e.g. X=40, width 60
			// and GridSize 10 put it at X=105, spanning the element's full height.
			nameLoc.X += nameCell.Width;
			using (Pen pen = new Pen(DarkBackColor))
				e.Graphics.DrawLine(pen, nameLoc.X + Adapter.GridSize / 2, bounds.Top, nameLoc.X + Adapter.GridSize / 2, bounds.Bottom);

			DrawBookmarkIfSet(e.Graphics, false);
			DrawMessageIndications(e.Graphics);
		}

		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			switch (direction)
			{
				case GfxDirection.West:
				// West and North both go to the name text.
				case GfxDirection.North:
					ICFCText text = element.Texts[0] as ICFCText;
					return Adapter.GetCellForItem(text.Id);
				case GfxDirection.East:
					// East prefers the first output's label when it can be edited, otherwise the
					// first output pin; with no outputs it returns null.
					if (element.Outputs.Count > 0)
					{
						ICFCText nameText = element.Texts[1] as ICFCText;
						if (nameText.Modifiable)
							return Adapter.GetCellForItem(nameText.Id);
						else
						{
							ICFCPin pin = element.Outputs[0] as ICFCPin;
							return Adapter.GetCellForItem(pin.Id);
						}
					}
					break;
			}

			return null;
		}

		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			int iOutputIdx = -1;
			bool bIsName = false;
			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			ICFCText text = Adapter.Host.ImplementationObject.Find(textCell.ItemId) as ICFCText;
			// Index 0 is the name, and indexes 1 to Outputs.Count are output labels shifted by
			// one, e.g. Texts[3] is the label of output 2; anything else yields null.
			int idx = element.Texts.IndexOf(text.Id);

			if (idx == 0)
				bIsName = true;
			else if (idx >= 1 && idx <= element.Outputs.Count)
				iOutputIdx = idx - 1;
			else
				return null;

			switch (direction)
			{
				// West from an output label returns to the element cell, and from the name goes to
				// the first input pin.
				case GfxDirection.West:
					if (iOutputIdx >= 0)
						return this;
					else if (bIsName)
						return Adapter.GetCellForItem(element.Inputs[0].Id);
					break;
				// East from an output label goes to its output pin, and from the name back to the
				// element cell.
				case GfxDirection.East:
					if (iOutputIdx >= 0)
						return Adapter.GetCellForItem(element.Outputs[iOutputIdx].Id);
					else if (bIsName)
						return this;
					break;
				case GfxDirection.North:
					// Because labels are offset by one, the previous label is Texts[iOutputIdx]
					// and the next is Texts[iOutputIdx + 2], e.g. from Texts[3] North gives
					// Texts[2] and South gives Texts[4] if output 3 exists.
					if (iOutputIdx >= 1 && iOutputIdx < element.Outputs.Count)
						return Adapter.GetCellForItem(element.Texts[iOutputIdx].Id);
					break;
				case GfxDirection.South:
					if (iOutputIdx >= 0 && iOutputIdx < element.Outputs.Count - 1)
						return Adapter.GetCellForItem(element.Texts[iOutputIdx + 2].Id);
					break;
			}

			return null;
		}

		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			ICFCPin pin = Adapter.Host.ImplementationObject.Find(pinCell.ItemId) as ICFCPin;
			ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
			bool bIsOutput = (pin.Direction == PinDirection.Output);
			// A pin not found in its owning list gives null.
			int i = pin.OwningList.IndexOf(pin.Id);
			if (i < 0)
				return null;
			// Output pin i maps to its label Texts[i + 1], while every input pin maps to the name
			// Texts[0].
			if (bIsOutput)
				return Adapter.GetCellForItem(element.Texts[i + 1].Id) as CFCTextCell;
			else
				return Adapter.GetCellForItem(element.Texts[0].Id) as CFCTextCell;
		}

		#region ICFCSelectorElementCell Members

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
