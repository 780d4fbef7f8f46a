/*
 * Draws a parameter group's memory as a scrollable grid of 8-bit rows and lets the user select,
 * move and resize the signals laid on it. On the first paint, PgModel's signals are wrapped in
 * SignalModel objects, and GenerateGrid builds the BaseRectangles array and the BitBox list, both
 * indexed by bit number. Each paint then maps every signal onto its boxes according to its byte
 * order and draws the signals, bit boxes, overlap hatching and selection. A mouse press picks a
 * signal, mouse moves change its BitPos or usBitSize from the grid bit under the pointer, and
 * mouse up reports the change to the owning EditPg form. A 20 ms timer repaints continuously, so
 * model edits appear without explicit invalidation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.MemoryView
{
    public sealed class MemoryView : UserControl
    {
        /// <summary>
        /// Pixel height of one grid row and of the header row; one row holds one byte, so vertical
        /// scrolling, paging and hit tests all move in steps of this value.
        /// </summary>
        private const int BIT_HEIGHT = 49;

        /// <summary>
        /// Static drawing resources shared by every instance; the hatch brush marks bits claimed by
        /// more than one signal in DrawOverlapSignals.
        /// </summary>
        private static readonly HatchBrush CustomHatchBrush = new HatchBrush(HatchStyle.ForwardDiagonal, Color.Red, Color.FromArgb(255, 128, 255, 255));
        private static readonly Font HeaderFont = new Font(new FontFamily("Segoe UI"), 12);
        private static readonly SolidBrush RedSolidBrush = new SolidBrush(Color.Red);
        private static readonly Pen BlackPen = new Pen(Color.Black, 5);

        private IContainer components;
        private Timer PG_timer;

        /// <summary>
        /// Grid cell the pointer was last over; when it changes, the cached tooltip text is cleared
        /// so the tooltip is rebuilt for the new cell.
        /// </summary>
        private Rectangle _currentMouseOverRectangle;

        #region PGModel

        public ConfigParameterGroup PgModel { get; set; }

        #endregion
        #region MV parameters

        /// <summary>
        /// Number of bytes the grid can show; with 8 bits per byte, the default 1785 gives
        /// MaximumArrayLength = 14280 bit cells.
        /// </summary>
        public int MaximumBytesInMemory { get; set; } = 1785;

        private int MaximumArrayLength { get; set; }
        /// <summary>
        /// BaseRectangles[i] and _bitBoxList[i] describe the same bit i; GenerateGrid fills both
        /// together, and every position lookup relies on that shared index.
        /// </summary>
        private Rectangle[] BaseRectangles { get; set; } = Array.Empty<Rectangle>();
        private readonly List<BitBox> _bitBoxList = new List<BitBox>();

        /// <summary>
        /// Running drawing cursor used by GenerateGrid and GenerateHeader; OnPaint zeroes it at the
        /// end of each pass.
        /// </summary>
        private int BitY { get; set; }
        private int BitX { get; set; }

        /// <summary>
        /// Vertical bounds of the paint clip: one row above the client area down to two rows past
        /// its bottom, so partly visible rows are still drawn.
        /// </summary>
        private int ClipBufferTop { get; set; }

        private int ClipBufferBottom { get; set; }
        /// <summary>
        /// Index into _signalParameter of the selected signal, or -1 when nothing is selected.
        /// </summary>
        private int SelectedSignalIndex { get; set; } = -1;
        public IList<SignalModel> SelectedSignals { get; } = new List<SignalModel>();

        private int BitWidth { get; set; } = 120;
        private readonly ColorManager _colorManager = new ColorManager();

        private Point MouseMovePosition { get; set; }
        private Point LastPoint { get; set; }
        private bool InitializeRectangles { get; set; }
        private bool MouseDownClicked { get; set; }
        private bool MouseMoving { get; set; }

        private bool InitializeDone { get; set; }

        /// <summary>
        /// Signal index and the position within that signal's box list of the bit pressed on mouse
        /// down; a move keeps that bit under the pointer.
        /// </summary>
        private SignalPositionInfo StartPosition { get; } = new SignalPositionInfo(-1, -1);
        /// <summary>
        /// Grid bit under the pointer during a drag, or -1 when the pointer is over no bit cell.
        /// </summary>
        private int EndPosition { get; set; } = -1;

        /// <summary>
        /// One SignalModel per PgModel signal; CheckConsistency keeps this list in the same order
        /// as PgModel.SignalList.
        /// </summary>
        private readonly List<SignalModel> _signalParameter = new List<SignalModel>();

        /// <summary>
        /// Set by drag operations and consumed in OnMouseUp, which reports the change to the owner
        /// form once per drag and then clears them.
        /// </summary>
        private bool SignalBitPosChanged { get; set; }
        private bool SignalSizeChanged { get; set; }
        private bool MouseUpClicked { get; set; }

        private readonly ToolTip _toolTip = new ToolTip();
        private string _lastTooltipText;

        /// <summary>
        /// True from a press on a signal until mouse up; while set, hover tooltips are suppressed.
        /// </summary>
        private bool _isSignalMoveOperationPending;

        /// <summary>
        /// Result of classifying a resize target: Invalid means the target would cross the opposite
        /// end of the signal and is ignored.
        /// </summary>
        private enum SignalOperation
        {
            Invalid,
            SignalSizeIncrease,
            SignalSizeDecrease
        }

        /// <summary>
        /// CursorIsHand records whether the press started a move (hand cursor) or a resize (split
        /// cursor); CursorOnSignalEnd selects which edge is being resized.
        /// </summary>
        private bool CursorIsHand { get; set; }
        private bool CursorOnSignalEnd { get; set; }
        /// <summary>
        /// Signal under a resize edge, set during hover by CheckMouseOverSignalEdge. Assigning a
        /// different signal ends the update bracket on the old signal and opens one on the new, so
        /// at most one signal is inside BeginUpdate/EndUpdate at a time.
        /// </summary>
        private SignalModel CurrentSignalToBeResized
        {
            get => _currentSignalToBeResized;
            set
            {
                if (_currentSignalToBeResized == value)
                {
                    return;
                }
                _currentSignalToBeResized?.Signal.EndUpdate();
                _currentSignalToBeResized = value;
                _currentSignalToBeResized?.Signal.BeginUpdate();
            }
        }

        #endregion

        public bool Readonly { get; set; }

        /// <summary>
        /// Hides any visible tooltip the moment a move operation starts; repeated assignments of
        /// the same value do nothing.
        /// </summary>
        private bool IsSignalMoveOperationPending
        {
            get => _isSignalMoveOperationPending;
            set
            {
                if (_isSignalMoveOperationPending == value)
                {
                    return;
                }
                _isSignalMoveOperationPending = value;
                if (IsSignalMoveOperationPending)
                {
                    _toolTip.Hide(this);
                }
            }
        }

        private SignalModel _currentSignalToBeResized;
        /// <summary>
        /// Width in pixels of the grab zone at each signal edge where the split cursor appears and
        /// a drag resizes instead of moving.
        /// </summary>
        private const int EDGE_WIDTH = 4;

        /// <summary>
        /// InitializeComponent runs first, so the Dpi scaling mode set here replaces the Font mode
        /// it assigns. The scroll height set here is replaced by InitializeParameter on the first
        /// paint once a model is present.
        /// </summary>
        public MemoryView()
        {
            InitializeComponent();

            MaximumArrayLength = MaximumBytesInMemory * PgGraphicHelper.BitsInByte;   
            AutoScrollMinSize = new Size(Size.Width - PgGraphicHelper.ScrollbarSize, MaximumArrayLength * BIT_HEIGHT);
            HorizontalScroll.Maximum = 0;
            VerticalScroll.SmallChange = BIT_HEIGHT;
            VerticalScroll.LargeChange = BIT_HEIGHT;
            VerticalScroll.Visible = false;
            MouseUpClicked = true;
            DoubleBuffered = true;
            AutoScroll = true;
            AutoScaleMode = AutoScaleMode.Dpi;
        }

        /// <summary>
        /// Runs lazily from OnPaint until it succeeds; with no PgModel it returns at once and
        /// InitializeDone stays false, so the next paint tries again. It appends to
        /// _signalParameter without clearing, so RaiseSignalListChanged must empty the list before
        /// initialization is repeated.
        /// </summary>
        private void InitializeParameter()
        {
            if (PgModel != null)
            {
                MaximumArrayLength = MaximumBytesInMemory * PgGraphicHelper.BitsInByte;
                // One row per byte plus the header row; for 1785 bytes that is 1786 * 49 = 87514
                // pixels of scrollable height.
                AutoScrollMinSize = new Size(Size.Width - PgGraphicHelper.ScrollbarSize, (MaximumBytesInMemory + 1) * BIT_HEIGHT);
                ClipBufferTop = -BIT_HEIGHT;
                ClipBufferBottom = Size.Height + (BIT_HEIGHT * 2);
            }
            else
            {
                return;
            }
            if (PgModel.SignalList != null)
            {
                foreach (var signal in PgModel.SignalList)
                {
                    _signalParameter.Add(new SignalModel
                    {
                        Signal = signal,
                        ColorManager = _colorManager,
                        BitHeight = BIT_HEIGHT,
                        BitWidth = BitWidth
                    });
                }
            }
            GenerateGrid();
            InitializeDone = true;
        }

        /// <summary>
        /// Returns bytes * 8 when MaximumBytesInMemory is non-zero; for zero, it also stores 64 in
        /// MaximumArrayLength and returns 64.
        /// </summary>
        private int SetMaxArrayLength()
        {
            return MaximumBytesInMemory != 0 ?
                MaximumBytesInMemory * PgGraphicHelper.BitsInByte :
                MaximumArrayLength = 64;
        }

        #region events

        /// <summary>
        /// Derives the column width from the control width, leaving 2 pixels per column; an 800
        /// pixel wide control gives 800 / 8 - 2 = 98.
        /// </summary>
        private void MemoryView_Load(object sender, EventArgs e)
        {
            InitializeRectangles = false;
            BitWidth = 128;
            BitWidth = (Size.Width / PgGraphicHelper.BitsInByte) - 2;
            MaximumArrayLength = SetMaxArrayLength();
        }
        /// <summary>
        /// Layers are drawn in order, each over the previous one: header, signals, visible bit
        /// boxes, overlap hatching, the thick line under the header and the red selection.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {

            var gfx = e.Graphics;
            // The clip is set before the scroll translation, so it covers the visible area in
            // client coordinates; after translation, ClipBounds reports it in content coordinates,
            // which match the bit box rectangles tested below.
            Region clipRegion = new Region(new Rectangle(0, ClipBufferTop, Size.Width, ClipBufferBottom));
            gfx.SetClip(clipRegion, System.Drawing.Drawing2D.CombineMode.Replace);
            // AutoScrollPosition.Y is zero or negative, so this shifts content up by the scroll
            // offset and everything afterwards is drawn in unscrolled grid coordinates.
            gfx.TranslateTransform(0, AutoScrollPosition.Y);

            if (!InitializeDone)
            {
                InitializeParameter();
            }
            GenerateHeader(gfx);
            if (_signalParameter == null)
            {
                return;
            }
            
            // Maps each signal onto grid boxes; both methods return at once after the first full
            // paint until InitializeRectangles is reset by load, resize, model change or signal
            // list change.
            for (var index = 0; index < _signalParameter.Count; index++)
            {
                if (_signalParameter[index].Signal.bBigEndian)
                {
                    PositionSignalBigEndian(index);
                }
                else
                {
                    PositionSignalLittleEndian(index);
                }
            }
            foreach (var signalParameter in _signalParameter)
            {
                signalParameter.Draw(gfx);
            }
            var visibleClipBounds = gfx.ClipBounds;
            // Only boxes inside the clip are drawn; with thousands of bit cells, this limits each
            // paint to the rows on screen.
            for (var index = 0; index < _bitBoxList.Count; index++)
            {
                BitBox bitBox = _bitBoxList[index];
                if (!visibleClipBounds.Contains(bitBox.Bit))
                {
                    continue;
                }
                bitBox.DrawBase(gfx, index);
                bitBox.DrawNumber(gfx, index);
            }
            // Stops the positioning pass on later paints; mouse operations then update signal
            // boxes directly through SignalPositionChanged.
            InitializeRectangles = true;
            DrawOverlapSignals(gfx);
            gfx.DrawLine(BlackPen,
                new Point(0, BIT_HEIGHT),
                new Point(BitWidth * PgGraphicHelper.BitsInByte, BIT_HEIGHT));
            DrawSelection(gfx);
            base.OnPaint(e);
            BitX = 0;
            BitY = 0;
        }

        #region Positioning

        /// <summary>
        /// Little-endian signals occupy consecutive bits BitPos .. BitPos + usBitSize - 1. The loop
        /// counts down but inserts at the front, so the list ends up in ascending order; BitPos 5
        /// with size 4 gives boxes 5, 6, 7, 8. Bits at or past MaximumArrayLength are left out.
        /// </summary>
        private void PositionSignalLittleEndian(int signalIndex)
        {
            if (InitializeRectangles)
            {
                return;
            }
            List<BitBox> boxList = new List<BitBox>();
            for (var bit = _signalParameter[signalIndex].Signal.usBitSize - 1; bit >= 0; bit--)
            {
                var node = bit + _signalParameter[signalIndex].Signal.Link.BitPos;
                if (node < MaximumArrayLength)
                {
                    boxList.Insert(0, _bitBoxList[node]);
                }
            }
            _signalParameter[signalIndex].SignalPositionChanged(boxList);
        }

        /// <summary>
        /// Same bit walk as PositionSignalLittleEndian, but returns the list instead of applying it
        /// and ignores InitializeRectangles, so drag and resize code can use it at any time.
        /// </summary>
        private List<BitBox> GetNewBitBoxListLittleEndian(int signalIndex)
        {
            List<BitBox> boxList = new List<BitBox>();
            for (var bit = _signalParameter[signalIndex].Signal.usBitSize - 1; bit >= 0; bit--)
            {
                var node = bit + _signalParameter[signalIndex].Signal.Link.BitPos;
                if (node < MaximumArrayLength)
                {
                    boxList.Insert(0, _bitBoxList[node]);
                }
            }
            return boxList;
        }

        /// <summary>
        /// Big-endian walk: it starts at BitPos and counts up. On reaching a byte boundary, other
        /// than the starting bit, it steps back 16 so the signal continues at bit 0 of the previous
        /// byte. BitPos 22 with size 4 gives boxes 22, 23, 8, 9. Negative nodes are skipped, so a
        /// signal running past byte 0 gets fewer boxes than its size.
        /// </summary>
        private void PositionSignalBigEndian(int signalIndex)
        {
            if (InitializeRectangles)
            {
                return;
            }
            List<BitBox> boxList = new List<BitBox>();
            var node = _signalParameter[signalIndex].Signal.Link.BitPos;
            for (var bit = 0; bit < _signalParameter[signalIndex].Signal.usBitSize; bit++)
            {
                // && binds tighter than ||, so the starting bit is taken as is even when BitPos is
                // a multiple of 8.
                if (node % 8 != 0 || _signalParameter[signalIndex].Signal.Link.BitPos == node && bit == 0)
                {
                    if (node >= 0)
                    {
                        boxList.Add(_bitBoxList[node]);
                    }
                }
                else
                {
                    node -= 16;
                    if (node >= 0)
                    {
                        boxList.Add(_bitBoxList[node]);
                    }
                }
                node++;
            }
            // The box list is assigned directly only when the signal has none yet;
            // SignalPositionChanged then receives the same list.
            if (_signalParameter[signalIndex].SignalBitBoxList.Count == 0)
            {
                _signalParameter[signalIndex].SignalBitBoxList = boxList;
            }
            _signalParameter[signalIndex].SignalPositionChanged(boxList);
        }

        /// <summary>
        /// Same walk as PositionSignalBigEndian, returned without being applied, with an extra
        /// bound that keeps only nodes 0 through 14279.
        /// </summary>
        private List<BitBox> GetNewBitBoxListBigEndian(int signalIndex)
        {
            List<BitBox> boxList = new List<BitBox>();
            var node = _signalParameter[signalIndex].Signal.Link.BitPos;
            for (var bit = 0; bit < _signalParameter[signalIndex].Signal.usBitSize; bit++)
            {
                if (node % 8 != 0 || _signalParameter[signalIndex].Signal.Link.BitPos == node && bit == 0)
                {
                    if (node >= 0 && node <= 14279)
                    {
                        boxList.Add(_bitBoxList[node]);
                    }
                }
                else
                {
                    node -= 16;
                    if (node >= 0 && node <= 14279)
                    {
                        boxList.Add(_bitBoxList[node]);
                    }
                }
                node++;
            }
            return boxList;
        }

        #endregion

        #endregion

        #region MouseOperation

        #region SignalPositionAndSize

        /// <summary>
        /// Returns (signal index, position of the clicked bit within that signal's box list), or
        /// (-1, -1) when no signal is hit. The mouse Y is converted to grid coordinates by
        /// subtracting the non-positive scroll offset.
        /// </summary>
        private (int, int) GetClickedSignal(MouseEventArgs e)
        {
            int mouseXPosition = e.X;
            int mouseYPosition = e.Y - AutoScrollPosition.Y;
            // When hovering has marked a resize candidate, that signal wins even if the click lies
            // just outside its boxes; the bit position is then -1.
            if (CurrentSignalToBeResized != null)
            {
                var signalBitIndex = CurrentSignalToBeResized.SignalBitBoxList.FindIndex(c =>
                    c.Bit.Contains(mouseXPosition, mouseYPosition));

                return (_signalParameter.IndexOf(CurrentSignalToBeResized), signalBitIndex);
            }
            else
            {
                var clickedSignals = _signalParameter.Where(
                    signal => signal.SignalBitBoxList.FindIndex(c => c.Bit.Contains(mouseXPosition, mouseYPosition)) >=
                              0).ToList();
                if (clickedSignals.Count <= 0)
                {
                    return (-1, -1);
                }

                // Among overlapping signals under the pointer, the smallest is preferred so short
                // signals stay reachable under long ones; a signal with AllBitsIntersected takes
                // priority over size order.
                clickedSignals.Sort((signal1, signal2) =>
                    signal1.Signal.usBitSize.CompareTo(signal2.Signal.usBitSize));
                var selectedSignal = clickedSignals.Find(signal => signal.AllBitsIntersected) ?? clickedSignals[0];
                var signalBitIndex = selectedSignal.SignalBitBoxList.FindIndex(c =>
                    c.Bit.Contains(mouseXPosition, mouseYPosition));
                return (_signalParameter.IndexOf(selectedSignal), signalBitIndex);
            }
        }

        /// <summary>
        /// Returns the bit number of the grid cell under MouseMovePosition, or -1 when the pointer
        /// is over the header or outside the grid.
        /// </summary>
        private int GetWhereMoveSignalTo()
        {
            for (var index = 0; index < BaseRectangles.Length; index++)
            {
                if (BaseRectangles[index].Contains(MouseMovePosition))
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Moves the selected signal so the pressed bit lands on the grid bit under the pointer.
        /// Little-endian example: a signal at BitPos 8 grabbed by its third bit (BitIndex 2),
        /// dropped on bit 20, gets BitPos 20 - 2 = 18. A negative difference wraps in the ushort
        /// cast to a large value, which the range check then rejects while MaximumArrayLength stays
        /// below 65536.
        /// </summary>
        private void SetSignalNewBitPosition()
        {
            EndPosition = GetWhereMoveSignalTo();
            if (EndPosition != -1 &&
                StartPosition.SignalIndex != -1)
            {
                var offsetPos = (ushort)(EndPosition - StartPosition.BitIndex);
                // For big endian, the offset is corrected by 8 bits for every half-row step in the
                // multiplier, matching the 16-bit jump per byte in the walk. Example: boxes 22,
                // 23, 8, 9, grabbing index 2 (bit 8) and dropping on bit 9 gives offset 7 and
                // multiplier 2, so BitPos becomes 7 + 16 = 23 and the boxes become 23, 8, 9, 10,
                // with bit 9 under the pointer.
                if (_signalParameter[StartPosition.SignalIndex].Signal.bBigEndian)
                {
                    var byteMultiplier = GetSignalByteMultiplier(offsetPos);
                    offsetPos = (ushort)(EndPosition - StartPosition.BitIndex + (8 * byteMultiplier));
                    if (offsetPos >= MaximumArrayLength)
                    {
                        return;
                    }
                    // Leaving early when the position is unchanged keeps repeated mouse moves over
                    // the same cell from flagging a change.
                    if (_signalParameter[StartPosition.SignalIndex].Signal.Link.BitPos == offsetPos)
                    {
                        return;
                    }
                    _signalParameter[StartPosition.SignalIndex].Signal.Link.BitPos = offsetPos;
                    SignalBitPosChanged = true;
                    _signalParameter[StartPosition.SignalIndex].SignalPositionChanged(
                        GetNewBitBoxListBigEndian(StartPosition.SignalIndex));
                }
                else
                {
                    if (offsetPos < MaximumArrayLength && _signalParameter[StartPosition.SignalIndex].Signal.Link.BitPos != offsetPos)
                    {
                        _signalParameter[StartPosition.SignalIndex].Signal.Link.BitPos = offsetPos;
                        SignalBitPosChanged = true;
                        _signalParameter[StartPosition.SignalIndex].SignalPositionChanged(
                            GetNewBitBoxListLittleEndian(StartPosition.SignalIndex));
                    }
                }
            }
        }

        /// <summary>
        /// SignalSizeChanged is set on every call, so any resize drag reports a change on mouse up
        /// even when the size ended up the same.
        /// </summary>
        private void OnChangeSignalSize()
        {
            if (CursorOnSignalEnd)
            {
                OnChangeSignalEnd();
            }
            else
            {
                OnChangeSignalStart();
            }
            SignalSizeChanged = true;
        }

        /// <summary>
        /// Resizes from the start edge: the grid bit under the pointer is classified first, and
        /// only an increase or decrease result changes the signal.
        /// </summary>
        private void OnChangeSignalStart()
        {
            EndPosition = GetWhereMoveSignalTo();
            if (EndPosition == -1)
            {
                return;
            }
            switch (CheckSignalSizeIncrease(false))
            {
                case SignalOperation.SignalSizeIncrease:
                    GetSignalStartBitIncrease();
                    return;
                case SignalOperation.SignalSizeDecrease:
                    GetSignalStartBitDecrease();
                    return;
                default:
                    return;
            }
        }

        private void OnChangeSignalEnd()
        {
            EndPosition = GetWhereMoveSignalTo();
            if (EndPosition == -1)
            {
                return;
            }
            switch (CheckSignalSizeIncrease(true))
            {
                case SignalOperation.SignalSizeIncrease:
                    GetSignalEndBitIncrease();
                    return;
                case SignalOperation.SignalSizeDecrease:
                    GetSignalEndBitDecrease();
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// startPosIndex is the grid bit holding the signal's last box. Little-endian example: a
        /// signal at BitPos 8 with size 4 ends at bit 11; dragging its end to bit 14 adds 14 - 11 =
        /// 3, giving size 7. For big endian, the plain index distance between the target and the
        /// last bit is added, whichever row the target is on.
        /// </summary>
        private void GetSignalEndBitIncrease()
        {
            if (CurrentSignalToBeResized == null)
            {
                return;
            }
            int signalIndex = _signalParameter.IndexOf(CurrentSignalToBeResized);
            int startPosIndex = BaseRectangles.ToList().FindIndex(c =>
                c.Contains(CurrentSignalToBeResized.GetLastRectangleFromSignal()));
            if (CurrentSignalToBeResized.Signal.bBigEndian)
            {
                if (BaseRectangles[EndPosition].Y < BaseRectangles[startPosIndex].Y)
                {
                    CurrentSignalToBeResized.Signal.usBitSize += (ushort)(startPosIndex - EndPosition);
                    CurrentSignalToBeResized.SignalPositionChanged(GetNewBitBoxListBigEndian(signalIndex));
                }
                else
                {
                    CurrentSignalToBeResized.Signal.usBitSize += (ushort)(EndPosition - startPosIndex);
                    CurrentSignalToBeResized.SignalPositionChanged(GetNewBitBoxListBigEndian(signalIndex));
                }
            }
            else
            {
                CurrentSignalToBeResized.Signal.usBitSize += (ushort)(EndPosition - startPosIndex);
                CurrentSignalToBeResized.SignalPositionChanged(GetNewBitBoxListLittleEndian(signalIndex));
            }
        }

        /// <summary>
        /// Moves BitPos to the target bit and grows the size by the distance covered. Little-endian
        /// example: BitPos 8 with size 4, dragged to bit 5, becomes BitPos 5 with size 7.
        /// Big-endian signals change only when the target row is at or below the first box's row,
        /// and the distance is counted with the byte-jumping walk.
        /// </summary>
        private void GetSignalStartBitIncrease()
        {
            if (CurrentSignalToBeResized == null)
            {
                return;
            }
            int signalIndex = _signalParameter.IndexOf(CurrentSignalToBeResized);
            int startPosIndex = BaseRectangles.ToList().FindIndex(c =>
                c.Contains(CurrentSignalToBeResized.GetFirstRectangleFromSignal()));
            if (CurrentSignalToBeResized.Signal.bBigEndian)
            {
                if (BaseRectangles[EndPosition].Y >= BaseRectangles[startPosIndex].Y)
                {
                    CurrentSignalToBeResized.Signal.Link.BitPos = (ushort)EndPosition;
                    CurrentSignalToBeResized.Signal.usBitSize +=
                        (ushort)CalculateBitIncreaseBigEndian(startPosIndex, EndPosition);
                    CurrentSignalToBeResized.SignalPositionChanged(GetNewBitBoxListBigEndian(signalIndex));
                }
            }
            else
            {
                CurrentSignalToBeResized.Signal.Link.BitPos = (ushort)EndPosition;
                CurrentSignalToBeResized.Signal.usBitSize += (ushort)(startPosIndex - EndPosition);
                CurrentSignalToBeResized.SignalPositionChanged(GetNewBitBoxListLittleEndian(signalIndex));
            }
        }

        /// <summary>
        /// Shrinks from the end. Little-endian example: a last bit of 11 dragged to bit 9 removes 2
        /// bits. For big endian, the absolute index distance is removed, computed in whichever
        /// direction keeps it positive.
        /// </summary>
        private void GetSignalEndBitDecrease()
        {
            if (CurrentSignalToBeResized == null)
            {
                return;
            }
            int signalIndex = _signalParameter.IndexOf(CurrentSignalToBeResized);
            int startPosIndex = BaseRectangles.ToList().FindIndex(c =>
                c.Contains(CurrentSignalToBeResized.GetLastRectangleFromSignal()));
            if (CurrentSignalToBeResized.Signal.bBigEndian)
            {
                if (BaseRectangles[EndPosition].Y > BaseRectangles[startPosIndex].Y)
                {
                    CurrentSignalToBeResized.Signal.usBitSize -= (ushort)(EndPosition - startPosIndex);
                    CurrentSignalToBeResized.SignalPositionChanged(GetNewBitBoxListBigEndian(signalIndex));
                }
                else
                {
                    CurrentSignalToBeResized.Signal.usBitSize -= (ushort)(startPosIndex - EndPosition);
                    CurrentSignalToBeResized.SignalPositionChanged(GetNewBitBoxListBigEndian(signalIndex));
                }
            }
            else
            {
                CurrentSignalToBeResized.Signal.usBitSize -= (ushort)(startPosIndex - EndPosition);
                CurrentSignalToBeResized.SignalPositionChanged(GetNewBitBoxListLittleEndian(signalIndex));
            }
        }

        /// <summary>
        /// Moves BitPos forward to the target and shrinks by the distance covered. Little-endian
        /// example: BitPos 8 with size 4, dragged to bit 10, becomes BitPos 10 with size 2. Big
        /// endian changes only when the target row is at or above the first box's row.
        /// </summary>
        private void GetSignalStartBitDecrease()
        {
            if (CurrentSignalToBeResized == null)
            {
                return;
            }
            int signalIndex = _signalParameter.IndexOf(CurrentSignalToBeResized);
            int startPosIndex = BaseRectangles.ToList().FindIndex(c =>
                c.Contains(CurrentSignalToBeResized.GetFirstRectangleFromSignal()));
            if (CurrentSignalToBeResized.Signal.bBigEndian)
            {
                if (BaseRectangles[EndPosition].Y <= BaseRectangles[startPosIndex].Y)
                {
                    CurrentSignalToBeResized.Signal.Link.BitPos = (ushort)EndPosition;
                    CurrentSignalToBeResized.Signal.usBitSize -=
                        (ushort)CalculateBitIncreaseBigEndian(EndPosition, startPosIndex);
                    CurrentSignalToBeResized.SignalPositionChanged(GetNewBitBoxListBigEndian(signalIndex));
                }
            }
            else
            {
                CurrentSignalToBeResized.Signal.Link.BitPos = (ushort)EndPosition;
                CurrentSignalToBeResized.Signal.usBitSize -= (ushort)(EndPosition - startPosIndex);
                CurrentSignalToBeResized.SignalPositionChanged(GetNewBitBoxListLittleEndian(signalIndex));
            }
        }

        /// <summary>
        /// Counts the bits between two big-endian positions by stepping down one bit at a time; at
        /// a byte boundary it first adds 16, jumping to the next byte. This mirrors the -16 step of
        /// the box walk. From 8 to 22 it visits 8 (moved to 23) and then 23, returning 2, which are
        /// the bits 22 and 23 added ahead of a signal starting at 8.
        /// </summary>
        private static int CalculateBitIncreaseBigEndian(int startIndex, int endIndex)
        {
            var calculatedValue = 0;
            while (startIndex != endIndex)
            {
                if (startIndex % 8 != 0)
                {
                    calculatedValue++;
                }
                else
                {
                    startIndex += 16;
                    calculatedValue++;
                }
                startIndex--;
            }
            return calculatedValue;
        }

        /// <summary>
        /// Picks one of four classifiers by edge and byte order; each compares the target cell's X
        /// and Y with the signal's first and last boxes.
        /// </summary>
        private SignalOperation CheckSignalSizeIncrease(bool checkEnd)
        {
            if (CurrentSignalToBeResized == null)
            {
                return SignalOperation.Invalid;
            }
            return checkEnd
                ? CurrentSignalToBeResized.Signal.bBigEndian
                    ? CheckSignalEndSizeIncreaseBigEndian()
                    : CheckSignalEndSizeIncreaseLittleEndian()
                : CurrentSignalToBeResized.Signal.bBigEndian
                    ? CheckSignalStartSizeIncreaseBigEndian()
                    : CheckSignalStartSizeIncreaseLittleEndian();
        }

        /// <summary>
        /// A big-endian signal grows leftward and then up one row, so a target left of or above the
        /// last box extends the end. A target right of or below it shrinks the end. Targets at or
        /// below the first box's row that are right of the first box, or on a lower row, would
        /// cross the start and are rejected.
        /// </summary>
        private SignalOperation CheckSignalEndSizeIncreaseBigEndian()
        {
            if (BaseRectangles[EndPosition].Y > CurrentSignalToBeResized.GetFirstRectangleFromSignal().Y - BIT_HEIGHT &&
                (BaseRectangles[EndPosition].X > CurrentSignalToBeResized.GetFirstRectangleFromSignal().X ||
                 BaseRectangles[EndPosition].Y > CurrentSignalToBeResized.GetFirstRectangleFromSignal().Y))
            {
                return SignalOperation.Invalid;
            }
            if (BaseRectangles[EndPosition].X < CurrentSignalToBeResized.GetLastRectangleFromSignal().X ||
                BaseRectangles[EndPosition].Y < CurrentSignalToBeResized.GetLastRectangleFromSignal().Y)
            {
                return SignalOperation.SignalSizeIncrease;
            }
            return BaseRectangles[EndPosition].X > CurrentSignalToBeResized.GetLastRectangleFromSignal().X ||
                   BaseRectangles[EndPosition].Y > CurrentSignalToBeResized.GetLastRectangleFromSignal().Y
                ? SignalOperation.SignalSizeDecrease
                : SignalOperation.Invalid;
        }

        /// <summary>
        /// Mirror of the end check for the start edge: targets right of or below the first box grow
        /// the signal, and targets left of or above it shrink it. Targets near or above the last
        /// box's row that are left of the last box, or on a higher row, are rejected.
        /// </summary>
        private SignalOperation CheckSignalStartSizeIncreaseBigEndian()
        {
            if (BaseRectangles[EndPosition].Y < CurrentSignalToBeResized.GetLastRectangleFromSignal().Y + BIT_HEIGHT &&
                (BaseRectangles[EndPosition].X < CurrentSignalToBeResized.GetLastRectangleFromSignal().X ||
                 BaseRectangles[EndPosition].Y < CurrentSignalToBeResized.GetLastRectangleFromSignal().Y))
            {
                return SignalOperation.Invalid;
            }

            if (BaseRectangles[EndPosition].X > CurrentSignalToBeResized.GetFirstRectangleFromSignal().X ||
                BaseRectangles[EndPosition].Y > CurrentSignalToBeResized.GetFirstRectangleFromSignal().Y)
            {
                return SignalOperation.SignalSizeIncrease;
            }

            return BaseRectangles[EndPosition].X < CurrentSignalToBeResized.GetFirstRectangleFromSignal().X ||
                   BaseRectangles[EndPosition].Y < CurrentSignalToBeResized.GetFirstRectangleFromSignal().Y
                ? SignalOperation.SignalSizeDecrease
                : SignalOperation.Invalid;
        }

        /// <summary>
        /// A little-endian signal grows leftward and then down one row, so a target left of or
        /// below the last box extends the end. A target right of or above it shrinks the end.
        /// Targets above the row under the first box that are right of the first box, or on a
        /// higher row, would cross the start and are rejected.
        /// </summary>
        private SignalOperation CheckSignalEndSizeIncreaseLittleEndian()
        {
            if (BaseRectangles[EndPosition].Y < CurrentSignalToBeResized.GetFirstRectangleFromSignal().Y + BIT_HEIGHT &&
                (BaseRectangles[EndPosition].X > CurrentSignalToBeResized.GetFirstRectangleFromSignal().X ||
                 BaseRectangles[EndPosition].Y < CurrentSignalToBeResized.GetFirstRectangleFromSignal().Y))
            {
                return SignalOperation.Invalid;
            }

            if (BaseRectangles[EndPosition].X < CurrentSignalToBeResized.GetLastRectangleFromSignal().X ||
                BaseRectangles[EndPosition].Y > CurrentSignalToBeResized.GetLastRectangleFromSignal().Y)
            {
                return SignalOperation.SignalSizeIncrease;
            }

            return BaseRectangles[EndPosition].X > CurrentSignalToBeResized.GetLastRectangleFromSignal().X ||
                   BaseRectangles[EndPosition].Y < CurrentSignalToBeResized.GetLastRectangleFromSignal().Y
                ? SignalOperation.SignalSizeDecrease
                : SignalOperation.Invalid;
        }

        /// <summary>
        /// Start edge of a little-endian signal: targets right of or above the first box grow it,
        /// and targets left of or below it shrink it. Targets near or below the last box's row that
        /// are left of the last box, or lower, are rejected.
        /// </summary>
        private SignalOperation CheckSignalStartSizeIncreaseLittleEndian()
        {
            if (BaseRectangles[EndPosition].Y > CurrentSignalToBeResized.GetLastRectangleFromSignal().Y - BIT_HEIGHT &&
                (BaseRectangles[EndPosition].X < CurrentSignalToBeResized.GetLastRectangleFromSignal().X ||
                 BaseRectangles[EndPosition].Y > CurrentSignalToBeResized.GetLastRectangleFromSignal().Y))
            {
                return SignalOperation.Invalid;
            }

            if (BaseRectangles[EndPosition].X > CurrentSignalToBeResized.GetFirstRectangleFromSignal().X ||
                BaseRectangles[EndPosition].Y < CurrentSignalToBeResized.GetFirstRectangleFromSignal().Y)
            {
                return SignalOperation.SignalSizeIncrease;
            }

            return BaseRectangles[EndPosition].X < CurrentSignalToBeResized.GetFirstRectangleFromSignal().X ||
                   BaseRectangles[EndPosition].Y > CurrentSignalToBeResized.GetFirstRectangleFromSignal().Y
                ? SignalOperation.SignalSizeDecrease
                : SignalOperation.Invalid;
        }

        /// <summary>
        /// Returns how many half-row units (2 per row) of 8 bits to add to a big-endian move
        /// offset. The base value is the number of rows between the signal's first box and the
        /// grabbed box. It is adjusted by one row when the signal's row span at the new spot
        /// differs from its current span.
        /// </summary>
        private int GetSignalByteMultiplier(ushort offsetPos)
        {
            CalculateSignalChanges(offsetPos, out var relativeClickHeightDifference, out var oldHeightDifference, out var newHeightDifference);
            if (newHeightDifference / BIT_HEIGHT > oldHeightDifference / BIT_HEIGHT)
            {
                return OnSignalByteHeightIncreased(relativeClickHeightDifference);
            }
            if (newHeightDifference / BIT_HEIGHT < oldHeightDifference / BIT_HEIGHT)
            {
                return OnSignalByteHeightDecreased(relativeClickHeightDifference);
            }
            return (relativeClickHeightDifference / BIT_HEIGHT) * 2;
        }

        /// <summary>
        /// relativeClickHeightDifference is the Y distance from the first box to the grabbed box,
        /// or 0 when the grabbed index is out of range. oldHeightDifference is the current
        /// first-to-last row span. newHeightDifference is the span of an equally long consecutive
        /// run of grid bits starting at the candidate position.
        /// </summary>
        private void CalculateSignalChanges(ushort bitPos, out int relativeClickHeightDifference,
            out int oldHeightDifference, out int newHeightDifference)
        {
            if (StartPosition.BitIndex < _signalParameter[StartPosition.SignalIndex].SignalBitBoxList.Count)
            {
                relativeClickHeightDifference =
                    _signalParameter[StartPosition.SignalIndex].SignalBitBoxList[0].Bit.Y -
                    _signalParameter[StartPosition.SignalIndex].SignalBitBoxList[StartPosition.BitIndex].Bit.Y;
            }
            else
            {
                relativeClickHeightDifference = 0;
            }
            oldHeightDifference = _signalParameter[StartPosition.SignalIndex].SignalBitBoxList[0].Bit.Y -
                                  _signalParameter[StartPosition.SignalIndex].GetLastRectangleFromSignal().Y;
            ushort temporaryBitPos = bitPos;
            temporaryBitPos = RepositionHelpSignal(temporaryBitPos);
            newHeightDifference = BaseRectangles[temporaryBitPos + _signalParameter[StartPosition.SignalIndex].SignalBitBoxList.Count - 1].Y -
                                  BaseRectangles[temporaryBitPos].Y;
        }

        /// <summary>
        /// Span grew: the extra row is counted unless the pointer is left of the grabbed bit.
        /// </summary>
        private int OnSignalByteHeightIncreased(int relativeHeightDifference)
        {
            return CheckSignalMovedToTheLeft()
                ? (relativeHeightDifference / BIT_HEIGHT) * 2
                : ((relativeHeightDifference / BIT_HEIGHT) + 1) * 2;
        }

        /// <summary>
        /// Span shrank: one row is dropped when the pointer is left of the grabbed bit and the
        /// grabbed bit is not in the first row.
        /// </summary>
        private int OnSignalByteHeightDecreased(int relativeHeightDifference)
        {
            return CheckSignalMovedToTheLeft() && relativeHeightDifference != 0
                ? ((relativeHeightDifference / BIT_HEIGHT) - 1) * 2
                : (relativeHeightDifference / BIT_HEIGHT) * 2;
        }

        /// <summary>
        /// True when the target cell lies left of the grabbed bit, which within a row means a
        /// higher bit number. Each index is range-checked before use, and any failure gives false.
        /// </summary>
        private bool CheckSignalMovedToTheLeft()
        {
            return StartPosition.SignalIndex < _signalParameter.Count &&
                   StartPosition.BitIndex < _signalParameter[StartPosition.SignalIndex].SignalBitBoxList.Count &&
                   EndPosition < BaseRectangles.Length &&
                   _signalParameter[StartPosition.SignalIndex].SignalBitBoxList[StartPosition.BitIndex].Bit.X >
                   BaseRectangles[EndPosition].X;
        }

        /// <summary>
        /// Shifts the trial start by 8 bits per pass while the trial span would reach
        /// MaximumArrayLength - 1 or beyond; the direction depends on
        /// PgGraphicHelper.RepositionThreshold.
        /// </summary>
        private ushort RepositionHelpSignal(ushort temporaryBitPos)
        {
            while (temporaryBitPos + _signalParameter[StartPosition.SignalIndex].Signal.usBitSize - 1 >=
                   MaximumArrayLength - 1)
            {
                if (temporaryBitPos > PgGraphicHelper.RepositionThreshold)
                {
                    temporaryBitPos += 8;
                }
                else
                {
                    temporaryBitPos -= 8;
                }
            }
            return temporaryBitPos;
        }

        /// <summary>
        /// Lays out bit i in row i / 8 with Y = (row + 1) * BIT_HEIGHT, below the header, and bit 0
        /// of each byte in the rightmost column; X goes from 7 * BitWidth down to 0. It appends to
        /// _bitBoxList, so callers must clear that list first, as OnResizeWindow does. PgModel must
        /// be non-null for the byte size assignment.
        /// </summary>
        private void GenerateGrid()
        {
            BaseRectangles = new Rectangle[MaximumArrayLength];
            BitY = BIT_HEIGHT;
            BitX = 7 * BitWidth;
            for (var i = 0; i < MaximumArrayLength; i++)
            {
                if (i % 8 != 0 || i == 0)
                {
                    BaseRectangles[i] = new Rectangle(BitX, BitY, BitWidth, BIT_HEIGHT);
                    _bitBoxList.Add(new BitBox(BaseRectangles[i]));
                    BitX -= BitWidth;
                }
                else
                {
                    BitX = 7 * BitWidth;
                    BitY += BIT_HEIGHT;
                    BaseRectangles[i] = new Rectangle(BitX, BitY, BitWidth, BIT_HEIGHT);
                    _bitBoxList.Add(new BitBox(BaseRectangles[i]));
                    BitX -= BitWidth;
                }
            }
            foreach (var bitBox in _bitBoxList)
            {
                bitBox.PgByteSize = PgModel.usLength;
            }
        }

        /// <summary>
        /// Draws eight header cells left to right, labelled from bit 7 down to bit 0 so each label
        /// sits above the grid column holding that bit; 24 is roughly half of BIT_HEIGHT, which
        /// centres the text vertically.
        /// </summary>
        private void GenerateHeader(Graphics g)
        {
            var b = SystemBrushes.ControlDark;
            var f = SystemBrushes.ControlLightLight;
            Rectangle[] r = new Rectangle[8];
            BitX = 0;
            BitY = 0;
            for (var i = 0; i < 8; i++)
            {
                r[i] = new Rectangle(BitX, BitY, BitWidth, BIT_HEIGHT);
                g.FillRectangle(b, r[i]);
                BitX += BitWidth;
            }
            BitY = 0;
            BitX = 0;
            for (var i = 7; i >= 0; i--)
            {
                var s = string.Format(Strings.Bit, i);
                var m = g.MeasureString(s, HeaderFont);
                g.DrawString(s, HeaderFont, f, new Point(BitX + (BitWidth / 2) - (int)(m.Width / 2), 24 - (int)(m.Height / 2)));
                BitX += BitWidth;
            }
            g.DrawRectangles(SystemPens.ControlDarkDark, r);
            BitY += BIT_HEIGHT;
            BitX = 0;
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Only the first selected signal is highlighted; each of its boxes is filled red, with the
        /// height scaled by PgGraphicHelper.RectangleHeightScaling.
        /// </summary>
        private void DrawSelection(Graphics g)
        {
            List<Rectangle> drawRectangleList = new List<Rectangle>();
            if (SelectedSignals.Count == 0)
            {
                return;
            }
            foreach (var bit in SelectedSignals[0].SignalBitBoxList)
            {
                drawRectangleList.Add(new Rectangle(bit.Bit.X, bit.Bit.Y, BitWidth, (int)(BIT_HEIGHT * PgGraphicHelper.RectangleHeightScaling)));
            }
            if (drawRectangleList.Count != 0)
            {
                g.FillRectangles(RedSolidBrush, drawRectangleList.ToArray());
            }
        }

        #endregion

        #region MouseActions

        /// <summary>
        /// The cursor shown at the moment of the press decides whether the drag moves (hand) or
        /// resizes (split); any other cursor keeps the value from the previous press.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            MouseMoving = false;
            MouseDownClicked = true;
            if (Cursor == Cursors.Hand)
            {
                CursorIsHand = true;
            }
            else if (Cursor == Cursors.VSplit)
            {
                CursorIsHand = false;
            }

            // Hit-testing only runs after a mouse up has been seen, so a second press without a
            // release does not reselect. Pressing empty space clears the selection.
            if (MouseUpClicked)
            {
                if (_signalParameter.Count != 0)
                {
                    var (signalIndex, signalBitIndex) = GetClickedSignal(e);
                    StartPosition.SignalIndex = signalIndex;
                    StartPosition.BitIndex = signalBitIndex;
                    SelectedSignalIndex = StartPosition.SignalIndex;
                    SelectedSignals.Clear();
                    if (SelectedSignalIndex != -1)
                    {
                        SelectedSignals.Add(_signalParameter[SelectedSignalIndex]);
                        IsSignalMoveOperationPending = true;
                    }
                    RaiseSelectionChanged();
                }
                else
                {
                    SelectedSignalIndex = -1;
                }
            }
            MouseUpClicked = false;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// The owner form is notified once per drag, and only when a move or resize changed
        /// something; hosts other than EditPg are skipped by the as cast.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            var ownerForm = ParentForm as EditPg;
            MouseUpClicked = true;
            MouseDownClicked = false;
            if (SignalBitPosChanged || SignalSizeChanged)
            {
                ownerForm?.RaiseChanged();
                SignalBitPosChanged = false;
                SignalSizeChanged = false;
            }
            IsSignalMoveOperationPending = false;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// ResetMouseEventArgs re-arms the hover event so tooltips can appear again without the
        /// pointer leaving the control.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            this.ResetMouseEventArgs();
            MouseMoving = false;
            if (!MouseMoving)
            {
                var overlappingSignals = _signalParameter.Where(
                        signal => signal.SignalBitBoxList.Exists(
                            c => c.Bit.Contains(MouseMovePosition)))
                    .ToList();
                
                if (!IsSignalMoveOperationPending)
                {
                    DrawToolTip(overlappingSignals);
                }
            }
            base.OnMouseHover(e);
        }

        /// <summary>
        /// Several signals under the pointer give an overlap warning followed by their names. A
        /// single signal gives an optional out-of-range warning plus its name, byte order, BitPos
        /// and size. SetToolTip is called only when the text differs from the cached text, which
        /// SetCurrentMouseOverRectangle clears on each cell change.
        /// </summary>
        private void DrawToolTip(List<SignalModel> signalInfoList)
        {
            if (signalInfoList.Count == 0)
            {
                _toolTip.Hide(this);
                return;
            }
            var stringToShow = new System.Text.StringBuilder();
            if (signalInfoList.Count > 1)
            {
                stringToShow.AppendLine(Strings.WarningSignalsOverlap);
                foreach (var signal in signalInfoList)
                {
                    stringToShow.AppendLine(signal.Signal.sName);
                }
            }
            else
            {
                if (CheckSignalOutOfPgRange(signalInfoList))
                {
                    stringToShow.AppendLine(Strings.WarningOutOfPGRange);
                }
                stringToShow.AppendFormat(Strings.SignalInfo, signalInfoList[0].Signal.sName, 
                    signalInfoList[0].Signal.bBigEndian ? Strings.ByteOrderBigEnd : Strings.ByteOrderLittleEnd,
                    signalInfoList[0].Signal.Link.BitPos, signalInfoList[0].Signal.usBitSize);
            }
            if (_lastTooltipText != stringToShow.ToString())
            {
                _lastTooltipText = stringToShow.ToString();
                _toolTip.SetToolTip(this , _lastTooltipText);
            }
        }

        /// <summary>
        /// A signal counts as out of range when some of its bits found no grid box, or when a
        /// big-endian start lies at or past usLength * 8. A little-endian signal also counts when
        /// its last bit is at or past that limit; with usLength 8, any signal ending at bit 64 or
        /// higher is flagged.
        /// </summary>
        private bool CheckSignalOutOfPgRange(List<SignalModel> signalInfoList)
        {
            if (signalInfoList[0].SignalBitBoxList.Count != signalInfoList[0].Signal.usBitSize ||
                (signalInfoList[0].Signal.bBigEndian && signalInfoList[0].Signal.Link.BitPos >= PgModel.usLength * 8))
            {
                return true;
            }
            if (signalInfoList[0].Signal.bBigEndian)
            {
                return false;
            }
            return BaseRectangles.ToList().FindIndex(
                c => c.Contains(signalInfoList[0].GetLastRectangleFromSignal())) >= (PgModel.usLength * 8);
        }

        private void SetCurrentMouseOverRectangle(Rectangle rectangle)
        {
            if (_currentMouseOverRectangle == rectangle)
            {
                return;
            }
            
            _currentMouseOverRectangle = rectangle; 
            _lastTooltipText = string.Empty;
            _toolTip.Hide(this);
        }

        /// <summary>
        /// Reads the live cursor position instead of event coordinates, so it also works after a
        /// wheel scroll that moves content under a still pointer. Array.Find returns an empty
        /// Rectangle when no cell is hit.
        /// </summary>
        private void CalculateCurrentMouseOverRectangle()
        {
            var clientMousePosition = PointToClient(Control.MousePosition);
            MouseMovePosition = new Point(clientMousePosition.X,
                clientMousePosition.Y - AutoScrollPosition.Y);
            
            var currentRectangle = Array.Find(BaseRectangles, rect => 
                rect.IntersectsWith(new Rectangle(MouseMovePosition, new Size(1, 1))));
            
            SetCurrentMouseOverRectangle(currentRectangle);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            this.ResetMouseEventArgs();
            if (LastPoint == Point.Empty || !MouseMoving)
            {
                LastPoint = e.Location;
            }
            CalculateCurrentMouseOverRectangle();
            MouseMoving = true;

            MouseMovePosition = new Point(e.Location.X, e.Location.Y - AutoScrollPosition.Y);
            ChangeMouseCursor();
            
            // A drag edits a signal only when the view is editable, the button is held after a
            // press that selected a signal, and that signal has at least one box.
            if (!Readonly && !MouseUpClicked && _signalParameter.Count > 0 && MouseDownClicked &&
                SelectedSignalIndex > -1 && _signalParameter[StartPosition.SignalIndex].SignalBitBoxList.Count > 0)
            {
                if (CursorIsHand)
                {
                    // The position before the move is captured so ScrollBySignalMove can restore
                    // it when the view scrolls on this step.
                    var lastBitPos = _signalParameter[SelectedSignalIndex].Signal.Link.BitPos;
                    SetSignalNewBitPosition();
                    ScrollBySignalMove(lastBitPos);
                }
                else
                {
                    OnChangeSignalSize();
                }
            }
            base.OnMouseMove(e);
        }

        private void ChangeMouseCursor()
        {
            if (MouseDownClicked)
            {
                // User is holding a signal, we should not change the cursor now. 
                // We will update the cursor once the user releases the mouse.
                return;
            }

            if (Readonly)
            {
                Cursor = Cursors.Arrow;
                return;
            }
            if (CheckMouseOverSignalEdge(MouseMovePosition))
            {
                Cursor = Cursors.VSplit;
                return;
            }
            if (CheckMouseOverSignal(MouseMovePosition))
            {
                Cursor = Cursors.Hand;
                return;
            }
            Cursor = Cursors.Arrow;
        }

        #endregion

        #region KeyboardAction

        /// <summary>
        /// PageUp and PageDown scroll by one row, not a page; PageUp near the top snaps to 0.
        /// Delete unregisters and removes the selected signal and then notifies the owner form.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            EditPg ownerForm = (EditPg) Parent;
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    if (SelectedSignalIndex != -1 && !Readonly)
                    {
                        _signalParameter[SelectedSignalIndex].UnregisterSignal();
                        _signalParameter.RemoveAt(SelectedSignalIndex);
                        SelectedSignalIndex = -1;
                        SelectedSignals.Clear();
                        ownerForm?.RaiseSignalDeleted();
                    }
                    break;
                case Keys.PageUp:
                    if (Math.Abs(AutoScrollPosition.Y) < BIT_HEIGHT)
                    {
                        AutoScrollPosition = new Point(0, 0);
                        return;
                    }
                    AutoScrollPosition = new Point(
                        Math.Abs(AutoScrollPosition.X),
                        Math.Abs(AutoScrollPosition.Y + BIT_HEIGHT));
                    break;
                case Keys.PageDown:
                    AutoScrollPosition = new Point(
                        Math.Abs(AutoScrollPosition.X), Math.Abs(AutoScrollPosition.Y - BIT_HEIGHT));
                    break;
                case Keys.End:
                    SetViewToLastSignal();
                    break;
                case Keys.Home:
                    AutoScrollPosition = new Point(0);
                    break;
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Scrolls so the signal with the highest BitPos (the first one on a tie) has its lowest
        /// box at the bottom of the view. For little endian that is the last box, and for big
        /// endian the first, since big-endian signals run upward. Negative targets clamp to the
        /// top, and the selection is cleared.
        /// </summary>
        private void SetViewToLastSignal()
        {
            if (_signalParameter.Count == 0)
            {
                return;
            }
            var maxBitPos = _signalParameter.Max(c => c.Signal.Link.BitPos);
            var index = _signalParameter.FindIndex(c => c.Signal.Link.BitPos == maxBitPos);
            int yPos;
            if (!_signalParameter[index].Signal.bBigEndian)
            {
                var bitIndex = _signalParameter[index].SignalBitBoxList.Count - 1;
                yPos = _signalParameter[index].SignalBitBoxList[bitIndex].Bit.Bottom - Size.Height;
            }
            else
            {
                yPos = _signalParameter[index].SignalBitBoxList[0].Bit.Bottom - Size.Height;
            }
            Point autoScrollPos = yPos < 0
                ? new Point(Math.Abs(AutoScrollPosition.X), 0)
                : new Point(Math.Abs(AutoScrollPosition.X), yPos);
            SelectedSignals.Clear();
            AutoScrollPosition = autoScrollPos;
        }

        #endregion

        /// <summary>
        /// Fires every 20 ms and repaints, so model and selection changes become visible without
        /// explicit invalidation.
        /// </summary>
        private void MV_timer_Tick(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Column width follows the new control width, and the grid is rebuilt from a cleared box
        /// list when initialization has already run. InitializeRectangles is reset so the next
        /// paint maps every signal onto the new boxes, replacing the references into the old list.
        /// </summary>
        public void OnResizeWindow()
        {
            InitializeRectangles = false;
            BitWidth = (Size.Width / 8) - 2;
            ClipBufferBottom = Size.Height + (BIT_HEIGHT * 2);
            AutoScrollMinSize = new Size(Size.Width - PgGraphicHelper.ScrollbarSize, AutoScrollMinSize.Height);
            _bitBoxList.Clear();
            foreach (var model in _signalParameter)
            {
                model.BitWidth = BitWidth;
            }
            if (InitializeDone)
            {
                GenerateGrid();
            }
            Invalidate();
        }

        /// <summary>
        /// Scrolling moves content under a still pointer, so the hovered cell is recalculated
        /// before the scroll is applied.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            CalculateCurrentMouseOverRectangle();
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// When the pointer passes 10 pixels below the visible area, the view scrolls down one row;
        /// above the visible top it scrolls up one row, or to 0 when less than one row remains. On
        /// either scroll, BitPos is restored to the value from before this move and the boxes are
        /// recomputed, so the signal does not jump on the scroll step. The setter takes positive
        /// offsets while the getter returns negative ones, hence the Math.Abs calls.
        /// </summary>
        private void ScrollBySignalMove(ushort lastBitPos)
        {
            if (MouseMovePosition.Y > Size.Height - AutoScrollPosition.Y + 10)
            {
                AutoScrollPosition = new Point(
                    Math.Abs(AutoScrollPosition.X), Math.Abs(AutoScrollPosition.Y - BIT_HEIGHT));
                _signalParameter[SelectedSignalIndex].Signal.Link.BitPos = lastBitPos;
                SignalBitPosChanged = true;
                _signalParameter[StartPosition.SignalIndex].SignalPositionChanged(_signalParameter[StartPosition.SignalIndex].Signal.bBigEndian ?
                    GetNewBitBoxListBigEndian(StartPosition.SignalIndex) :
                    GetNewBitBoxListLittleEndian(StartPosition.SignalIndex));
            }
            else if (MouseMovePosition.Y < Math.Abs(AutoScrollPosition.Y))
            {
                if (AutoScrollPosition.Y == 0)
                {
                    return;
                }
                if (Math.Abs(AutoScrollPosition.Y) < BIT_HEIGHT)
                {
                    AutoScrollPosition = new Point(0, 0);
                    return;
                }
                AutoScrollPosition = new Point(
                    Math.Abs(AutoScrollPosition.X),
                    Math.Abs(AutoScrollPosition.Y + BIT_HEIGHT));
                _signalParameter[SelectedSignalIndex].Signal.Link.BitPos = lastBitPos;
                SignalBitPosChanged = true;
                _signalParameter[StartPosition.SignalIndex].SignalPositionChanged(_signalParameter[StartPosition.SignalIndex].Signal.bBigEndian ? 
                    GetNewBitBoxListBigEndian(StartPosition.SignalIndex) : 
                    GetNewBitBoxListLittleEndian(StartPosition.SignalIndex));
            }
        }

        /// <summary>
        /// The start grab zone is the rightmost EDGE_WIDTH pixels of the first box, and the end
        /// zone is the leftmost pixels of the last box. A start zone match takes priority over any
        /// end zone match. Among several matching signals, the selected one is preferred, otherwise
        /// the first found, and the result becomes CurrentSignalToBeResized.
        /// </summary>
        private bool CheckMouseOverSignalEdge(Point mousePosition)
        {
            var lastBitOverlappingSignals = new List<SignalModel>();
            var firstBitOverlappingSignals = new List<SignalModel>();
            foreach (var signal in _signalParameter)
            {
                var firstSignalRectangle = signal.GetFirstRectangleFromSignal();
                var resizableFromStartRectangle = new Rectangle(firstSignalRectangle.Right - EDGE_WIDTH, 
                    signal.GetFirstRectangleFromSignal().Top, EDGE_WIDTH, BIT_HEIGHT);
                if (resizableFromStartRectangle.Contains(mousePosition))
                {
                    firstBitOverlappingSignals.Add(signal);
                }
                else if (new Rectangle(signal.GetLastRectangleFromSignal().Left, 
                        signal.GetLastRectangleFromSignal().Top, EDGE_WIDTH, BIT_HEIGHT).Contains(mousePosition))
                {
                    lastBitOverlappingSignals.Add(signal);
                }
            }
            SignalModel selectedSignal = null;
            if (SelectedSignals.Count > 0)
            {
                selectedSignal = SelectedSignals[0];
            }
            if (firstBitOverlappingSignals.Count > 0)
            {
                CursorOnSignalEnd = false;
                CurrentSignalToBeResized = firstBitOverlappingSignals.Contains(selectedSignal)
                    ? selectedSignal
                    : firstBitOverlappingSignals[0];
                return true;
            }
            if (lastBitOverlappingSignals.Count > 0)
            {
                CursorOnSignalEnd = true;
                CurrentSignalToBeResized = lastBitOverlappingSignals.Contains(selectedSignal)
                    ? selectedSignal
                    : lastBitOverlappingSignals[0];
                return true;
            }

            CurrentSignalToBeResized = null;
            return false;
        }

        private bool CheckMouseOverSignal(Point mousePosition)
        {
            return _signalParameter.Exists(signal =>
                signal.SignalBitBoxList.Exists(c =>
                    c.Bit.Contains(mousePosition)));
        }

        /// <summary>
        /// Only bits up to the highest one any signal uses are scanned. With no signals the bound
        /// is 0, so only box 0 is checked.
        /// </summary>
        private void DrawOverlapSignals(Graphics g)
        {
            var highestBitUtilized = 0;
            foreach (var signal in _signalParameter)
            {
                highestBitUtilized = Math.Max(signal.Signal.Link.BitPos + signal.Signal.usBitSize - 1, highestBitUtilized);
            }

            for (var index = 0; index <= highestBitUtilized && index < _bitBoxList.Count; index++)
            {
                BitBox bit = _bitBoxList[index];
                if (bit.GetSignalCountInBitBox() > 1)
                {
                    g.FillRectangle(CustomHatchBrush, bit.Bit);
                }
            }
        }

        #endregion

        /// <summary>
        /// Selects the wrapper whose signal is the same object as item; RaiseSelectionChanged is
        /// not called here, so the owner form is not notified.
        /// </summary>
        public void SetSelectionFromTreeTableView(ConfigSignal item)
        {
            if (item == null)
            {
                return;
            }
            int tempIndex = _signalParameter.FindIndex(c => c.Signal == item);
            if (tempIndex <= -1 || tempIndex > _signalParameter.Count - 1)
            {
                return;
            }
            SelectedSignalIndex = tempIndex;
            SelectedSignals.Clear();
            SelectedSignals.Add(_signalParameter[tempIndex]);
        }

        public void RaiseSelectionChanged()
        {
            EditPg ownerForm = ParentForm as EditPg;
            if (SelectedSignalIndex >= 0)
            {
                ownerForm?.RaiseSelectionChanged(SelectedSignalIndex);
            }
        }

        /// <summary>
        /// Order matters: an out-of-range selection is cleared first, wrappers are then reordered
        /// to match PgModel, the selected signal's boxes are recomputed at its new index, and the
        /// PG size is pushed to the boxes. Finally, positioning is re-enabled for the next paint.
        /// </summary>
        public void OnPgListModelChanged()
        {
            if (SelectedSignalIndex >= _signalParameter.Count)
            {
                SelectedSignalIndex = -1;
            }
            CheckConsistency();
            if (SelectedSignalIndex > -1)
            {
                OnSignalBitLengthChanged();
            }
            RaisePgSizeChanged();
            InitializeRectangles = false;
        }

        /// <summary>
        /// Every box holds the same byte size, so comparing the first box is enough to decide
        /// whether all need updating.
        /// </summary>
        private void RaisePgSizeChanged()
        {
            if (_bitBoxList.Count == 0)
            {
                return;
            }

            if (_bitBoxList[0].PgByteSize != PgModel.usLength)
            {
                foreach (var bitBox in _bitBoxList)
                {
                    bitBox.PgByteSize = PgModel.usLength;
                }
            }
        }

        private void OnSignalBitLengthChanged()
        {
            _signalParameter[SelectedSignalIndex].SignalPositionChanged(_signalParameter[SelectedSignalIndex].Signal.bBigEndian ?
                GetNewBitBoxListBigEndian(SelectedSignalIndex) :
                GetNewBitBoxListLittleEndian(SelectedSignalIndex));
        }

        /// <summary>
        /// Clears all wrappers, boxes and selections and resets InitializeDone, so the next paint
        /// rebuilds everything from PgModel; the selected index is reset only when it pointed at
        /// the last signal.
        /// </summary>
        public void RaiseSignalListChanged()
        {
            if (SelectedSignalIndex == _signalParameter.Count - 1)
            {
                SelectedSignalIndex = -1;
            }
            _signalParameter.Clear();
            _bitBoxList.Clear();
            SelectedSignals.Clear();
            InitializeDone = false;
            InitializeRectangles = false;
        }

        /// <summary>
        /// Walks the wrappers and swaps each mismatched position with the wrapper whose signal
        /// PgModel lists there, so indices match PgModel.SignalList. PgModel.SignalList must have
        /// at least as many entries as _signalParameter. The selected index is then looked up again
        /// by reference.
        /// </summary>
        private void CheckConsistency()
        {
            for (var index = 0; index < _signalParameter.Count; index++)
            {
                if (_signalParameter[index].Signal != PgModel.SignalList[index])
                {
                    SwapSignal(index);
                }
            }
            if (SelectedSignals.Count == 1)
            {
                SelectedSignalIndex = _signalParameter.FindIndex(c => c == SelectedSignals[0]);
            }
        }

        /// <summary>
        /// When no wrapper holds the signal PgModel lists at index1, nothing is swapped.
        /// </summary>
        private void SwapSignal(int index1)
        {
            if (index1 < 0)
            {
                return;
            }
            var requiredSignal = PgModel.SignalList[index1];
            var index2 = _signalParameter.FindIndex(c => c.Signal == requiredSignal);
            if (index2 < 0)
            {
                return;
            }
            var temp = _signalParameter[index2];
            var temp2 = _signalParameter[index1];
            _signalParameter[index1] = temp;
            _signalParameter[index2] = temp2;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MemoryView));
            PG_timer = new Timer(components);
            SuspendLayout();
            PG_timer.Enabled = true;
            PG_timer.Interval = 20;
            PG_timer.Tick += new EventHandler(MV_timer_Tick);
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "MemoryView";
            Load += new EventHandler(MemoryView_Load);
            ResumeLayout(false);
        }
    }
}
