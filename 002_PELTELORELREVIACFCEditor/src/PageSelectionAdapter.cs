/*
 * Shows the pages of the host's implementation object as rows of an owner-drawn ListView and keeps
 * that view and the model in step. Rows are built in Common.GetPages order, and each row's Tag
 * holds its page id. The Handle* methods keep rows current as items are added, changed or removed.
 * Row selection is cached lazily and pushed to Host.SelectedPageIds on every change, while the
 * Select overloads map model positions back to rows. Dragging, dropping and the nested clipboard,
 * delete and reorder executors turn user actions into undoable host actions, remapping connection
 * pins when inserted elements receive new pin ids. During a drag, OnDragOver only records a scroll
 * direction; the scrolling itself happens when HandleTimer is called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Drives one page-list ListView for one host; both are fixed in the constructor.
    /// </summary>
    internal class PageSelectionAdapter
    {
        /// <summary>
        /// A constant false; the input-assistant members below return empty results.
        /// </summary>
        public bool IsInputAssistantEnabled { get { return false; } }

        /// <summary>
        /// Lazily built array of selected page ids; null means stale. The SelectedPageIds getter
        /// rebuilds it, and OnItemSelectionChanged, SelectPages and Clear reset it.
        /// </summary>
        private long[] _cachedSelection;
        /// <summary>
        /// True only while OnItemSelectionChanged pushes the selection to the host, so a host that
        /// writes SelectedPageIds back during that call does not re-enter Select.
        /// </summary>
        private bool _inSelectionChanged;
        /// <summary>
        /// Win32 vertical-scroll message; HandleTimer sends it with one of the two line codes below
        /// as wParam, scrolling the list by one line.
        /// </summary>
        private const int WM_VSCROLL = 0x115;
        private const int SB_LINEUP = 0;
        private const int SB_LINEDOWN = 1;

        /// <summary>
        /// Native SendMessage, used only by HandleTimer to scroll the list while a drag hovers near
        /// an edge.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Pending auto-scroll: -1 means none; otherwise SB_LINEUP or SB_LINEDOWN, set by
        /// OnDragOver and consumed by HandleTimer.
        /// </summary>
        private int _scrollDirection = -1;
        /// <summary>
        /// Backing field for the lazily created ListViewInsertionMark property.
        /// </summary>
        private ListViewInsertionMark _listViewInsertionMark;

        /// <summary>
        /// Both arguments are required. Event handlers are wired before the command executors are
        /// created, and every executor keeps a back reference to this adapter.
        /// </summary>
        internal PageSelectionAdapter(IHost host, ListView pageSelectionListView)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }
            if (pageSelectionListView == null)
            {
                throw new ArgumentNullException("pageSelectionListView");
            }

            Host = host;
            // The message-change subscription is made only for a CFCEditor host, the same type
            // check OnDrawItem uses before looking up page messages.
            if (Host is CFCEditor)
            {
                ((CFCEditor)Host).MessageIndicationController.MessagesModified += OnMessageIndicationControllerMessagesModified;
            }

            ListView = pageSelectionListView;
            ListView.DrawItem += OnDrawItem;
            ListView.DragDrop += OnDragDrop;
            ListView.DragOver += OnDragOver;
            ListView.DragLeave += OnDragLeave;
            ListView.ItemDrag += OnItemDrag;
            ListView.ItemSelectionChanged += OnItemSelectionChanged;
            ListView.MouseUp += OnMouseUp;
            ListView.SizeChanged += OnSizeChanged;

            // Cut is built on the Copy and Delete executors, so all of them must exist before any
            // command runs; creating them here ensures that.
            CutExecutor = new CutExecutorImpl(this);
            CopyExecutor = new CopyExecutorImpl(this);
            PasteExecutor = new PasteExecutorImpl(this);
            DeleteExecutor = new DeleteExecutorImpl(this);
            MoveUpExecutor = new MoveUpExecutorImpl(this);
            MoveDownExecutor = new MoveDownExecutorImpl(this);
            SendToFrontExecutor = new SendToFrontExecutorImpl(this);
            SendToBackExecutor = new SendToBackExecutorImpl(this);
        }

        /// <summary>
        /// Repaints every row so the message underlines drawn by DrawMessageIndication match the
        /// current messages.
        /// </summary>
        private void OnMessageIndicationControllerMessagesModified(object sender, EventArgs e)
        {
            ListView.Invalidate();
        }

        internal IHost Host { get; private set; }

        internal ListView ListView { get; private set; }

        /// <summary>
        /// Created on first use against ListView, which the constructor assigns before any handler
        /// can reach this property.
        /// </summary>
        internal ListViewInsertionMark ListViewInsertionMark
        {
            get
            {
                if (_listViewInsertionMark == null)
                {
                    _listViewInsertionMark = new ListViewInsertionMark(ListView);
                }
                return _listViewInsertionMark;
            }
        }

        internal ICommandExecutor CutExecutor { get; private set; }

        internal ICommandExecutor CopyExecutor { get; private set; }

        internal ICommandExecutor PasteExecutor { get; private set; }

        internal ICommandExecutor DeleteExecutor { get; private set; }

        internal ICommandExecutor MoveUpExecutor { get; private set; }

        internal ICommandExecutor MoveDownExecutor { get; private set; }

        internal ICommandExecutor SendToFrontExecutor { get; private set; }

        internal ICommandExecutor SendToBackExecutor { get; private set; }


        /// <summary>
        /// True when the list or any child control holds keyboard focus.
        /// </summary>
        internal bool IsFocused
        {
            get
            {
                return ListView.ContainsFocus;
            }
        }

        /// <summary>
        /// Rebuilds all rows from the model and restores a selection. If exactly one row was
        /// selected and its index still exists, that index is reselected; otherwise the first row
        /// is selected. Example: with row 1 selected among three pages, a reload to two pages keeps
        /// row 1, while a reload to one page selects row 0. An empty model leaves nothing selected.
        /// </summary>
        internal void Reload()
        {
            // Read before Clear, because clearing the rows drops the selection.
            int selectedPageIndex = this.SingleSelectedPageIndex;
            ListView.Items.Clear();

            try
            {
                // Suspends repainting during the rebuild; the finally resumes it even if reading
                // pages throws.
                ListView.BeginUpdate();

                int index = 0;
                foreach (ICFCPage page in Common.GetPages(Host.ImplementationObject))
                {
                    InsertItem(index++, page);
                }
            }
            finally
            {
                ListView.EndUpdate();
            }

            if (ListView.Items.Count > 0)
            {
                if ((selectedPageIndex >= 0) && (selectedPageIndex < ListView.Items.Count))
                {
                    ListView.Items[selectedPageIndex].Selected = true;
                    ListView.Items[selectedPageIndex].Focused = true;
                }
                else
                {
                    ListView.Items[0].Selected = true;
                    ListView.Items[0].Focused = true;
                }
            }
        }

        /// <summary>
        /// Meant to be called repeatedly, such as from a timer. Each call scrolls at most one line
        /// and then clears the request, so scrolling continues only while OnDragOver keeps setting
        /// a direction.
        /// </summary>
        internal void HandleTimer()
        {
            if (_scrollDirection != -1)
            {
                SendMessage(ListView.Handle, PageSelectionAdapter.WM_VSCROLL, (IntPtr)_scrollDirection, IntPtr.Zero);
                _scrollDirection = -1;
            }
        }

        /// <summary>
        /// Accepts two kinds of data: a toolbox page element, which is always copied, or items
        /// stored under the "CFC_PageSelectionAdapter" format, which are moved unless KeyState bit
        /// 8 (the Ctrl key) is down. Anything else is refused. The handler also places the
        /// insertion mark and decides whether to auto-scroll.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            ItemType itemType = Host.ToolBoxItemFromDataObject(e.Data);
            ICFCItem[] items = Host.ExtractFromDataObject(e.Data, "CFC_PageSelectionAdapter");
            // Neither a toolbox page nor any extractable items: the drop is refused and the mark
            // hidden.
            if ((itemType != ItemType.PageElement) && ((items == null) || (items.Length == 0)))
            {
                e.Effect = DragDropEffects.None;
                ListViewInsertionMark.Index = -1;
                return;
            }

            if (itemType == ItemType.PageElement)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else if ((e.KeyState & 8) != 0)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.Move;
            }

            Point mouseClientCoords = ListView.PointToClient(new Point(e.X, e.Y));
            // A negative nearest index leaves AppearsAfterItem as it was and, once assigned to
            // Index, hides the mark.
            int nearestIndex = ListViewInsertionMark.NearestIndex(mouseClientCoords);
            if (nearestIndex >= 0)
            {
                Rectangle bounds = ListView.GetItemRect(nearestIndex);
                // Compares the cursor with the row's vertical midpoint. Example: a row with Top 40
                // and Height 30 has its midpoint at 55, so Y=60 places the mark after the row and
                // Y=50 places it before.
                if (mouseClientCoords.Y > bounds.Top + bounds.Height / 2)
                {
                    ListViewInsertionMark.AppearsAfterItem = true;
                }
                else
                {
                    ListViewInsertionMark.AppearsAfterItem = false;
                }
            }
            ListViewInsertionMark.Index = nearestIndex;

            // The auto-scroll zones are one font height tall at the top and bottom. Example: with
            // font height 13 and client height 200, Y≤13 requests a scroll up, Y≥187 a scroll
            // down, and anything between cancels the request.
            if (mouseClientCoords.Y <= ListView.Font.Height)
            {
                _scrollDirection = PageSelectionAdapter.SB_LINEUP;
            }
            else if (mouseClientCoords.Y >= (ListView.ClientSize.Height - ListView.Font.Height))
            {
                _scrollDirection = PageSelectionAdapter.SB_LINEDOWN;
            }
            else
            {
                _scrollDirection = -1;
            }
        }

        /// <summary>
        /// Clears the mark and any pending scroll so a drag that leaves the list leaves no trace.
        /// </summary>
        private void OnDragLeave(object sender, EventArgs e)
        {
            ListViewInsertionMark.Index = -1;
            _scrollDirection = -1;
        }

        /// <summary>
        /// Starts dragging the selected pages, but only if the host allows modification. A
        /// PagesClipboardContentCollector visits the model to gather the items, and DoDragDrop
        /// blocks until the drop finishes. If the drop reports Move, the original pages are
        /// removed. The drop's inserts and the removal all run between BeginCompoundAction and
        /// EndCompoundAction, and the finally closes the pair and restores the cursor even if the
        /// drag throws.
        /// </summary>
        private void OnItemDrag(object sender, ItemDragEventArgs e)
        {
            if (!Host.AttemptToModify())
            {
                return;
            }

            // Captured before the drag because a drop onto this same list replaces the selection
            // with the inserted pages, which would make SelectedPageIds name the copies.
            long[] selectedPages = SelectedPageIds;
            PagesClipboardContentCollector pagesClipboardContentCollector = new PagesClipboardContentCollector(this);
            Host.ImplementationObject.Accept(pagesClipboardContentCollector);
            IDataObject dataObject = Host.CreateDataObject(pagesClipboardContentCollector.ItemsToCopy, "CFC_PageSelectionAdapter");
            try
            {
                Host.BeginCompoundAction();
                ListView.Cursor = Cursors.WaitCursor;
                if (ListView.DoDragDrop(dataObject, DragDropEffects.Move | DragDropEffects.Copy) == DragDropEffects.Move)
                {
                    // Removes the source pages by the ids captured before the drag.
                    Host.PerformAction(new RemoveAction(Host, selectedPages, true, false), true, false, true);
                }
            }
            finally
            {
                ListView.Cursor = Cursors.Default;
                Host.EndCompoundAction();
            }
        }

        /// <summary>
        /// Converts the insertion mark into a row index for insertion. If rows exist but no mark is
        /// shown, the drop is refused. "After" or an empty list adds one: mark after row 2 gives 3,
        /// and an empty list turns -1 into 0.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            ItemType itemType = Host.ToolBoxItemFromDataObject(e.Data);
            ICFCItem[] items = Host.ExtractFromDataObject(e.Data, "CFC_PageSelectionAdapter");

            int index = ListViewInsertionMark.Index;
            if (index < 0 && ListView.Items.Count > 0)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            if (ListViewInsertionMark.AppearsAfterItem || (ListView.Items.Count == 0))
            {
                index++;
            }

            // A toolbox page creates a new empty page at the drop index and selects it.
            if ((itemType == ItemType.PageElement) && Host.AttemptToModify())
            {
                ICFCPage page = InsertPage(index);
                Select(new long[] { page.Id }, true);
            }
            else if ((items != null) && Host.AttemptToModify())
            {
                // Connections are set aside for the end; every other item keeps its order in the
                // queue because each page is followed by its elements.
                LQueue<ICFCItem> pageElements = new LQueue<ICFCItem>();
                LList<ICFCConnection> connections = new LList<ICFCConnection>();
                foreach (ICFCItem item in items)
                {
                    if (item is ICFCConnection)
                    {
                        connections.Add((ICFCConnection)item);
                    }
                    else
                    {
                        pageElements.Enqueue(item);
                    }
                }

                // Turns the row index into a position in ImplementationObject.Items. The two
                // differ because elements are inserted into Items right after their page, as the
                // i++ below shows. The default is the end of Items; if the drop row exists, its
                // page's Items position is used, so inserted pages land before that page.
                int i = Host.ImplementationObject.Items.Count;
                if (index < this.ListView.Items.Count)
                {
                    ListViewItem listViewItem = this.ListView.Items[index];
                    int sibling = Host.ImplementationObject.Items.IndexOf((long)listViewItem.Tag);
                    if (sibling >= 0)
                    {
                        i = sibling;
                    }
                }
                // Maps a pin id from the dragged data to the id the pin has after AddAction, for
                // every pin whose id changed on insertion. Connections use this map to find their
                // pins.
                LDictionary<long, long> rerouting = new LDictionary<long, long>();
                LList<long> insertedPages = new LList<long>();
                while (pageElements.Count > 0)
                {
                    // A queued item that is neither a page nor an element following a page is
                    // dequeued here and not inserted.
                    ICFCPage insertedPage = pageElements.Dequeue() as ICFCPage;
                    if (insertedPage != null)
                    {
                        Host.PerformAction(new AddAction(Host, insertedPage, i++, true, false), true, false, true);
                        insertedPages.Add(insertedPage.Id);
                        // The page as found in the model after the add; the elements that follow
                        // are assigned to it as their owning page.
                        ICFCPage rangeOwner = Host.ImplementationObject.Find(insertedPage.Id) as ICFCPage;
                        Debug.Assert(rangeOwner != null);
                        // Consumes the run of elements that directly follows the page; the first
                        // non-element ends the run and is left for the outer loop.
                        while (pageElements.Count > 0)
                        {
                            if (!(pageElements.Peek() is ICFCElement2))
                            {
                                break;
                            }
                            ICFCElement2 element = (ICFCElement2)pageElements.Dequeue();
                            // Snapshot of pin ids before insertion: inputs first, then outputs.
                            // Example: two inputs and one output give slots 0 and 1 for the inputs
                            // and slot 2 for the output.
                            long[] pinIds = new long[element.Inputs.Count + element.Outputs.Count];
                            for (int n = 0; n < element.Inputs.Count; n++)
                            {
                                pinIds[n] = element.Inputs[n].Id;
                            }
                            for (int n = 0; n < element.Outputs.Count; n++)
                            {
                                pinIds[n + element.Inputs.Count] = element.Outputs[n].Id;
                            }
                            // Inserting may assign new pin ids, so the loops below compare each
                            // pin with its snapshot and record only the ids that changed.
                            Host.PerformAction(new AddAction(Host, element, i++, true, false), true, false, true);
                            for (int n = 0; n < element.Inputs.Count; n++)
                            {
                                if (element.Inputs[n].Id != pinIds[n])
                                {
                                    rerouting[pinIds[n]] = element.Inputs[n].Id;
                                }
                            }
                            for (int n = 0; n < element.Outputs.Count; n++)
                            {
                                if (element.Outputs[n].Id != pinIds[n + element.Inputs.Count])
                                {
                                    rerouting[pinIds[n + element.Inputs.Count]] = element.Outputs[n].Id;
                                }
                            }
                            // Ties the inserted element to its page through an undoable action.
                            Host.PerformAction(new SetOwningPageAction(Host, element.Id, rangeOwner.Id), true, false, true);
                        }
                    }
                }
                // For each connection, the routing entry for its id is removed, its endpoints are
                // remapped through the rerouting map (falling back to the old id), and it is added
                // with position -1.
                foreach (ICFCConnection connection in connections)
                {
                    ((ICFCRoutingImplementationObject)Host.ImplementationObject).RoutingPaths.RemoveConnection(Common.CreateCFCRoutingConnection(connection.Id, Host));
                    long sourcePinId = connection.SourcePinId;
                    long destinationPinId = connection.DestinationPinId;
                    long sourcePinId2 = rerouting.ContainsKey(sourcePinId) ? rerouting[sourcePinId] : sourcePinId;
                    long destinationPinId2 = rerouting.ContainsKey(destinationPinId) ? rerouting[destinationPinId] : destinationPinId;
                    ICFCPin newSourcePin = Host.ImplementationObject.Find(sourcePinId2) as ICFCPin;
                    ICFCPin newDestinationPin = Host.ImplementationObject.Find(destinationPinId2) as ICFCPin;
                    Debug.Assert(newSourcePin != null);
                    Debug.Assert(newDestinationPin != null);
                    connection.SourcePin = newSourcePin;
                    connection.DestinationPin = newDestinationPin;
                    Host.PerformAction(new AddAction(Host, connection, -1, true, false), true, false, false);
                }
                // The selection is replaced by the newly inserted pages only.
                DeselectAll();
                Select(insertedPages.ToArray(), true);
            }

            // Runs for every outcome that reaches this point, hiding the mark, stopping
            // auto-scroll and giving focus back to the list.
            ListViewInsertionMark.Index = -1;
            _scrollDirection = -1;
            ListView.Focus();
        }

        /// <summary>
        /// Creates an empty page and inserts it before the page shown at row index. The loop copies
        /// size and margin from each page up to the target. At the target, pageIndex becomes that
        /// page's position in its owning list; past the end, the new page is appended to Items and
        /// takes the last page's size. Example: with pages A, B, C, index 1 copies B's size and
        /// inserts before B, while index 3 copies C's size and appends. Non-positive sizes or
        /// margins fall back to the OptionsHelper defaults, which covers an empty model.
        /// </summary>
        private ICFCPage InsertPage(int index)
        {
            int pageIndex = Host.ImplementationObject.Items.Count;
            Size size = Size.Empty;
            int marginWidth = 0;

            foreach (ICFCPage page in Common.GetPages(Host.ImplementationObject))
            {
                size = page.Bounds.Size;
                marginWidth = page.MarginWidth;
                if (index-- == 0)
                {
                    pageIndex = page.OwningList.IndexOf(page);
                    break;
                }
            }

            if (size.Width <= 0)
            {
                size.Width = OptionsHelper.DefaultPageWidth;
            }

            if (size.Height <= 0)
            {
                size.Height = OptionsHelper.DefaultPageHeight;
            }

            if (marginWidth <= 0)
            {
                marginWidth = OptionsHelper.DefaultMarginWidth;
            }

            ICFCPage newPage = APEnvironment.CreateCFCPage();
            newPage.Name.Text = string.Empty;
            newPage.Description.Text = string.Empty;
            newPage.Bounds = new Rectangle(Point.Empty, size);
            newPage.MarginWidth = marginWidth;
            Host.PerformAction(new AddAction(Host, newPage, pageIndex, true, true), true, false, true);
            return newPage;
        }

        /// <summary>
        /// Owner-draws one row in layers: a white background, a selection fill that depends on
        /// focus, a modification frame or a focus rectangle, a large grey row number, the page name
        /// and, for a CFCEditor host, a message underline.
        /// </summary>
        private void OnDrawItem(object sender, DrawListViewItemEventArgs e)
        {
            Rectangle bounds = ListView.GetItemRect(e.ItemIndex, ItemBoundsPortion.ItemOnly);
            // Shrinks the rectangle by one pixel so outlines drawn on it stay inside the item.
            bounds.Width = bounds.Width - 1;
            bounds.Height = bounds.Height - 1;

            e.Graphics.FillRectangle(Brushes.White, bounds);
            if (e.Item.Selected)
            {
                Color color;
                if (ListView.ContainsFocus)
                {
                    color = PELTELOR.ElreVia.ControlsContrib.Common.ColorHelper.GetVSNetSelectionColor();
                }
                else
                {
                    color = SystemColors.Control;
                }
                using (Brush brush = new SolidBrush(color))
                {
                    e.Graphics.FillRectangle(brush, bounds);
                }
            }

            ICFCPage page = Host.ImplementationObject.Find((long)e.Item.Tag) as ICFCPage;

            // The frame color is picked by the first state that holds, in the order Added,
            // Changed, Deleted, Accepted. A page without a modification frame gets the focus
            // rectangle instead, when the row is focused and the list has focus.
            if ((page != null) && (page is ICFCModification) && ((ICFCModification)page).IsModified)
            {
                Color frameColor = Color.Empty;
                if (((ICFCModification)page).Added)
                {
                    frameColor = Color.Green;
                }
                else if (((ICFCModification)page).Changed)
                {
                    frameColor = Color.Red;
                }
                else if (((ICFCModification)page).Deleted)
                {
                    frameColor = Color.Blue;
                }
                else if (((ICFCModification)page).Accepted)
                {
                    frameColor = Color.Gold;
                }
                using (Pen framePen = new Pen(frameColor, 2.5f))
                {
                    e.Graphics.DrawRectangle(framePen, new Rectangle(bounds.Location, new Size(bounds.Width - 2, bounds.Height - 3)));
                }
            }
            else if (e.Item.Focused && ListView.ContainsFocus)
            {
                e.Graphics.DrawRectangle(SystemPens.Highlight, bounds);
            }

            // The row number is drawn bold at twice the list's font size.
            using (Font font = new Font(ListView.Font.FontFamily, ListView.Font.Size * 2f, FontStyle.Bold))
            {
                // Row indices 0 to 98 (numbers 1 to 99) all measure the text "99", so the number
                // column keeps one width. From index 99 on, the real number is measured. Example:
                // index 5 measures "99", and index 120 measures "121", which widens the column.
                string width = (e.Item.Index < 99 ?
                                "99" :
                                (e.Item.Index + 1).ToString());
                // Adds four pixels of padding to the number column; the name starts another four
                // pixels to the right.
                var indexX = (int)e.Graphics.MeasureString(width, font).Width + 4;
                Rectangle layoutRectangle = new Rectangle(bounds.X, bounds.Y, indexX, bounds.Height);
                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Far;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap;

                String index = String.Format("{0}", e.ItemIndex + 1);
                e.Graphics.DrawString(index, font, Brushes.DarkGray, layoutRectangle, format);

                Rectangle displayBounds = new Rectangle(bounds.X + indexX + 4, bounds.Y, bounds.Width - (indexX) - 4, bounds.Height);
                StringFormat displayFormat = new StringFormat();
                displayFormat.LineAlignment = StringAlignment.Center;
                displayFormat.Alignment = StringAlignment.Near;
                displayFormat.Trimming = StringTrimming.EllipsisCharacter;
                displayFormat.FormatFlags = StringFormatFlags.NoWrap;

                string stDisplayText = string.Empty;
                // Prefers the model's current page name when it differs from the row text, so a
                // rename shows before the row text is refreshed.
                if (page != null && (page.Name.Text != e.Item.Text))
                    stDisplayText = page.Name.Text;
                else        
                    stDisplayText = e.Item.Text;
                e.Graphics.DrawString(stDisplayText, this.ListView.Font, Brushes.Black, displayBounds, displayFormat);

                // Page messages are looked up only for a CFCEditor host, matching the subscription
                // made in the constructor.
                if (Host is CFCEditor && page != null)
                {
                    MessageIndication message = ((CFCEditor)Host).MessageIndicationController.GetPageMessage(page);
                    if (message != null)
                    {
                        DrawMessageIndication(e.Graphics, message, displayFormat, this.ListView.Font, stDisplayText, displayBounds);
                    }
                }
            }
        }

        /// <summary>
        /// Underlines the measured name text to show a page message. Precompile messages get a wavy
        /// line and all others a straight line. Errors and fatal errors are red, warnings blue, and
        /// any other severity draws nothing.
        /// </summary>
        private void DrawMessageIndication(
            Graphics g,
            MessageIndication message,
            StringFormat format,
            Font font,
            string stText,
            Rectangle bounds)
        {
            Rectangle rectMeasured = GetMeasuredDisplayStringRect(
             g,
             format,
             font,
             stText,
             bounds);

            if (message.Precompile && (message.Severity == Severity.Error || message.Severity == Severity.FatalError))
            {
                Common.DrawWavyMessageIndication(g, Pens.Red, rectMeasured);
            }
            else if (!message.Precompile && (message.Severity == Severity.Error || message.Severity == Severity.FatalError))
            {
                Common.DrawLineMessageIndication(g, Pens.Red, rectMeasured);
            }
            else if (message.Precompile && (message.Severity == Severity.Warning))
            {
                Common.DrawWavyMessageIndication(g, Pens.Blue, rectMeasured);
            }
            else if (!message.Precompile && (message.Severity == Severity.Warning))
            {
                Common.DrawLineMessageIndication(g, Pens.Blue, rectMeasured);
            }
        }

        /// <summary>
        /// Lazily splits a string into pieces of maxChunkSize characters, with a shorter last
        /// piece. Example: "abcdefg" with 3 gives "abc", "def", "g"; an empty string gives nothing.
        /// </summary>
        private IEnumerable<string> ChunkUpTo(string str, int maxChunkSize)
        {
            for (int i = 0; i < str.Length; i += maxChunkSize)
                yield return str.Substring(i, Math.Min(maxChunkSize, str.Length - i));
        }

        /// <summary>
        /// Estimates the rectangle covered by the drawn text. GDI+ accepts at most 32 measurable
        /// character ranges per call, so the text is measured 32 characters at a time, one range
        /// per character. The first character's bounds give the location and height, and every
        /// later character adds its width. Each chunk is measured against the same bounds, so only
        /// widths are taken from later chunks. With more than three chunks, three times the last
        /// measured character width is added. Example: 100 characters make four chunks, so the
        /// width grows by three more character widths. Empty text returns bounds unchanged.
        /// </summary>
        private Rectangle GetMeasuredDisplayStringRect(
            Graphics g,
            StringFormat format,
            Font font,
            string stText,
            Rectangle bounds)
        {
            Rectangle rect = Rectangle.Empty;

            // Works on a clone so setting character ranges does not alter the caller's display
            // format.
            var drawFormat = format.Clone() as StringFormat;

            var chunks = ChunkUpTo(stText, 32);
            var k = 0;
            var chunkWidth = 0;
            foreach (var chunk in chunks)
            {
                var characterRanges = new List<CharacterRange>();
                for (int i = 0; i < chunk.Length; i++)
                {
                    characterRanges.Add(new CharacterRange(i, 1));
                }
                drawFormat.SetMeasurableCharacterRanges(characterRanges.ToArray());

                var regions = g.MeasureCharacterRanges(chunk, font, bounds, drawFormat);
                foreach (Region r in regions)
                {
                    var rectangle = Rectangle.Round(r.GetBounds(g));
                    if (rect.IsEmpty)
                    {
                        rect = rectangle;
                    }
                    else
                    {
                        rect.Width += rectangle.Width;
                        chunkWidth = rectangle.Width;
                    }
                }
                k++;
            }
            if (k > 3)
            {
                rect.Width += 3 * chunkWidth;
            }

            if (rect.IsEmpty)
            {
                return bounds;
            }

            // Two extra pixels of height put the underline just below the glyphs.
            rect.Height += 2;
            return rect;
        }

        /// <summary>
        /// Every row's Tag is the page id as a long; GetPageIndex, OnDrawItem, SelectedPageIds and
        /// the drop code all cast Tag back to long.
        /// </summary>
        private ListViewItem InsertItem(int index, ICFCPage page)
        {
            ListViewItem item = new ListViewItem(page.Name.Text, (int)ImageType.Page);
            item.ToolTipText = GetToolTipText(page);
            item.Tag = page.Id;
            this.ListView.Items.Insert(index, item);
            return item;
        }

        /// <summary>
        /// Refreshes the row's text, tooltip and id, then recomputes the column width through
        /// OnSizeChanged.
        /// </summary>
        private ListViewItem ChangeItem(int index, ICFCPage page)
        {
            ListViewItem item = this.ListView.Items[index];
            item.Text = page.Name.Text;
            item.ToolTipText = GetToolTipText(page);
            item.Tag = page.Id;
            this.OnSizeChanged(this, EventArgs.Empty);
            return item;
        }

        /// <summary>
        /// Builds a two-line tooltip of name and description, using Strings placeholders for empty
        /// parts. Example: an empty name and the description "X" give NoPageName, a CR/LF, then
        /// "X". A null page gives an empty string.
        /// </summary>
        private static string GetToolTipText(ICFCPage page)
        {
            if (page == null)
            {
                return string.Empty;
            }
            string pageName;
            if (!string.IsNullOrEmpty(page.Name.Text))
            {
                pageName = page.Name.Text;
            }
            else
            {
                pageName = Strings.NoPageName;
            }

            string pageDescription;
            if (!string.IsNullOrEmpty(page.Description.Text))
            {
                pageDescription = page.Description.Text;
            }
            else
            {
                pageDescription = Strings.NoPageDescription;
            }

            return string.Format("{0}\r\n{1}", pageName, pageDescription);
        }

        private void RemoveItem(int index)
        {
            this.ListView.Items.RemoveAt(index);
        }

        /// <summary>
        /// Looks the page up first in model page order and then among the rows by Tag, so a page
        /// that Common.GetPages no longer yields can still be found by its row. Returns -1 when
        /// neither matches.
        /// </summary>
        private int GetPageIndex(ICFCPage page)
        {
            int index = 0;
            foreach (ICFCPage current in Common.GetPages(this.Host.ImplementationObject))
            {
                if (page.Id == current.Id)
                {
                    return index;
                }
                index++;
            }
            index = 0;
            foreach (ListViewItem item in this.ListView.Items)
            {
                if (page.Id == (long)item.Tag)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Only page additions create rows, inserted at the page's model position; other items are
        /// ignored here.
        /// </summary>
        internal void HandleItemAdded(CFCItemEventArgs e)
        {
            ICFCPage page = e.Item as ICFCPage;
            if (page != null)
            {
                int pageIndex = this.GetPageIndex(page);
                if (pageIndex >= 0)
                {
                    this.InsertItem(pageIndex, page);
                }
            }
        }

        /// <summary>
        /// Walks up the ownership chain from the changed item, for example pin to element to page,
        /// and refreshes the row of the first page reached. The else-if returns before the loop
        /// step reads OwningList.Owner, so a chain that ends without a page stops without error.
        /// </summary>
        internal void HandleItemChanged(CFCItemChangedEventArgs e)
        {
            for (ICFCItem owner = e.Item; owner != null; owner = (owner.OwningList.Owner as ICFCItem))
            {
                if (owner is ICFCPage)
                {
                    int pageIndex = this.GetPageIndex((ICFCPage)owner);
                    if (pageIndex >= 0)
                    {
                        this.ChangeItem(pageIndex, (ICFCPage)owner);
                    }
                    break;
                }
                else if (owner.OwningList == null || !(owner.OwningList.Owner is ICFCItem))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Only page removals delete rows; the row is found through GetPageIndex.
        /// </summary>
        internal void HandleItemRemoved(CFCItemEventArgs e)
        {
            ICFCPage page = e.Item as ICFCPage;
            if (page != null)
            {
                int pageIndex = this.GetPageIndex(page);
                if (pageIndex >= 0)
                {
                    this.RemoveItem(pageIndex);
                }
            }
        }

        /// <summary>
        /// Selects, and scrolls to, the page that contains the given position.
        /// </summary>
        internal void HandleCurrentStatementChanged(long currentPositionId)
        {
            Select(currentPositionId, 0);
        }

        /// <summary>
        /// Reports the first selected row as a position made from its page id and sub-position 0,
        /// with length 0. With no selection, position is -1.
        /// </summary>
        internal void GetSelection(out long position, out int length)
        {
            position = -1;
            length = 0;

            foreach (ListViewItem selectedItem in ListView.SelectedItems)
            {
                long id = (long)selectedItem.Tag;
                position = PositionHelper.CombinePosition(id, 0);
                return;
            }
        }

        /// <summary>
        /// Only the position is used; it is passed to the id-array overload with ensureVisible set.
        /// </summary>
        internal void Select(long position, int length)
        {
            Select(new long[] { position }, true);
        }

        /// <summary>
        /// Yields one SourceRange per selected row, each with offset 0.
        /// </summary>
        internal IEnumerable<SourceRange> GetSelection()
        {
            foreach (ListViewItem selectedItem in ListView.SelectedItems)
            {
                long id = (long)selectedItem.Tag;
                yield return new SourceRange(id, 0);
            }
            yield break;
        }

        /// <summary>
        /// A null selection goes to Select(null), which selects no row and so leaves the current
        /// selection unchanged. The sequence is enumerated twice, to count and then to copy, so it
        /// must yield the same items both times.
        /// </summary>
        internal void Select(IEnumerable<SourceRange> selection)
        {
            if (selection == null)
            {
                Select((long[])null, true);
                return;
            }

            int i = 0;
            foreach (var range in selection)
            {
                i++;
            }

            long[] ids = new long[i];
            i = 0;

            foreach (var range in selection)
            {
                ids[i++] = range.Position;
            }
            Select(ids, true);
        }

        /// <summary>
        /// Selects the pages that contain the given positions. Each position is split to its plain
        /// item id, and the page is found by item kind: the page itself, an element's OwningPage, a
        /// text's owning page or element, a connection's source-pin element, or a pin's element. If
        /// at least one row matches, the selection is set to exactly those rows; otherwise it is
        /// left alone. The lowest matching row gets focus and, if ensureVisible is set, is scrolled
        /// into view. BeginUpdate is called only when a row actually changes.
        /// </summary>
        internal void Select(long[] itemIds, bool ensureVisible)
        {
            bool inUpdate = false;
            try
            {
                int nMinSelectedPageIndex = int.MaxValue;
                bool[] selected = new bool[ListView.Items.Count];

                if (itemIds != null)
                {
                    foreach (long id in itemIds)
                    {
                        ICFCPage page;
                        var item = Host.ImplementationObject.Find(id);
                        long pureId = 0;
                        short divId = 0;

                        // Positions combine an item id with a sub-position, as GetSelection does
                        // with CombinePosition(id, 0); only the plain id is used for the lookup.
                        PositionHelper.SplitPosition(id, out pureId, out divId);
                        item = Host.ImplementationObject.Find(pureId);

                        if (item is ICFCPage)
                        {
                            page = (ICFCPage)item;
                        }
                        else if (item is ICFCElement2)
                        {
                            page = ((ICFCElement2)item).OwningPage;
                        }
                        else if ((item is ICFCText) && (item.OwningList != null))
                        {
                            if (item.OwningList.Owner is ICFCPage)
                            {
                                page = (ICFCPage)item.OwningList.Owner;
                            }
                            else if (item.OwningList.Owner is ICFCElement2)
                            {
                                page = ((ICFCElement2)item.OwningList.Owner).OwningPage;
                            }
                            else
                            {
                                page = null;
                            }
                        }
                        else if ((item is ICFCConnection) && (((ICFCConnection)item).SourcePin != null) && (((ICFCConnection)item).SourcePin.OwningList != null) && (((ICFCConnection)item).SourcePin.OwningList.Owner is ICFCElement2))
                        {
                            page = ((ICFCElement2)((ICFCConnection)item).SourcePin.OwningList.Owner).OwningPage;
                        }
                        else if ((item is ICFCPin) && (item.OwningList != null) && (item.OwningList.Owner != null) && (item.OwningList.Owner is ICFCElement2))
                        {
                            page = ((ICFCElement2)item.OwningList.Owner).OwningPage;
                        }
                        else
                        {
                            page = null;
                        }

                        int pageIndex = (page != null) ? GetPageIndex(page) : -1;
                        // Guards against an index from the model lookup that lies beyond the
                        // current rows.
                        if (pageIndex >= 0 && pageIndex < selected.Length)
                        {
                            selected[pageIndex] = true;
                            nMinSelectedPageIndex = Math.Min(nMinSelectedPageIndex, pageIndex);
                        }
                    }
                }

                bool selectionNeeded = false;
                for (int i = 0; i < selected.Length; i++)
                {
                    if (selected[i])
                    {
                        selectionNeeded = true;
                        break;
                    }
                }

                if (selectionNeeded)
                {
                    for (int i = 0; i < ListView.Items.Count; i++)
                    {
                        if (ListView.Items[i].Selected != selected[i])
                        {
                            if (!inUpdate)
                            {
                                ListView.BeginUpdate();
                                inUpdate = true;
                            }
                            ListView.Items[i].Selected = selected[i];
                        }
                    }
                }

                // When nothing matched, the minimum stays int.MaxValue and fails this range check,
                // so focus and scrolling are left alone.
                if ((nMinSelectedPageIndex >= 0) && (nMinSelectedPageIndex < ListView.Items.Count))
                {
                    if (!ListView.Items[nMinSelectedPageIndex].Focused)
                    {
                        ListView.Items[nMinSelectedPageIndex].Focused = true;
                    }
                    if (ensureVisible)
                    {
                        ListView.Items[nMinSelectedPageIndex].EnsureVisible();
                    }
                }
            }
            finally
            {
                if (inUpdate)
                {
                    ListView.EndUpdate();
                }
            }
        }

        internal void BeginUpdate()
        {
            ListView.BeginUpdate();
        }

        internal void EndUpdate()
        {
            ListView.EndUpdate();
        }

        internal IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return null;
        }

        internal void InputAssistantCompleted(string text)
        {
        }

        internal void SetVisible(bool visible)
        {
        }

        internal void EnableVisibilityChangedNotification()
        {
        }

        internal void Dispose()
        {
        }

        internal void Save(bool commit)
        {
        }

        internal void HandleCurrentImplementationObjectReplaced(ICFCImplementationObject implObj, bool changed)
        {
        }

        /// <summary>
        /// Selects every page row without scrolling.
        /// </summary>
        internal void SelectAll()
        {
            LList<long> pageIds = new LList<long>();
            foreach (ICFCPage page in Common.GetPages(Host.ImplementationObject))
            {
                pageIds.Add(page.Id);
            }
            Select(pageIds.ToArray(), false);
        }

        /// <summary>
        /// Clears only the row selection; the model is not touched.
        /// </summary>
        internal void DeselectAll()
        {
            ListView.SelectedItems.Clear();
        }

        internal void AdaptGlobalDisplayMode()
        {
        }

        internal void AdaptOnlineMode()
        {
        }

        /// <summary>
        /// The getter builds the cache from the selected rows' Tag ids, removing duplicates with a
        /// hash set, and then returns that same array until the cache is reset. The setter selects
        /// and scrolls to the given ids, except inside OnItemSelectionChanged.
        /// </summary>
        internal long[] SelectedPageIds
        {
            get
            {
                if (_cachedSelection == null)
                {
                    LHashSet<long> pageSelection = new LHashSet<long>();
                    foreach (ListViewItem item in ListView.Items)
                    {
                        if (item != null && item.Selected)
                        {
                            pageSelection.Add((long)item.Tag);
                        }
                    }
                    _cachedSelection = new long[pageSelection.Count];
                    pageSelection.CopyTo(_cachedSelection);
                }
                return _cachedSelection;
            }

            set
            {
                if (!_inSelectionChanged)
                {
                    Select(value, true);
                }
            }
        }

        /// <summary>
        /// Row indices in the order ListView.SelectedIndices reports them; the setter hands off to
        /// SelectPages.
        /// </summary>
        internal int[] SelectedPageIndices
        {
            get
            {
                LList<int> selectedPageIndices = new LList<int>();
                foreach (int index in ListView.SelectedIndices)
                {
                    selectedPageIndices.Add(index);
                }
                return selectedPageIndices.ToArray();
            }

            set
            {
                SelectPages(value);
            }
        }

        /// <summary>
        /// indices must not be null, since Contains is called on it. Rows before the first matching
        /// index clear the selection and the cache. The first match begins an update and clears
        /// once more, and every match is selected. Example: with four rows and indices {2}, rows 0
        /// and 1 clear, row 2 is selected, and EndUpdate follows. With no match, the selection ends
        /// empty and the list is refreshed.
        /// </summary>
        private void SelectPages(int[] indices)
        {
            bool inUpdate = false;
            try
            {
                for (int i = 0; i < this.ListView.Items.Count; i++)
                {
                    if (!inUpdate && indices.Contains(i))
                    {
                        inUpdate = true;
                        ListView.BeginUpdate();
                        this.ListView.SelectedIndices.Clear();
                    }
                    else if (!inUpdate)
                    {
                        _cachedSelection = null;
                        ListView.SelectedIndices.Clear();
                    }

                    if (indices.Contains(i))
                    {
                        ListView.Items[i].Selected = true;
                    }
                }
            }
            finally
            {
                if (inUpdate)
                {
                    ListView.EndUpdate();
                }
                else
                {
                    ListView.Refresh();
                }
            }
        }

        /// <summary>
        /// Only drops the cached selection so the next read of SelectedPageIds rebuilds it.
        /// </summary>
        internal void Clear()
        {
            _cachedSelection = null;
        }

        /// <summary>
        /// Runs for each row whose selection changes. It resets the cache, pushes the fresh ids to
        /// the host and clears the host's connection caches. The guard flag is reset in the finally
        /// even if the host throws.
        /// </summary>
        private void OnItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                _inSelectionChanged = true;
                _cachedSelection = null;
                Host.SelectedPageIds = SelectedPageIds;
                Host.ClearConnectionCaches();
            }
            finally
            {
                _inSelectionChanged = false;
            }
        }

        /// <summary>
        /// A right click shows the frame's context menu at the click point, in ListView client
        /// coordinates.
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, (Guid[])null, (ContextMenuFilterCallback)null, ListView, new Point(e.X, e.Y));
            }
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            // Makes the single column span the visible width. Example: a width of 200, a scrollbar
            // of 17 and a border of 1 give 200 - 17 - 2 - 3 = 178.
            this.ListView.Columns[0].Width = this.ListView.Width - SystemInformation.VerticalScrollBarWidth - 2 * SystemInformation.BorderSize.Width - 3;
        }

        /// <summary>
        /// The selected index only when exactly one row is selected; otherwise -1. Reload and the
        /// reorder executors depend on this.
        /// </summary>
        private int SingleSelectedPageIndex
        {
            get
            {
                if ((ListView.SelectedIndices != null) && (ListView.SelectedIndices.Count == 1))
                {
                    return ListView.SelectedIndices[0];
                }
                return -1;
            }
        }

        /// <summary>
        /// The row count, used as the page count by the move-down and send-to-back executors.
        /// </summary>
        private int PageCount
        {
            get
            {
                return ListView.Items.Count;
            }
        }

        internal string GetInstancePath(long nPosition)
        {
            return string.Empty;
        }

        internal string GetPreselectedType(long nPosition)
        {
            return string.Empty;
        }

        /// <summary>
        /// Enabled only when both copy and delete are enabled, and offline-only if either is. Do
        /// copies first and deletes second, so the pages are still in the model when the collector
        /// visits it.
        /// </summary>
        private class CutExecutorImpl : ICommandExecutor
        {
            private PageSelectionAdapter _adapter;

            internal CutExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null) throw new ArgumentNullException("adapter");
                _adapter = adapter;
            }

            public bool Can()
            {
                return _adapter.CopyExecutor.Can() && _adapter.DeleteExecutor.Can();
            }
            public bool Is()
            {
                return false;
            }
            public bool OfflineOnly
            {
                get { return _adapter.CopyExecutor.OfflineOnly || _adapter.DeleteExecutor.OfflineOnly; }
            }
            public void Do(Action<IUndoableAction> action)
            {
                _adapter.CopyExecutor.Do(action);
                _adapter.DeleteExecutor.Do(action);
            }
        }

        /// <summary>
        /// Enabled when at least one page is selected. Do gathers the items with the same collector
        /// as dragging and puts them on the clipboard with copy set to true, without issuing any
        /// undoable action.
        /// </summary>
        private class CopyExecutorImpl : ICommandExecutor
        {
            private PageSelectionAdapter _adapter;

            internal CopyExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null) throw new ArgumentNullException("adapter");
                _adapter = adapter;
            }

            public bool Can()
            {
                return _adapter.SelectedPageIds.Length > 0;
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get { return false; }
            }

            public void Do(Action<IUndoableAction> action)
            {
                PagesClipboardContentCollector visitor = new PagesClipboardContentCollector(_adapter);

                _adapter.Host.ImplementationObject.Accept(visitor);

                IDataObject d = _adapter.Host.CreateDataObject(visitor.ItemsToCopy, "CFC_PageSelectionAdapter");
                Clipboard.SetDataObject(d, true);
            }
        }

        /// <summary>
        /// Enabled when the clipboard holds the page format. Pages go to the end of Items, or
        /// before the page when the host has exactly one selected page. Pages, their elements, pin
        /// remapping and connections are handled as in OnDragDrop, but through the action callback.
        /// Each element's OwningPage is assigned directly on the found element, and connections are
        /// added without first removing a routing entry. The selection is not changed.
        /// </summary>
        private class PasteExecutorImpl : ICommandExecutor
        {
            private PageSelectionAdapter _adapter;

            internal PasteExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null) throw new ArgumentNullException("adapter");
                _adapter = adapter;
            }

            public bool Can()
            {
                return Clipboard.ContainsData("CFC_PageSelectionAdapter");
            }
            public bool Is()
            {
                return false;
            }
            public bool OfflineOnly
            {
                get { return true; }
            }
            public void Do(Action<IUndoableAction> action)
            {
                IDataObject d = Clipboard.GetDataObject();
                ICFCItem[] items = _adapter.Host.ExtractFromDataObject(d, "CFC_PageSelectionAdapter");
                if (items == null)
                {
                    return;
                }
                LQueue<ICFCItem> pageElements = new LQueue<ICFCItem>();
                LList<ICFCConnection> connections = new LList<ICFCConnection>();
                foreach (ICFCItem item in items)
                {
                    if (item is ICFCConnection)
                    {
                        connections.Add((ICFCConnection)item);
                    }
                    else
                    {
                        pageElements.Enqueue(item);
                    }
                }
                // Defaults to appending; a single host-selected page that is found in Items moves
                // the insertion point to its position.
                int i = _adapter.Host.ImplementationObject.Items.Count;
                if (_adapter.Host.SelectedPageIds != null && _adapter.Host.SelectedPageIds.Length == 1)
                {
                    int sibling = _adapter.Host.ImplementationObject.Items.IndexOf(_adapter.Host.SelectedPageIds[0]);
                    if (sibling >= 0)
                    {
                        i = sibling;
                    }
                }
                LDictionary<long, long> rerouting = new LDictionary<long, long>();
                LList<long> insertedPages = new LList<long>();
                while (pageElements.Count > 0)
                {
                    ICFCPage insertedPage = pageElements.Dequeue() as ICFCPage;
                    if (insertedPage != null)
                    {
                        action(new AddAction(_adapter.Host, insertedPage, i++, true, false));
                        insertedPages.Add(insertedPage.Id);
                        ICFCPage rangeOwner = _adapter.Host.ImplementationObject.Find(insertedPage.Id) as ICFCPage;
                        Debug.Assert(rangeOwner != null);
                        while (pageElements.Count > 0)
                        {
                            if (!(pageElements.Peek() is ICFCElement2))
                            {
                                break;
                            }
                            ICFCElement2 element = (ICFCElement2)pageElements.Dequeue();
                            long[] pinIds = new long[element.Inputs.Count + element.Outputs.Count];
                            for (int n = 0; n < element.Inputs.Count; n++)
                            {
                                pinIds[n] = element.Inputs[n].Id;
                            }
                            for (int n = 0; n < element.Outputs.Count; n++)
                            {
                                pinIds[n + element.Inputs.Count] = element.Outputs[n].Id;
                            }
                            action(new AddAction(_adapter.Host, element, i++, true, false));
                            for (int n = 0; n < element.Inputs.Count; n++)
                            {
                                if (element.Inputs[n].Id != pinIds[n])
                                {
                                    rerouting[pinIds[n]] = element.Inputs[n].Id;
                                }
                            }
                            for (int n = 0; n < element.Outputs.Count; n++)
                            {
                                if (element.Outputs[n].Id != pinIds[n + element.Inputs.Count])
                                {
                                    rerouting[pinIds[n + element.Inputs.Count]] = element.Outputs[n].Id;
                                }
                            }
                            // Finds the element in the model after insertion and assigns its
                            // owning page directly, not through an undoable action.
                            ICFCElement2 insertedElement = _adapter.Host.ImplementationObject.Find(element.Id) as ICFCElement2;
                            Debug.Assert(insertedElement != null);
                            insertedElement.OwningPage = rangeOwner;
                        }
                    }
                }
                foreach (ICFCConnection connection in connections)
                {
                    long sourcePinId = connection.SourcePinId;
                    long destinationPinId = connection.DestinationPinId;
                    long sourcePinId2 = rerouting.ContainsKey(sourcePinId) ? rerouting[sourcePinId] : sourcePinId;
                    long destinationPinId2 = rerouting.ContainsKey(destinationPinId) ? rerouting[destinationPinId] : destinationPinId;
                    ICFCPin newSourcePin = _adapter.Host.ImplementationObject.Find(sourcePinId2) as ICFCPin;
                    ICFCPin newDestinationPin = _adapter.Host.ImplementationObject.Find(destinationPinId2) as ICFCPin;
                    Debug.Assert(newSourcePin != null);
                    Debug.Assert(newDestinationPin != null);
                    connection.SourcePin = newSourcePin;
                    connection.DestinationPin = newDestinationPin;
                    action(new AddAction(_adapter.Host, connection, -1, true, false));
                }
            }
        }

        /// <summary>
        /// Enabled when at least one page is selected. Do removes all selected pages in one action,
        /// then selects and focuses the row at the previously focused index, clamped to the last
        /// row. Example: with five rows, focus on row 4 and rows 3 and 4 deleted, three rows remain
        /// and row 2 is selected. With no focused row, nothing is selected afterwards.
        /// </summary>
        private class DeleteExecutorImpl : ICommandExecutor
        {
            private PageSelectionAdapter _adapter;

            internal DeleteExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null) throw new ArgumentNullException("adapter");
                _adapter = adapter;
            }

            public bool Can()
            {
                return _adapter.SelectedPageIds.Length > 0;
            }
            public bool Is()
            {
                return false;
            }
            public bool OfflineOnly
            {
                get { return true; }
            }
            public void Do(Action<IUndoableAction> action)
            {
                int index = (_adapter.ListView.FocusedItem != null) ? _adapter.ListView.FocusedItem.Index : -1;
                action(new RemoveAction(_adapter.Host, _adapter.SelectedPageIds, true, false));
                // Items.Count is read after the action has run, so the clamp uses the row count at
                // that point.
                if (index >= _adapter.ListView.Items.Count)
                {
                    index = _adapter.ListView.Items.Count - 1;
                }
                if (index >= 0)
                {
                    _adapter.ListView.Items[index].Selected = true;
                    _adapter.ListView.Items[index].Focused = true;
                    _adapter.ListView.Items[index].EnsureVisible();
                }
            }
        }

        /// <summary>
        /// Enabled only when exactly one row is selected and it is not the first. Do then acts on
        /// SelectedPageIds[0], which is that single page.
        /// </summary>
        private class MoveUpExecutorImpl : ICommandExecutor
        {
            private PageSelectionAdapter _adapter;

            internal MoveUpExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null) throw new ArgumentNullException("adapter");
                _adapter = adapter;
            }

            public bool Can()
            {
                return _adapter.SingleSelectedPageIndex >= 1;
            }
            public bool Is()
            {
                return false;
            }
            public bool OfflineOnly
            {
                get { return true; }
            }
            public void Do(Action<IUndoableAction> action)
            {
                long pageId = _adapter.SelectedPageIds[0];
                action(new MovePageUpAction(_adapter.Host, pageId));
            }
        }

        /// <summary>
        /// Enabled only when exactly one row is selected and it is not the last. Example: with four
        /// rows, indices 0 to 2 qualify and index 3 does not.
        /// </summary>
        private class MoveDownExecutorImpl : ICommandExecutor
        {
            private PageSelectionAdapter _adapter;

            internal MoveDownExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null) throw new ArgumentNullException("adapter");
                _adapter = adapter;
            }

            public bool Can()
            {
                return (_adapter.SingleSelectedPageIndex >= 0) && (_adapter.SingleSelectedPageIndex < _adapter.PageCount - 1);
            }
            public bool Is()
            {
                return false;
            }
            public bool OfflineOnly
            {
                get { return true; }
            }
            public void Do(Action<IUndoableAction> action)
            {
                long pageId = _adapter.SelectedPageIds[0];
                action(new MovePageDownAction(_adapter.Host, pageId));
            }
        }

        /// <summary>
        /// Uses the same enabling rule as moving up: a single selected row that is not the first.
        /// </summary>
        private class SendToFrontExecutorImpl : ICommandExecutor
        {
            private PageSelectionAdapter _adapter;

            internal SendToFrontExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null) throw new ArgumentNullException("adapter");
                _adapter = adapter;
            }

            public bool Can()
            {
                return _adapter.SingleSelectedPageIndex >= 1;
            }
            public bool Is()
            {
                return false;
            }
            public bool OfflineOnly
            {
                get { return true; }
            }
            public void Do(Action<IUndoableAction> action)
            {
                long pageId = _adapter.SelectedPageIds[0];
                action(new SendPageToFrontAction(_adapter.Host, pageId));
            }
        }

        /// <summary>
        /// Uses the same enabling rule as moving down: a single selected row that is not the last.
        /// </summary>
        private class SendToBackExecutorImpl : ICommandExecutor
        {
            private PageSelectionAdapter _adapter;

            internal SendToBackExecutorImpl(PageSelectionAdapter adapter)
            {
                if (adapter == null) throw new ArgumentNullException("adapter");
                _adapter = adapter;
            }

            public bool Can()
            {
                return (_adapter.SingleSelectedPageIndex >= 0) && (_adapter.SingleSelectedPageIndex < _adapter.PageCount - 1);
            }
            public bool Is()
            {
                return false;
            }
            public bool OfflineOnly
            {
                get { return true; }
            }
            public void Do(Action<IUndoableAction> action)
            {
                long pageId = _adapter.SelectedPageIds[0];
                action(new SendPageToBackAction(_adapter.Host, pageId));
            }
        }
    } // class
}
