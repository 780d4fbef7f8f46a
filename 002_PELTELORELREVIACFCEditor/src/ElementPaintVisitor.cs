/*
 * Builds the cells of the CFC control from the CFC data model by visiting its items. Each element
 * gets a cell chosen by its type guid, and its inputs, outputs and texts are then visited so their
 * cells nest under it. A stack of parent cells decides where each new cell is attached. A current
 * text kind, set before visiting texts and reset in finally blocks, picks the text cell class and
 * its attribute set. A filter can limit which top-level items are painted, and box cells may
 * receive an icon taken from a POU image or a built-in operator icon.
 */
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics;
using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// A visitor for the data model that builds the corresponding cells on the control.
    /// </summary>
    /// <remarks>This visitor forms the Adapter in the Adapter Pattern or the Translator in the Bridge Pattern.
    /// The former data model of the CFC is translated in this visitor to the desired format of the CFC control.
    /// </remarks>
    internal class ElementPaintVisitor : AbstractCFCItemVisitor
    {
        /// <summary>
        /// Receives every cell and supplies the host, the colour sets, grid-to-pixel conversion and
        /// the control.
        /// </summary>
        private GfxEdAdapter _adapter;
        /// <summary>
        /// When null every top-level item of the implementation object is painted; otherwise only
        /// those whose id it contains. It is not checked for the nested inputs, outputs and texts
        /// of an element.
        /// </summary>
        private LHashSet<long> _filter;

        /// <summary>
        /// Context for the next cell: AddCellForText uses it to choose the cell class, and AddCell
        /// uses it to choose the attribute set.
        /// </summary>
        private enum KindOfTextCell
        {
            Standard,
            BoxType,
            Comment,
            ConnectionMark,
            PageName,
            PageDescription
        }

        /// <summary>
        /// Is Standard between visits. Every place that changes it restores Standard in a finally
        /// block, so an exception cannot carry a kind over into later cells.
        /// </summary>
        private KindOfTextCell _currentKindOfTextCell = KindOfTextCell.Standard;
        /// <summary>
        /// Top entry is the element cell whose children are being visited. AddCell attaches new
        /// cells to it, or to the control when the stack is empty.
        /// </summary>
        private LStack<GfxCell> _cellStack = new LStack<GfxCell>();

        public ElementPaintVisitor(GfxEdAdapter adapter)
        {
            if (adapter == null) throw new ArgumentNullException("adapter");
            _adapter = adapter;
            // Colour items are initialised before any cell is built because AddCell and
            // AddCellForText read attribute sets from them.
            _adapter.CstPaintColorItems.Initialize(_adapter.Host);
        }

        /// <summary>
        /// Same as the one-argument constructor, but paints only top-level items whose ids are in
        /// filter; a null filter paints everything.
        /// </summary>
        public ElementPaintVisitor(GfxEdAdapter adapter, LHashSet<long> filter)
            : this(adapter)
        {
            _filter = filter;
        }

        protected override void DoAction(ICFCPin item)
        {
            AddCellForPin(item);
        }

        protected override void DoAction(ICFCText item)
        {
            AddCellForText(item);
        }

        /// <summary>
        /// Builds the element cell, then visits inputs, outputs and texts with that cell on the
        /// stack, so their cells become its children. How texts are visited depends on the element
        /// type. Pins are visited while the kind is Standard, because AddCellForElement resets it
        /// before returning.
        /// </summary>
        protected override bool DoAction(ICFCElement item)
        {
            if (item == null) throw new ArgumentNullException("item");
            GfxCell elementCell = AddCellForElement(item);

            try
            {
                // Pushing inside the try lets the finally Pop keep the stack balanced even when a
                // child visit throws.
                _cellStack.Push(elementCell);
                if (item.Inputs != null)
                {
                    foreach (ICFCItem i in item.Inputs)
                    {
                        i.Accept(this);
                    }
                }
                if (item.Outputs != null)
                {
                    foreach (ICFCItem o in item.Outputs)
                    {
                        o.Accept(this);
                    }
                }
                Guid guid = TypeGuidAttribute.FromObject(item).Guid;

                if (guid == APEnvironment.CFCBoxElementTypeGuid)
                {
                    if (item.Texts != null)
                    {
                        // accept texts of inputs and outputs
                        for (int i = 0; i < item.Inputs.Count + item.Outputs.Count; i++)
                        {
                            item.Texts[i].Accept(this);
                        }
                        // accept box type
                        try
                        {
                            _currentKindOfTextCell = KindOfTextCell.BoxType;
                            // For a box with 2 inputs and 1 output, Texts[0] to Texts[2] are the
                            // pin texts, Texts[3] is the box type painted with box-type
                            // attributes, and Texts[4] onward are the instance name.
                            item.Texts[item.Inputs.Count + item.Outputs.Count].Accept(this);
                        }
                        finally
                        {
                            _currentKindOfTextCell = KindOfTextCell.Standard;
                        }
                        // accept box instance name
                        for (int i = item.Inputs.Count + item.Outputs.Count + 1; i < item.Texts.Count; i++)
                        {
                            item.Texts[i].Accept(this);
                        }
                    }
                }
                else if (guid == APEnvironment.CFCComposerElementTypeGuid)
                {
                    if (item.Texts != null)
                    {
                        // A composer has one text per input followed by its type text at index
                        // Inputs.Count. For example, 3 inputs give Texts[0] to Texts[2] as
                        // standard and Texts[3] as box type; texts after that are not visited.
                        for (int i = 0; i < item.Inputs.Count; i++)
                        {
                            item.Texts[i].Accept(this);
                        }
                        try
                        {
                            _currentKindOfTextCell = KindOfTextCell.BoxType;
                            item.Texts[item.Inputs.Count].Accept(this);
                        }
                        finally
                        {
                            _currentKindOfTextCell = KindOfTextCell.Standard;
                        }
                    }
                }
                else if (guid == APEnvironment.CFCSelectorElementTypeGuid)
                {
                    if (item.Texts != null)
                    {
                        // A selector stores its type text first, then one text per output at
                        // indices 1 to Outputs.Count. For example, 2 outputs give Texts[1] and
                        // Texts[2].
                        try
                        {
                            _currentKindOfTextCell = KindOfTextCell.BoxType;
                            item.Texts[0].Accept(this);
                        }
                        finally
                        {
                            _currentKindOfTextCell = KindOfTextCell.Standard;
                        }
                        for (int i = 1; i <= item.Outputs.Count; i++)
                        {
                            item.Texts[i].Accept(this);
                        }
                    }
                }
                else
                {
                    // All other element types visit every text in order. Comments and connection
                    // marks set the kind first, so their texts get the matching cell class and
                    // attributes.
                    try
                    {
                        if (guid == APEnvironment.CFCCommentElementTypeGuid)
                        {
                            _currentKindOfTextCell = KindOfTextCell.Comment;
                        }
                        else if (guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
                        {
                            _currentKindOfTextCell = KindOfTextCell.ConnectionMark;
                        }
                        else if (guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
                        {
                            _currentKindOfTextCell = KindOfTextCell.ConnectionMark;
                        }
                        if (item.Texts != null)
                        {
                            foreach (ICFCItem t in item.Texts)
                            {
                                t.Accept(this);
                            }
                        }
                    }
                    finally
                    {
                        _currentKindOfTextCell = KindOfTextCell.Standard;
                    }
                }

                // Icons are looked up only for box cells, only when the adapter shows box icons,
                // and never for the literal box type name "???".
                if (elementCell is CFCBoxElementCell)
                {
                    if (_adapter.ShowBoxIcon)
                    {
                        //BoxTypeName is always in the texts but there may no icon exist
                        string boxTypeName = ((ICFCText)item.Texts[item.Inputs.Count + item.Outputs.Count]).Text;
                        if (!boxTypeName.Equals("???"))
                        {
                            // With no matching signature, GetBoxImage still runs with a null
                            // signature so an operator icon can be used; otherwise the first match
                            // decides. The result is assigned to the cell even when it is null.
                            IEnumerable<ISignature2> sigs = Common.FindSignaturesByName(_adapter.Host.ProjectHandle, _adapter.Host.ObjectGuid, boxTypeName, false);
                            if (sigs != null)
                            {
                                Image image = null;
                                if (sigs.Count() == 0)
                                {
                                    image = GetBoxImage(null, boxTypeName);
                                }
                                else
                                {
                                    image = GetBoxImage(sigs.First(), boxTypeName);
                                }
                                ((CFCBoxElementCell)elementCell).Image = image;
                            }
                        }
                    }
                }
            }
            finally
            {
                _cellStack.Pop();
            }

            return false;
        }       

        /// <summary>
        /// Visits the top-level items itself and applies the filter to them; nested items are
        /// reached through the element handler.
        /// </summary>
        protected override bool DoAction(ICFCImplementationObject impl)
        {
            if (impl == null) throw new ArgumentNullException("impl");
            if (impl.Items != null)
            {
                foreach (ICFCItem i in impl.Items)
                {
                    if ((_filter == null) || _filter.Contains(i.Id))
                    {
                        i.Accept(this);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Visits the page name and then the description, each under its own kind. Each gets a
        /// plain text cell with a placeholder prompt and an attribute set of its own.
        /// </summary>
        protected override bool DoAction(ICFCPage item)
        {
            try
            {
                _currentKindOfTextCell = KindOfTextCell.PageName;
                ((ICFCItem)item.Name).Accept(this);
            }
            finally
            {
                _currentKindOfTextCell = KindOfTextCell.Standard;
            }
            try
            {
                _currentKindOfTextCell = KindOfTextCell.PageDescription;
                ((ICFCItem)item.Description).Accept(this);
            }
            finally
            {
                _currentKindOfTextCell = KindOfTextCell.Standard;
            }
            return false;
        }

        /// <summary>
        /// The pin cell's attributes come from the current kind in AddCell.
        /// </summary>
        private CFCCell AddCellForPin(ICFCPin pin)
        {
            System.Diagnostics.Debug.Assert(pin != null);
            CFCCell cell = new CFCPinCell(_adapter, ((ICFCItem)pin).Id);
            this.AddCell(cell);
            return cell;
        }

        /// <summary>
        /// Chooses the text cell class from the current kind. Comments get a CFCPlainTextCell,
        /// while standard, box-type and connection-mark texts get a CFCSynEdTextCell. Page names
        /// and descriptions get a CFCPlainTextCell with a placeholder string and a copied attribute
        /// set.
        /// </summary>
        private GfxCell AddCellForText(ICFCText text)
        {
            System.Diagnostics.Debug.Assert(text != null);
            CFCCell cell;
            switch (_currentKindOfTextCell)
            {
                case KindOfTextCell.Comment:
                    cell = new CFCPlainTextCell(_adapter, ((ICFCItem)text).Id, true, true, StringAlignment.Near, null);
                    break;
                case KindOfTextCell.Standard:
                case KindOfTextCell.BoxType:
                    cell = new CFCSynEdTextCell(_adapter, ((ICFCItem)text).Id);
                    break;
                case KindOfTextCell.PageDescription:
                    cell = new CFCPlainTextCell(_adapter, ((ICFCItem)text).Id, false, false, StringAlignment.Near, Strings.EnterThePageDescriptionHere);
                    // The cell gets a set of its own on top of the shared page-description set,
                    // which AddCell keeps, so the modification colour reaches this cell alone.
                    cell.Attributes = new GfxCellAttributes(_adapter.CstPaintColorItems.PageDescriptionAttributes);
                    // Must follow the assignment of the copy above, because it writes into
                    // cell.Attributes.
                    SetModificationToAttribute(text, cell.Attributes);
                    break;
                case KindOfTextCell.PageName:
                    cell = new CFCPlainTextCell(_adapter, ((ICFCItem)text).Id, false, false, StringAlignment.Near, Strings.EnterThePageNameHere);
                    // As with the description, the name gets its own copy of the shared set so the
                    // modification colour stays on this cell.
                    cell.Attributes = new GfxCellAttributes(_adapter.CstPaintColorItems.PageNameAttributes);
                    SetModificationToAttribute(text, cell.Attributes);
                    break;
                case KindOfTextCell.ConnectionMark:
                    cell = new CFCSynEdTextCell(_adapter, ((ICFCItem)text).Id);
                    break;
                default:
                    // Only reached if a kind has no case here; it falls back to a plain text cell.
                    Debug.Fail("Unknown current kind of text cell.");
                    cell = new CFCPlainTextCell(_adapter, ((ICFCItem)text).Id, false, true, StringAlignment.Near, null);
                    break;
            }
            this.AddCell(cell);
            return cell;
        }

        /// <summary>
        /// Defines attributes of the color for a cell representing a text, if a text is modified.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="txtAttrs">The local attributes of the cell. </param>
        /// <remarks>Colors of the local attributes will be changed by this method, 
        /// if the incoming text "text" is modified.</remarks>
        private static void SetModificationToAttribute(ICFCText text, GfxCellAttributes txtAttrs)
        {

            if (text is ICFCModification)
            {
                // Only the first matching flag colours the background, checked in the order added,
                // changed, deleted, accepted; for example, a text both added and accepted turns
                // green. A modified text with none of these flags keeps the colour it inherited.
                if (((ICFCModification)text).IsModified)
                {
                    if (((ICFCModification)text).Added)
                    {
                        txtAttrs.Define(StandardCellAttributes.BACK_COLOR, Color.Green);
                    }
                    else if (((ICFCModification)text).Changed)
                    {
                        txtAttrs.Define(StandardCellAttributes.BACK_COLOR, Color.Red);
                    }
                    else if (((ICFCModification)text).Deleted)
                    {
                        txtAttrs.Define(StandardCellAttributes.BACK_COLOR, Color.Blue);
                    }
                    else if (((ICFCModification)text).Accepted)
                    {
                        txtAttrs.Define(StandardCellAttributes.BACK_COLOR, Color.Gold);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the element's type guid to its cell class. An unknown guid yields null, and no cell
        /// is added.
        /// </summary>
        private GfxCell AddCellForElement(ICFCElement element)
        {
            System.Diagnostics.Debug.Assert(element != null);
            Guid guid = TypeGuidAttribute.FromObject(element).Guid;
            CFCCell cell = null;
            if (guid == APEnvironment.CFCInputElementTypeGuid)
            {
                cell = new CFCInputElementCell(_adapter, ((ICFCItem)element).Id);
            }
            else if (guid == APEnvironment.CFCOutputElementTypeGuid)
            {
                cell = new CFCOutputElementCell(_adapter, ((ICFCItem)element).Id);
            }
            else if (guid == APEnvironment.CFCBoxElementTypeGuid)
            {
                cell = new CFCBoxElementCell(_adapter, ((ICFCItem)element).Id);
            }
            else if (guid == APEnvironment.CFCJumpElementTypeGuid)
            {
                cell = new CFCJumpElementCell(_adapter, ((ICFCItem)element).Id);
            }
            else if (guid == APEnvironment.CFCLabelElementTypeGuid)
            {
                cell = new CFCLabelElementCell(_adapter, ((ICFCItem)element).Id);
            }
            else if (guid == APEnvironment.CFCReturnElementTypeGuid)
            {
                cell = new CFCReturnElementCell(_adapter, ((ICFCItem)element).Id);
            }
            else if (guid == APEnvironment.CFCComposerElementTypeGuid)
            {
                cell = new CFCComposerElementCell(_adapter, ((ICFCItem)element).Id);
            }
            else if (guid == APEnvironment.CFCSelectorElementTypeGuid)
            {
                cell = new CFCSelectorElementCell(_adapter, ((ICFCItem)element).Id);
            }
            else if (guid == APEnvironment.CFCCommentElementTypeGuid)
            {
                cell = new CFCCommentElementCell(_adapter, ((ICFCItem)element).Id);
            }
            else if (guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
            {
                cell = new CFCSourceConnectionMarkCell(_adapter, ((ICFCItem)element).Id);
            }
            else if (guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
            {
                cell = new CFCSinkConnectionMarkCell(_adapter, ((ICFCItem)element).Id);
            }
            if (cell != null)
            {
                try
                {
                    // The kind is set here as well because AddCell picks the element cell's own
                    // attributes from it, so comment elements get comment attributes. The finally
                    // block resets the kind before the children are visited, and DoAction sets it
                    // again for the texts.
                    if (guid == APEnvironment.CFCCommentElementTypeGuid)
                    {
                        _currentKindOfTextCell = KindOfTextCell.Comment;
                    }
                    else if (guid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
                    {
                        _currentKindOfTextCell = KindOfTextCell.ConnectionMark;
                    }
                    else if (guid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
                    {
                        _currentKindOfTextCell = KindOfTextCell.ConnectionMark;
                    }
                    ICFCModification elem = element as ICFCModification;
                    // Only one state flag is set on the cell, and accepted takes precedence over
                    // added, changed and deleted here.
                    if (elem != null && cell is CFCBasicElementCell)
                    {
                        if (elem.Accepted)
                            ((CFCBasicElementCell)cell).Accepted = true;
                        else if (elem.Added)
                            ((CFCBasicElementCell)cell).Added = true;
                        else if (elem.Changed)
                            ((CFCBasicElementCell)cell).Changed = true;
                        else if (elem.Deleted)
                            ((CFCBasicElementCell)cell).Deleted = true;
                    }
                    this.AddCell(cell);
                }
                finally
                {
                    _currentKindOfTextCell = KindOfTextCell.Standard;
                }
            }
            return cell;
        }

        /// <summary>
        /// Gives the cell its attribute set and pixel bounds, disables it locally and registers it
        /// with the adapter. It then attaches the cell to the parent on the stack or, at top level,
        /// to the control. The model item is looked up by the cell's id, so that id must already
        /// exist in the host's implementation object.
        /// </summary>
        private void AddCell(CFCCell cell)
        {
            Debug.Assert(cell != null);
            ICFCItem item = _adapter.Host.ImplementationObject.Find(cell.ItemId);
            Debug.Assert(item != null);
            switch (_currentKindOfTextCell)
            {
                case KindOfTextCell.BoxType:
                    cell.Attributes = _adapter.CstPaintColorItems.BoxTypeAttributes;
                    break;
                case KindOfTextCell.Comment:
                    cell.Attributes = _adapter.CstPaintColorItems.CommentAttributes;
                    break;
                case KindOfTextCell.PageDescription:
                case KindOfTextCell.PageName:
                    // Page names and descriptions keep the set of their own that AddCellForText
                    // gave them.
                    break;
                case KindOfTextCell.Standard:
                case KindOfTextCell.ConnectionMark:
                    cell.Attributes = _adapter.CstPaintColorItems.StandardAttributes;
                    break;
                default:
                    Debug.Fail("Unknown current kind of text cell.");
                    cell.Attributes = _adapter.CstPaintColorItems.StandardAttributes;
                    break;
            }
            // The model keeps bounds in grid units; they are converted to pixels here.
            cell.Bounds = _adapter.GridToPixel(item.Bounds);
            cell.LocalEnabled = false;

            _adapter.AddCell(cell);
            
            // A child is added only to its parent's Cells, not to the control's top-level list;
            // both paths register with the adapter first.
            if (_cellStack.Count > 0)
            {
                GfxCell parentCell = _cellStack.Peek();
                Debug.Assert(parentCell != null);
                parentCell.Cells.Add(cell);
            }
            else
            {
                _adapter.Control.Cells.Add(cell);
            }
        }

        /// <summary>
        /// Returns the rendered POU image of the signature's object when that object exists in a
        /// loaded project. If no such object is found, it returns a built-in operator icon chosen
        /// by the trimmed box type name, and otherwise null. When the object is found but has no
        /// rendered image, null is returned without trying the operator icons.
        /// </summary>
        private Image GetBoxImage(ISignature signature, string stBoxType)
        {
            // -1 and Guid.Empty mean "not found" and send the code to the operator-icon branch.
            int projectHandle = -1;
            Guid objectGuid = Guid.Empty;
            if (signature != null)
            {
                //find PouImage
                foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                {
                    // A signature with an empty library path belongs to the primary project;
                    // otherwise the project whose id equals the library path, ignoring case, is
                    // used.
                    if (String.IsNullOrEmpty(signature.LibraryPath))
                    {
                        if (project.Primary)
                        {
                            projectHandle = project.Handle;
                            break;
                        }
                    }
                    if (String.Equals(project.Id, signature.LibraryPath, StringComparison.OrdinalIgnoreCase))
                    {
                        projectHandle = project.Handle;
                        break;
                    }
                }
                objectGuid = signature.ObjectGuid;
            }

            if (projectHandle >= 0 && (objectGuid != Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                //Object was found.
                IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                Debug.Assert(obj != null);
                IPOUImageProperty2 imageProp = obj.GetProperty(Common.GUID_POUIMAGEPROPERTY) as IPOUImageProperty2;
                if (imageProp != null)
                    if (imageProp.RenderedImage != null)
                    {
                        return imageProp.RenderedImage;
                    }
            }
            else
            {
                // no PouImage exists: use ibitmaps 
                Icon ic = null;
                // Trim lets padded names such as " ADD " still match; names outside this list
                // leave ic null.
                switch (stBoxType.Trim())
                {
                    case "EQ":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorEqBig.ico");
                        break;
                    case "NE":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorNeBig.ico");
                        break;
                    case "LT":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorLtBig.ico");
                        break;
                    case "GT":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorGtBig.ico");
                        break;
                    case "LE":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorLeBig.ico");
                        break;
                    case "GE":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorGeBig.ico");
                        break;
                    case "AND":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorAndBig.ico");
                        break;
                    case "OR":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorOrBig.ico");
                        break;
                    case "XOR":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorXorBig.ico");
                        break;
                    case "ADD":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorAddBig.ico");
                        break;
                    case "SUB":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorSubBig.ico");
                        break;
                    case "MUL":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorMulBig.ico");
                        break;
                    case "DIV":
                        ic = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorDivBig.ico");
                        break;
                }
                if (ic != null)
                {
                    Bitmap bitmap = ic.ToBitmap();
                    // White becomes transparent, and a new Bitmap copied from the result is
                    // returned.
                    bitmap.MakeTransparent(Color.White);

                    return new Bitmap(bitmap);
                }
            }
            return null;
        }
    }
}
