/*
 * Removes one input or output pin from a complex element as an undoable step, together with its
 * label text and each connection associated with it. The constructor captures the pin, the text,
 * the connections and each connection's position in the item list while they still exist. Redo
 * removes those objects, and Undo reinserts clones of them at the recorded positions. Both Undo
 * and Redo end by clearing the routing paths associated with the element.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;


using PELTELOR.ElreVia.CFCObject;



namespace PELTELOR.ElreVia.CFCEditor
{
	internal class RemovePinFromComplexElementAction : AbstractAction
	{
      long _nItemId;
      int _nIndex;
      bool _bInput;
      ICFCPin _pin;
      ICFCText _text;
	   IList<ICFCConnection> _connections;
      int[] _connectionIndices;

      /// <summary>
      /// Throws ArgumentNullException when there is no implementation object or itemId does not
      /// name an element. nIndex counts within the inputs when bInput is true, and within the
      /// outputs otherwise.
      /// </summary>
      public RemovePinFromComplexElementAction(IHost host, long itemId, int nIndex, bool bInput) : base(host) {
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			ICFCElement element = implObj != null ? implObj.Find(itemId) as ICFCElement : null;
			if (element == null) {
				throw new ArgumentNullException("element");
			}
         _nItemId = element.Id;
         _nIndex = nIndex;
         _bInput = bInput;
         if (_bInput) {
            _pin = element.Inputs[nIndex] as ICFCPin;
            Debug.Assert(_pin != null);
            _text = element.Texts[nIndex] as ICFCText;
            Debug.Assert(_text != null);
         } else {
            _pin = element.Outputs[nIndex] as ICFCPin;
            Debug.Assert(_pin != null);
            // Output texts follow all input texts, so with 2 inputs the label of output 0 is at
            // Texts index 2.
            _text = element.Texts[element.Inputs.Count + nIndex] as ICFCText;
            Debug.Assert(_text != null);
         }

         // Connections are looked up through the host's implementation object. Their indices are
         // taken now, before any Redo removes them.
         _connections = Common.GetAssociatedConnections(host.ImplementationObject, _pin, false); // false => don't includeConnectionsToCommentHooks, default=true
         // An empty connection list gives an empty index array, and Undo and Redo then only touch
         // the pin and text.
         _connectionIndices = new int[_connections.Count];
         for (int i = 0; i < _connectionIndices.Length; ++i) {
            _connectionIndices[i] = host.ImplementationObject.Items.IndexOf(_connections[i]);
         }
      }

      public override string Description { get { return String.Empty; } }

      public override object Undo() {
         ICFCImplementationObject implObj = GetModifiableImplementationObject();
		 Debug.Assert(implObj != null);
         ICFCElement element = implObj.Find(_nItemId) as ICFCElement;
         Debug.Assert(element != null);
         Debug.Assert(_pin != null);
         Debug.Assert(_text != null);
         Debug.Assert(_connections != null);
         Debug.Assert(_connectionIndices != null);
         Debug.Assert(_connections.Count == _connectionIndices.Length);

         ICFCPin pin = CreateCloneOfPrototypeItem<ICFCPin>(_pin, implObj, false); // clone to be robust against repeated Redo
         ICFCText text = CreateCloneOfPrototypeItem<ICFCText>(_text, implObj, false);

         // The pin and text go back to their original position, with an output's text again placed
         // after all input texts.
         if (_bInput) {
            element.Inputs.Insert(_nIndex, pin);
            element.Texts.Insert(_nIndex, text);
         } else {
            element.Outputs.Insert(_nIndex, pin);
            element.Texts.Insert(element.Inputs.Count + _nIndex, text);
         }
         for (int i = 0; i < _connections.Count; ++i) {
            ICFCConnection connection = CreateCloneOfPrototypeItem<ICFCConnection>(_connections[i], implObj, false); // clone to be robust against repeated Redo
            // Each connection is put back at the index recorded in the constructor.
            GetModifiableImplementationObject().Items.Insert(_connectionIndices[i], connection);
         }

         // selection and routing table: 
         RemoveConnections(implObj, element);
         // Routes held by the host's routing implementation object are cleared too, not only those
         // reached through implObj.
         Common.RemoveAllAssociatedConnectionsOutOfRoutingTable(_host.RoutingImplementationObject, element);

         return new long[] {_pin.Id, _text.Id, element.Id};
      }
      
      private static void RemoveConnections(ICFCImplementationObject implObj, ICFCElement element) {
         // Acts only when the implementation object is also an ICFCRoutingImplementationObject,
         // which the cast then relies on.
         if (implObj is ICFCRoutingImplementationObject) { // ==> ElreVia 2.3.9.55
            // routing table may store connections, that are not stored in implementation object
            Common.RemoveAllAssociatedConnectionsOutOfRoutingTable((ICFCRoutingImplementationObject)implObj, element);
         }
      }

      public override object Redo() {
         ICFCImplementationObject implObj = GetModifiableImplementationObject();
         Debug.Assert(implObj != null);
         ICFCElement element = implObj.Find(_nItemId) as ICFCElement;
         Debug.Assert(element != null);
         Debug.Assert(_pin != null);
         Debug.Assert(_text != null);
         Debug.Assert(_connections != null);

         if (_bInput) {
            // Removal here is by object rather than by index. The text is removed from the shared
            // Texts list for either direction.
            element.Inputs.Remove(_pin);
         } else {
            element.Outputs.Remove(_pin);
         }
         element.Texts.Remove(_text);
         foreach (ICFCConnection connection in _connections) {
            GetModifiableImplementationObject().Items.Remove(connection);
         }

         // selection and routing table: 
         RemoveConnections(implObj, element);
         Common.RemoveAllAssociatedConnectionsOutOfRoutingTable(_host.RoutingImplementationObject, element);

         return new long[] {_pin.Id, _text.Id, element.Id};
      }
   }
}
