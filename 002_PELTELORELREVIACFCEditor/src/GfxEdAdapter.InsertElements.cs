/*
 * Creates new CFC elements at a point the user picked in the editor, and adds pins to composer and
 * selector elements that already exist. Each insert method first asks the host whether the object
 * may be modified and whether a single page is targeted. It then converts the control point to
 * canvas coordinates and builds the element with its pins and text slots. Next it sets the
 * element's grid bounds and page area, and inserts it with a TopologicalInsertAction passed to
 * Host.PerformAction. The routed connection-mark methods also tie the new marker to a global
 * variable through RoutedConnectionMarkHandler. The small helpers at the end each wrap one host
 * action, so callers can decide whether it is recorded for undo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.CFCObject;
using IAutoDeclare = PELTELOR.ElreVia.AutoDeclare.IAutoDeclare;
using AutoDeclareService4 = PELTELOR.ElreVia.AutoDeclare.IAutoDeclareService4;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Controls.Controls;
using Stack = System.Collections.Stack;
namespace PELTELOR.ElreVia.CFCEditor
{
	#region class GfxEdAdapter
	/// <summary>
	/// Vermittelt zwischen CFCOd und Host
	/// </summary>
	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
	{
		#region ICFCViewModel
		#region Insert Elements
		/// <summary>
		/// Fügt ein neues Customobjekt an der übergebenen Stelle in den Editor ein
		/// </summary>
		/// <param name="customToolBoxItem">representiert das Item im Editor</param>
		/// <param name="pointControl">Einfügeposition an der das neue Item positioniert wird.</param>
		/// <param name="primaryText">primary text of the inserted item</param>
		/// <returns>Gets the ID of the created and inserted item. If the item could not bet inserted, null will be returned. </returns>
		private long? InsertNewCustomObject(ICFCCustomToolBoxItem customToolBoxItem, Point pointControl, out ICFCText primaryText)
		{
            // The out value has to be assigned before any early return; it stays null when the
            // method stops before the primary text exists.
            primaryText = null;
			try
			{
				// A false result from AttemptToModify ends the insert with null before any element
				// is created.
				if (!this.Host.AttemptToModify())
					return null;
				// A null page list lets the insert go on, but zero or several selected pages abort
				// it with null.
				if (this.Host.SelectedPageIds != null && this.Host.SelectedPageIds.Length != 1)
					return null;

				// Canvas coordinates are what PixelToGrid and the dangling-cells area test below
				// both work with.
				Point pointCanvas = this.Control.PointToCanvas(pointControl);

				ICFCElement cfcBoxElement = null;
				// Set here so that the box type handling below runs once the box is in the
				// document.
				bool b2ImplicitBoxType = true;

				// Creates the box element.
				cfcBoxElement = APEnvironment.CreateCFCBoxElement();

				// Creates the CFC input and output pins for the box element.
				ICFCItem cfcInputPin1 = APEnvironment.CreateCFCInputPin();
				ICFCItem cfcInputPin2 = APEnvironment.CreateCFCInputPin();
				ICFCItem cfcOutputPin = APEnvironment.CreateCFCOutputPin();

				// These three empty, non-editable texts are added to the box before the primary
				// text, so the primary text follows them in the text list.
				ICFCText cfcIdentText1 = APEnvironment.CreateCFCText();
				cfcIdentText1.Modifiable = false;
				cfcIdentText1.Text = string.Empty;

				ICFCText cfcIdentText2 = APEnvironment.CreateCFCText();
				cfcIdentText2.Modifiable = false;
				cfcIdentText2.Text = string.Empty;

				ICFCText cfcIdentText3 = APEnvironment.CreateCFCText();
				cfcIdentText3.Modifiable = false;
				cfcIdentText3.Text = string.Empty;

				// create text for primary text
				ICFCText cfcPrimaryText = APEnvironment.CreateCFCText();
				cfcPrimaryText.Modifiable = true;
				// Falls back to the ??? placeholder when the toolbox item supplies no default
				// type; for example, DefaultBoxType "" yields "???".
				cfcPrimaryText.Text = string.IsNullOrEmpty(customToolBoxItem.DefaultBoxType) ? "???" : customToolBoxItem.DefaultBoxType;
				// Handed to the caller through the out parameter, so it is already set even if a
				// later step throws and null is returned.
				primaryText = cfcPrimaryText;

				// create text for box instance
				var cfcSecondaryText = APEnvironment.CreateCFCText();
				// Only items that also implement ICFCCustomToolBoxItem2 can supply a default
				// instance name; for all others the instance text stays empty and fixed.
				ICFCCustomToolBoxItem2 item2 = customToolBoxItem as ICFCCustomToolBoxItem2;
				// The instance text is editable only when a default instance exists:
				// DefaultBoxInstance "inst1" gives an editable text "inst1", while null or ""
				// gives an empty, non-editable text.
				cfcSecondaryText.Modifiable = item2 != null && !string.IsNullOrEmpty(item2.DefaultBoxInstance);
				cfcSecondaryText.Text = item2 != null && !string.IsNullOrEmpty(item2.DefaultBoxInstance) ? item2.DefaultBoxInstance : string.Empty;

                // Pins and texts are attached before insertion, so the element is complete when it
                // is handed to the insert action.
                cfcBoxElement.Inputs.Add(cfcInputPin1);
				cfcBoxElement.Inputs.Add(cfcInputPin2);
				cfcBoxElement.Outputs.Add(cfcOutputPin);
				cfcBoxElement.Texts.Add(cfcIdentText1);
				cfcBoxElement.Texts.Add(cfcIdentText2);
				cfcBoxElement.Texts.Add(cfcIdentText3);
				cfcBoxElement.Texts.Add(cfcPrimaryText);
				cfcBoxElement.Texts.Add(cfcSecondaryText);

				if (cfcBoxElement != null)
				{
					// A zero-size rectangle at the drop point; PixelToGrid turns it into grid
					// cells, so only its location matters here.
					var elementRectangle = new Rectangle(pointCanvas, Size.Empty);
					Rectangle gridRectangle = PixelToGrid(elementRectangle);
					cfcBoxElement.Bounds = gridRectangle;

					var element2 = cfcBoxElement as ICFCElement2;
					if (element2 != null)
					{
						// When the control shows a dangling-cells area, the drop position relative
						// to it decides the page area. Inside the area the box is unspecified,
						// left of it the box goes to the left margin, and otherwise it goes to the
						// right margin.
						if (Control.DanglingCellsArea != null)
						{
							if (Control.DanglingCellsArea.Rectangle.Contains(pointCanvas))
							{
								element2.PageArea = PageArea.Unspecified;
							}
							else
							{
								if (pointCanvas.X <= Control.DanglingCellsArea.Rectangle.Left)
								{
									element2.PageArea = PageArea.Left;
									// Grid column 1 puts the box at the left page margin while
									// keeping its grid row.
									cfcBoxElement.Bounds = new Rectangle(1, cfcBoxElement.Bounds.Y, cfcBoxElement.Bounds.Width, cfcBoxElement.Bounds.Height);
								}
								else
								{
									element2.PageArea = PageArea.Right;
									// First grid column past the right margin, using integer
									// division: page width 800, margin width 80 and grid size 10
									// give (800 - 80) / 10 + 1 = 73.
									cfcBoxElement.Bounds = new Rectangle((_pageSize.Width - _pageMarginWidth) / this.GridSize + 1, cfcBoxElement.Bounds.Y, cfcBoxElement.Bounds.Width, cfcBoxElement.Bounds.Height);
								}
							}
						}
						else
						{
							// Without a dangling-cells area no margin placement is made, so the
							// box's page area stays unspecified.
							element2.PageArea = PageArea.Unspecified;
						}
					}

					// Actual insert the box element with the help of the TopologicalInsertAction.
					this.Host.PerformAction(new TopologicalInsertAction(this.Host, cfcBoxElement, false, false), true, false, true);

					// HandleBoxTypeChanged is given the element id, so it runs only after the box
					// has been inserted.
					if (b2ImplicitBoxType)
					{
						this.HandleBoxTypeChanged(cfcBoxElement.Id, false);
					}
				}

				if (cfcBoxElement != null)
				{
					#region Check and automized declare the box
					// Auto-declaration runs only when the smart coding option is on and there is
					// an instance name to declare.
					if (SmartCodingOptionsHelper.EnableAutoDeclare && !string.IsNullOrEmpty(cfcSecondaryText.Text))
					{
						AutoDeclareService4 autoDeclareService4 = APEnvironment.CreateAutoDeclareService();
						Debug.Assert(autoDeclareService4 != null);
						// Requests a declaration for the instance name, typed as the item's
						// default box type, in the context of this editor's project and object.
						IAutoDeclare[] autoDecls = autoDeclareService4.Invoke2(this.Host.ProjectHandle, this.Host.ObjectGuid, cfcSecondaryText.Text, false, customToolBoxItem.DefaultBoxType, null);
						// Only a single, non-null result is acted on; zero or several declarations
						// leave the box as it is.
						if (autoDecls != null && autoDecls.Length == 1 && autoDecls[0] != null)
						{
							IAutoDeclare autoDecl = autoDecls[0];
							// The instance text is rewritten only when the declared name differs
							// from it; a difference in letter case alone counts as the same name.
							if (!autoDecl.Name.Equals(cfcSecondaryText.Text, StringComparison.InvariantCultureIgnoreCase))
							{
								this.ChangeInstanceTextOfBox(cfcBoxElement.Id, autoDecl.Name, true, true);
							}
						}
					}
					#endregion

					return cfcBoxElement.Id;
				}
				return null;
			}
			catch (Exception exception)
			{
				// Any failure during creation or insertion is reported through the message service
				// and turned into a null result, so the exception never reaches the caller.
				APEnvironment.MessageService.Error(exception.Message, "CFCEditorExceptionDruingInsertOfNewCustomToolboxItem", exception);
				return null;
			}
		}

		/// <summary>
		/// Fügt ein neues Objekt an der übergebenen Stelle in den Editor ein
		/// </summary>
		/// <param name="toolBoxItem">representiert das Item im Editor</param>
		/// <param name="pointControl">Einfügeposition an der das neue Item positioniert wird.</param>
		/// <param name="stText">Text auf mit dem sich das Item initial anmeldet. Der erste PlaceHolder im ScriptDefintion</param>
		/// <param name="primaryText">primary text of the inserted item</param>
		/// <returns>Gets the ID of the created and inserted item. If the item could not bet inserted, null will be returned. </returns>
		public long? InsertNewObject(ItemType toolBoxItem, Point pointControl, out ICFCText primaryText, string stText = "???")
        {
            // Discards the flag that tells whether command input assistant text was used; callers
            // of this overload only need the id and the primary text.
            bool handleBoxTypeChanged;
            return InsertNewObject(toolBoxItem, pointControl, out primaryText, out handleBoxTypeChanged, stText);
        }

        /// <summary>
        /// Fügt ein neues Objekt an der übergebenen Stelle in den Editor ein
        /// </summary>
        /// <param name="toolBoxItem">representiert das Item im Editor</param>
        /// <param name="pointControl">Einfügeposition an der das neue Item positioniert wird.</param>
        /// <param name="stText">Text auf mit dem sich das Item initial anmeldet. Der erste PlaceHolder im ScriptDefintion</param>
        /// <param name="handleBoxTypeChanged">flags that indicates whether the primary text (applies only for functio blocs) was taken from the command input assistant
        /// and the box type change has been handled (<value>true</value> value) or the primary text is entered just for editing (default is <value>false</value> )</param>
        /// <param name="primaryText">primary text of the inserted item</param>
        /// <returns>Gets the ID of the created and inserted item. If the item could not bet inserted, null will be returned. </returns>
        public long? InsertNewObject(ItemType toolBoxItem, Point pointControl, out ICFCText primaryText, out bool handleBoxTypeChanged, string stText = "???")
        {
            // A null or empty text falls back to the ??? placeholder, the same value as the
            // default argument.
            if (string.IsNullOrEmpty(stText))
            {
                stText = "???";
            }
            primaryText = null;

			// Cleared on every call so that no element id from an earlier call stays in the field;
			// only the add-pin cases below set it again.
			_nAddPinToComplexElementId = null; // Hilfsvariable initial null setzen

            handleBoxTypeChanged = false;
            // Records whether a compound action was opened and is still open. The finally block
            // reads it, so the compound action is closed even when an exception occurs.
            bool bDoEndCompoundAction = false;

            try
			{
                if (!this.Host.AttemptToModify())
					return null;
				if (this.Host.SelectedPageIds != null && this.Host.SelectedPageIds.Length != 1)
					return null;

				Point pointCanvas = this.Control.PointToCanvas(pointControl);

				ICFCElement cfcBoxElement = null;

				// Each case builds the element for its toolbox item. The add-pin cases change an
				// existing element instead and leave cfcBoxElement null, so nothing is inserted
				// and null is returned.
				switch (toolBoxItem)
				{
					case ItemType.CFCInputElementToolBoxItem:
						{
                            cfcBoxElement = APEnvironment.CreateCFCInputElement();
							// SetTextForSimpleElements fills the element's single text slot with
							// the given text and returns that text as the primary text.
							SetTextForSimpleElements(cfcBoxElement, stText, out primaryText);
						}
						break;

					case ItemType.CFCOutputElementToolBoxItem:
						{
                            cfcBoxElement = APEnvironment.CreateCFCOutputElement();
							SetTextForSimpleElements(cfcBoxElement, stText, out primaryText);
						}
						break;

					case ItemType.CFCBoxElementToolBoxItem:
                    // Both box variants are built the same way; the EN/ENO variant differs only by
                    // the extra action after insertion.
                    case ItemType.CFCENABoxElementToolBoxItem:
                        {
							cfcBoxElement = APEnvironment.CreateCFCBoxElement();

                            // Create input and output pins for the box element
                            ICFCItem cfcInputPin1 = APEnvironment.CreateCFCInputPin();
                            ICFCItem cfcInputPin2 = APEnvironment.CreateCFCInputPin();
							ICFCItem cfcOutputPin = APEnvironment.CreateCFCOutputPin();

							ICFCText cfcIdentText1 = APEnvironment.CreateCFCText();
							cfcIdentText1.Modifiable = false;
							cfcIdentText1.Text = string.Empty;

							ICFCText cfcIdentText2 = APEnvironment.CreateCFCText();
							cfcIdentText2.Modifiable = false;
							cfcIdentText2.Text = string.Empty;

							ICFCText cfcIdentText3 = APEnvironment.CreateCFCText();
							cfcIdentText3.Modifiable = false;
							cfcIdentText3.Text = string.Empty;

							// create text for primary text
							ICFCText cfcPrimaryText = APEnvironment.CreateCFCText();
							cfcPrimaryText.Modifiable = true;

							// Assistant text is used only when the caller passed no text of its
							// own, that is, the ??? placeholder. An explicit text always goes
							// straight into the box.
							if (!string.IsNullOrEmpty(this.Host.InsertByCommandInputAssistantText) 
                                && stText == "???")
							{
								// The command input assistant initiated borrow the string to be inserted.
								this.Host.BeginCompoundAction();
                                // The compound action opened just above groups this insertion with
                                // the box type handling; it is closed after HandleBoxTypeChanged
                                // or in the finally block.
                                cfcPrimaryText.Text = this.Host.InsertByCommandInputAssistantText;
                                this.Host.InsertByCommandInputAssistantText = string.Empty; // must be done to avoid reusing the string in case of user work with DnD-
								// Tells both the caller and the code after insertion that the box
								// type has to be handled now, because the type came from the
								// assistant.
								handleBoxTypeChanged = true;
								// From here the finally block closes the compound action, unless
								// the normal path ends it first.
								bDoEndCompoundAction = true;
							}
							else
							{
								cfcPrimaryText.Text = stText;
							}
							primaryText = cfcPrimaryText;

							// The fifth text is an empty, non-editable one, not the editable
							// instance text that the custom box gets.
							ICFCText cfcCommentText = APEnvironment.CreateCFCText();
							cfcCommentText.Modifiable = false;
							cfcCommentText.Text = string.Empty;

							cfcBoxElement.Inputs.Add(cfcInputPin1);
							cfcBoxElement.Inputs.Add(cfcInputPin2);
							cfcBoxElement.Outputs.Add(cfcOutputPin);
							cfcBoxElement.Texts.Add(cfcIdentText1);
							cfcBoxElement.Texts.Add(cfcIdentText2);
							cfcBoxElement.Texts.Add(cfcIdentText3);
							cfcBoxElement.Texts.Add(cfcPrimaryText);
							cfcBoxElement.Texts.Add(cfcCommentText);
						}
						break;

					case ItemType.CFCJumpElementToolBoxItem:
						{
							cfcBoxElement = APEnvironment.CreateCFCJumpElement();
							SetTextForSimpleElements(cfcBoxElement, stText, out primaryText);
						}
						break;

					case ItemType.CFCLabelElementToolBoxItem:
						{
							cfcBoxElement = APEnvironment.CreateCFCLabelElement();
							SetTextForSimpleElements(cfcBoxElement, stText, out primaryText);
						}
						break;

					case ItemType.CFCReturnElementToolBoxItem:
						{
							// The return element gets no pins and no text here, and primaryText
							// stays null.
							cfcBoxElement = APEnvironment.CreateCFCReturnElement();
						}
						break;

					case ItemType.CFCComposerElementToolBoxItem:
						{
							// The composer gets two inputs, and two editable empty labels inserted
							// at the front of its text list. Its existing first text moves to
							// index 2, where it receives the given text and becomes the primary
							// text.
							cfcBoxElement = APEnvironment.CreateCFCComposerElement();

							ICFCItem cfcInputPin1 = APEnvironment.CreateCFCInputPin();
							ICFCItem cfcInputPin2 = APEnvironment.CreateCFCInputPin();

							ICFCText cfcText1 = APEnvironment.CreateCFCText();
							cfcText1.Modifiable = true;
							cfcText1.Text = string.Empty;

							ICFCText cfcText2 = APEnvironment.CreateCFCText();
							cfcText2.Modifiable = true;
							cfcText2.Text = string.Empty;

							cfcBoxElement.Inputs.Add(cfcInputPin1);
							cfcBoxElement.Inputs.Add(cfcInputPin2);
							cfcBoxElement.Texts.Insert(0, cfcText1);
							cfcBoxElement.Texts.Insert(1, cfcText2);
							((ICFCText)cfcBoxElement.Texts[2]).Text = stText;
							primaryText = (ICFCText)cfcBoxElement.Texts[2];
						}
						break;

					case ItemType.CFCSelectorElementToolBoxItem:
						{
							// The selector's two output labels are appended after its existing
							// texts, so index 0 is still the element's own text, which receives
							// the given text.
							cfcBoxElement = APEnvironment.CreateCFCSelectorElement();
							ICFCItem cfcOutputPin1 = APEnvironment.CreateCFCOutputPin();
							ICFCItem cfcOutputPin2 = APEnvironment.CreateCFCOutputPin();

							ICFCText cfcText1 = APEnvironment.CreateCFCText();
							cfcText1.Modifiable = true;
							cfcText1.Text = string.Empty;

							ICFCText cfcText2 = APEnvironment.CreateCFCText();
							cfcText2.Modifiable = true;
							cfcText2.Text = string.Empty;

							cfcBoxElement.Outputs.Add(cfcOutputPin1);
							cfcBoxElement.Outputs.Add(cfcOutputPin2);
							cfcBoxElement.Texts.Add(cfcText1);
							cfcBoxElement.Texts.Add(cfcText2);
							((ICFCText)cfcBoxElement.Texts[0]).Text = stText;
							primaryText = (ICFCText)cfcBoxElement.Texts[0];
						}
						break;

					case ItemType.CFCCommentElementToolBoxItem:
						{
							cfcBoxElement = APEnvironment.CreateCFCCommentElement();
							// A comment element ignores the passed text and starts with the
							// localized prompt string instead.
							SetTextForSimpleElements(cfcBoxElement, Strings.EnterYourCommentHere, out primaryText);
						}
						break;

					case ItemType.CFCAddInputToComplexElementToolBoxItem:
						{
							// Finds the cell under the drop point and walks up to the topmost
							// parent, so a drop on a pin or text of a composer still targets the
							// composer itself.
							GfxCell gfxCell = this.Control.GetCellAt(this.Control.PointToCanvas(pointControl));
							while (gfxCell != null && gfxCell.Parent != null)     // search for composer, selector - and not for a text
								gfxCell = gfxCell.Parent;
							ICFCElement cfcElement = null;
							// Only a CFCCell carries an item id that can be looked up in the
							// implementation object; any other cell leaves cfcElement null, and
							// nothing happens.
							if (gfxCell != null && gfxCell is CFCCell)
								cfcElement = this.Host.ImplementationObject.Find(((CFCCell)gfxCell).ItemId) as ICFCElement;

							// A pin is added only while the count stays within the maximum: with 3
							// inputs and MaxInputPinCount 4 one more is allowed, but with 4 inputs
							// the drop is ignored.
							if (cfcElement != null && (cfcElement.Inputs.Count + 1 <= cfcElement.MaxInputPinCount))
							{
								// The element id is passed through this field because
								// PerformActions receives only the executor, not the element.
								this._nAddPinToComplexElementId = cfcElement.Id;
								this.Host.PerformActions(AddInputPinToComplexElementExecutor, true, false);
							}
						}
						break;

					case ItemType.CFCAddOutputToComplexElementToolBoxItem:
						{
							GfxCell gfxCell = this.Control.GetCellAt(this.Control.PointToCanvas(pointControl));
							while (gfxCell != null && gfxCell.Parent != null) // search for composer, selector - and not for a text
								gfxCell = gfxCell.Parent;
							ICFCElement cfcElement = null;
							if (gfxCell != null && gfxCell is CFCCell)
								cfcElement = this.Host.ImplementationObject.Find(((CFCCell)gfxCell).ItemId) as ICFCElement;

							// The same limit check as for inputs, applied to the output count and
							// MaxOutputPinCount.
							if (cfcElement != null && (cfcElement.Outputs.Count + 1 <= cfcElement.MaxOutputPinCount))
							{
								this._nAddPinToComplexElementId = cfcElement.Id;
								this.Host.PerformActions(AddOutputPinToComplexElementExecutor, true, false);
							}
						}
						break;

                    case ItemType.CFCSourceConnMarkItem:
						{
                            cfcBoxElement = APEnvironment.CreateCFCSourceConnectionMark();
							// Source marks are labelled with the name GetUniqueConnectionMarkName
							// builds from the implementation object and the prefix "C", not with
							// the passed text.
							SetTextForSimpleElements(cfcBoxElement, Common.GetUniqueConnectionMarkName(this.Host.ImplementationObject, "C", true), out primaryText);
                        }
						break;

                    case ItemType.CFCSinkConnMarkItem:
						{
                            cfcBoxElement = APEnvironment.CreateCFCSinkConnectionMark();
							// Sink marks, unlike source marks, keep the text that was passed in.
							SetTextForSimpleElements(cfcBoxElement, stText, out primaryText);
                        }
						break;
				}

				if (cfcBoxElement != null)
				{
					// Grid position, page area and any margin column depend on the element type
					// and the drop point, as set out in SetBoundsForElement.
					this.SetBoundsForElement(cfcBoxElement, pointCanvas);

					// Actual insert the box element with the help of the TopologicalInsertAction.

					this.Host.PerformAction(new TopologicalInsertAction(this.Host, cfcBoxElement, false, false), true, false, true);

                    // The EN/ENO variant is inserted as a normal box first; an EnEnoAction on its
                    // id then runs as a separate step.
                    if (toolBoxItem == ItemType.CFCENABoxElementToolBoxItem)
                    {
                        this.Host.PerformAction(new EnEnoAction(Host, new long[] { cfcBoxElement.Id }), true, false, true);
                    }

                    // Only when the assistant supplied the type: the type change runs inside the
                    // still-open compound action, which is then closed here. The flag is cleared
                    // so that the finally block does not close it a second time.
                    if (handleBoxTypeChanged)
					{
						this.HandleBoxTypeChanged(cfcBoxElement.Id, false);
                        this.Host.EndCompoundAction();
                        bDoEndCompoundAction = false;
                    }
				}
				// Null here means an add-pin case ran, or the item type matched no case.
				return cfcBoxElement != null ? (long?)cfcBoxElement.Id : null;
			}
			catch (Exception exception)
			{
				APEnvironment.MessageService.Error(exception.Message, "CFCEditorExceptionDuringInsertionOfANewToolboxItem", exception);
				return null;
			}
            finally
            {
                // Closes a compound action that was opened but not yet ended, for example when the
                // insert action or the EnEno action threw.
                if (bDoEndCompoundAction)
                {
                    this.Host.EndCompoundAction();
                }
            }
        }

        /// <summary>
        /// Inserts a (new) global variable in the global variable declarations.
        /// </summary>
        /// <param name="pointControl">defines the insert point in CFC editor control</param>
        /// <param name="stType">type of source connection ("BOOL" or "ARRAY OF BOOL")</param>
        /// <param name="primaryText">Variable name as connection marker label</param>
        /// <param name="stText">Initial variable name string; default: "???"</param>
        /// <returns>Element id of inserted source connection marker</returns>
        public long? InsertNewRoutedSourceConnMarkObject(System.Drawing.Point pointControl, string stType, out ICFCText primaryText, string stText = "???")
        {
            if (string.IsNullOrEmpty(stText))
            {
                stText = "???";
            }

            primaryText = null;

			_nAddPinToComplexElementId = null; // Hilfsvariable initial null setzen

            try
			{
                if (!Host.AttemptToModify())
					return null;
				if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length != 1)
					return null;

				Point pointCanvas = Control.PointToCanvas(pointControl);

				ICFCElement cfcBoxElement = null;
                bool b2ImplicitBoxType = false;

				// Creates the source connection marker element
                cfcBoxElement = APEnvironment.CreateCFCSourceConnectionMark();
                // The marker's label is a name from RoutedConnectionMarkHandler, not stText; the
                // same name is used below as the global variable name.
                SetTextForSimpleElements(cfcBoxElement, RoutedConnectionMarkHandler.GetUniqueConnectionMarkName(), out primaryText);
                SetBoundsForElement(cfcBoxElement, pointCanvas);

                // Routing data can only be stored on elements that implement ICFCElement8; other
                // elements are neither inserted nor registered.
                if (cfcBoxElement != null
                    && cfcBoxElement is ICFCElement8)
                {
                    ICFCElement8 element8 = cfcBoxElement as ICFCElement8;
                    element8.IsRoutedOver2Editors = true;
                    // This editor is recorded as the source host; for a source marker the sink
                    // host stays Guid.Empty.
                    element8.ConnectedSourceHostGuid = Host.ObjectGuid;
                    element8.ConnectedSinkHostGuid = Guid.Empty;
                    // A source marker names itself as its connected source, whereas a sink marker
                    // stores the id of its source.
                    element8.ConnectedSrcConnMarkId = cfcBoxElement.Id;
                    // The global variable is built from the object guid string, the marker name
                    // and the requested type; its qualified name and type text are then copied
                    // onto the marker.
                    GvlVarDecl glbVarDecl = new GvlVarDecl(Host.ObjectGuid.ToString(), primaryText.Text, stType);
                    element8.RoutedConnMarkGlobalVariableName = glbVarDecl.QualifiedName;
                    element8.RoutedConnMarkGlobalVariableType = glbVarDecl.Type.ToString();
                    // Inserted without undo recording (second argument false), unlike the toolbox
                    // inserts.
                    Host.PerformAction(new TopologicalInsertAction(Host, element8, false, false), false/*no undo*/, false, true);

                    if (b2ImplicitBoxType)
                    {
                        HandleBoxTypeChanged(element8.Id, false);
                    }

                    // Looks up the inserted element by id and registers that instance as a routed
                    // source, together with the variable declaration.
                    RoutedConnectionMarkHandler.AddSource(Host.ImplementationObject.Find(element8.Id) as ICFCElement8/*source*/, glbVarDecl);
                }
            
				return cfcBoxElement != null ? (long?)cfcBoxElement.Id : null;
			}
			catch (Exception exception)
			{
                APEnvironment.MessageService.Error(exception.Message, "CFCEditorExceptionDuringInsertionOfANewRoutedConnectionMarkItem", exception);
				return null;
			}
		}

        /// <summary>
        /// Inserts a (new) connection marker that is related to a certain source connection marker.
        /// </summary>
        /// <param name="pointControl">defines the insert point in CFC editor control</param>
        /// <param name="nConnectedSourceId">object id of the related source connection marker</param>
        /// <param name="primaryText">Variable name as connection marker label</param>
        /// <param name="stText">Initial variable name string; default: "???"</param>
        /// <returns>Element id of inserted sink connection marker</returns>
        public long? InsertNewRoutedSinkConnMarkObject(System.Drawing.Point pointControl, ICFCRoutedConnMarkGlobVarDecl glbConnMarkVar,
            long nConnectedSourceId, out ICFCText primaryText, string stText = "???")
        {
            if (string.IsNullOrEmpty(stText))
            {
                stText = "???";
            }

            primaryText = null;

            _nAddPinToComplexElementId = null; // Hilfsvariable initial null setzen

            try
            {
                if (!Host.AttemptToModify())
                    return null;
                if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length != 1)
                    return null;

                Point pointCanvas = Control.PointToCanvas(pointControl);

                ICFCElement cfcBoxElement = null;
                bool b2ImplicitBoxType = false;

                // Creates the sink connection marker element
                cfcBoxElement = APEnvironment.CreateCFCSinkConnectionMark();
                // Unlike the source marker, the sink marker is labelled with the passed text, or
                // with ??? when none is given.
                SetTextForSimpleElements(cfcBoxElement, stText, out primaryText);
                SetBoundsForElement(cfcBoxElement, pointCanvas);

                if (cfcBoxElement != null
                    && cfcBoxElement is ICFCElement8)
                {
                    ICFCElement8 element8 = cfcBoxElement as ICFCElement8;
                    element8.IsRoutedOver2Editors = true;
                    // The source host guid comes from SourceHost, while this editor is recorded as
                    // the sink side.
                    element8.ConnectedSourceHostGuid = this.SourceHost.ObjectGuid;
                    element8.ConnectedSinkHostGuid = Host.ObjectGuid;
                    element8.ConnectedSrcConnMarkId = nConnectedSourceId;
                    // The global variable is resolved from the marker after its routing fields
                    // have been set.
                    ICFCRoutedConnMarkGlobVarDecl connMarkVar = RoutedConnectionMarkHandler.GetGlobalVariable(element8 /*sink*/);
                    System.Diagnostics.Debug.Assert(connMarkVar != null);
                    element8.RoutedConnMarkGlobalVariableName = connMarkVar.QualifiedName;
                    element8.RoutedConnMarkGlobalVariableType = connMarkVar.Type.ToString();
                    Host.PerformAction(new TopologicalInsertAction(Host, element8, false, false), false/*no undo*/, false, true);

                    if (b2ImplicitBoxType)
                    {
                        HandleBoxTypeChanged(element8.Id, false);
                    }

                    // Registers the inserted instance as a sink, looked up by id as for the source
                    // marker.
                    RoutedConnectionMarkHandler.AddSink(Host.ImplementationObject.Find(element8.Id) as ICFCElement8 /*sink*/);
                }

                return cfcBoxElement != null ? (long?)cfcBoxElement.Id : null;
            }
            catch (Exception exception)
            {
                APEnvironment.MessageService.Error(exception.Message, "CFCEditorExceptionDuringInsertionOfANewRoutedConnectionMarkItem", exception);
                return null;
            }
		 }

		/// <summary>
		/// Puts a new element at the grid cell under the drop point and sets its page area from its
		/// type and from where it was dropped relative to the dangling-cells area. Margin elements
		/// are moved to column 1 on the left or to the first column past the right margin.
		/// </summary>
		private void SetBoundsForElement(ICFCElement element, Point pointCanvas)
        {
            if (element == null)
            {
                return;
            }

            var elementRectangle = new Rectangle(pointCanvas, Size.Empty);
            Rectangle gridRectangle = PixelToGrid(elementRectangle);
            element.Bounds = gridRectangle;

            var element2 = element as ICFCElement2;
            if (element2 != null)
            {
                // Input and output elements are recognised by their type guid, because they get
                // the lower page areas instead of the plain left, right or unspecified ones.
                Guid typeGuid = TypeGuidAttribute.FromObject(element2).Guid;
                // Without a dangling-cells area, inputs go to the lower left, outputs to the lower
                // right and all other elements stay unspecified, with no column change.
                if (Control.DanglingCellsArea == null)
                {
                    if (typeGuid == APEnvironment.CFCInputElementTypeGuid)
                    {
                        element2.PageArea = PageArea.LowerLeft;
                    }
                    else if (typeGuid == APEnvironment.CFCOutputElementTypeGuid)
                    {
                        element2.PageArea = PageArea.LowerRight;
                    }
                    else
                    {
                        element2.PageArea = PageArea.Unspecified;
                    }
                }
                else if (Control.DanglingCellsArea.Rectangle.Contains(pointCanvas))
                {
                    // Dropped inside the area: inputs keep their column in the lower left, while
                    // outputs get the lower right and may be moved.
                    if (typeGuid == APEnvironment.CFCInputElementTypeGuid)
                    {
                        element2.PageArea = PageArea.LowerLeft;
                    }
                    else if (typeGuid == APEnvironment.CFCOutputElementTypeGuid)
                    {
                        {
                            element2.PageArea = PageArea.LowerRight;
                            // Offset changes only this method's copy of the Point struct. With
                            // grid size 10, an output dropped at x 700 is tested at x 740; if that
                            // is past the area's right edge, the output moves to the right margin
                            // column.
                            pointCanvas.Offset(4 * this.GridSize, 0); // Move the element by 4 cells to check wether this cell is outside the DanglingCellsArea
                            if (pointCanvas.X > Control.DanglingCellsArea.Rectangle.Right)
                            {
                                element.Bounds = new Rectangle((_pageSize.Width - _pageMarginWidth) / this.GridSize + 1, element.Bounds.Y, element.Bounds.Width, element.Bounds.Height);
                            }
                        }
                    }
                    else
                    {
                        element2.PageArea = PageArea.Unspecified;
                    }
                }
                else
                {
                    // Outside the area: at or left of its left edge the element goes to column 1,
                    // otherwise to the right margin column. Only inputs on the left and outputs on
                    // the right get the lower areas.
                    if (pointCanvas.X <= Control.DanglingCellsArea.Rectangle.Left)
                    {
                        if (typeGuid == APEnvironment.CFCInputElementTypeGuid)
                            element2.PageArea = PageArea.LowerLeft;
                        else
                            element2.PageArea = PageArea.Left;

                        element.Bounds = new Rectangle(1, element.Bounds.Y, element.Bounds.Width, element.Bounds.Height);
                    }
                    else
                    {
                        if (typeGuid == APEnvironment.CFCOutputElementTypeGuid)
                            element2.PageArea = PageArea.LowerRight;
                        else
                            element2.PageArea = PageArea.Right;

                        element.Bounds = new Rectangle((_pageSize.Width - _pageMarginWidth) / this.GridSize + 1, element.Bounds.Y, element.Bounds.Width, element.Bounds.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Setzt das TextElement fuer die Erstellung des ICFCObjectItem ScriptDefitnition
        /// </summary>
        /// <param name="element">representiert das neue Element</param>
        /// <param name="stText">einzufuegender Text</param>
        /// <param name="modifiedText">Primary text object of the element</param>
        private static void SetTextForSimpleElements(ICFCElement element, string stText, out ICFCText modifiedText)
		{
			Debug.Assert(element != null);
			Debug.Assert(element.Texts != null);
			// These asserts check only in debug builds; callers rely on the element having exactly
			// one text, which is its primary text.
			Debug.Assert(1 == element.Texts.Count);

			// erster Text ist der Primary Text
			modifiedText = (ICFCText)element.Texts[0];
			// Writes into the element's own text object, so the returned reference and the element
			// show the same text.
			modifiedText.Text = stText;
		}

		private void AddInputToComplexElement(long elementId, int nInput, bool bInOut = false, bool bRecordForUndo = true, bool bExtensibleInput = false)
		{
            // bInOut selects an InOut pin instead of a plain input; bExtensibleInput is passed on
            // to the action.
            this.Host.PerformAction(new AddPinToComplexElementAction(Host, elementId, nInput, bInOut ? CFCObject.PinDirection.InOut : CFCObject.PinDirection.Input, bExtensibleInput, ""), bRecordForUndo, false, true);
		}

		private void RemoveInputFromComplexElement(long elementId, int nInput, bool bRecordForUndo = true)
		{
            // The true argument marks an input pin removal; RemoveOutputFromComplexElement passes
            // false to the same action.
            this.Host.PerformAction(new RemovePinFromComplexElementAction(Host, elementId, nInput, true), bRecordForUndo, false, true);
        }

		private void RemoveOutputFromComplexElement(long elementId, int nOutput, bool bRecordForUndo = true)
		{
            this.Host.PerformAction(new RemovePinFromComplexElementAction(Host, elementId, nOutput, false), bRecordForUndo, false, true);
        }

		private void AddOutputToComplexElement(long elementId, int nOutput, bool bRecordForUndo = true)
		{
            // Output pins added here are never extensible, because the flag is passed as false.
            this.Host.PerformAction(new AddPinToComplexElementAction(Host, elementId, nOutput, CFCObject.PinDirection.Output, false, ""), bRecordForUndo, false, true);
        }

		private void ChangeInputTextOfComplexElement(long elementId, int nIndex, string st, bool bModifiable = true, bool bRecordForUndo = true)
		{
            // The true argument applies the text index to the input side;
            // ChangeOutputTextOfComplexElement passes false.
            this.Host.PerformAction(new ChangeTextAction(Host, elementId, nIndex, true, st, bModifiable), bRecordForUndo, false, true);
        }

		private void ChangeOutputTextOfComplexElement(long elementId, int nIndex, string st, bool bModifiable = true, bool bRecordForUndo = true)
		{
            this.Host.PerformAction(new ChangeTextAction(Host, elementId, nIndex, false, st, bModifiable), bRecordForUndo, false, true);
        }

		private void MaybeChangeProcessInputValueOfComplexElement(long elementId, int nIndex, bool bRecordForUndo)
		{
			// Looks the box up again by id, so nIndex refers to its current inputs.
			ICFCElement box = this.Host.ImplementationObject.Find(elementId) as ICFCElement;
			Debug.Assert(box != null);
            ICFCDefinedInputValuePin definedInputPin = box.Inputs[nIndex] as ICFCDefinedInputValuePin;
			// Only pins that implement ICFCDefinedInputValuePin and already hold a defined value
			// trigger the action; all other pins are left as they are.
			if (definedInputPin != null)
			{
				if (definedInputPin.HasDefinedInputValue)
				{
                    // Unlike the other helpers, the third argument is true here, which the
                    // trailing comment marks as a visible action.
                    this.Host.PerformAction(new SetDefinedInputValueAction(Host, new long[] { definedInputPin.Id }), bRecordForUndo, true, true); // perform visible action
                }
			}
		}
		#endregion
		#endregion ICFCViewModel
	}
	#endregion


}
