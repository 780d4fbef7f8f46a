using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The routed paths of the connections of a CFC body: one entry a connection (looked up by the
	/// connection's id), holding the points of its path. Points are matched by their grid position, so
	/// a point shared by several paths (a joint) is changed on each of them.
	/// </summary>
	[TypeGuid("{0B7E5A3C-2D91-4F68-B4C2-8E1A6D9F3C57}")]
	public class CFCConnectionPathTable : GenericObject2, ICFCConnectionPathTable4
	{
		[DefaultSerialization("Connections")]
		private List<CFCRoutingConnection> _connections = new List<CFCRoutingConnection>();

		public int Count
		{
			get { return _connections.Count; }
		}

		private CFCRoutingConnection Entry(ICFCRoutingConnection connection)
		{
			return connection == null ? null : _connections.FirstOrDefault(entry => entry.ConnectionId == connection.ConnectionId);
		}

		/// <summary>
		/// The entry of the connection, made from it when the table has none.
		/// </summary>
		private CFCRoutingConnection EntryOrNew(ICFCRoutingConnection connection)
		{
			CFCRoutingConnection entry = Entry(connection);
			if (entry == null)
			{
				entry = connection as CFCRoutingConnection ?? new CFCRoutingConnection { ConnectionId = connection.ConnectionId, IsUnroutable = connection.IsUnroutable };
				if (!(connection is CFCRoutingConnection) && connection is ICFCRoutingConnection2)
				{
					entry.CorrespondingPageId = ((ICFCRoutingConnection2)connection).CorrespondingPageId;
					entry.IsLocked = ((ICFCRoutingConnection2)connection).IsLocked;
				}
				_connections.Add(entry);
			}
			return entry;
		}

		private static bool SamePosition(ICFCPoint a, ICFCPoint b)
		{
			return a != null && b != null && a.X == b.X && a.Y == b.Y;
		}

		private IEnumerable<CFCRoutingConnection> Entries(IEnumerable<ICFCRoutingConnection> connections)
		{
			return (connections ?? Enumerable.Empty<ICFCRoutingConnection>()).Select(Entry).Where(entry => entry != null).Distinct().ToList();
		}

		public void Clear()
		{
			_connections.Clear();
		}

		public void AddPoint(ICFCRoutingConnection connection, Point point, PointFlags flags, bool bIsJoint, bool calculatePosition = false)
		{
			CFCPoint newPoint = new CFCPoint(point.X, point.Y, flags);
			newPoint.IsJoint = bIsJoint;
			EntryOrNew(connection).Points.Add(newPoint);
		}

		public ICFCPoint[] GetPoints(ICFCRoutingConnection connection)
		{
			CFCRoutingConnection entry = Entry(connection);
			return entry != null ? entry.Points.ToArray() : new ICFCPoint[0];
		}

		public bool ContainsConnection(ICFCRoutingConnection connection)
		{
			return Entry(connection) != null;
		}

		/// <summary>
		/// The entries of the page (all of them for null).
		/// </summary>
		public ICFCRoutingConnection[] GetConnections(long? pageId)
		{
			return _connections.Where(entry => pageId == null || entry.CorrespondingPageId == null || entry.CorrespondingPageId == pageId).ToArray();
		}

		public void RemoveConnection(ICFCRoutingConnection connection)
		{
			CFCRoutingConnection entry = Entry(connection);
			if (entry != null)
				_connections.Remove(entry);
		}

		/// <summary>
		/// Drops the paths that have less than two points.
		/// </summary>
		[Obsolete("Use the ICFCConnectionPathTable3.CheckErrors(ICFCImplementationObject impl) instead.")]
		public void CheckErrors()
		{
			_connections.RemoveAll(entry => entry.Points.Count < 2);
		}

		/// <summary>
		/// Drops the paths that have less than two points, or whose connection the body no longer holds.
		/// </summary>
		public void CheckErrors(ICFCImplementationObject implementationObject)
		{
			_connections.RemoveAll(entry => entry.Points.Count < 2 || (implementationObject != null && !(implementationObject.Find(entry.ConnectionId) is ICFCConnection)));
		}

		/// <summary>
		/// Marks the point of the path at the grid position as a control point; on a segment between
		/// two points, a new point is put there first.
		/// </summary>
		public void CreateControlpoint(ICFCRoutingConnection connection, Point pointGrid)
		{
			CFCRoutingConnection entry = Entry(connection);
			if (entry == null)
				return;
			ICFCPoint point = entry.Points.FirstOrDefault(p => p.X == pointGrid.X && p.Y == pointGrid.Y);
			if (point == null)
			{
				for (int i = 0; i + 1 < entry.Points.Count && point == null; i++)
				{
					if (OnSegment(entry.Points[i], entry.Points[i + 1], pointGrid))
					{
						point = new CFCPoint(pointGrid.X, pointGrid.Y, PointFlags.NoFlag);
						entry.Points.Insert(i + 1, point);
					}
				}
			}
			if (point != null)
				point.Flags |= PointFlags.ControlPoint;
		}

		public void ClearControlpoints()
		{
			foreach (ICFCPoint point in _connections.SelectMany(entry => entry.Points))
				point.Flags &= ~PointFlags.ControlPoint;
		}

		public void RemoveControlpoint(ICFCRoutingConnection connection, Point point)
		{
			CFCRoutingConnection entry = Entry(connection);
			if (entry == null)
				return;
			foreach (ICFCPoint p in entry.Points.Where(p => p.X == point.X && p.Y == point.Y))
				p.Flags &= ~PointFlags.ControlPoint;
		}

		public IEnumerable<ICFCPoint> GetControlpoints()
		{
			return _connections.SelectMany(entry => entry.Points).Where(point => point.IsControlpoint).ToList();
		}

		private static bool OnSegment(ICFCPoint start, ICFCPoint end, Point point)
		{
			if (start.X == end.X && point.X == start.X)
				return point.Y >= Math.Min(start.Y, end.Y) && point.Y <= Math.Max(start.Y, end.Y);
			if (start.Y == end.Y && point.Y == start.Y)
				return point.X >= Math.Min(start.X, end.X) && point.X <= Math.Max(start.X, end.X);
			return false;
		}

		public ICFCLineSegment GetLineSegment(Point pointGrid)
		{
			return GetLineSegment(pointGrid, null);
		}

		/// <summary>
		/// The straight piece of a path on the page through the grid point, with every path that runs along it.
		/// </summary>
		public ICFCLineSegment GetLineSegment(Point pointGrid, long? nPageId)
		{
			foreach (CFCRoutingConnection entry in GetConnections(nPageId).Cast<CFCRoutingConnection>())
			{
				for (int i = 0; i + 1 < entry.Points.Count; i++)
				{
					ICFCPoint start = entry.Points[i];
					ICFCPoint end = entry.Points[i + 1];
					if (!OnSegment(start, end, pointGrid))
						continue;
					List<ICFCRoutingConnection> existing = GetConnections(nPageId).Where(other => HasSegment((CFCRoutingConnection)other, start, end)).ToList();
					return new CFCLineSegment
					{
						StartPoint = start,
						EndPoint = end,
						Orientation = start.Y == end.Y ? Orientation.Horizontal : Orientation.Vertical,
						ExistingConnections = existing
					};
				}
			}
			return null;
		}

		private static bool HasSegment(CFCRoutingConnection entry, ICFCPoint start, ICFCPoint end)
		{
			for (int i = 0; i + 1 < entry.Points.Count; i++)
			{
				if ((SamePosition(entry.Points[i], start) && SamePosition(entry.Points[i + 1], end)) || (SamePosition(entry.Points[i], end) && SamePosition(entry.Points[i + 1], start)))
					return true;
			}
			return false;
		}

		public void ReplacePoint(IEnumerable<ICFCRoutingConnection> affectedConnections, ICFCPoint pointToBeReplaced, ICFCPoint point)
		{
			foreach (CFCRoutingConnection entry in Entries(affectedConnections))
			{
				for (int i = 0; i < entry.Points.Count; i++)
				{
					if (SamePosition(entry.Points[i], pointToBeReplaced))
						entry.Points[i] = new CFCPoint(point.X, point.Y, point.Flags);
				}
			}
		}

		public void InsertPoint(IEnumerable<ICFCRoutingConnection> affectedConnections, ICFCPoint pointBefore, ICFCPoint point)
		{
			foreach (CFCRoutingConnection entry in Entries(affectedConnections))
			{
				int nIndex = entry.Points.FindIndex(p => SamePosition(p, pointBefore));
				if (nIndex >= 0)
					entry.Points.Insert(nIndex + 1, new CFCPoint(point.X, point.Y, point.Flags));
			}
		}

		public void RemovePoint(IEnumerable<ICFCRoutingConnection> affectedConnections, ICFCPoint point)
		{
			foreach (CFCRoutingConnection entry in Entries(affectedConnections))
				entry.Points.RemoveAll(p => SamePosition(p, point));
		}

		public ICFCPoint GetPointBefore(ICFCPoint point)
		{
			return Neighbour(point, -1);
		}

		public ICFCPoint GetPointAfter(ICFCPoint point)
		{
			return Neighbour(point, 1);
		}

		/// <summary>
		/// The point before or after the given one on the path holding it (that very point first, else
		/// one at its position); null at the end of the path.
		/// </summary>
		private ICFCPoint Neighbour(ICFCPoint point, int nStep)
		{
			foreach (Func<ICFCPoint, bool> match in new Func<ICFCPoint, bool>[] { p => ReferenceEquals(p, point), p => SamePosition(p, point) })
			{
				foreach (CFCRoutingConnection entry in _connections)
				{
					int nIndex = entry.Points.FindIndex(p => match(p));
					if (nIndex >= 0)
						return nIndex + nStep >= 0 && nIndex + nStep < entry.Points.Count ? entry.Points[nIndex + nStep] : null;
				}
			}
			return null;
		}

		public void ClearBut(long[] itemIds)
		{
			_connections.RemoveAll(entry => itemIds == null || Array.IndexOf(itemIds, entry.ConnectionId) < 0);
		}

		public void ClearConnectionPoints(IEnumerable<ICFCRoutingConnection> affectedConnections)
		{
			foreach (CFCRoutingConnection entry in Entries(affectedConnections))
				entry.Points.Clear();
		}

		public ICFCRoutingConnection GetConnection(long nConnectionId)
		{
			return _connections.FirstOrDefault(entry => entry.ConnectionId == nConnectionId);
		}

		public override object Clone()
		{
			CFCConnectionPathTable clone = new CFCConnectionPathTable();
			foreach (CFCRoutingConnection entry in _connections)
				clone._connections.Add((CFCRoutingConnection)entry.Clone());
			return clone;
		}
	}
}
