/*
 * A box that shows an online variable's value: it has a size, bounds and a movable location,
 * prepares its value, and paints itself with a given height and background colour.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCWatchBox
	{
		Rectangle Bounds { get; }
		Point Location { get; set; }
		IOnlineVarRef OnlineVarRef { get; }
		void Paint(Graphics gfx, int nHeight, Color backgroundColor);
		void PrepareValue();
		Size Size { get; }
	}
}
