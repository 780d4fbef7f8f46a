using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// One side of the CFC compare view: a read-only CFC editor in project compare mode on the
    /// implementation object of a compare wrapper. It marks the elements the diff finds changed,
    /// draws the elements that only the other side has as shadows, and tells the compare view when
    /// it is scrolled.
    /// </summary>
    public class CFCViewer : UserControl, IEditor
    {
        private readonly bool _bLeft;
        private readonly CFCEditor _editor;
        private CFCViewer _buddyViewer;
        private ICFCDiff _diff;
        private bool _bPageOriented;
        private readonly LDictionary<long, CFCShadowElementCell> _shadowCells = new LDictionary<long, CFCShadowElementCell>();

        public CFCViewer(bool bLeft)
        {
            _bLeft = bLeft;
            _editor = new CFCEditor(true);
            _editor.Dock = DockStyle.Fill;
            _editor.SelectedPageIdChanged += (sender, e) => SelectedPageIdChanged?.Invoke(this, e);
            Controls.Add(_editor);
        }

        public event ScrollEventHandler VertScroll;

        public event MouseEventHandler Wheeled;

        public event SelectedPageIdChangedEventHandler SelectedPageIdChanged;

        public int ProjectHandle { get; set; }

        public Guid ObjectGuid { get; set; }

        /// <summary>
        /// The CFC editor that shows this side.
        /// </summary>
        public IEditor Editor
        {
            get { return _editor; }
        }

        internal GfxEdAdapter Adapter
        {
            get { return _editor.GetViewModel() as GfxEdAdapter; }
        }

        /// <summary>
        /// The scroll position of the chart; read back as the negative offset, as AutoScrollPosition gives it.
        /// </summary>
        public Point ScrollPosition
        {
            get
            {
                CFCGfxEdControl control = EdControl;
                return control != null ? control.AutoScrollPosition : Point.Empty;
            }
            set
            {
                CFCGfxEdControl control = EdControl;
                if (control != null)
                {
                    control.AutoScrollPosition = value;
                }
            }
        }

        private CFCGfxEdControl EdControl
        {
            get { return Adapter != null ? Adapter.Control : null; }
        }

        /// <summary>
        /// Shows the wrapper's implementation object read-only.
        /// </summary>
        public void Initialize(CFCCompareWrapper wrapper)
        {
            _bPageOriented = wrapper.PageOriented;
            _editor.Initialize(this, wrapper.ImplementationObjectProvider, _bPageOriented, true);
            CFCGfxEdControl control = EdControl;
            if (control != null)
            {
                control.Scroll += (sender, e) => VertScroll?.Invoke(this, e);
                control.MouseWheel += (sender, e) => Wheeled?.Invoke(this, e);
            }
        }

        public void SetBuddyViewer(CFCViewer buddyViewer)
        {
            _buddyViewer = buddyViewer;
        }

        public void SetDiff(ICFCDiff diff)
        {
            _diff = diff;
        }

        /// <summary>
        /// Shows another implementation object, as after changes were accepted into it.
        /// </summary>
        public void SetImplementationObject(ICFCImplementationObject implObj)
        {
            _editor.Initialize(this, new CFCProjectCompareImplementationObjectProvider(implObj), _bPageOriented, true);
            UpdateContent(false);
        }

        /// <summary>
        /// The index of the diff's virtual element that is selected on this side, or -1. Setting
        /// it selects that element (or nothing for -1).
        /// </summary>
        public int SelectedElement
        {
            get
            {
                GfxEdAdapter adapter = Adapter;
                if (_diff == null || adapter == null || adapter.SelectedItems == null || adapter.SelectedItems.Length == 0)
                {
                    return -1;
                }
                long nSelectedId = adapter.SelectedItems[0];
                for (int i = 0; i < _diff.VirtualItemCount; i++)
                {
                    ICFCItem item = GetVirtualItem(i);
                    if (item != null && item.Id == nSelectedId)
                    {
                        return i;
                    }
                }
                return -1;
            }
            set
            {
                GfxEdAdapter adapter = Adapter;
                if (adapter == null)
                {
                    return;
                }
                adapter.DeselectAll();
                ICFCItem item = (_diff != null && value >= 0 && value < _diff.VirtualItemCount) ? GetVirtualItem(value) : null;
                if (item != null && adapter.GetCellForItem(item.Id) != null)
                {
                    adapter.Select(item.Id, true);
                }
            }
        }

        private ICFCItem GetVirtualItem(int nVirtualElement)
        {
            return _bLeft ? _diff.GetVirtualLeftItem(nVirtualElement) : _diff.GetVirtualRightItem(nVirtualElement);
        }

        private ICFCItem GetOtherVirtualItem(int nVirtualElement)
        {
            return _bLeft ? _diff.GetVirtualRightItem(nVirtualElement) : _diff.GetVirtualLeftItem(nVirtualElement);
        }

        /// <summary>
        /// Builds the chart again and marks each element by its diff state: added and deleted, changed
        /// (moved, properties or execution order too) and accepted.
        /// </summary>
        public void UpdateContent(bool bDirty)
        {
            GfxEdAdapter adapter = Adapter;
            if (adapter == null)
            {
                return;
            }
            _shadowCells.Clear();
            adapter.Reload();
            if (_diff != null)
            {
                for (int i = 0; i < _diff.VirtualItemCount; i++)
                {
                    ICFCItem item = GetVirtualItem(i);
                    CFCBasicElementCell cell = item != null ? adapter.GetCellForItem(item.Id) as CFCBasicElementCell : null;
                    if (cell == null)
                    {
                        continue;
                    }
                    DiffState state = _diff.GetDiffState(i);
                    cell.Added = (state & DiffState.Added) != 0;
                    cell.Deleted = (state & DiffState.Deleted) != 0;
                    cell.Changed = (state & (DiffState.Changed | DiffState.Moved | DiffState.PropertiesChanged | DiffState.ExecutionOrderChanged)) != 0;
                    cell.Accepted = _diff.GetAcceptState(i) == AcceptState.Accepted;
                }
            }
            adapter.InvalidateAll();
        }

        /// <summary>
        /// Draws the elements that only the other side has, at their place, as shadows.
        /// </summary>
        public void DrawShadowElements()
        {
            GfxEdAdapter adapter = Adapter;
            CFCGfxEdControl control = EdControl;
            if (_diff == null || adapter == null || control == null)
            {
                return;
            }
            for (int i = 0; i < _diff.VirtualItemCount; i++)
            {
                ICFCElement other = GetOtherVirtualItem(i) as ICFCElement;
                if (other == null || GetVirtualItem(i) != null || _shadowCells.ContainsKey(other.Id))
                {
                    continue;
                }
                CFCShadowElementCell shadow = new CFCShadowElementCell();
                shadow.Bounds = adapter.GridToPixel(other.Bounds);
                control.Cells.Insert(0, shadow);
                _shadowCells[other.Id] = shadow;
            }
            control.Invalidate();
        }

        /// <summary>
        /// Removes the shadow of the other side's item, once it has been taken over into this side.
        /// </summary>
        public void RemoveShadowItem(ICFCItem item)
        {
            CFCShadowElementCell shadow;
            if (item != null && _shadowCells.TryGetValue(item.Id, out shadow))
            {
                EdControl?.Cells.Remove(shadow);
                _shadowCells.Remove(item.Id);
            }
        }

        #region IEditor Members

        public IMetaObject GetObjectToRead()
        {
            return APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
        }

        /// <summary>
        /// The compare view changes only its own copy, so the stored object is only read.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            return GetObjectToRead();
        }

        public void Save(bool bCommit)
        {
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public void Reload()
        {
            UpdateContent(false);
        }

        #endregion
    }
}
