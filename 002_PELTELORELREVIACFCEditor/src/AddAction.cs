/*
 * Wraps inserting one item into the editable implementation object as an undoable step. Redo
 * inserts a clone of the stored prototype item, and Undo takes the item back out. Undo and Redo
 * share the insertion index: once Undo has found the item, it records the position, and each later
 * Redo reinserts there. When the item is a connection in a routing implementation object, Undo
 * also clears its routing paths.
 */
using System;

using PELTELOR.ElreVia.CFCObject;



namespace PELTELOR.ElreVia.CFCEditor
{
	internal class AddAction : AbstractAction
	{
      ICFCItem _item;
      int _nIndex;
      bool _bAlwaysAssignNewIds;

		 /// <summary>
		 /// A negative nIndex makes the first Redo append the item. Passing assignPageId false
		 /// leaves the item's page id as it was given.
		 /// </summary>
		 public AddAction(IHost host, ICFCItem item, int nIndex = -1, bool bAlwaysAssignNewIds = false, bool assignPageId = true) : base(host) {
         if (item == null) {
            throw new ArgumentNullException("item");
         }
         _item = item;
         _nIndex = nIndex;
         _bAlwaysAssignNewIds = bAlwaysAssignNewIds;
		if (assignPageId)
		{
			AssignPageId(item);
		}
      }

      public override string Description { get { return String.Empty; } }

		public override object Undo() {
         ICFCImplementationObject implObj = GetModifiableImplementationObject();
         if (_nIndex < 0) {
            // Records where the item currently sits, so the next Redo puts it back at that index
            // instead of appending.
            _nIndex = implObj.Items.IndexOf(_item);
         }
         if (_item is ICFCConnection && implObj is ICFCRoutingImplementationObject) {
            ICFCConnection con = _item as ICFCConnection;
            Common.RemoveConnectionOutOfRoutingTable(((ICFCRoutingImplementationObject)implObj).RoutingPaths, (ICFCConnection)_item, true); // true => include also implicit connections
            // The routing paths of the other connections associated with the same source pin are
            // removed as well.
            ICFCPin pin = implObj.Find(con.SourcePinId) as ICFCPin;
            if (pin != null) {
               // Search Connections with itemIds under CommentHook
               System.Collections.Generic.IList<ICFCConnection> conns = Common.GetAssociatedConnections(implObj, pin, false);
               if (conns != null && conns.Count > 0) {                  
                  foreach (ICFCConnection c in conns) {
                     Common.RemoveConnectionOutOfRoutingTable(((ICFCRoutingImplementationObject)implObj).RoutingPaths, c, true); // true => include also implicit connections
                  }
               } 
            }
         }
         implObj.Items.Remove(_item);
			return new long[] {_item.Id};
		}

		public override object Redo() {
         ICFCImplementationObject implObj = GetModifiableImplementationObject();
         ICFCItem item = CreateCloneOfPrototypeItem<ICFCItem>(_item, implObj, _bAlwaysAssignNewIds);
         // Only the first Redo uses the caller's choice; every later Redo passes false.
         _bAlwaysAssignNewIds = false;
         if (_nIndex < 0) {
            implObj.Items.Add(item);
         } else {
            implObj.Items.Insert(_nIndex, item);
         }
         // For a connection, the ids of its two pins are returned instead of its own id.
         if (item is ICFCConnection) {
            return new long[] {((ICFCConnection)item).SourcePinId, ((ICFCConnection)item).DestinationPinId};
         } else {
            return new long[] {item.Id};
         }
      }
	}
}
