/*
 * Holds one point of a routed path as integer X and Y plus a PointFlags bit set. The X, Y and
 * Flags fields are stored under those names through DefaultSerialization, and IsJoint and
 * IsControlpoint read or change single bits of the same flags.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A point of a routed connection path, in grid units, with the flags of its kind (joint, control
	/// point ...).
	/// </summary>
	[TypeGuid("{3F9D6B28-E15A-4C73-8A4B-9D0E2C6F1A85}")]
	public class CFCPoint : GenericObject2, ICFCPoint
	{
		[DefaultSerialization("X")]
		private int _nX;

		[DefaultSerialization("Y")]
		private int _nY;

		[DefaultSerialization("Flags")]
		private PointFlags _flags;

		public CFCPoint()
		{
		}

		public CFCPoint(int nX, int nY, PointFlags flags)
		{
			_nX = nX;
			_nY = nY;
			_flags = flags;
		}

		public int X
		{
			get { return _nX; }
			set { _nX = value; }
		}

		public int Y
		{
			get { return _nY; }
			set { _nY = value; }
		}

		public PointFlags Flags
		{
			get { return _flags; }
			set { _flags = value; }
		}

		public bool IsJoint
		{
			get { return (_flags & PointFlags.IsJoint) != 0; }
			// Setting true ORs the IsJoint bit in and false masks it out, leaving every other flag
			// bit as it was.
			set { _flags = value ? _flags | PointFlags.IsJoint : _flags & ~PointFlags.IsJoint; }
		}

		public bool IsControlpoint
		{
			get { return (_flags & PointFlags.ControlPoint) != 0; }
		}

		public Point ToPoint()
		{
			return new Point(_nX, _nY);
		}

		public override object Clone()
		{
			return new CFCPoint(_nX, _nY, _flags);
		}
	}
}
