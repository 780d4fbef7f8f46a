/*
 * Deletes routed connection marks (elements flagged IsRoutedOver2Editors), and optionally their
 * connections, then removes the matching counterparts in the linked editors. The constructor keeps
 * only routed marks from the given ids, plus their associated connections when requested, and
 * pairs each kept item with a descriptor of the list that owns it. Redo removes every kept item
 * from that list. It then fetches the linked editors' implementation objects, removes the
 * counterpart marks and connections there, and stores those objects back. Undo cannot restore any
 * of this and only shows a warning.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;


using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCObject;



namespace PELTELOR.ElreVia.CFCEditor
{
    internal class RemoveRoutedConnMarkAction : AbstractAction {
      /// <summary>
      /// Finds an item's owning list at use time from the owner's id and a property getter obtained
      /// by reflection. The lookup works against the implementation object passed in, not against a
      /// stored object reference.
      /// </summary>
      class OwningListDescriptor {
         long _ownerItemId;
         System.Reflection.MethodInfo _getListMethod;
         public OwningListDescriptor(ICFCItem ownerItem, string stListPropertyName) {
            if (ownerItem == null) throw new ArgumentNullException("ownerItem");
            if (stListPropertyName == null) throw new ArgumentNullException("stListPropertyName");
            _ownerItemId = ownerItem.Id;
            // GetProperty returns null for an unknown property name, and GetGetMethod then throws
            // a NullReferenceException.
            _getListMethod = ownerItem.GetType().GetProperty(stListPropertyName).GetGetMethod();
         }
         public OwningListDescriptor(ICFCImplementationObject ownerImplObj) {
            // An owner id of -1 stands for the implementation object itself, whose Items list is
            // then the owning list.
            _ownerItemId = -1;
            _getListMethod = typeof(ICFCImplementationObject).GetProperty("Items").GetGetMethod();
         }
         public ICFCItemList GetOwningList(ICFCImplementationObject implObj) {
            if (_ownerItemId < 0) {
               return (ICFCItemList)_getListMethod.Invoke(implObj, null);
            }
            ICFCItem pOwner = implObj.Find(_ownerItemId);
            Debug.Assert(pOwner != null);
            return (ICFCItemList)_getListMethod.Invoke(pOwner, null);
         }
      }

      ICFCItem[] _items;
      OwningListDescriptor[] _owningListDescriptors;
      bool _bDeletedSourceConnectionMark;
      bool _bDeleteSourceConnectionMarkOnlyInCurrentEditor;

        public RemoveRoutedConnMarkAction(IHost host, long[] itemIds, bool bAutoRemoveConnectedItems, bool bDeleteSourceConnectionMarkOnlyInCurrentEditor = false) : base(host) {
         // SourceConnectionMark can be deleted via menu-item or keydown)
         #region OwningListDescriptors of SourceConnectionMark
         ICFCImplementationObject implObj = GetModifiableImplementationObject();
         System.Diagnostics.Debug.Assert(implObj != null);

         // Entries are keyed by item id, so an item reached twice, such as a connection shared by
         // two selected marks, is recorded only once.
         LDictionary<long, OwningListDescriptor> descriptors = new LDictionary<long, OwningListDescriptor>();
         foreach (long id in itemIds) {
            ICFCItem owner = implObj.Find(id);
            
            // Ids that are not found or are not routed marks are skipped, so the action can end up
            // with no items at all.
            if (owner != null  && owner is ICFCElement8  && (owner as ICFCElement8).IsRoutedOver2Editors) {
               // SourceConnectionMark 
               descriptors[owner.Id] = new OwningListDescriptor(implObj);
               if (bAutoRemoveConnectedItems) {
                  foreach (var c in Common.GetAssociatedConnections(implObj, (ICFCElement)owner)) {
                     descriptors[c.Id] = new OwningListDescriptor(implObj);
                  }
               }
            }
         }
         _items = new ICFCItem[descriptors.Count];
         _owningListDescriptors = new OwningListDescriptor[descriptors.Count];
         int i = 0;
         foreach (var pair in descriptors) {
            // Items and descriptors are filled in step, so index i in both arrays describes the
            // same item.
            _items[i] = implObj.Find(pair.Key);
            _owningListDescriptors[i] = pair.Value;
            ++i;
         }
         
         
         _bDeletedSourceConnectionMark = false;
         _bDeleteSourceConnectionMarkOnlyInCurrentEditor = bDeleteSourceConnectionMarkOnlyInCurrentEditor;
         #endregion OwningListDescriptors of SourceConnectionMark
      }

      public override string Description { get { return String.Empty; } }

      /// <summary>
      /// The operation can't be redone or undone, because there is no support to redo or undo in all effected file/implObj/editors
      /// </summary>
      public override object Undo() {
         Debug.Assert(GetModifiableImplementationObject() != null);
         Debug.Assert(_items != null);
         Debug.Assert(_owningListDescriptors != null);
         Debug.Assert(_items.Length == _owningListDescriptors.Length);

         APEnvironment.MessageService.Warning(Strings.RCMErrUndoOfRemoveConnMarkNotImplemented, "Undo"); //operation could not be undone

         // Returns the ids in the same order as _items, without changing anything.
         long[] result = new long[_items.Length];
         for (int i = _items.Length - 1; i >= 0; --i) {
            result[i] = _items[i].Id;
         }
         return result;
      }
      public override object Redo() {
         ICFCImplementationObject implObj = GetModifiableImplementationObject();
         Debug.Assert(implObj != null);
         Debug.Assert(_items != null);
         Debug.Assert(_owningListDescriptors != null);
         Debug.Assert(_items.Length == _owningListDescriptors.Length);

         for (int i = 0; i < _items.Length; ++i) {
            ICFCItemList owningList = _owningListDescriptors[i].GetOwningList(implObj);
            Debug.Assert(owningList != null);
            int index = owningList.IndexOf(_items[i]);
            // If an item is no longer in its list, a warning is shown and an empty result is
            // returned. Items already removed earlier in this loop stay removed.
            if (index < 0) {
               APEnvironment.MessageService.Warning(Strings.RCMErrRedoOfRemoveConnMarkNotImplemented, "Redo");  //operation could not be redone
               return new long[0];
            }
            owningList.RemoveAt(index);

            // The cross-editor cleanup is skipped when the constructor was told to delete only in
            // the current editor.
            if (!_bDeleteSourceConnectionMarkOnlyInCurrentEditor && _items[i] is ICFCElement8 && (_items[i] as ICFCElement8).IsRoutedOver2Editors) {
               ICFCElement8 source = _items[i] as ICFCElement8;
               if (RoutedConnectionMarkHandler.ElemIsSourceConnectionMark(source)) {
                  // Source-mark case: every sink editor linked to this source has its selection
                  // cleared and its sink marks removed.
                  Guid[] sinkEditorGuids = RoutedConnectionMarkHandler.GetConnectedSinkEditors(source);
                  for (int j = 0; j < sinkEditorGuids.Length; j++) {
                     RoutedConnectionMarkHandler.ClearSelectionInOtherEditor(sinkEditorGuids[j]);
                     IMetaObject sinkMetaObjSave = null;
                     ICFCImplementationObject implObjSink = RoutedConnectionMarkHandler.GetImplObjFromOtherEditorToModify(sinkEditorGuids[j], out sinkMetaObjSave);
                     if (implObjSink != null) {
                        ICFCElement8[] sinkConnMarks = RoutedConnectionMarkHandler.GetSinkConnectionsOfEditor(source, sinkEditorGuids[j]);
                        for (int k = 0; k < sinkConnMarks.Length; k++) {
                           // Each sink mark's first output pin is used to find its connections,
                           // which are removed by id before the mark itself.
                           ICFCPin outputPin = implObjSink.Find(sinkConnMarks[k].Outputs[0].Id) as ICFCPin;
                           foreach (ICFCConnection connection in Common.GetAssociatedConnections(implObjSink, outputPin, true)) {
                              implObjSink.Items.Remove(connection.Id);
                           }
                           implObjSink.Items.Remove(sinkConnMarks[k].Id);
                        }
                     }
                     // Writes the other editor's modified object back through the object manager.
                     APEnvironment.ObjectMgr.SetObject(sinkMetaObjSave, true);
                  }
                  RoutedConnectionMarkHandler.RemoveConnection(source);
               } else {
                  // Sink-mark case: the selection in the linked source editor is cleared and the
                  // link is removed. The source mark over there is deleted only when
                  // RemoveConnection returns true.
                  RoutedConnectionMarkHandler.ClearSelectionInOtherEditor(source.ConnectedSourceHostGuid);
                  _bDeletedSourceConnectionMark = RoutedConnectionMarkHandler.RemoveConnection(source);
                  if (_bDeletedSourceConnectionMark) {
                     IMetaObject sourceMetaObject = null;
                     ICFCImplementationObject implObjSource = RoutedConnectionMarkHandler.GetImplObjFromOtherEditorToModify(source.ConnectedSourceHostGuid, out sourceMetaObject);
                     if (implObjSource != null) {
                        ICFCElement8 connMarkSrcElem = implObjSource.Find(source.ConnectedSrcConnMarkId) as ICFCElement8;
                        if (connMarkSrcElem != null) {
                           // The source mark's first input pin identifies the connections to
                           // delete before the mark itself is removed.
                           ICFCPin inputPinSrc = implObjSource.Find(connMarkSrcElem.Inputs[0].Id) as ICFCPin;
                           foreach (ICFCConnection connection in Common.GetAssociatedConnections(implObjSource, inputPinSrc, true)) {
                              implObjSource.Items.Remove(connection.Id);
                           }
                           implObjSource.Items.Remove(connMarkSrcElem.Id);
                        }
                     }
                     APEnvironment.ObjectMgr.SetObject(sourceMetaObject, true);
                  }
               }
            }



         }
         // Returns the ids of all kept items once every one of them has been removed.
         return _items.Select(p => p.Id).ToArray();
      }
      
   }
}
