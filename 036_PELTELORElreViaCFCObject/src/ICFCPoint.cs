/*
 * Defines a routing point with integer coordinates, a joint marker and flags, convertible to a
 * System.Drawing.Point. IsControlpoint is read-only.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Point class enhanced with joints
	/// </summary>
	[ReleasedInterface]
	public interface ICFCPoint
	{
		int X { get; set; }
		int Y { get; set; }
		bool IsJoint { get; set; }
		Point ToPoint();
        PointFlags Flags { get; set; }
        bool IsControlpoint { get; }
    }
}
