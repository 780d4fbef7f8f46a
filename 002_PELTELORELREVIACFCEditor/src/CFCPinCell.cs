/*
 * Draws one pin of a CFC element as a short horizontal stub inside its cell, and moves keyboard
 * focus between pins. The pin's model object is looked up by ItemId on each paint or query. The
 * cell itself keeps only drawing state: the pen, the collision flag, the pretend-connected flag
 * and the padlock rectangle. OnPaintBelowCellLayer draws a fading shadow under the stub, and
 * OnPaintCellLayer then draws the stub or a negation circle with V/S/R/REF markers. DrawPadLock is
 * called separately and copies the padlock position into the owning control's PadLockRectangles
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using IConnection=PELTELOR.ElreVia.CFCObject.ICFCConnection;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CFCEditor
{
    class CFCPinCell : CFCCell, ICFCPinCell, ICFCCell, IGfxCell
    {
        /// <summary>
        /// Far alignment on both axes makes text drawn at a point end at that point's x and sit
        /// above its y, so pin labels grow leftward and upward from their anchor.
        /// </summary>
        static CFCPinCell()
        {
            s_stringFormat = new StringFormat(StringFormat.GenericDefault);
            s_stringFormat.Alignment = StringAlignment.Far;
            s_stringFormat.LineAlignment = StringAlignment.Far;
        }

        private readonly Pen COLLISION_PEN = Pens.Red;
        private Rectangle _rectPadLock = Rectangle.Empty;

        public CFCPinCell(GfxEdAdapter adapter, long nItemId)
            : base(adapter, nItemId)
        {
            // The padlock image is loaded once per cell instance; DrawPadLock draws nothing while
            // it is null.
            _imgPadLock = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.Padlock.png");
        }
        public override System.Drawing.Rectangle DisplayRectangle
        {
            // Cell-local coordinates: origin at 0,0 with the cell's own size.
            get { return new Rectangle(Point.Empty, Size); }
        }
        public override Size PreferredSize
        {
            get { return this.Size; }
        }
        /// <summary>
        /// Pin cells keep a fixed position and size; only selection is allowed.
        /// </summary>
        public override bool UserCanMove
        {
            get { return false; }
        }
        public override bool UserCanResize
        {
            get { return false; }
        }
        public override bool UserCanSelect
        {
            get { return true; }
        }

        protected override CFCTextCell GetInputAssistantTargetCell()
        {
            return null;
        }

        bool _bIsCollisionDetected;

        public bool IsCollisionDetected
        {
            get { return _bIsCollisionDetected; }
            set { _bIsCollisionDetected = value; }
        }

        Pen _pen;

        public Pen Pen
        {
            get { return _pen; }
            set { _pen = value; }
        }

        /// <summary>
        /// When true, both paint layers halve the stub by moving its inner end (the one nearer the
        /// cell centre) a further quarter-width outward.
        /// </summary>
        bool _bPretendsToBeConnected;

        public bool PretendsToBeConnected
        {
            get { return _bPretendsToBeConnected; }
            set { _bPretendsToBeConnected = value; }
        }

        protected override void OnPaintCellLayer(PaintEventArgs e)
        {
            base.OnPaintCellLayer(e);

            // Fetched again on every paint, so the drawing follows the current model state.
            ICFCPin pin = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCPin;
            Debug.Assert(pin != null);

            int nStart, nEnd;
            Rectangle rectBounds = this.AbsoluteBounds;
            int nPinY = (rectBounds.Top + rectBounds.Bottom) / 2;

            LStringBuilder sbText = new LStringBuilder();

            // Inputs and InOut pins use the right half of the cell and outputs the left half. With
            // Left=100 and Width=20, an input spans 110..120 and an output 100..110. When
            // pretending to be connected, those become 115..120 and 100..105.
            switch (pin.Direction)
            {
                case PinDirection.Input:
                case PinDirection.InOut:
                    if (_bPretendsToBeConnected)
                        nStart = rectBounds.Left + rectBounds.Width / 2 + rectBounds.Width / 4;
                    else
                        nStart = rectBounds.Left + rectBounds.Width / 2;
                    nEnd = rectBounds.Right;
                    break;
                default /*PinDirection.Output*/:
                    nStart = rectBounds.Left;
                    if (_bPretendsToBeConnected)
                        nEnd = rectBounds.Left + rectBounds.Width / 2 - rectBounds.Width / 4;
                    else
                        nEnd = rectBounds.Left + rectBounds.Width / 2;
                    break;
            }

            // The background band is 8 pixels high and centred on the pin line. Unselected pins
            // get it only when Common reports an execution-point background colour.
            if (this.Selected)
            {
                using (new SolidBrush(this.SelectedDarkBackColor))
                    e.Graphics.FillRectangle(Brushes.DarkRed, nStart, nPinY - 4, nEnd - nStart, 8);
            }
            else
            {
                Color colorBack;
                if (Common.NeedsAlternativeBGColorForExecutionPoint(Adapter, ItemId, out colorBack))
                {
                    using (SolidBrush sbBack = new SolidBrush(colorBack))
                        e.Graphics.FillRectangle(sbBack, nStart, nPinY - 4, nEnd - nStart, 8);
                }
            }

            // evtl. Konstanten-Flag
            if (pin as ICFCDefinedInputValuePin != null && ((ICFCDefinedInputValuePin)pin).HasDefinedInputValue)
                sbText.Append("V ");

            // draw pin line or negation circle
            if (pin.Negated)
            {
                // The circle's diameter equals the stub length, so it fills the stub span. Filling
                // with the cell background before drawing the outline hides whatever lies
                // underneath.
                int radius = (nEnd - nStart) / 2;
                using (SolidBrush sb = new SolidBrush((this.Selected) ? this.SelectedBackColor : this.BackColor))
                    e.Graphics.FillEllipse(sb, nStart, nPinY - radius, 2 * radius, 2 * radius);
                e.Graphics.DrawEllipse(Adapter.CstPaintColorItems.PenCommonDefaultPinsAndConnections, nStart, nPinY - radius, 2 * radius, 2 * radius);
            }
            else
            {
                e.Graphics.DrawLine(_pen, nStart, nPinY, nEnd, nPinY);
                // InOut pins also get a double-headed arrow 4 pixels above the line, shifted one
                // pixel left. Each head is made of two 2-pixel diagonals.
                if (pin.Direction == PinDirection.InOut)
                {
                    // EN/ENO-Pfeil
                    e.Graphics.DrawLine(_pen, nStart - 1, nPinY - 4, nEnd - 1, nPinY - 4);
                    e.Graphics.DrawLine(_pen, nStart - 1, nPinY - 4, nStart + 1, nPinY - 6);
                    e.Graphics.DrawLine(_pen, nStart - 1, nPinY - 4, nStart + 1, nPinY - 2);
                    e.Graphics.DrawLine(_pen, nEnd - 1, nPinY - 4, nEnd - 3, nPinY - 6);
                    e.Graphics.DrawLine(_pen, nEnd - 1, nPinY - 4, nEnd - 3, nPinY - 2);
                }
            }

            // SET/RESET/REFERENCE evtl. als Text im Pin eintragen
            SetResetRef sr;
            // Pins implementing ICFCPin2 supply the three-way SetResetRef; for other pins the
            // SetReset value is cast to SetResetRef by its numeric value.
            if (pin as ICFCPin2 != null)
                sr = ((ICFCPin2)pin).SetResetRef;
            else
                sr = (SetResetRef)pin.SetReset;
            // Markers add to the text started above; for example, a defined-value Set pin reads "V
            // S". The text is then drawn at 70% of the cell font size, ending at nEnd (10 pixels
            // further left for InOut, to clear the arrow) just above the line.
            switch (sr)
            {
                case SetResetRef.Set:
                    sbText.Append("S");
                    break;
                case SetResetRef.Reset:
                    sbText.Append("R");
                    break;
                case SetResetRef.Ref:
                    sbText.Append("REF");
                    break;
            }
            // draw pin text
            using (Font font = new Font(this.Font.FontFamily, 7f * this.Font.Size / 10f))
                e.Graphics.DrawString(sbText.ToString(), font, Adapter.CstPaintColorItems.BrushCommonDefaultPinsAndConnections, pin.Direction == PinDirection.InOut ? nEnd - 10 : nEnd, nPinY - 1, s_stringFormat);
        }

        /// <summary>
        /// Moving toward the element body (right for inputs and InOut pins, left for outputs) goes
        /// to the pin's text cell if it is modifiable, otherwise to the element cell. Up and down
        /// go to the adjacent pin in the pin's owning list. Moving outward, or past either end of
        /// the list, returns null. The parent is cast directly, so it must be a
        /// CFCBasicElementCell.
        /// </summary>
        public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
        {
            ICFCPin pin = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCPin;
            CFCBasicElementCell basicCell = (CFCBasicElementCell)this.Parent;

            CFCTextCell textCell = basicCell.GetTextCellForPinCell(this);
            ICFCText text = (textCell != null) ? Adapter.Host.ImplementationObject.Find(textCell.ItemId) as ICFCText : null;

            switch (direction)
            {
                case GfxDirection.right:
                    if (pin.Direction == PinDirection.Input || pin.Direction == PinDirection.InOut)
                    {
                        if (text != null && text.Modifiable)
                            return textCell;
                        else
                            return basicCell;
                    }
                    break;
                case GfxDirection.left:
                    if (pin.Direction == PinDirection.Output)
                    {
                        if (text != null && text.Modifiable)
                            return textCell;
                        else
                            return basicCell;
                    }
                    break;
                case GfxDirection.up:
                case GfxDirection.down:
                    // For example, the first pin moving up gives index -1, which fails the range
                    // check and returns null.
                    int i = pin.OwningList.IndexOf(pin.Id);
                    if (direction == GfxDirection.up)
                        i--;
                    else
                        i++;
                    if (i >= 0 && i < pin.OwningList.Count)
                        return Adapter.GetCellForItem(pin.OwningList[i].Id);
                    break;
            }
            return null;
        }

        /// <summary>
        /// Draws Common.SHADOW_WIDTH lines above and below the segment, starting SHADOW_DISTANCE
        /// away and fading outward. Alpha is 255 - 255*i/SHADOW_WIDTH with integer division, so a
        /// width of 4 gives 255, 192, 128 and 64. The collision flag selects the alternative
        /// colour.
        /// </summary>
        protected void DrawLineShadow(Graphics g, Point firstPoint, Point secondPoint)
        {
            Debug.Assert(g != null);

            Color cShadowColor = _bIsCollisionDetected ? Common.SHADOW_COLLISION_COLOR : Common.SHADOW_COLOR;

            for (int i = 0; i < Common.SHADOW_WIDTH; i++)
                using (Pen pen = new Pen(Color.FromArgb((255 - 255 * i / Common.SHADOW_WIDTH), cShadowColor)))
                {
                    g.DrawLine(pen, firstPoint.X, firstPoint.Y - Common.SHADOW_DISTANCE - i, secondPoint.X, secondPoint.Y - Common.SHADOW_DISTANCE - i);
                    g.DrawLine(pen, firstPoint.X, firstPoint.Y + Common.SHADOW_DISTANCE + i, secondPoint.X, secondPoint.Y + Common.SHADOW_DISTANCE + i);
                }
        }

        Image _imgPadLock;

        /// <summary>
        /// While the cell is selected, the padlock goes to the left of an input cell or to the
        /// right of any other pin, overlapping the top edge by 5 pixels. When the cell is not
        /// selected the rectangle is cleared. The result is then synced into the control's
        /// PadLockRectangles under ItemId: an existing entry is updated or removed, and a new entry
        /// is added only when the rectangle is not empty.
        /// </summary>
        internal void DrawPadLock(PaintEventArgs e)
        {
            base.OnPaintAboveCellLayer(e);

            Rectangle rect = this.AbsoluteBounds;

            if (this.Selected)
            {
                ICFCPin pin = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCPin;

                if (_imgPadLock != null && pin != null)
                {
                    if (pin.Direction == PinDirection.Input)
                        _rectPadLock = new Rectangle(rect.Left - _imgPadLock.Size.Width + Adapter.GridSize / 2 - 2, rect.Top - _imgPadLock.Height + 5, _imgPadLock.Width, _imgPadLock.Height);
                    else
                        _rectPadLock = new Rectangle(rect.Right + _imgPadLock.Size.Width - Adapter.GridSize + 2, rect.Top - _imgPadLock.Height + 5, _imgPadLock.Width, _imgPadLock.Height);
                    e.Graphics.DrawImage(_imgPadLock, _rectPadLock);
                }
            }
            else
                _rectPadLock = Rectangle.Empty;

            if (Control is CFCGfxEdControl)
            {
                Rectangle rectOld;
                if (((CFCGfxEdControl)Control).PadLockRectangles.TryGetValue(this.ItemId, out rectOld))
                {
                    if (!_rectPadLock.IsEmpty)
                        ((CFCGfxEdControl)Control).PadLockRectangles[this.ItemId] = _rectPadLock;
                    else
                        ((CFCGfxEdControl)Control).PadLockRectangles.Remove(this.ItemId);    // leeres Rectangle - also evtl. vorhandenes löschen
                }
                else
                    if (!_rectPadLock.IsEmpty)
                        ((CFCGfxEdControl)Control).PadLockRectangles.Add(this.ItemId, _rectPadLock);
            }
        }

        /// <summary>
        /// Rectangle from the last DrawPadLock call; Empty while the cell is not selected.
        /// </summary>
        internal Rectangle PadLockRectangle
        {
            get { return _rectPadLock; }
        }



        /// <summary>
        /// Shadows the stub when this pin is selected, when a pin at the other end of one of its
        /// connections is selected, or when a collision is flagged. The span matches
        /// OnPaintCellLayer but is pulled in one pixel at the outer edge: nEnd-- for inputs,
        /// nStart++ for outputs.
        /// </summary>
        protected override void OnPaintBelowCellLayer(PaintEventArgs e)
        {
            base.OnPaintBelowCellLayer(e);

            ICFCPin pin = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCPin;
            Debug.Assert(pin != null);
            bool bInvalidConnectedPin = false;
            IList<IConnection> associatedConnections = GetAssociatedConnections(pin);
            if (associatedConnections != null)
            {
                foreach (IConnection con in associatedConnections)
                {
                    GfxCell cellConnectedPin = null;
                    // The partner pin is the destination when this pin is the source, and the
                    // source otherwise.
                    if (con.SourcePinId == ItemId)
                    {
                        cellConnectedPin = Adapter.GetCellForItem(con.DestinationPinId);
                    }
                    else
                    {
                        cellConnectedPin = Adapter.GetCellForItem(con.SourcePinId);
                    }
                    if (cellConnectedPin != null && cellConnectedPin.Selected)
                    {
                        bInvalidConnectedPin = true;
                        // One selected partner is enough, so the search stops there.
                        break;
                    }
                }
            }

            if (base.Selected || bInvalidConnectedPin || this.IsCollisionDetected)
            {
                int nStart, nEnd;
                Rectangle rectBounds = this.AbsoluteBounds;
                int nPinY = (rectBounds.Top + rectBounds.Bottom) / 2;

                // entweder Ein- ODER Ausgangspunkt festlegen (hängt von Ein- bzw. Ausgang ab)
                switch (pin.Direction)
                {
                    case PinDirection.Input:
                    case PinDirection.InOut:
                        if (_bPretendsToBeConnected)
                            nStart = rectBounds.Left + rectBounds.Width / 2 + rectBounds.Width / 4;
                        else
                            nStart = rectBounds.Left + rectBounds.Width / 2;
                        nEnd = rectBounds.Right;
                        nEnd--;
                        break;
                    default /*PinDirection.Output*/:
                        nStart = rectBounds.Left;
                        if (_bPretendsToBeConnected)
                            nEnd = rectBounds.Left + rectBounds.Width / 2 - rectBounds.Width / 4;
                        else
                            nEnd = rectBounds.Left + rectBounds.Width / 2;
                        nStart++;
                        break;
                }


                DrawLineShadow(e.Graphics, new Point(nStart, nPinY), new Point(nEnd, nPinY));
            }
        }

        #region ICFCPinCell Members

        /// <summary>
        /// These interface members read the current values from the pin model on each access.
        /// </summary>
        bool ICFCPinCell.Negated
        {
            get
            {
                ICFCPin pin = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCPin;
                Debug.Assert(pin != null);
                return pin.Negated;
            }
        }

        SetReset ICFCPinCell.SetReset
        {
            get
            {
                ICFCPin pin = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCPin;
                Debug.Assert(pin != null);
                return pin.SetReset;
            }
        }

        SetResetRef ICFCPinCell.SetResetRef
        {
            get
            {
                // Pins that do not implement ICFCPin2 fall back to SetReset, as in OnPaintCellLayer.
                ICFCPin2 pin = Adapter.Host.ImplementationObject.Find(this.ItemId) as ICFCPin2;
                if (pin == null)
                    return (SetResetRef)((ICFCPinCell)this).SetReset;
                return pin.SetResetRef;
            }
        }
        #endregion

        IList<IConnection> _associatedConnections;

        /// <summary>
        /// The first non-null result from Common is kept in the field, and later calls return it
        /// without querying again. A null result means the query runs again on the next call.
        /// </summary>
        private IList<IConnection> GetAssociatedConnections(ICFCPin pin)
        {
            if (_associatedConnections == null)
            {
                _associatedConnections = Common.GetAssociatedConnections(Adapter.Host.ImplementationObject, pin, false);
            }
            return _associatedConnections;
        }

        static readonly StringFormat s_stringFormat;

        #region IGfxCell Members

        /// <summary>
        /// Each IGfxCell member forwards to the cell's own property or method.
        /// </summary>
        Rectangle IGfxCell.Bounds { get { return this.Bounds; } }

        string IGfxCell.Text { get { return this.Text; } }

        bool IGfxCell.Enabled { get { return this.Enabled; } }

        bool IGfxCell.Visible { get { return this.Visible; } }

        void IGfxCell.Focus() { this.Focus(); }

        #endregion
    }
}
