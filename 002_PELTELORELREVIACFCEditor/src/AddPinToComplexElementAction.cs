/*
 * Adds one new input, output or in-out pin, with its label text, to a complex element at a given
 * position, as an undoable step. The constructor builds a prototype pin and text once; each Redo
 * inserts fresh clones of them, and Undo removes them by position. An element's texts hold the
 * input labels first and then the output labels, so an output's text sits at Inputs.Count plus its
 * index. In-out pins go into the input list.
 */
using System;
using System.Diagnostics;


using PELTELOR.ElreVia.CFCObject;



namespace PELTELOR.ElreVia.CFCEditor
{
	internal class AddPinToComplexElementAction : AbstractAction
	{
      long _nItemId;
      int _nIndex;
      PinDirection _direction;
      ICFCPin _pin;
		ICFCText _text;
		bool _bExtensiblePin;

		public AddPinToComplexElementAction(IHost host, long itemId, int nIndex, PinDirection direction, bool bExtensiblePin = false, string stDefaultText = "") : base(host) {
         _nItemId = itemId;
         _nIndex = nIndex;
         _direction = direction;
         switch (_direction){
			case PinDirection.Input: 
			// Any direction value not listed here falls through to an input pin.
			default:
				_pin = APEnvironment.CreateCFCInputPin();
				break;
			case PinDirection.Output:
				_pin = APEnvironment.CreateCFCOutputPin();
				break;
			case PinDirection.InOut:
				_pin = APEnvironment.CreateCFCInOutPin();
				break;
         }
			_bExtensiblePin = bExtensiblePin;
         Debug.Assert(_pin != null);
		 AssignPageId(_pin);
		 _text = APEnvironment.CreateCFCText();
		 _text.Text = stDefaultText;
		 _text.Modifiable = false; // => don't show ...-button -> no parser has to check anything
         Debug.Assert(_text != null);
      }

      public override string Description { get { return String.Empty; } }

      public override object Undo() {
		 ICFCImplementationObject implObj = GetModifiableImplementationObject();
		 Debug.Assert(implObj != null);
         ICFCElement element = implObj.Find(_nItemId) as ICFCElement;
         Debug.Assert(element != null);

		 if (_direction == PinDirection.Input || _direction == PinDirection.InOut) {
            // Removal is by index, so the pin and text must still be where Redo inserted them.
            element.Inputs.RemoveAt(_nIndex);
            element.Texts.RemoveAt(_nIndex);
         } else {
            element.Outputs.RemoveAt(_nIndex);
            element.Texts.RemoveAt(element.Inputs.Count + _nIndex);
         }
         return new long[] {_nItemId};
      }

      public override object Redo() {
		 ICFCImplementationObject implObj = GetModifiableImplementationObject();
		 Debug.Assert(implObj != null);
         ICFCElement element = implObj.Find(_nItemId) as ICFCElement;
         Debug.Assert(element != null);
         ICFCPin pin = CreateCloneOfPrototypeItem<ICFCPin>(_pin, implObj, false); // clone to be robust against multiple Undo and Redo
		 // The extensible flag is set only when requested, and only on pins that implement
		 // ICFCExtensiblePin.
		 if (_bExtensiblePin && pin is ICFCExtensiblePin) {
			 ((ICFCExtensiblePin)pin).IsExtensiblePin = _bExtensiblePin;
		 }
			ICFCText text = CreateCloneOfPrototypeItem<ICFCText>(_text, implObj, false); // clone to be robust against multiple Undo and Redo

		 if (_direction == PinDirection.Input || _direction == PinDirection.InOut) {
			 element.Inputs.Insert(_nIndex, pin);
			 element.Texts.Insert(_nIndex, text);
		 } else {
			 element.Outputs.Insert(_nIndex, pin);
			 // Example: with 3 inputs and output index 1, the text goes to Texts index 4.
			 element.Texts.Insert(element.Inputs.Count + _nIndex, text);
		 }
         return new long[] {_pin.Id};
      }
	}
}
