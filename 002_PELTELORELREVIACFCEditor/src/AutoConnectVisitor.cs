/*
 * Creates connection objects between selected pins and pins that sit on the same grid position in
 * the graphical editor. The base class supplies the pin lists and the set of already connected
 * input pins. After the visit, the final step pairs each selected pin with at most one partner of
 * opposite direction. It stores the result in AutoConnections, which stays null until then.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class AutoConnectVisitor : AbstractAutoConnectVisitor
	{
		private ICFCConnection[] _autoConnections;

        public AutoConnectVisitor(GfxEdAdapter adapter)
		{
            if (adapter == null)
				throw new ArgumentNullException("adapter");

            _adapter = adapter;
		}

		public ICFCConnection[] AutoConnections
		{
			get { return _autoConnections; }
		}

     
        protected override void DoActionFinal(ICFCImplementationObject impl)
        {
            CreateAutoConnections();
        }

        private void CreateAutoConnections()
        {
            LList<ICFCConnection> autoConnections = new LList<ICFCConnection>();

            foreach (ICFCPin selectedPin in _selectedPins)
            {
                // need to skip connected pins, otherwise we would create duplicate connections
                if (selectedPin.Direction == PinDirection.Output || !_connectedInputPins.ContainsKey(selectedPin))
                { 
                // Pins without a cell in the editor have no position and cannot be matched.
                GfxCell cell = _adapter.GetCellForItem(selectedPin.Id);
                if (cell != null)
                {
                    // The selected pin's grid position is computed once and compared against every
                    // other pin.
                    Point loc = _adapter.PixelToGrid(cell.AbsoluteLocation);
                    foreach (ICFCPin otherPin in _allPins)
                    {
                        // need to skip connected pins, otherwise we would create duplicate connections
                        if (otherPin.Direction == PinDirection.Output || !_connectedInputPins.ContainsKey(otherPin))
                        {
                            // These two checks require exactly one output in the pair; Input and
                            // InOut both count as the receiving side, so two inputs or two outputs
                            // never connect.
                            if (selectedPin.Direction == PinDirection.Output && otherPin.Direction == PinDirection.Output)
                                continue;

                            if (selectedPin.Direction != PinDirection.Output && otherPin.Direction != PinDirection.Output)
                                continue;

                            GfxCell otherCell = _adapter.GetCellForItem(otherPin.Id);
                            if (otherCell != null)
                            {
                                Point otherLoc = _adapter.PixelToGrid(otherCell.AbsoluteLocation);
                                // Grid coordinates are integers, so the X test means equal X:
                                // positions (4,7) and (4,7) match, while (5,7) and (4,7) do not.
                                if (loc.Y == otherLoc.Y && Math.Abs(loc.X-otherLoc.X) < 1)
                                    {
                                    ICFCConnection connection = APEnvironment.CreateCFCConnection();
                                    Debug.Assert(connection != null);
                                    // have to crack the connection now
                                    if (cell is CFCPinCell && ((CFCPinCell)cell).PretendsToBeConnected)
                                        ((CFCPinCell)cell).PretendsToBeConnected = false;
                                    if (otherCell is CFCPinCell && ((CFCPinCell)otherCell).PretendsToBeConnected)
                                        ((CFCPinCell)otherCell).PretendsToBeConnected = false;
                                    // The output pin always becomes the source and the other pin
                                    // the destination, whichever of the two was selected.
                                    if (selectedPin.Direction == PinDirection.Output)
                                    {
                                        connection.SourcePin = selectedPin;
                                        connection.DestinationPin = otherPin;
                                    }
                                    else
                                    {
                                        connection.SourcePin = otherPin;
                                        connection.DestinationPin = selectedPin;
                                    }                           
                                    // Compares source and destination references against
                                    // connections created in this pass; the new connection object
                                    // is discarded when an equal pair already exists.
                                    if (!autoConnections.Exists(existing => existing.SourcePin == connection.SourcePin && existing.DestinationPin == connection.DestinationPin))
                                        autoConnections.Add(connection);

                                    // Only the first matching partner is used, so each selected
                                    // pin gets at most one new connection. If two selected pins
                                    // match each other, the pair is created only once.
                                    break;
                                }
                            }
                        }
                    }
                }
                }
            }
            // Empty array when nothing matched.
            _autoConnections = autoConnections.ToArray();
        }
    }
}
