/*
 * Collects for reset the pins whose cells are flagged as pretending to be connected but that
 * either already have a real incoming connection as a non-output pin, or have no unconnected
 * partner of opposite direction on the same grid position. The partner search uses the same
 * direction and position rules as AutoConnectVisitor. Results are stored in ResetPins after the
 * visit.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class ResetOverlappingPinVisitor : AbstractAutoConnectVisitor
	{
		private ICFCPin[] _resetPins;
		
		public ResetOverlappingPinVisitor(GfxEdAdapter adapter)
		{
			if (adapter == null)
				throw new ArgumentNullException("adapter");

			_adapter = adapter;
		}

		public ICFCPin[] ResetPins
		{
			get { return _resetPins; }
		}

		protected override void DoActionFinal(ICFCImplementationObject impl)
		{
			CheckPins();
		}

		private void CheckPins()
		{
			bool foundMatch = false;
			LList<ICFCPin> resetPins = new LList<ICFCPin>();
			foreach (ICFCPin allPin in _allPins)
			{
				foundMatch = false;
				CFCPinCell checkCell = _adapter.GetCellForItem(allPin.Id) as CFCPinCell;
				// Only pin cells with the flag set are examined; all other pins are never
				// reported.
				if (checkCell != null && (checkCell == null || checkCell.PretendsToBeConnected))
				{
					if (allPin.Direction != PinDirection.Output && _connectedInputPins.ContainsKey(allPin))
					{
						resetPins.Add(allPin);
					}
					else
					{
						Point checkPoint = _adapter.PixelToGrid(checkCell.AbsoluteLocation);
						// Scans every other pin by Id, skipping connected inputs and same-kind
						// pairs; the first partner at an equal grid point, such as (3,5) and
						// (3,5), keeps the flag.
						for (int i = 0; i < _allPins.Count; i++)
						{
							if (_allPins[i].Id != allPin.Id)
							{
								if (_allPins[i].Direction != PinDirection.Output && _connectedInputPins.ContainsKey(_allPins[i]))
									continue;

								if (allPin.Direction == PinDirection.Output && _allPins[i].Direction == PinDirection.Output)
									continue;

								if (allPin.Direction != PinDirection.Output && _allPins[i].Direction != PinDirection.Output)
									continue;

								GfxCell targetCell = _adapter.GetCellForItem(_allPins[i].Id);
								if (targetCell != null)
								{
									Point targetPoint = _adapter.PixelToGrid(targetCell.AbsoluteLocation);
									if (checkPoint.Y == targetPoint.Y && Math.Abs(checkPoint.X - targetPoint.X) < 1)
									{
										foundMatch = true;
										break;
									}
								}
							}
						}

						if (!foundMatch)
							resetPins.Add(allPin);
					}
				}
			}

			_resetPins = resetPins.ToArray();
		}
	}
}
