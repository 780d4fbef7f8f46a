/*
 * Moves a fixed set of items by a pixel offset as an undoable step. Redo adds the offset to each
 * item's bounds and Undo subtracts it, keeping width and height unchanged. Redo also stores a
 * clone of the routing table taken after the move. Once a Redo has run, Undo writes that clone
 * back to the host's routing implementation object.
 */
using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.CFCObject;



namespace PELTELOR.ElreVia.CFCEditor
{
   internal class MoveAction : AbstractAction
   {
      long[] _itemIds;
      Point _offset;
      ICFCConnectionPathTable _table;

      public MoveAction(IHost host, long[] itemIds, Point offset) : base(host) {
         if (itemIds == null) {
            throw new ArgumentNullException("itemIds");
         }
         _itemIds = itemIds;
         _offset = offset;
      }

      public override string Description { get { return String.Empty; } }

      public override object Undo() {
         ICFCImplementationObject implObj = GetModifiableImplementationObject();
         Debug.Assert(implObj != null);
         foreach (long id in _itemIds) {
            ICFCItem item = implObj.Find(id);
            Debug.Assert(item != null);
            // Example: an offset of (10, -5) moves an item from (40, 60) to (50, 55) on Redo, and
            // back to (40, 60) on Undo.
            item.Bounds = new Rectangle(item.Bounds.X - _offset.X, item.Bounds.Y - _offset.Y, item.Bounds.Width, item.Bounds.Height);
         }
         if (_table != null) {
            _host.RoutingImplementationObject.RoutingPaths = _table;
         }
         return _itemIds;
      }

      public override object Redo() {
         ICFCImplementationObject implObj = GetModifiableImplementationObject();
         Debug.Assert(implObj != null);
         foreach (long id in _itemIds) {
            ICFCItem item = implObj.Find(id);
            Debug.Assert(item != null);
            item.Bounds = new Rectangle(item.Bounds.X + _offset.X, item.Bounds.Y + _offset.Y, item.Bounds.Width, item.Bounds.Height);
         }
         _table = _host.RoutingImplementationObject.RoutingPaths.Clone() as ICFCConnectionPathTable;
         return _itemIds;
      }
   }
}
