/*
 * Collects the part of a page-oriented CFC that belongs to one page. It takes the elements whose
 * OwningPageId equals the selected id, the page itself when includePage is set, and the
 * connections between collected items. Connections are only queued while visiting and are judged
 * in DoActionFinal, once all elements are known. Items lists the accepted items in the order they
 * were added.
 */
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class ReducedCFCImplementationObjectBuilder : AbstractCFCItemVisitor
    {
        private LList<ICFCItem> _items = new LList<ICFCItem>();
        /// <summary>
        /// Id lookup for the connection check in DoActionFinal.
        /// </summary>
        private LDictionary<long, ICFCItem> _itemsById = new LDictionary<long, ICFCItem>();
        private LList<ICFCConnection> _pendingConnections = new LList<ICFCConnection>();
        private long _selectedPageId = 0;
        private bool _includePage;

        internal ReducedCFCImplementationObjectBuilder(long selectedPageId, bool includePage)
        {
            _selectedPageId = selectedPageId;
            _includePage = includePage;
        }

        internal LList<ICFCItem> Items
        {
            get
            {
                return _items;
            }
        }

        protected override void DoAction(ICFCConnection item)
        {
            _pendingConnections.Add(item);
        }

        protected override bool DoAction(ICFCElement item)
        {
            ICFCElement2 element2 = item as ICFCElement2;
            if (element2 == null)
            {
                // Every element must implement ICFCElement2 to expose its page, and any other
                // element stops the build.
                throw new System.InvalidOperationException("Elements on a page-oriented CFC must implement ICFCElement2.");
            }
            if (element2.OwningPageId == _selectedPageId)
            {
                _items.Add((ICFCItem)element2);
                _itemsById[((ICFCItem)element2).Id] = (ICFCItem)element2;
            }
            return false;
        }

        protected override bool DoAction(ICFCPage item)
        {
            if (_includePage
                && ((ICFCItem)item).Id == _selectedPageId)
            {
                _items.Add((ICFCItem)item);
                _itemsById[((ICFCItem)item).Id] = (ICFCItem)item;
            }
            return false;
        }

        protected override void DoActionFinal(ICFCImplementationObject item)
        {
            foreach (ICFCConnection c in _pendingConnections)
            {
                // A connection is kept only if both pins exist, each has an owning list whose
                // owner is an item, and both owners are among the collected items. For example, a
                // connection from a box on this page to a box on another page is dropped.
                if (c.SourcePin != null
                    && ((ICFCItem)c.SourcePin).OwningList != null
                    && ((ICFCItem)c.SourcePin).OwningList.Owner is ICFCItem
                    && _itemsById.ContainsKey(((ICFCItem)((ICFCItem)c.SourcePin).OwningList.Owner).Id)
                    && c.DestinationPin != null
                    && ((ICFCItem)c.DestinationPin).OwningList != null
                    && ((ICFCItem)c.DestinationPin).OwningList.Owner is ICFCItem
                    && _itemsById.ContainsKey(((ICFCItem)((ICFCItem)c.DestinationPin).OwningList.Owner).Id))
                {
                    _items.Add((ICFCItem)c);
                    _itemsById[((ICFCItem)c).Id] = (ICFCItem)c;
                }
            }
        }
    }
}
