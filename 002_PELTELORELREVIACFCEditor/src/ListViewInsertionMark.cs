/*
 * Wraps a ListView's insertion mark, storing the index and the after-item flag locally while also
 * writing them to the control. NearestIndex adds a fallback for the control's nearest-index
 * lookup.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
    class ListViewInsertionMark
    {
        private ListView _listView;
        private bool _appearsAfterItem;
        private int _index;
        private bool _nearestIndexWorks = false;

        internal ListViewInsertionMark(ListView listView)
        {
            if (listView == null)
                throw new ArgumentNullException("listView");
            _listView = listView;
        }

        internal int NearestIndex(Point pt)
        {
            // Once the control has returned a valid index, later misses give -1. Before that, the
            // item under the point is used, else the last item, which gives -1 on an empty list.
            int index = _listView.InsertionMark.NearestIndex(pt);
            if (index >= 0)
            {
                _nearestIndexWorks = true;
                return index;
            }
            if (_nearestIndexWorks)
                return -1;
            ListViewItem item = _listView.GetItemAt(pt.X, pt.Y);
            if (item != null)
                return item.Index;
            return _listView.Items.Count - 1;
        }

        internal bool AppearsAfterItem
        {
            get { return _appearsAfterItem; }
            set
            {
                _appearsAfterItem = value;
                _listView.InsertionMark.AppearsAfterItem = value;
            }
        }

        internal int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                _listView.InsertionMark.Index = value;
            }
        }

    }
}
