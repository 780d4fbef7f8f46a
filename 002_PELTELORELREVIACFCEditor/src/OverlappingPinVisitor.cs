/*
 * Finds unconnected pins that share an exact pixel position with at least one other pin. The
 * override also records each connection's source pin, so the shared set holds pins connected at
 * either end. After the visit, the final step groups pins by absolute cell location and stores the
 * qualifying ones in OverlappingPins.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class OverlappingPinVisitor : AbstractAutoConnectVisitor
	{
		private LDictionary<Point, LHashSet<ICFCPin>> _locations = new LDictionary<Point, LHashSet<ICFCPin>>();
		private ICFCPin[] _overlappingPins;
		
		public OverlappingPinVisitor(GfxEdAdapter adapter)
		{
			if (adapter == null)
				throw new ArgumentNullException("adapter");

			_adapter = adapter;
		}

		public ICFCPin[] OverlappingPins
		{
			get { return _overlappingPins; }
		}

		protected override void DoActionFinal(ICFCImplementationObject impl)
		{
			CheckPins();
		}

		protected override void DoAction(ICFCConnection item)
		{
			base.DoAction(item);
			if (item.SourcePin != null)
				_connectedInputPins[item.SourcePin] = null;
		}

		private void CheckPins()
		{
			LList<ICFCPin> overlappingPins = new LList<ICFCPin>();
			LDictionary<Point, ICFCPin> pointsToPins = new LDictionary<Point, ICFCPin>();
          foreach (ICFCPin pin in _allPins)
			{
				GfxCell cell = _adapter.GetCellForItem(pin.Id);
				// The first pin at a location waits in pointsToPins, and a second pin there
				// creates a set holding both. Example: pins A, B and C at one point give {B, A},
				// and then C joins that set.
				if (cell != null && !pointsToPins.ContainsKey(cell.AbsoluteLocation))
					pointsToPins[cell.AbsoluteLocation] = pin;
				else if (cell != null)
				{
					LHashSet<ICFCPin> pinSet;
					if (_locations.TryGetValue(cell.AbsoluteLocation, out pinSet))
					{
						if (!pinSet.Contains(pin))
							pinSet.Add(pin);
					}
					else
					{
						pinSet = new LHashSet<ICFCPin>();
						pinSet.Add(pin);
						pinSet.Add(pointsToPins[cell.AbsoluteLocation]);
						_locations[cell.AbsoluteLocation] = pinSet;
					}
				}
			}

			foreach (KeyValuePair<Point, LHashSet<ICFCPin>> kvp in _locations)
			{
				foreach (ICFCPin pin in kvp.Value)
				{
					// Pins with a connection at either end are left out, even when they overlap
					// another pin.
					if (pin != null && _adapter.GetCellForItem(pin.Id) != null && !_connectedInputPins.ContainsKey(pin))
						overlappingPins.Add(pin);					
				}
			}

			_overlappingPins = overlappingPins.ToArray();
		}
	}
}
