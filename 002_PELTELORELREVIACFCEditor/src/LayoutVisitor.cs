using System;
using System.Linq;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region Layout Visitor

	internal class LayoutVisitor : AbstractCFCItemVisitor
	{
		/// <summary>
		/// adapter
		/// </summary>
		GfxEdAdapter _adapter;
		/// <summary>
		/// measurement graphics for sizing text cells
		/// </summary>
		Graphics _measurementGraphics;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="adapter">doc adapter</param>
		/// <param name="measurementGraphics">graphics object for measuring</param>
		public LayoutVisitor(GfxEdAdapter adapter, Graphics measurementGraphics)
		{
			if (adapter == null)
				throw new ArgumentNullException("adapter");

			if (measurementGraphics == null)
				throw new ArgumentNullException("measurementGraphics");

			_adapter = adapter;
			_measurementGraphics = measurementGraphics;
		}

		/// <summary>
		/// set correct size and position
		/// </summary>
		/// <param name="item">element</param>
		protected override void DoActionFinal(ICFCElement item)
		{
			//the document is empty, return
			if (_adapter.Cells == null || _adapter.Cells.ToList().Count == 0)
				return;

			//box element
			Guid typeGuid = TypeGuidAttribute.FromObject(item).Guid;
			if (typeGuid == APEnvironment.CFCBoxElementTypeGuid)
			{
				LayoutBoxElement(item);
				return;
			}
			//composer selector
			if (typeGuid == APEnvironment.CFCComposerElementTypeGuid)
			{
				LayoutComposerSelectorElement(item);
				return;
			}
			if (typeGuid == APEnvironment.CFCSelectorElementTypeGuid)
			{
				LayoutComposerSelectorElement(item);
				return;
			}

			//standard layouting
			Common.LayoutSimpleElement(item, _adapter, _measurementGraphics, null);
		}

		/// <summary>
		/// Final processing on page
		/// </summary>
		/// <param name="item">page</param>
		protected override void DoActionFinal(ICFCPage item)
		{
			//do page layout
			LayoutPageElement(item);
		}

		#region Page Layouting

		/// <summary>
		/// set location and size of the page cell
		/// </summary>
		/// <param name="page">page</param>
		private void LayoutPageElement(ICFCPage page)
		{
			//use width of layout boundary
			int width = page.Bounds.Width;
			if (width <= 0)
				width = OptionsHelper.DefaultPageWidth;

			//position name
			GfxCell nameCell = _adapter.GetCellForItem(page.Name.Id);
			Debug.Assert(nameCell != null);
			nameCell.Location = _adapter.GridToPixel(new Point(0, 0));
			nameCell.Size = new Size(width * _adapter.GridSize, _adapter.GridSize);

			//position description
			GfxCell descriptionCell = _adapter.GetCellForItem(page.Description.Id);
			Debug.Assert(descriptionCell != null);
			descriptionCell.Location = _adapter.GridToPixel(new Point(0, 1));
			descriptionCell.Size = new Size(width * _adapter.GridSize, _adapter.GridSize);
		}

		#endregion

		#region Layouting of Boxes

		/// <summary>
		/// Layout for CFCBoxElements
		///		Position and size associated cells in table (which have been created in CreateCells)
		///		Manage positon and size of boxicon on the box
		///		All in grids
		/// </summary>
		/// <param name="element">CFCBoxElement</param>
		private void LayoutBoxElement(ICFCElement element)
		{
			Debug.Assert(element != null);
			// Texts holds one entry per input, then one per output, then two captions: the type
			// name at Inputs+Outputs and the instance name at Inputs+Outputs+1. Every index into
			// Texts below relies on this order.
			Debug.Assert(element.Texts.Count == element.Inputs.Count + element.Outputs.Count + 2);
			
			int nInputWidth = 0;	//input width (separate)
			int nOutputWidth = 0;	//output width (separate)
			int nCaptionWidth = 0;	//caption width (separate), determined by largest caption
			// One slot per row. Inputs fill slots first, then output widths are added on top, so
			// each slot ends up holding the input plus output width that share that row.
			int[] combinedWidth = new int[Math.Max(element.Inputs.Count, element.Outputs.Count)]; //capable of caclulating with input and output width combined per row

			bool blnIsSimpleBox = false; // if no instance name and using only the type name

			//calculate maximal combined input and output width
			int nOverlapingInOutWidth = 0;	//in grids

			//set sizes autosize strings
			LayoutBoxElementAutoSizeTexts(element, ref nCaptionWidth);
		   
			//layout input cells
			LayoutBoxElementPrepareInputs(element, ref nInputWidth, ref combinedWidth);

			//layout output cells
			LayoutBoxElementPrepareOutputs(element, ref nOutputWidth, ref combinedWidth);

			//calc combined width
			for (int i=0; i<combinedWidth.Length; i++)
				nOverlapingInOutWidth = Math.Max(nOverlapingInOutWidth, combinedWidth[i]);

			//get correct box size
			if (nInputWidth == 0 && nOutputWidth == 0)
			{
				//box symbol only (only pins --> equals function )
				if (element.Inputs.Count > 0 || element.Outputs.Count > 0)
				{
					// A box is simple when it has pins but no pin text has width. The type caption
					// then shares a row with the first pin, and pins start one row higher.
					blnIsSimpleBox = true;
				}
			}

            GfxCell elementCell = _adapter.GetCellForItem(element.Id);
			Debug.Assert(elementCell != null);

			//Box Image
			ImageParams imageParams;
			// This has to run after the three measuring passes, because the box width depends on
			// the input, output and caption widths they return. The placement steps that follow
			// all snap to the returned width.
			int boxwidth = LayoutBoxElementImages(element, elementCell, nInputWidth, nOutputWidth, nCaptionWidth, nOverlapingInOutWidth, out imageParams);

			//place Inputs Texts
			LayoutBoxElementAdaptInputTextPositions(element, blnIsSimpleBox);

			//place Outputs Texts
			LayoutBoxElementAdaptOutputTextPositions(element, blnIsSimpleBox, boxwidth);

			//place Caption Texts
			LayoutBoxElementAdaptCaptionTextPositions(element, boxwidth);

            //resize box and set boxImage
			LayoutBoxElementAdaptBoxSizeAndIcon(element, elementCell, imageParams, blnIsSimpleBox, boxwidth);
		}

		/// <summary>
		/// Change all texts so that they can be displayed without cutting off and calculates the width of the instance texts 
		/// including the parameters button.
		/// </summary>
		/// <param name="element">The element</param>
		/// <param name="nCaptionWidth">constructred width of all cells</param>
		private void LayoutBoxElementAutoSizeTexts(ICFCElement element, ref int nCaptionWidth)
		{
			// Runs only over the two caption texts: j = Inputs+Outputs is the type caption and j =
			// Inputs+Outputs+1 is the instance caption.
			for (int j = element.Inputs.Count + element.Outputs.Count; j <= element.Inputs.Count + element.Outputs.Count + 1; j++)
			{
				ICFCText textCell = element.Texts[j] as ICFCText;
				GfxCell cell = textCell != null ? _adapter.GetCellForItem(textCell.Id) : null;
				Debug.Assert(cell != null);

				if (cell is CFCSynEdTextCell && !((CFCSynEdTextCell)cell).IsInstanceText)
				{
					string displayText;
                    // Non-instance captions may show a shortened expression. DisplayText is set
                    // before measuring so that the measured width matches what is drawn.
                    if (Common.CanUseShortenedExpressionText(_adapter, cell.Text, out displayText))
                    {
                        ((CFCSynEdTextCell)cell).DisplayText = displayText;
                    }
				}

				Size preferedSize = cell.GetPreferredSize(_measurementGraphics);
				// Enforces a minimum width of 16 pixels, so an empty caption still takes up a
				// measurable cell.
				if (preferedSize.Width < 16)
					preferedSize.Width = 16; // just to be safe

				cell.Size = new Size(preferedSize.Width, _adapter.GridSize);
				//ignore Instance text to avoid jumbling name and instnace name.
				if (j != element.Inputs.Count + element.Outputs.Count + 1)
					nCaptionWidth = Math.Max(nCaptionWidth, cell.Size.Width);
			}
		}

		/// <summary>
		/// location and positioning of input cells (check if only one Input) rearranging combined Width if necessary
		/// </summary>
		/// <param name="element">The element</param>
		/// <param name="nInputWidth">width for inputs (combined)</param>
		/// <param name="combinedWidth">width for inputs and outputs (per row)</param>
		private void LayoutBoxElementPrepareInputs(ICFCElement element, ref int nInputWidth, ref int[] combinedWidth)
		{
			for (int i = 0; i < element.Inputs.Count; i++)
			{
				//calculate input cell size
				ICFCText textCell = element.Texts[i] as ICFCText;
				GfxCell cell = textCell != null ? _adapter.GetCellForItem(textCell.Id) : null;
				Debug.Assert(cell != null);
				// Stops at the first missing cell. The rows after it keep their old size and a
				// combinedWidth of zero.
				if (cell == null) return;
                Size preferedSize = cell.GetPreferredSize(_measurementGraphics);
				cell.Size = new Size(preferedSize.Width, _adapter.GridSize);
				nInputWidth = Math.Max(nInputWidth, cell.Size.Width);
				//width per row
				combinedWidth[i] = cell.Size.Width;
			}
		}

		/// <summary>
		/// location and positioning of output cells (check if only one Output rearranging combined Width if necessary)
		/// </summary>
		/// <param name="element">The element</param>
		/// <param name="nOutputWidth">width for outputs (combined)</param>
		/// <param name="combinedWidth">width for inputs and outputs (per row)</param>
		private void LayoutBoxElementPrepareOutputs(ICFCElement element, ref int nOutputWidth, ref int[] combinedWidth)
		{
			// i_out indexes Texts, where outputs start after the inputs. i_out2 is the output's
			// row, used to index combinedWidth.
			int i_out = element.Inputs.Count;  //iteration variable for the cells regarding inputs and outputs because of the Element.Texts information
			int i_out2 = 0;						//second iteration variable (only for combined width)
			while (i_out < element.Inputs.Count + element.Outputs.Count)
			{
				//calculate output cell size
				ICFCText textCell = element.Texts[i_out] as ICFCText;
				GfxCell cell = textCell != null ? _adapter.GetCellForItem(textCell.Id) : null;
				Debug.Assert(cell != null);
				if (cell == null) return;
                Size preferedSize = cell.GetPreferredSize(_measurementGraphics);

				//Check if Output text is identical with one of the pins and hide its cell accordingly
				if (LayoutBoxElementIsOutputTextSkipable(element, textCell))
				{
					// A hidden output text leaves nOutputWidth and combinedWidth unchanged, so it
					// does not widen the box.
					cell.LocalVisible = false;
				}
				else
				{
					cell.Size = new Size(preferedSize.Width, _adapter.GridSize);
					nOutputWidth = Math.Max(nOutputWidth, cell.Size.Width);
					// if text != Pin add it to combined                  
					if (i_out2 < element.Outputs.Count)
						combinedWidth[i_out2] += cell.Size.Width;
				}

				i_out++;
				i_out2++;
			}
		}

		/// <summary>
		/// Check if Output text is identical with one of the pins and hide 
		/// </summary>
		/// <param name="element">The element</param>
		/// <param name="text">The text</param>
		/// <returns>string skipable - readonly</returns>
		private bool LayoutBoxElementIsOutputTextSkipable(ICFCElement element, ICFCText text)
		{
			if (element.Outputs.Count == 1)											//Only one return value, and the Pin has same name
			{
				if (element.KindOfCall == KindOfCall.Function ||						//Box is a not instance
					element.KindOfCall == KindOfCall.Program ||
					element.KindOfCall == KindOfCall.FunctionBlock)
				{
					// This is the caption at index Inputs+Outputs. The single output's text is
					// hidden when it equals that caption or when the caption ends with "." plus
					// the text, for example "foo.bar.Out1" with output "Out1".
					ICFCText instance = element.Texts[element.Inputs.Count + element.Outputs.Count] as ICFCText;

					if ((text.Text == instance.Text) ||								// instance name // || foo.bar.Out1...
						(instance.Text.EndsWith("." + text.Text)))					// not the best solution
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Handle Boximage
		/// </summary>
		/// <param name="element">CFCElement</param>
		/// <param name="elementCell">elementCell</param>
		/// <param name="nMaxInputWidth">The n max input width.</param>
		/// <param name="nMaxOutputWidth">The n max output width.</param>
		/// <param name="nCaptionWidth">The n caption width.</param>
		/// <param name="nOverlapingInOutWidth">The n overlaping in out width.</param>
		/// <param name="boxHeight">location and dimesions of image rectangle</param>
		/// <returns>returns right end of boximage </returns>
		private int LayoutBoxElementImages(ICFCElement element, GfxCell elementCell, int nMaxInputWidth, int nMaxOutputWidth, 
			int nCaptionWidth, int nOverlapingInOutWidth, out ImageParams boxHeight)
		{
			int buttonWidth = 0;
			if (elementCell is CFCBoxElementCell && ((CFCBoxElementCell)elementCell).ParametersButtonBounds != Rectangle.Empty)
			{
				buttonWidth = ((CFCBoxElementCell)elementCell).ParametersButtonBounds.Width;   //constructed width of all cells (box parametersbutton)
			}
			//this is the basiscs for boxwidth, depending on input, output, caption and parameters button	 
			int nButtonAndCaption = Math.Max(buttonWidth, Math.Max(nOverlapingInOutWidth + _adapter.GridSize, nCaptionWidth));

			// Without an icon the width is the widest row plus one grid, or the wider caption or
			// button, plus 2 grids. For example, with GridSize 10 and a widest row of 55 px:
			// (55+10)/10+2 = 8 grids. Integer division drops the remainder.
			int boxGrids = nButtonAndCaption / _adapter.GridSize + 2;			//Input+Output
			boxHeight = new ImageParams();										//the structure with imageleft, imageright and boxwidth

			//set boundaries for Box Image
			boxHeight.ImageX = 0;
			boxHeight.ImageRight = 0;
			boxHeight.BitmapSize = 0;

            // Handle empty BoxName (image) here.
            if (_adapter.ShowBoxIcon && elementCell != null && elementCell is CFCBoxElementCell && ((CFCBoxElementCell)elementCell).Image != null)
			{
				// The icon is a square two grids on each side.
				boxHeight.BitmapSize = _adapter.GridSize * 2;

				//this is the basis for boxwidth, depending on input, output, caption (1 grid distance) and parameters button + next grid					 
				nButtonAndCaption = Math.Max(buttonWidth, Math.Max((nMaxInputWidth + nMaxOutputWidth + boxHeight.BitmapSize), nCaptionWidth));
				// With an icon the width counts the widest input and the widest output together,
				// even if they sit on different rows, plus the icon and 1 grid.
				boxGrids = nButtonAndCaption / _adapter.GridSize + 1;
				//special cases
				if (element is ICFCElement5 && ((ICFCElement5)element).ContainsExtensibleInputs)
				{
					if (element.Inputs.OfType<ICFCExtensiblePin>().Where<ICFCExtensiblePin>(p => p.IsExtensiblePin).Count() == element.Inputs.Count)
					{
						// If every input is extensible, 2 more grids are added.
						boxGrids += 2;
					}
				}

				//Image left and right position
				boxHeight.ImageX = boxGrids * _adapter.GridSize / 2 - (boxHeight.BitmapSize / 2);
				boxHeight.ImageRight = boxHeight.ImageX + boxHeight.BitmapSize;

				//correct image top and bottom left + (NextGrid): outputs should be seperated by one grid
				if (nMaxInputWidth > boxHeight.ImageX)
				{
					//take in account that Input / Output needs be seperated
					boxGrids += ((nMaxInputWidth - boxHeight.ImageX) / _adapter.GridSize) * 2 + 1;
					boxHeight.ImageX = boxGrids * _adapter.GridSize / 2 - (boxHeight.BitmapSize / 2);
					boxHeight.ImageRight = boxHeight.ImageX + boxHeight.BitmapSize;
				}

				//correct image if right edge of image lefts enough space for the output
				if (boxHeight.ImageRight > boxGrids * _adapter.GridSize - nMaxOutputWidth)
				{
					//take in account that Input / Output needs be seperated
					boxGrids += ((boxHeight.ImageRight - (boxGrids* _adapter.GridSize - nMaxOutputWidth)) / _adapter.GridSize) * 2 + 1;
					boxHeight.ImageX = boxGrids * _adapter.GridSize / 2 - (boxHeight.BitmapSize / 2);
					boxHeight.ImageRight = boxHeight.ImageX + boxHeight.BitmapSize;

				}
			}
			// The value returned is the box width in grids, not a pixel edge. Callers use it as
			// the right pin column.
			return boxGrids;
		}

		/// <summary>
		/// Adapts the input text positions.
		/// </summary>
		/// <param name="element">CFCElement</param>
		/// <param name="isSimpleBox">Value representing, wether SimpleBox</param>
		private void LayoutBoxElementAdaptInputTextPositions(ICFCElement element, bool isSimpleBox)
		{
			for (int i = 0; i < element.Inputs.Count; i++)
			{
				// set position of input cells and of pin of input cells
				ICFCPin pinItem = element.Inputs[i] as ICFCPin;
				ICFCText textItem = element.Texts[i] as ICFCText;
				GfxCell pinCell = pinItem != null ? _adapter.GetCellForItem(pinItem.Id) : null;
				GfxCell textCell = textItem != null ? _adapter.GetCellForItem(textItem.Id) : null;
				Debug.Assert(pinCell != null);
				Debug.Assert(textCell != null);
				if (textCell == null || pinCell == null) 
					return;

				if (isSimpleBox)
				{
					//pin
					pinCell.Bounds = _adapter.GridToPixel(new Rectangle(-1, (i + 1), 1, 1));
					//text
					textCell.Location = _adapter.GridToPixel(new Point(0, i + 1));
				}
				else
				{
					//pin
					pinCell.Bounds = _adapter.GridToPixel(new Rectangle(-1, (i + 2), 1, 1));
					//text
					textCell.Location = _adapter.GridToPixel(new Point(0,  (i + 2)));
				}
			}
		}

		/// <summary>
		/// Adapt the text positions of outputs
		/// </summary>
		/// <param name="element">CFCElement</param>
		/// <param name="isSimpleBox">Value representing, wether SimpleBox</param>
		/// <param name="nBoxWidthInGrids">right end (of box image) for snapping</param>
		private void LayoutBoxElementAdaptOutputTextPositions(ICFCElement element, bool isSimpleBox, int nBoxWidthInGrids)
		{
			for (int i = 0; i < element.Outputs.Count; i++)
			{
				// set position of output cells and of pin of output cells
				ICFCPin pinItem = element.Outputs[i] as ICFCPin;
				ICFCText textItem = element.Texts[element.Inputs.Count + i] as ICFCText;
				GfxCell pinCell = pinItem != null ? _adapter.GetCellForItem(pinItem.Id) : null;
				GfxCell textCell = textItem != null ? _adapter.GetCellForItem(textItem.Id) : null;
				Debug.Assert(pinCell != null);
				Debug.Assert(textCell != null);
				if (pinCell == null || textCell == null) return;

				if (isSimpleBox)
				{
					//pin
					pinCell.Bounds = _adapter.GridToPixel(new Rectangle(nBoxWidthInGrids, i + 1, 1, 1));
					//text
					textCell.Location = new Point(nBoxWidthInGrids * _adapter.GridSize - textCell.Width, (i + 1) * _adapter.GridSize);
				}
				else
				{
					//pin
					pinCell.Bounds = _adapter.GridToPixel(new Rectangle(nBoxWidthInGrids, i + 2, 1, 1));
					//text
					textCell.Location = new Point(nBoxWidthInGrids * _adapter.GridSize - textCell.Width, (i + 2) * _adapter.GridSize);
				}
			}
		}

		/// <summary>
		/// Adapt the text positions of both captions.
		/// </summary>
		/// <param name="element">CFCElement</param>
		/// <param name="nBoxWidthInGrids">right end (of box image) for snapping</param>
		private void LayoutBoxElementAdaptCaptionTextPositions(ICFCElement element, int nBoxWidthInGrids)
		{
			for (int i = 0; i < 2; i++)
			{
				ICFCText textItem = element.Texts[element.Inputs.Count + element.Outputs.Count + i] as ICFCText;
				// set position of caption cells and of pin of caption cells
				GfxCell captionCell = textItem != null ? _adapter.GetCellForItem(textItem.Id) : null;
				Debug.Assert(captionCell != null);
				if (captionCell == null) return;

				// Both captions are centred horizontally. i=0, the type caption, goes to row 1 and
				// i=1, the instance caption, to row 0, so the instance name sits on top.
				captionCell.Location = new Point(((nBoxWidthInGrids * _adapter.GridSize) - captionCell.Width) / 2, (1-i) * _adapter.GridSize);
			}
		}

		/// <summary>
		///  Box size and boxicon position calculation
		/// </summary>
		/// <param name="element">CFCElement</param>
		/// <param name="elementCell">BoxElementCell</param>
		/// <param name="imageParams">imageParams</param>
		/// <param name="isSimpleBox">Value representing, wether SimpleBox</param>
		/// <param name="nBoxWidthInGrids">box width in grids</param>
		private void LayoutBoxElementAdaptBoxSizeAndIcon(ICFCElement element, GfxCell elementCell, ImageParams imageParams, bool isSimpleBox, int nBoxWidthInGrids) 
		{
			bool blnBoxIconShown = false;

			// Uses the type caption, the text at Inputs+Outputs, as the anchor, and places the
			// icon one pixel below it.
			GfxCell captionCell = _adapter.GetCellForItem(element.Texts[element.Inputs.Count + element.Outputs.Count].Id);
			//Handling of empty Instance name (instanceCell)
			if (captionCell == null || elementCell == null )
				return;

			if (_adapter.ShowBoxIcon &&  elementCell is CFCBoxElementCell && ((CFCBoxElementCell)elementCell).Image != null)
			{		
				Point p = new Point(imageParams.ImageX, captionCell.Bottom + 1);
				Size s = new Size(imageParams.ImageRight - imageParams.ImageX, imageParams.BitmapSize);

				//handling of images less than a grid
				if (imageParams.BitmapSize < s.Height && imageParams.BitmapSize < s.Width)
				{
					((CFCBoxElementCell)elementCell).ImageLocation = new Rectangle(new Point(nBoxWidthInGrids * _adapter.GridSize / 2 - imageParams.BitmapSize / 2, p.Y), new Size(imageParams.BitmapSize, imageParams.BitmapSize));
				}
				else//default images
				{
					((CFCBoxElementCell)elementCell).ImageLocation = new Rectangle(p, s);
				}
				blnBoxIconShown = true;
			}

			// calculate height for 2 row captions
			int nHeight = 2;
			//for simple box caption only in 1 row
			if (isSimpleBox)
				nHeight = 1;

			//parameters button row otherwise
			if (element.Parameters != null && element.Parameters.Count > 0)
				nHeight++;

			//get box height dependent on image size and caption, input and output plus the amount of rows to show for caption and button
			int boxHeight = Math.Max(imageParams.BitmapSize / _adapter.GridSize, Math.Max(element.Inputs.Count, element.Outputs.Count)) + nHeight;

			// set width and height of element
			elementCell.Size = _adapter.GridToPixel(new Size(nBoxWidthInGrids, boxHeight));

			LayoutBoxElementAdaptBoxCaption(elementCell, captionCell, isSimpleBox, blnBoxIconShown);
		}


		/// <summary>
		/// Adapts the position of the text if the box is a simple box (and no box icon).
		/// </summary>
		/// <param name="elementCell">The element cell.</param>
		/// <param name="captionCell">The cell containing the text.</param>
		/// <param name="isSimpleBox">Represents the state of the box.</param>
		/// <param name="boxiconShown">Represents if a box icon is shown.</param>
		private void LayoutBoxElementAdaptBoxCaption(GfxCell elementCell, GfxCell captionCell, bool isSimpleBox, bool boxiconShown)
		{
			//if no box image (resp. empty box name)... whether simple/complex box ... instance name on top...
			if (isSimpleBox)
			{
				if (boxiconShown)
				{
					//set caption Text instead of box icon
					Point p = new Point(((CFCBoxElementCell)elementCell).ImageLocation.X, (elementCell.Height - captionCell.Height) / 2);
					// The icon is set back to its natural bitmap size and centred vertically. The
					// caption is moved and hidden so that the icon stands in for it.
					Size s = ((CFCBoxElementCell)elementCell).Image.Size;
					//correct image position
					((CFCBoxElementCell)elementCell).ImageLocation = new Rectangle(p, s);
					captionCell.Location = new Point(p.X, (p.Y + s.Height) / 2);
					captionCell.LocalVisible = false;
				}
				else
				{
					//simple box not... but with instance name ... show centered
					captionCell.Location = new Point(captionCell.Location.X, elementCell.Height / 2);
				}
			}
		}

		#endregion

		#region Layouting of Composer and Selectors

		/// <summary>
		/// Layout for CFCComposerElement
		///		Position and size associated cells in table (which have been created in CreateCells)
		/// </summary>
		/// <param name="element">CFCComposerElement</param>
		private void LayoutComposerSelectorElement(ICFCElement element)
		{
			Debug.Assert(element != null);
			// Composers and selectors have no caption texts, only one text for each pin.
			Debug.Assert(element.Texts.Count == element.Inputs.Count + element.Outputs.Count);

			int nMaxInputWidth = 0;		//in table (pin and text)
			int nMaxOutputWidth = 0;	//in table (pin and text)

			//calculate Input sizes
			for (int i = 0; i < element.Inputs.Count; i++)
			{
				//add input text cell
				ICFCText textItem = element.Texts[i] as ICFCText;
				GfxCell textCell = textItem != null ? _adapter.GetCellForItem(textItem.Id) : null;
				Debug.Assert(textCell != null);
                // Unlike the box layout, a missing cell is not guarded here. It fails with a null
                // reference after the assert.
                Size textSize = textCell.GetPreferredSize(_measurementGraphics);
				textCell.Size = new Size(textSize.Width, _adapter.GridSize);

				nMaxInputWidth = Math.Max(nMaxInputWidth, textCell.Size.Width);
			}

			//calculate Output sizes
			for (int i = element.Inputs.Count; i < element.Inputs.Count + element.Outputs.Count; i++)
			{
				//add output text cell, cell creation has been done in the create cells method
				ICFCText textItem = element.Texts[i] as ICFCText;
				GfxCell textCell = textItem != null ? _adapter.GetCellForItem(textItem.Id) : null;
				Debug.Assert(textCell != null);
                Size textSize = textCell.GetPreferredSize(_measurementGraphics);
				textCell.Size = new Size(textSize.Width, _adapter.GridSize);

				nMaxOutputWidth = Math.Max(nMaxOutputWidth, textCell.Size.Width);
			}

			//set composer position of inputs and outputs
			//get max width
			int boxgrids = (nMaxInputWidth + nMaxOutputWidth + _adapter.GridSize) / _adapter.GridSize + 3;

			for (int i = 0; i < element.Inputs.Count; i++)
			{
				// set position of input cells and of pin of input cells
				ICFCPin pinItem = element.Inputs[i] as ICFCPin;
				ICFCText textItem = element.Texts[i] as ICFCText;
				GfxCell pinCell = pinItem != null ? _adapter.GetCellForItem(pinItem.Id) : null;
				GfxCell textCell = textItem != null ? _adapter.GetCellForItem(textItem.Id) : null;
				Debug.Assert(pinCell != null);
				Debug.Assert(textCell != null);
				//pin
				pinCell.Bounds = _adapter.GridToPixel(new Rectangle(-1, i, 1, 1));
				//text
				textCell.Location = _adapter.GridToPixel(new Point(0, i));
			}

			for (int i = 0; i < element.Outputs.Count; i++)
			{
				// set position of output cells and of pin of output cells
				ICFCPin pinItem = element.Outputs[i] as ICFCPin;
				ICFCText textItem = element.Texts[element.Inputs.Count + i] as ICFCText;
				GfxCell pinCell = pinItem != null ? _adapter.GetCellForItem(pinItem.Id) : null;
				GfxCell textCell = textItem != null ? _adapter.GetCellForItem(textItem.Id) : null;
				Debug.Assert(pinCell != null);
				Debug.Assert(textCell != null);
				//pin
				pinCell.Bounds = _adapter.GridToPixel(new Rectangle(boxgrids, i, 1, 1));
				//text
				textCell.Location = new Point((boxgrids - 1) * _adapter.GridSize - textCell.Width, (i) * _adapter.GridSize);
			}

			//composer selector element size
			GfxCell cell = _adapter.GetCellForItem(element.Id); 
			Debug.Assert(cell != null);
			//set width and height of element
			cell.Size = _adapter.GridToPixel(new Size(boxgrids, Math.Max(element.Inputs.Count, element.Outputs.Count)));
		}

		#endregion

        private struct ImageParams
        {
            public int ImageX;
            public int ImageRight;
            public int BitmapSize;
        }
	}

	#endregion
}
