/*
 * Prints a CFC diagram one diagram page per sheet. Each full-height call selects the next diagram
 * page on a wrapping host, builds a new control and adapter over that host, fits the canvas to the
 * sheet with a single zoom factor and prints it. LocalHost wraps the real host: it forwards
 * project, object and data-object queries, refuses modification, ignores actions and selection,
 * and keeps one selected page id that GetReducedImplementationObject uses to narrow the items.
 * PrintPage returns false after the last diagram page.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class PageOrientedCFCPrintPainter : IPrintPainterEx 
    {
        private class LocalHost : IHost
        {
            private IHost _underlying;
            /// <summary>
            /// The wrapper's only changing state, set through SelectedPageIds.
            /// </summary>
            private long? _pageId;

            internal LocalHost(IHost underlying)
            {
                if (underlying == null)
                    throw new ArgumentNullException("underlying");
                _underlying = underlying;
            }
            public int ProjectHandle
            {
                get { return _underlying.ProjectHandle; }
            }

            public System.Guid ObjectGuid
            {
                get { return _underlying.ObjectGuid; }
            }

            public bool AttemptToModify()
            {
                return false;
            }

            public CFCObject.ICFCImplementationObject ImplementationObject
            {
                get { return _underlying.ImplementationObject; }
            }

            /// <summary>
            /// With no page selected, this returns the full implementation object. With one id, a
            /// ReducedCFCImplementationObjectBuilder collects that page's items for a reduced
            /// object; any other count gives a reduced object with no items and page id -1, which
            /// this class's own getter cannot produce.
            /// </summary>
            public CFCObject.ICFCImplementationObject GetReducedImplementationObject(bool includePage)
            {
                if (SelectedPageIds == null)
                    return this.ImplementationObject;
                if (SelectedPageIds.Length == 1)
                {
                    ReducedCFCImplementationObjectBuilder visitor = new ReducedCFCImplementationObjectBuilder(SelectedPageIds[0], includePage);
                    this.ImplementationObject.Accept(visitor);
                    return new ReducedCFCImplementationObject(this.ImplementationObject, visitor.Items, SelectedPageIds[0], includePage);
                }
                else
                {
                    return new ReducedCFCImplementationObject(this.ImplementationObject, new LList<ICFCItem>(), -1, includePage);
                }
            }

            public CFCObject.ICFCImplementationObject GetImplementationObjectFromEditor(Core.Objects.IEditor editor)
            {
                return _underlying.GetImplementationObjectFromEditor(editor);
            }

            /// <summary>
            /// The getter builds a new single-element array on each call, or returns null before
            /// any page is set; the setter keeps only value[0].
            /// </summary>
            public long[] SelectedPageIds
            {
                get
                {
                    if (_pageId.HasValue)
                        return new long[] { _pageId.Value };
                    else
                        return null;
                }
                set
                {
                    _pageId = value[0];
                }
            }

            public OnlineUI.OnlineState OnlineState
            {
                get { return _underlying.OnlineState; }
            }

            /// <summary>
            /// Action and undo hooks are empty, so calls through this host change nothing and
            /// record nothing.
            /// </summary>
            public void BeginCompoundAction()
            {
            }

            public void EndCompoundAction()
            {
            }

            public void PerformAction(Core.Objects.IUndoableAction action, bool recordForUndo, bool restoreOldSelection, bool bStructuralChanges = true)
            {
            }

            public IDataObject CreateDataObject(CFCObject.ICFCItem[] items, string format)
            {
                return _underlying.CreateDataObject(items, format);
            }

            public CFCObject.ICFCItem[] ExtractFromDataObject(IDataObject dataObject, string format)
            {
                return _underlying.ExtractFromDataObject(dataObject, format);
            }

            public ItemType ToolBoxItemFromDataObject(IDataObject dataObject)
            {
                return _underlying.ToolBoxItemFromDataObject(dataObject);
            }

            public ItemType SelectedToolBoxItem
            {
                get { return ItemType.Unknown; }
            }

            public void SelectPointerTool(bool considerCtrlKey)
            {
            }

            /// <summary>
            /// Casts the full underlying implementation object, not the reduced one, and gives null
            /// when the interface is not implemented.
            /// </summary>
            public CFCObject.ICFCRoutingImplementationObject RoutingImplementationObject
            {
                get { return this.ImplementationObject as ICFCRoutingImplementationObject; }
            }

            public AdviseToRoutingMode AdviseRoutingMode
            {
                get { return AdviseToRoutingMode.None; }
            }

            public Guid? SelectedGroup
            {
                get
                {
                    return null;
                }
                set
                {
                    
                }
            }

            public ICFCCustomToolBoxItem SelectedCustomToolBoxItem
            {
                get { return null; }
            }
        
            public void PerformActions(ICommandExecutor executor, bool bRecordForUndo, bool restoreOldSelection)
            {
                
            }


            public void RaiseSelectionChanged(CFCSelectionChangedEventArgs e)
            {
            }

            public CFCObject.ICFCImplementationObject GetNeutralImplementationObject()
            {
                return null;
            }
        
            public void ClearConnectionCaches()
            {
                
            }


            public ToolBox.IToolBoxItem GetToolBoxItemForType(ItemType item)
            {
                return null;
            }

            public Size GetPreviewSizeForItem(ItemType item, string s)
            {
                return new Size(0, 0);
            }

            public ICFCParameterImplementationObject ParameterImplementationObject
            {
                get { return this.ImplementationObject as ICFCParameterImplementationObject; }
            }

            public PELTELOR.ElreVia.CFCObject.ItemType InsertByCommandItem
            {
                get { return ItemType.Unknown; }
                set { }
            }

            public string InsertByCommandInputAssistantText
            {
                get { return string.Empty; }
                set {}
            }
        }

        /// <summary>
        /// Index of the next diagram page to print, advanced after each full-height sheet.
        /// </summary>
        private int _page;
        private IHost _host;
        
        public PageOrientedCFCPrintPainter(IHost host)
        {
            if (host == null)
                throw new ArgumentNullException("host");
            // Adapters built later receive this wrapper, so they see its selected page and
            // read-only behaviour.
            _host = new LocalHost(host);
        }

        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            // A shortened sheet is consumed whole without advancing _page, so each diagram page
            // starts on a full sheet.
            if (ctx.ThisPageRect.Height < ctx.FullPageRect.Height)
            {
                nConsumedHeight = ctx.ThisPageRect.Height;
                return true; 
            }

            // Pages are read again on every call and indexed by _page, so the print order is the
            // order Common.GetPages yields.
            LList<ICFCPage> pages = new LList<ICFCPage>(Common.GetPages(_host.ImplementationObject));
            _host.SelectedPageIds = new long[] { pages[_page].Id };

            // A new control and adapter are built for each sheet after the page is selected on the
            // host.
            var ctrl = new CFCGfxEdControl();
            GfxEdAdapter adapter = new GfxEdAdapter(_host, ctrl, true, false, false, false);

            // Routing paths are cleared only before the first page; later pages start from
            // whatever paths the object then holds.
            if (_page == 0)
                _host.RoutingImplementationObject.RoutingPaths.Clear();

            adapter.PrintImplementationObject = _host.RoutingImplementationObject;
            adapter.Reload();
            // The color table is refilled with the connections that Common.GetPageConnections
            // reports for this sheet's rectangle.
            adapter.RefillConnectionColorTable(Common.GetPageConnections(adapter, ctx.ThisPageRect), true);

            var print = new GfxEdPrint(adapter.Control);
            // The canvas fits onto the sheet with its aspect ratio kept by taking the smaller of
            // the two ratios. A sheet of 800x1100 and a canvas of 1600x1000 give 0.5 and 1.1, so
            // the zoom is 0.5.
            float x = (float)ctx.ThisPageRect.Width / (float) ctrl.CanvasSize.Width;
            float y = (float)ctx.ThisPageRect.Height / (float) ctrl.CanvasSize.Height;
            float zoomFactor = Math.Min(x, y);
            ctrl.ZoomFactor = zoomFactor;
            print.PrintPage(ctx.Graphics, ctx.ThisPageRect, zoomFactor, out nConsumedHeight);

            // The pre-increment makes three pages return true, true, false.
            return ++_page < pages.Count;
        }

        /// <summary>
        /// Collects connections with a ConnectionRoutingVisitor filtered to the rectangle, and
        /// returns an empty array instead of null when the visitor's Connections is null.
        /// </summary>
        private ICFCConnection[] GetPageConnections(GfxEdAdapter adapter, System.Drawing.Rectangle filterRect)
        {
            ConnectionRoutingVisitor visitor = new ConnectionRoutingVisitor(adapter, filterRect);
            _host.ImplementationObject.Accept(visitor);
            if (visitor.Connections == null)
                return new LList<ICFCConnection>().ToArray();
            return visitor.Connections;
        }
    }
}
