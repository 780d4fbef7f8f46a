using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The routed path of one connection (named by its id) on its page: a routing table keeps the
	/// points of the path in this entry.
	/// </summary>
	[TypeGuid("{E62A4C19-8B3D-4F70-A5E1-2C9B7D0F3E46}")]
	public class CFCRoutingConnection : GenericObject2, ICFCRoutingConnection2
	{
		[DefaultSerialization("ConnectionId")]
		private long _nConnectionId;

		[DefaultSerialization("IsUnroutable")]
		private bool _bIsUnroutable;

		[DefaultSerialization("CorrespondingPageId")]
		private long? _nCorrespondingPageId;

		[DefaultSerialization("IsLocked")]
		private bool _bIsLocked;

		[DefaultSerialization("StartPoint")]
		private ICFCPoint _startPoint;

		[DefaultSerialization("Points")]
		private List<ICFCPoint> _points = new List<ICFCPoint>();

		public long ConnectionId
		{
			get { return _nConnectionId; }
			set { _nConnectionId = value; }
		}

		/// <summary>
		/// The point the path starts from, at the source pin.
		/// </summary>
		public ICFCPoint StartPoint
		{
			get { return _startPoint; }
			set { _startPoint = value; }
		}

		public bool IsUnroutable
		{
			get { return _bIsUnroutable; }
			set { _bIsUnroutable = value; }
		}

		public long? CorrespondingPageId
		{
			get { return _nCorrespondingPageId; }
			set { _nCorrespondingPageId = value; }
		}

		public bool IsLocked
		{
			get { return _bIsLocked; }
			set { _bIsLocked = value; }
		}

		/// <summary>
		/// The points of the path, in order.
		/// </summary>
		internal List<ICFCPoint> Points
		{
			get { return _points; }
		}

		public override object Clone()
		{
			CFCRoutingConnection clone = (CFCRoutingConnection)MemberwiseClone();
			clone._startPoint = _startPoint != null ? new CFCPoint(_startPoint.X, _startPoint.Y, _startPoint.Flags) : null;
			clone._points = new List<ICFCPoint>();
			foreach (ICFCPoint point in _points)
				clone._points.Add(new CFCPoint(point.X, point.Y, point.Flags));
			return clone;
		}
	}
}
