/*
 * Handles drops onto the CFC canvas. Declaration-editor selections, navigator items and plain text
 * are resolved to an identifier or expression and mapped to an item kind. The result is then
 * either inserted as a new element at the drop point or applied to the cell under the cursor. On
 * empty space, the new element may also be spliced into the single connection running through that
 * grid point. Most edits run between Host.BeginCompoundAction/EndCompoundAction and a Control
 * update bracket, closed in finally blocks. When a declaration drop cannot decide between input
 * and output, a context menu asks; its handlers reuse _lastContextMenuOpenPoint and the menu
 * item's Tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
	{
		#region Methods
		/// <summary>
		/// Creates a page variable on the margin facing the dragged pin and returns its connectable
		/// pin in secondPin. An Input or InOut pin needs a source, so a PageInput goes on the left
		/// margin and its Outputs[0] is returned; any other direction gets a PageOutput on the
		/// right margin and its Inputs[0].
		/// </summary>
		private void DragDropSubProcessLinkPinCellsToMargin(
			ICFCPin firstPin, Point pointControl, ref ICFCPin secondPin)
		{
			System.Diagnostics.Debug.Assert(firstPin != null);
			
			if ((firstPin.Direction == PinDirection.Input) || (firstPin.Direction == PinDirection.InOut))
			{
				// insert new variable input pin on left side margin
				ICFCText stVarName;
				// The point goes to canvas coordinates for snapping, then X is forced into the
				// first grid column. It is converted back because InsertNewObject takes control
				// coordinates.
				Point pDrop = Control.PointToCanvas(pointControl);
				pDrop = SnapToGrid(pDrop);
				pDrop.X = GridSize;
				pDrop = Control.PointToControl(pDrop);
				long? id = null;
				id = InsertNewObject(ItemType.PageInput, pDrop, out stVarName, "???");
				System.Diagnostics.Debug.Assert(id.HasValue);
				ICFCElement2 cfcVar = Host.ImplementationObject.Find(id.Value) as ICFCElement2;
				System.Diagnostics.Debug.Assert(cfcVar != null);
				// PageArea is set after insertion, on the element found by the returned id, so the
				// new variable belongs to the margin rather than the drawing area.
				cfcVar.PageArea = PageArea.LeftMargin;
				secondPin = ((ICFCElement)cfcVar).Outputs[0] as ICFCPin;
			}
			else
			{
				// insert new variable output pin on right side margin
				ICFCText stVarName;
				Point pDrop = Control.PointToCanvas(pointControl);
				pDrop = SnapToGrid(pDrop);
				// Places X in the first grid column inside the right margin: with page width 1000,
				// margin 80 and grid 10, X = 1000 - 80 + 10 = 930.
				pDrop.X = _pageSize.Width - _pageMarginWidth + GridSize;
				pDrop = Control.PointToControl(pDrop);
				long? id = null;
				id = InsertNewObject(ItemType.PageOutput, pDrop, out stVarName, "???");
				System.Diagnostics.Debug.Assert(id.HasValue);
				ICFCElement2 cfcVar = Host.ImplementationObject.Find(id.Value) as ICFCElement2;
				System.Diagnostics.Debug.Assert(cfcVar != null);
				cfcVar.PageArea = PageArea.RightMargin;
				secondPin = ((ICFCElement)cfcVar).Inputs[0] as ICFCPin;
			}
		}

		/// <summary>
		/// Resolves the selection carried by a declaration-editor drag into exactly one identifier,
		/// picks an item kind from its variable flags, and hands off to ProcessDrop or the decision
		/// menu.
		/// </summary>
		private void DragDropProcessDeclarationData(Point pointCanvas, Point pointScreen, Point pointControl, IDataObject data)
		{
			CFCCell cell = Control.GetCellAt(pointCanvas) as CFCCell;

			// The finally closes the compound action and the update bracket on every path,
			// including the early returns below.
			try
			{
				Control.BeginUpdate();
				Host.BeginCompoundAction();

				string stVariableName;
				int lineOffset;
				Guid declarationObject;
				IPreCompileContext declarationPreCompileContext;
				int textOffset;
				OnlineState online;

				Common.GetSelectionFromDataObject(data, out stVariableName, out lineOffset, out declarationObject,
													out declarationPreCompileContext, out textOffset, out online);

				IIdentifierInfo[] idArr = declarationPreCompileContext.GetIdentifierInfo(declarationObject, stVariableName);

				// Zero or several matches (unknown or ambiguous name) insert nothing.
				if (idArr.Length != 1)
				{
					return;
				}

				IIdentifierInfo idReferenced = idArr[0];

				string idName = "";
				// fromDeclaration is true, so VarFlags decide between value icon, output icon,
				// label and box.
				ItemType newItemType = DetermineType(idReferenced, out idName, true);

				// A label dropped on empty canvas could be read or written, so the menu offers
				// both. The name is qualified with the context namespace, e.g. namespace "Lib" and
				// name "x" give "Lib.x".
				if (newItemType == ItemType.Label && cell == null)
				{
					if (declarationPreCompileContext.Namespace != null)
					{
						idName = declarationPreCompileContext.Namespace + "." + idName;
					}
					InitDnDInsertDecisionMenu(idName, pointCanvas);
					_contextMenuStrip.Show(pointScreen);
					return;
				}

				ProcessDrop(cell, newItemType, idName, idReferenced, pointControl);
			}
			finally
			{
				Host.EndCompoundAction();
				Control.EndUpdate();
			}
		}

		/// <summary>
		/// Navigator variant of the declaration drop. With fromDeclaration false, any non-property
		/// variable becomes an adaptable box named by info.Name, and the decision menu is never
		/// shown.
		/// </summary>
		private void DragDropProcessNavigatorData(Point pointCanvas, Point pointControl, IDataObject data)
		{
			CFCCell cell = Control.GetCellAt(pointCanvas) as CFCCell;
			
			try
			{
				Control.BeginUpdate();
				Host.BeginCompoundAction();

				string stVariableName;
				int lineOffset;
				Guid declarationObject;
				IPreCompileContext declarationPreCompileContext;
				Common.GetSelectionFromNavigatorDataObject(data, Host.ObjectGuid, out stVariableName, out lineOffset,
																out declarationObject, out declarationPreCompileContext);

				IIdentifierInfo[] idArr = declarationPreCompileContext.GetIdentifierInfo(declarationObject, stVariableName);

				if (idArr.Length != 1)
				{
					return;
				}

				string idName;
				IIdentifierInfo idReferenced = idArr[0];

				ItemType newItemType = DetermineType(idReferenced, out idName, false);

				ProcessDrop(cell, newItemType, idName, idReferenced, pointControl);
			}
			finally
			{
				Host.EndCompoundAction();
				Control.EndUpdate();
			}
		}

		/// <summary>
		/// Takes trimmed text and keeps only the part before the first CRLF, so "a.b\r\nc" becomes
		/// "a.b". A lone LF is not treated as a line break. Empty text does nothing.
		/// </summary>
		private void DragDropProcessStringData(Point pointCanvas, Point pointControl, IDataObject data)
		{
			string stText = ((string) data.GetData(typeof(string))).Trim();
			
			if (!string.IsNullOrEmpty(stText))
			{
				int iLineFeed = stText.IndexOf("\r\n");
				
				// only use the first line
				if (iLineFeed != -1)
				{
					stText = stText.Substring(0, iLineFeed);
				}

				CFCCell cell = Control.GetCellAt(pointCanvas) as CFCCell;

                IType type;
                // A name together with a type means the text reads as a declaration; anything else
                // is treated as an expression.
                string stVariable = Common.GetVariableToDeclare(stText, out type);
                if (!string.IsNullOrEmpty(stVariable) && type != null)
				{
					DragDropProcessStringDataPotentialDeclaration(cell, type, stVariable, pointControl);
				}
				else
				{
					DragDropProcessStringDataOther(cell, stText);
				}
			}
		}

		/// <summary>
		/// Over a pin, the variable name is connected to that pin. On empty canvas with a
		/// user-defined type, an adaptable box is created with the variable as instance text and
		/// the type as type text. All other cases do nothing.
		/// </summary>
		private void DragDropProcessStringDataPotentialDeclaration(CFCCell cfcCell, IType type, string stVariable,
																	Point pointControl)
		{
			// try to connect to an existing pin
			if (cfcCell is CFCPinCell)
			{
				ICFCPin cfcPin = Host.ImplementationObject.Find(cfcCell.ItemId) as ICFCPin;

				if (cfcPin != null)
				{
					ConnectOnType(cfcPin, null, stVariable);
				}
			}
			else if ((type != null) && (type.Class == TypeClass.Userdef) && (cfcCell == null))
			{
				// create a new box
				try
				{
					Control.BeginUpdate();
					Host.BeginCompoundAction();

					ICFCText text;

					long? id = InsertNewObject(ItemType.BoxAdaptable, pointControl, out text, "???");
					if (id.HasValue)
					{
						// The last text of a box holds the instance name and the one before it
						// holds the type name; AdaptItem relies on the same layout.
						ICFCElement cfcParent = Host.ImplementationObject.Find(id.Value) as ICFCElement;

						(cfcParent.Texts[cfcParent.Texts.Count - 1] as ICFCText).Modifiable = true;
						(cfcParent.Texts[cfcParent.Texts.Count - 1] as ICFCText).Text = stVariable;
						(cfcParent.Texts[cfcParent.Texts.Count - 2] as ICFCText).Modifiable = true;
						(cfcParent.Texts[cfcParent.Texts.Count - 2] as ICFCText).Text = type.ToString();
						// Called only after both texts are written, as in AdaptItem.
						HandleBoxTypeChanged(cfcParent.Id, false);
						SelectAndFocusNewlyInsertedId(cfcParent.Id);
					}
				}
				finally
				{
					Host.EndCompoundAction();
					Control.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Parses the text as an expression and accepts only plain variables, component accesses
		/// and index accesses. The parser's rendering is then written to a pin connection, to a
		/// text cell of an input or output element, or to the first text of an input or output
		/// element. Other targets ignore the drop.
		/// </summary>
		private void DragDropProcessStringDataOther(CFCCell cfcCell, string stText)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, false, false, false, false);
			IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;

			if (parser == null)
			{
				return;
			}

			IExpression ex = parser.ParseExpression();

			if (!IsAllowedExpression(ex))
			{
				return;
			}

			// Uses the parser's rendering instead of the raw dropped text.
			stText = ex.ToString();

			ICFCText cfcText = null;
			

			if (cfcCell is CFCPinCell)
			{
				ICFCPin cfcPin = Host.ImplementationObject.Find(cfcCell.ItemId) as ICFCPin;

				if (cfcPin != null)
				{
					ConnectOnType(cfcPin, null, stText);
				}
			}
			else if (cfcCell is CFCSynEdTextCell)
			{
				CFCSynEdTextCell cfcTextCell = cfcCell as CFCSynEdTextCell;
				if ((cfcTextCell.Parent is CFCInputElementCell) || (cfcTextCell.Parent is CFCOutputElementCell))
				{
					cfcText = Host.ImplementationObject.Find(cfcTextCell.ItemId) as ICFCText;
				}
			}
			else if (cfcCell is CFCInputElementCell || (cfcCell is CFCOutputElementCell))
			{
				// add string to the left/right box part
				ICFCElement cfcElement = Host.ImplementationObject.Find(cfcCell.ItemId) as ICFCElement;
				ICFCItemList lstText = cfcElement.Texts;

				if (lstText.Count > 0)
				{
					cfcText = lstText[0] as ICFCText;
				}
			}

			if (cfcText != null)
			{
				// set text in box/label
				Host.PerformAction(new ChangeTextAction(Host, cfcText.Id, stText, true), true, false, true);
			}
		}

		/// <summary>
		/// Null, and any expression kind other than the three accepted ones, yields false.
		/// </summary>
		private bool IsAllowedExpression(IExpression expr1)
		{
			if (expr1 != null)
			{
				if ((expr1 is IVariableExpression) || (expr1 is ICompoAccessExpression) || (expr1 is IIndexAccessExpression))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True for global constants of a user-defined type, for properties, and for functions
		/// whose name does not start with CALLTASK__ in any letter case. The constant test uses a
		/// non-short-circuit &amp;, so both of its sides are evaluated.
		/// </summary>
		private bool IsDraggingAllowed(IIdentifierInfo theInfo)
		{
			bool bGlobalConstAccess = (theInfo.Signature.POUType == Operator.GlobalInitConstant
										|| theInfo.Signature.POUType == Operator.GlobalInitConstantVar
										|| theInfo.Signature.POUType == Operator.GlobalVarLocalConst) &
										(theInfo.Type.Class == TypeClass.Userdef);
			bool bFunctionOrPropertyAccess = theInfo.Signature.POUType == Operator.Property ||
				(theInfo.Signature.POUType == Operator.Function && !theInfo.Signature.Name.ToUpper().StartsWith("CALLTASK__"));
			return bGlobalConstAccess || bFunctionOrPropertyAccess;
		}

		/// <summary>
		/// Defaults to BoxAdaptable. Without a Variable the identifier name is used as is. Property
		/// accessors go through the property mapping; otherwise navigator drops stay boxes and
		/// declaration drops are decided by flags.
		/// </summary>
		private ItemType DetermineType(IIdentifierInfo info, out string itemName, bool fromDeclaration)
		{
			ItemType type = ItemType.BoxAdaptable;
			itemName = "";
			if (info.Variable != null)
			{
				IVariable varToUse = info.Variable;

				itemName = varToUse.OrgName;
				if (DetermineTypeIsProperty(info))
				{
					type = DetermineTypeForProperty(info, ref itemName);
				}
				else
				{
					if (!fromDeclaration)
					{
						type = ItemType.BoxAdaptable;
						itemName = info.Name;
					}
					else
					{
						type = DetermineTypeForDeclaration(info, varToUse, ref itemName);
					}
				}
			}
			else
			{
				itemName = info.Name;
			}

			return type;
		}

		/// <summary>
		/// Both the Property POU type and the "property" attribute are required.
		/// </summary>
		private bool DetermineTypeIsProperty(IIdentifierInfo info)
		{
			if (info.Signature.POUType == Operator.Property
				&& info.Signature.HasAttribute("property"))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// A "__get" accessor becomes a ValueIcon and a "__set" accessor an OutVarIcon; anything
		/// else stays a Label. The name comes from the signature, with every occurrence of the
		/// matched prefix removed, so "__getSpeed" would give "Speed".
		/// </summary>
		private ItemType DetermineTypeForProperty(IIdentifierInfo info, ref string itemName)
		{
			ItemType type = ItemType.Label;
			string strToErase = "";

			if (itemName.StartsWith("__get"))
			{
				type = ItemType.ValueIcon;
				strToErase = "__get";
			}
			else if (itemName.StartsWith("__set"))
			{
				type = ItemType.OutVarIcon;
				strToErase = "__set";
			}
			// For a property the signature orgname is relevant
			itemName = info.Signature.OrgName;
			if (strToErase.Length > 0)
			{
				itemName = itemName.Replace(strToErase, "");
			}
			return type;
		}

		/// <summary>
		/// Flags are tested in order, so Constant or Input wins over all later checks. Local or
		/// Inout variables of a user-defined type stay BoxAdaptable as instances; other types
		/// become a Label. A variable with none of these flags stays a box.
		/// </summary>
		private ItemType DetermineTypeForDeclaration(IIdentifierInfo info,
			IVariable varToUse, ref string itemName)
		{
			ItemType type = ItemType.BoxAdaptable;
			if (varToUse.GetFlag(VarFlag.Constant) || varToUse.GetFlag(VarFlag.Input))
			{
				type = ItemType.ValueIcon;
				itemName = AdaptItemName(itemName, info, varToUse);
			}
			else if (varToUse.GetFlag(VarFlag.Output))
			{
				type = ItemType.OutVarIcon;
			}
			else if (varToUse.GetFlag(VarFlag.Property) || varToUse.GetFlag(VarFlag.PropPrivate))
			{
				type = ItemType.Label;
				itemName = AdaptItemName(itemName, info, varToUse);
			}
			else if (varToUse.GetFlag(VarFlag.Local) || varToUse.GetFlag(VarFlag.Inout))
			{
				if (varToUse.Type.Class != TypeClass.Userdef)
				{
					type = ItemType.Label;
				}
			}
			return type;
		}

		/// <summary>
		/// Qualifies property variables with their signature's name expression, e.g. "FB_Motor" and
		/// "speed" give "FB_Motor.speed". All other variables pass through unchanged.
		/// </summary>
		private string AdaptItemName(string orginalName, IIdentifierInfo info, IVariable varToUse)
		{
			string itemName = orginalName;
			if (varToUse.GetFlag(VarFlag.Property) || varToUse.GetFlag(VarFlag.PropPrivate))
			{
				ISignature2 sig2 = info.Signature as ISignature2;
				if (sig2 != null)
				{
					itemName = sig2.NameExpression.ToString() + "." + itemName;
				}
			}
			return itemName;
		}

		/// <summary>
		/// On empty space, the connection at the drop grid point is looked up before the new
		/// element exists, then the element is inserted, named and spliced into that connection. On
		/// a cell, only compatible kinds apply. Boxes keep their instance text; input cells take
		/// value icons or labels; output cells take output icons or labels; pins take labels
		/// through the declaration path. Other combinations are ignored.
		/// </summary>
		private void ProcessDrop(CFCCell cfcCell, ItemType typeToUse, string itemName, IIdentifierInfo theInfo, Point pointControl)
		{
			// dragging not on an element
			Point pointCanvas = Control.PointToCanvas(pointControl);
			Point pointGrid = PixelToGrid(pointCanvas);
			if (cfcCell == null)
			{
				ICFCPin pinSrcOld;
				ICFCPin pinDestOld;
				GetConnectionPinsAtGridPoint(pointGrid, out pinSrcOld, out pinDestOld);
				ICFCText primaryText;
				long? id = InsertNewObject(typeToUse, pointControl, out primaryText, "???");
				
				if (id.HasValue)
				{
					ICFCElement cfcElement = Host.ImplementationObject.Find(id.Value) as ICFCElement;
					AdaptItem(typeToUse, cfcElement, itemName, theInfo);
					AdaptConnection(cfcElement, pinSrcOld, pinDestOld);
				}
			}
			else if (cfcCell is CFCBoxElementCell && typeToUse == ItemType.BoxAdaptable)
			{
				ICFCElement cfcElement = Host.ImplementationObject.Find(((CFCBoxElementCell) cfcCell).ItemId) as ICFCElement;
				AdaptItem(ItemType.BoxAdaptable, cfcElement, itemName, theInfo, true);
			}
			else if (cfcCell is CFCInputElementCell && (typeToUse == ItemType.ValueIcon || typeToUse == ItemType.Label))
			{
				ICFCElement cfcElement = Host.ImplementationObject.Find(((CFCInputElementCell)cfcCell).ItemId) as ICFCElement;
				AdaptItem(ItemType.ValueIcon, cfcElement, itemName, theInfo);
			}
			else if (cfcCell is CFCOutputElementCell && (typeToUse == ItemType.OutVarIcon || typeToUse == ItemType.Label))
			{
				ICFCElement cfcElement = Host.ImplementationObject.Find(((CFCOutputElementCell)cfcCell).ItemId) as ICFCElement;
				AdaptItem(ItemType.OutVarIcon, cfcElement, itemName, theInfo);
			}
			else if (cfcCell is CFCPinCell && typeToUse == ItemType.Label)
			{
				this.DragDropProcessStringDataPotentialDeclaration(cfcCell, theInfo.Type, itemName, pointControl);
			}

			// The replacement hint is cleared after every drop, whether or not anything changed.
			UpdateReplacementHint(Point.Empty, ItemType.Label, null);
		}

		/// <summary>
		/// Never returns null; with no parent or library qualification the prefix is empty.
		/// </summary>
		private string GetOptionalPrefix(IIdentifierInfo theIdent)
		{
			string optPrefix = null;
			// A signature from a different object than the edited one is prefixed with its
			// parent's name. A null signature gets no parent prefix.
			if (theIdent.Signature != null && theIdent.Signature.ParentObjectGuid != Guid.Empty && theIdent.Signature.ParentObjectGuid != Host.ObjectGuid)
			{
				IPreCompileContext ctxt;
				ISignature6 sigOfParent =
					APEnvironment.LanguageModelMgr.FindSignature(theIdent.Signature.ParentObjectGuid, out ctxt) as ISignature6;
				if (sigOfParent != null)
				{
					optPrefix = sigOfParent.NameExpression.ToString() + ".";
				}
			}
			else if (theIdent.Signature is ISignature6)
			{
				// use fully qualified naming when refering to variables from another library
				ISignature6 sig = theIdent.Signature as ISignature6;
				if (!string.IsNullOrEmpty(sig.LibraryPath))
				{
					IPreCompileContext ctxt;
					APEnvironment.LanguageModelMgr.FindSignature(sig.ObjectGuid, out ctxt);
					IPreCompileContext12 ctxt12 = ctxt as IPreCompileContext12;
					// A namespace prefix is added only when the library requires qualified access.
					if (ctxt12.QualifiedAccessOnly)
					{
						optPrefix = ctxt12.Namespace + ".";
					}
				}
			}

			if (optPrefix == null)
			{
				optPrefix = string.Empty;
			}

			return optPrefix;
		}

		/// <summary>
		/// Reports pins only when exactly one connection passes through the grid cell, so a
		/// crossing of two wires yields nothing. Returns true only if both ends were found.
		/// </summary>
		private bool GetConnectionPinsAtGridPoint(Point pointGrid, out ICFCPin src, out ICFCPin dest)
		{
			IEnumerable<long> connectionIds = _routingTable.GetConnectionIds(pointGrid.X, pointGrid.Y);
			src = null;
			dest = null;

			if (connectionIds != null && connectionIds.Count() == 1)
			{
				ICFCItem5 item = Host.GetReducedImplementationObject(false).Find(connectionIds.ElementAt(0)) as ICFCItem5;
				ICFCConnection con = item as ICFCConnection;
				if (con != null)
				{
					src = con.SourcePin;
					dest = con.DestinationPin;
				}
			}
			return (src != null && dest != null);
		}

		/// <summary>
		/// True only when the identifier's signature has an input of the source pin's type and an
		/// output of the destination pin's type. For local variables, the signature of the
		/// variable's type is used instead.
		/// </summary>
		private bool TestInsertIntoConnection(IIdentifierInfo newElementIdentifier, ICFCPin oldSource, ICFCPin oldDest)
		{
			ISignature signature = newElementIdentifier.Signature;
			if (signature == null)
			{
				return false;
			}
			IPreCompileContext preCtxt = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid);
			if (preCtxt == null)
			{
				return false;
			}

			ItemInfo info = Common.GetItemInfoForPin(preCtxt, oldSource, Host.ObjectGuid, Host.ProjectHandle);
			ItemInfo itemInfoOld = Common.GetItemInfoForPin(preCtxt, oldDest, Host.ObjectGuid, Host.ProjectHandle);

			bool inputMatches = false;
			bool outputMatches = false;

			IType typeOld = (info != null) ? info.Type : null;
			IType typeNew = itemInfoOld != null ? itemInfoOld.Type : null;

			if (newElementIdentifier.Variable != null && newElementIdentifier.Variable.GetFlag(VarFlag.Local))
			{
				signature = preCtxt.GetSignature(newElementIdentifier.Variable.Type.ToString());
			}

			// Pins without item info get their types from GetItemInfoTypeForSpecialConnections,
			// one call per direction.
			if (typeOld == null)
			{
				typeOld = Common.GetItemInfoTypeForSpecialConnections(preCtxt, oldSource, oldDest, Host,
																		PinDirection.Output);
			}

			if (typeNew == null)
			{
				typeNew = Common.GetItemInfoTypeForSpecialConnections(preCtxt, oldSource, oldDest, Host,
																		PinDirection.Input);
			}

			if (signature == null || typeOld == null || typeNew == null)
			{
				return false;
			}

			foreach (IVariable item in signature.Inputs)
			{
				if (item.Type == typeOld)
				{
					inputMatches = true;
					break;
				}
			}

			foreach (IVariable item in signature.Outputs)
			{
				if (item.Type == typeNew)
				{
					outputMatches = true;
					break;
				}
			}

			return inputMatches && outputMatches;
		}

		/// <summary>
		/// Splices the new element into an existing wire using its first input matching the source
		/// type and its first output matching the destination type. For example, A.out(INT) to
		/// B.in(INT) with a dropped box having INT in and out becomes A to box to B. If either pin
		/// is missing, the wire stays untouched.
		/// </summary>
		private void AdaptConnection(ICFCElement cfcElement, ICFCPin oldSource, ICFCPin oldDest)
		{
			if (oldSource == null || oldDest == null)
			{
				return;
			}
			IPreCompileContext preCtxt = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid);
			if (preCtxt == null)
			{
				return;
			}
			ItemInfo info = Common.GetItemInfoForPin(preCtxt, oldSource, Host.ObjectGuid, Host.ProjectHandle);
			ItemInfo itemInfoOld = Common.GetItemInfoForPin(preCtxt, oldDest, Host.ObjectGuid, Host.ProjectHandle);

			ICFCPin newSrc = null;
			ICFCPin newDest = null;

			IType typeOld = info != null ? info.Type : null;
			IType typeNew = itemInfoOld != null ? itemInfoOld.Type : null;

			if (typeOld == null)
			{
				typeOld = Common.GetItemInfoTypeForSpecialConnections(preCtxt, oldSource, oldDest, Host,
																		PinDirection.Output);
			}

			if (typeNew == null)
			{
				typeNew = Common.GetItemInfoTypeForSpecialConnections(preCtxt, oldSource, oldDest, Host,
																		PinDirection.Input);
			}

			if (typeOld == null || typeNew == null)
			{
				return;
			}

			foreach (object obj in cfcElement.Inputs)
			{
				ICFCPin item = obj as ICFCPin;
				if (Common.GetItemInfoForPin(preCtxt, item, Host.ObjectGuid, Host.ProjectHandle)?.Type == typeOld)
				{
					newSrc = item;
					break;
				}
			}

			foreach (object obj in cfcElement.Outputs)
			{
				ICFCPin cfcPin = obj as ICFCPin;
				if (Common.GetItemInfoForPin(preCtxt, cfcPin, Host.ObjectGuid, Host.ProjectHandle)?.Type == typeNew)
				{
					newDest = cfcPin;
					break;
				}
			}

			if (newSrc != null && newDest != null)
			{
				// The old link into oldDest is removed first, then destination and source are
				// relinked through the new element.
				RemoveExistingConnection(oldDest, new Action<IUndoableAction>((action) => Host.PerformAction(action, true, true, true)));
				EstablishConnection(newDest, oldDest, new Action<IUndoableAction>((action) => Host.PerformAction(action, true, true, true)));
				EstablishConnection(oldSource, newSrc, new Action<IUndoableAction>((action) => Host.PerformAction(action, true, true, true)));
			}
		}

		/// <summary>
		/// Value and output icons get their last text set to the prefixed name. Boxes get their
		/// type text set to the prefixed type name, and may also get a new instance text.
		/// </summary>
		private void AdaptItem(ItemType newItemType, ICFCElement cfcElement, string itemName, IIdentifierInfo theIdent,
								bool keepInstance = false)
		{
			// if the identifier is not the actual variable accessor, we must prefix it
			// the signature object corresponds to the current object -> no prefix necessary
			string optPrefix = GetOptionalPrefix(theIdent);

			if (newItemType == ItemType.ValueIcon || newItemType == ItemType.OutVarIcon)
			{
				Host.PerformAction(new ChangeTextAction(Host, cfcElement.Texts[cfcElement.Texts.Count - 1].Id,
					optPrefix + itemName, true), true, false, true);
			}
			else if (newItemType == ItemType.BoxAdaptable)
			{
				// check if the current instance text is still default or empty, if not, do not change it
				string newInstanceText = "";
				string oldInstanceText = (cfcElement.Texts[cfcElement.Texts.Count - 1] as ICFCText).Text;
				// keepInstance only matters when the box already has a real instance name; an
				// empty or "???" instance is always overwritten.
				if (string.IsNullOrEmpty(oldInstanceText) || oldInstanceText == "???")
				{
					keepInstance = false;
				}

				string newType = theIdent.Type.ToString();

				// For properties and functions, the name itself is the box type and the instance
				// text stays empty. A variable such as motor1 of type FB_Motor gives instance
				// "motor1" and type "FB_Motor".
				if (theIdent.Signature.POUType == Operator.Property || theIdent.Signature.POUType == Operator.Function)
				{
					newType = itemName;
				}
				else if (theIdent.Variable != null)
				{
					newInstanceText = itemName;
				}
				else
				{
					newInstanceText = "???";
				}

				if (!keepInstance)
				{
					Host.PerformAction(new ChangeTextAction(Host, cfcElement.Texts[cfcElement.Texts.Count - 1].Id,
						newInstanceText, true), true, false, true);
					HandleInstanceTextChanged(cfcElement.Id);
				}
				Host.PerformAction(new ChangeTextAction(Host, cfcElement.Texts[cfcElement.Texts.Count - 2].Id,
					optPrefix + newType, true), true, false, true);
				HandleBoxTypeChanged(cfcElement.Id, false);
			}
			SelectAndFocusNewlyInsertedId(cfcElement.Id);
		}
		#endregion

		#region DnD-Menu
		/// <summary>
		/// Menu handler for the label decision. It inserts a value icon at the point where the menu
		/// was opened and writes the qualified name stored in the item's Tag directly into its
		/// text, making the text modifiable first.
		/// </summary>
		private void OnInsertDnDAsInput(object sender, EventArgs e)
		{
			ToolStripItem tsItem = sender as ToolStripItem;
			if (tsItem != null)
			{
				try
				{
					Host.BeginCompoundAction();
					Control.BeginUpdate();
					ICFCText primaryText;
					long? id = InsertNewObject(ItemType.ValueIcon, _lastContextMenuOpenPoint, out primaryText, "???");
					if (id.HasValue)
					{
						ICFCElement cfcElement = Host.ImplementationObject.Find(id.Value) as ICFCElement;
						(cfcElement.Texts[cfcElement.Texts.Count - 1] as ICFCText).Modifiable = true;
						(cfcElement.Texts[cfcElement.Texts.Count - 1] as ICFCText).Text = (string)tsItem.Tag;
						SelectAndFocusNewlyInsertedId(cfcElement.Id);
					}
				}
				finally
				{
					Host.EndCompoundAction();
					Control.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Output counterpart of OnInsertDnDAsInput, inserting an OutVarIcon with the Tag name.
		/// </summary>
		private void OnInsertDnDAsOutput(object sender, EventArgs e)
		{
			ToolStripItem tsItem = sender as ToolStripItem;
			if (tsItem != null)
			{
				try
				{
					Host.BeginCompoundAction();

					BeginUpdate(false);

					ICFCText primaryText;
					long? id = InsertNewObject(ItemType.OutVarIcon, _lastContextMenuOpenPoint, out primaryText, "???");

					if (id.HasValue)
					{
						ICFCElement cfcElement = Host.ImplementationObject.Find(id.Value) as ICFCElement; 
						(cfcElement.Texts[cfcElement.Texts.Count - 1] as ICFCText).Modifiable = true;
						(cfcElement.Texts[cfcElement.Texts.Count - 1] as ICFCText).Text = (string)tsItem.Tag;
						SelectAndFocusNewlyInsertedId(cfcElement.Id);
					}
				}
				finally
				{
					Host.EndCompoundAction();
					Control.EndUpdate();
				}
			}
		}
		#endregion

		/// <summary>
		/// Resets _editOnMouseUp at drag entry, then lets SetDragDropEffects set the allowed
		/// effects.
		/// </summary>
		private void OnDragEnter(object sender, DragEventArgs e)
		{
			_editOnMouseUp = null;
			SetDragDropEffects(e);
		}
	}
}
