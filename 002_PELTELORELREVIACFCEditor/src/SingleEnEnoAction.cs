using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Resources;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.POUObject;

using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Holds together all neccessary information needed to implement a single step in the EN/ENO action in the CFC
	/// editor. This include the element and additional all pins, texts and connections from which EN/ENO should be removed
	/// respectively to which EN/ENO should be added to.
	/// </summary>
	internal class SingleEnEnoAction
	{
		private IHost _host;

		private long _nItemId;

		private bool _bEnEno;

		/// <summary>
		/// Prototype pins and texts; SetEnEno inserts clones of these rather than the stored
		/// objects.
		/// </summary>
		private ICFCPin _enPin;

		private ICFCPin _enoPin;

		private ICFCText _enText;

		private ICFCText _enoText;

		/// <summary>
		/// Connections on the EN and ENO pins, captured when removing so SetEnEno can put clones of
		/// them back.
		/// </summary>
		private ICFCConnection[] _connections;

		/// <summary>
		/// Contructs a new instance of <see cref="SingleEnEnoAction"/>.
		/// </summary>
		/// <param name="host">Reference to the CFC editor that owns the given element.</param>
		/// <param name="element">Element for which the EN/ENO action shall be applied.</param>
		/// <param name="bEnEno">In this parameter the decision taken weather to "add" respectively to "remove" EN/ENO.</param>
		public SingleEnEnoAction(IHost host, ICFCElement element, bool bEnEno)
		{
			if (host == null)
			{
				throw new ArgumentNullException("host");
			}
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			// The caller must pass an element whose state fits the chosen direction; otherwise the
			// constructor throws.
			if (!element.HasEnEno)
			{
				throw new ArgumentException("The specified element does not understand EN/ENO.");
			}
			_host = host;
			_nItemId = element.Id;
			_bEnEno = bEnEno;
			if (_bEnEno)
			{
				// Remember all additional CFC items that needs to be added later to the element, when EN/ENO is applied
				if (element.EnEno)
				{
					throw new InvalidOperationException("The specified element has already got the EN/ENO flag.");
				}
				_enPin = APEnvironment.CreateCFCInputPin();
				_enoPin = APEnvironment.CreateCFCOutputPin();
				_enText = APEnvironment.CreateCFCText();
				_enoText = APEnvironment.CreateCFCText();
				Debug.Assert(_enPin != null);
				Debug.Assert(_enoPin != null);
				Debug.Assert(_enText != null);
				Debug.Assert(_enoText != null);
				_enText.Text = "EN";
				_enText.Modifiable = false;
				_enoText.Text = "ENO";
				_enoText.Modifiable = false;
				// EN and ENO are presented in a CFC view without an explicit representation as a connection. EN cannot have
				// attached a connection and ENO cannot have an attached connection. This is defined by IEC61131-3v2.
				_connections = new ICFCConnection[0];
			}
			else
			{
				// Remember all associated CFC items (pins, texts and connections) that needs to be removed from the element
				// when EN/ENO is removed
				if (!element.EnEno)
				{
					throw new InvalidOperationException("The specified element does not have the EN/ENO flag yet.");
				}
				// Removing relies on the layout SetEnEno creates: EN first among inputs, ENO first
				// among outputs, EN text at index 0 and ENO text right after the input texts.
				_enPin = element.Inputs[0] as ICFCPin; // The EN pin is the first input pin
				_enoPin = element.Outputs[0] as ICFCPin; // The ENO pin is the first output pin
				_enText = element.Texts[0] as ICFCText; // The EN text is the first text
				// With 3 inputs including EN, the ENO text sits at index 3.
				_enoText = element.Texts[element.Inputs.Count] as ICFCText; // The ENO text is the first text after the input texts (Equals n input texts  + 1)
				Debug.Assert(_enPin != null);
				Debug.Assert(_enoPin != null);
				Debug.Assert(_enText != null);
				Debug.Assert(_enoText != null);
				LList<ICFCConnection> lstConnections = new LList<ICFCConnection>();
				// Connections are read from host.ImplementationObject, not from the object later
				// passed to Undo and Redo.
				lstConnections.AddRange(Common.GetAssociatedConnections(host.ImplementationObject, _enPin, false));
				lstConnections.AddRange(Common.GetAssociatedConnections(host.ImplementationObject, _enoPin, false));
				_connections = lstConnections.ToArray();
			}
		}

		/// <summary>
		/// Add or remove EN/ENO of the CFC element depending on the initialization of this instanc.
		/// </summary>
		/// <param name="implObj">Implementation object that contains all CFC elements.</param>
		public void Redo(ICFCImplementationObject implObj)
		{
			if (_bEnEno)
			{
				SetEnEno(implObj);
			}
			else
			{
				ResetEnEno(implObj);
			}
		}

		/// <summary>
		/// Undo the action of "Add EN/ENO" or "Remove EN/ENO" from the specified CFC element.
		/// </summary>
		/// <param name="implObj">Implementation object that contains all CFC elements.</param>
		public void Undo(ICFCImplementationObject implObj)
		{
			if (_bEnEno)
			{
				ResetEnEno(implObj);
			}
			else
			{
				SetEnEno(implObj);
			}
		}

		// Helper method for modifying ICFCElements and adding EN/ENO.
		private void SetEnEno(ICFCImplementationObject implObj)
		{
			Debug.Assert(implObj != null);
			ICFCElement element = implObj.Find(_nItemId) as ICFCElement;
			Debug.Assert(element != null);
			// Pins go in before texts, so element.Inputs.Count already includes EN when the ENO
			// text index is computed.
			element.Inputs.Insert(0, AbstractAction.CreateCloneOfPrototypeItem<ICFCPin>(_enPin, implObj, false));
			element.Outputs.Insert(0, AbstractAction.CreateCloneOfPrototypeItem<ICFCPin>(_enoPin, implObj, false));
			element.Texts.Insert(0, AbstractAction.CreateCloneOfPrototypeItem<ICFCText>(_enText, implObj, false));
			// This index must match what the constructor reads back when removing EN/ENO.
			element.Texts.Insert(element.Inputs.Count, AbstractAction.CreateCloneOfPrototypeItem<ICFCText>(_enoText, implObj, false));
			element.EnEno = true;
			foreach (ICFCConnection oneConn in _connections)
			{
				// Restore the connections, too.
				implObj.Items.Add(AbstractAction.CreateCloneOfPrototypeItem<ICFCConnection>(oneConn, implObj, false));
			}
			// Routing data for the element is cleared after the pins change so it is not left
			// based on the old pin layout.
			RemoveConnections(implObj, element);
		}

		// Helper method for clearing the routing table.
		private static void RemoveConnections(ICFCImplementationObject implObj, ICFCElement element)
		{
			if (implObj is ICFCRoutingImplementationObject)
			{
				Common.RemoveAllAssociatedConnectionsOutOfRoutingTable(((ICFCRoutingImplementationObject)implObj), element);
			}
		}

		// Helper method for modifying ICFCElements and removing EN/ENO.
		private void ResetEnEno(ICFCImplementationObject implObj)
		{
			Debug.Assert(implObj != null);
			ICFCElement element = implObj.Find(_nItemId) as ICFCElement;
			Debug.Assert(element != null);
			// Remove looks up the items by their position, as SetEnEno may have inserted clones
			// instead of the stored objects.
			ICFCPin enPin = element.Inputs[0] as ICFCPin;
			ICFCPin enoPin = element.Outputs[0] as ICFCPin;
			ICFCText enText = element.Texts[0] as ICFCText;
			ICFCText enoText = element.Texts[element.Inputs.Count] as ICFCText;
			LList<ICFCConnection> lstConnections = new LList<ICFCConnection>();
			lstConnections.AddRange(Common.GetAssociatedConnections(implObj, enPin, false));
			lstConnections.AddRange(Common.GetAssociatedConnections(implObj, enoPin, false));
			element.Inputs.Remove(enPin);
			element.Outputs.Remove(enoPin);
			element.Texts.Remove(enText);
			element.Texts.Remove(enoText);
			element.EnEno = false;
			// Routing is cleared before the connections are dropped, while the element's
			// connections still exist.
			RemoveConnections(implObj, element);
			foreach (ICFCConnection oneConn in lstConnections)
			{
				// Remove the connections, too.
				oneConn.OwningList.Remove(oneConn); // Setting the ICFCPins to null does not work; we have to remove ICFCConnections directly!
			}
		}
	}
}
