/*
 * Routes connections between start and end points on a sparse grid of flagged points and keeps the
 * resulting paths in step with a connection path table. Callers register connections, obstacles
 * and offset ids, then call RouteAllConnections, which picks the connections that need a new route
 * and groups them by shared start point. For each group it runs a breadth-first wave from the
 * start (StartBroadcast, PerformBroadcast) that stores distances. It then traces back from each
 * end point (Acknowledge, CanAcknowlegdeTo, PerformJoint), writing direction flags under that
 * connection's index. WalkConnection follows those flags to recover point lists that
 * FillRoutingPathTable stores, and failed connections are recorded as unroutable and saved. Flags,
 * distances and per-point connection indices all live in _points, and parallel lists indexed by
 * registration order tie connection ids to their points.
 */
using System;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Engine;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Collections;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// An instance accumulates state across calls: the parallel connection lists are only appended
    /// to here, so every AddConnection adds to what later RouteAllConnections calls consider.
    /// </summary>
    class RoutingTable : IRoutingTable
	{
		/// <summary>
		/// Grid store for point flags, wave distances and the connection indices passing through
		/// each point; almost every method reads or writes it, and Acknowledge works inside its
		/// StartTransition/CommitTransaction/RollbackTransaction calls.
		/// </summary>
		SparsePointArray _points = new SparsePointArray();
		/// <summary>
		/// Breadth-first queue of the wave: StartBroadcast seeds it with the start point and
		/// PerformBroadcast drains it.
		/// </summary>
		LQueue<Point> _broadcast = new LQueue<Point>();
		/// <summary>
		/// _startPoints, _originalStartPoints, _originalEndPoints, _endPoints and _connectionIds
		/// are parallel: entry i of each comes from the i-th AddConnection call, and a position
		/// found by IndexOf in one list is used to read the others.
		/// </summary>
		LList<Point> _startPoints = new LList<Point>();
		LList<Point> _originalStartPoints = new LList<Point>();
		LList<Point> _originalEndPoints = new LList<Point>();
		LList<Point> _endPoints = new LList<Point>();
		/// <summary>
		/// Connection ids in registration order; looked up through the position of a point in
		/// _originalEndPoints or _endPoints.
		/// </summary>
		LList<long> _connectionIds = new LList<long>();
		/// <summary>
		/// Grid indices (GetIndex of an original end point) that CheckCollisions reported; entries
		/// are added but not removed in this class, so the set grows over repeated runs.
		/// </summary>
		LHashSet<int> _collisions = new LHashSet<int>();
		/// <summary>
		/// Ids from AddOffsetConnection; a locked, invalidated connection with such an id keeps all
		/// its points instead of losing its first or last one in RouteAllConnections.
		/// </summary>
		LList<long> _offsetConnectionIds = new LList<long>();
		/// <summary>
		/// Connections that could not be routed in the current run; cleared before the routing
		/// loop, filled by AddUnroutableConnection and InitFromPathTable, and written back by
		/// SaveUnroutableConnections.
		/// </summary>
		LList<IUnroutableConnection> _unroutableConnections = new LList<IUnroutableConnection>();
		/// <summary>
		/// Points the wave may enter even when flagged Obstacle or Blocked, and whose upper and
		/// lower neighbours are not blocked; filled when a locked connection whose end moved loses
		/// its first point.
		/// </summary>
		LHashSet<Point> _intermediateEndPoints = new LHashSet<Point>();
		/// <summary>
		/// Positions of connections that are kept as they are, locked or not; their original end
		/// points join the target set of a group with the same start point, so their surroundings
		/// are treated like the other targets.
		/// </summary>
		LList<int> _lockedConnectionIndices = new LList<int>();

		///<summary>
		///defines the left shift of x in GetIndex
		///</summary>
		const int SHL = 16;

		/// <summary>
		/// End points that occur more than once in the current group, compared by EndPoint.Equals;
		/// the query is deferred, so it is evaluated against the group's list each time
		/// PerformJoint enumerates it, and it must be assigned before Acknowledge runs.
		/// </summary>
		IEnumerable<EndPoint> _duplicates;

		/// <summary>
		/// Page id of the current run, used to filter path-table connections and to create routing
		/// connections.
		/// </summary>
		long? _nPageId;

		/// <summary>
		/// Packs a grid point into one int key used as connection index throughout the grid: x=3,
		/// y=5 gives 3&lt;&lt;16 | 5 = 196613. Keys stay distinct only while y fits in 0..65535.
		/// </summary>
		internal int GetIndex(int x, int y)
		{
            return (x << SHL | y);
		}

        /// <summary>
        /// Yields the ids of colliding connections passing through one point: each connection index
        /// there that is in _collisions is mapped to the first registered original end point with
        /// that key, and that position selects the id.
        /// </summary>
        public IEnumerable<long> GetCollisionConnectionIds(int x, int y)
        {
            var con = _points.GetPointConnectionIndices(x, y);
            // A null index collection yields nothing, as does an empty one.
            if (con != null)
            {
                if (con.Count() == 0)
                {
                    yield break;
                }
                foreach (int connectionIndex in con)
                {
                    // The Any test guards the First call below, which would otherwise have no
                    // match for an index that is not an original end point key.
                    if (_collisions.Contains(connectionIndex)
                        && _originalEndPoints != null
                        && _originalEndPoints.Any(p => GetIndex(p.X, p.Y) == connectionIndex))
                    {
                        int index = _originalEndPoints.IndexOf(_originalEndPoints.First(p => GetIndex(p.X, p.Y) == connectionIndex));
                        yield return _connectionIds[index];
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as the point overload, but over every index in _collisions; indices with no
        /// matching original end point are skipped.
        /// </summary>
        public IEnumerable<long> GetCollisionConnectionIds()
        {
            if (_collisions != null)
            {
                if (_collisions.Count() == 0)
                {
                    yield break;
                }
                foreach (int connectionIndex in _collisions)
                {
                    if (_originalEndPoints != null
                        && _originalEndPoints.Any(p => GetIndex(p.X, p.Y) == connectionIndex))
                    {
                        int index = _originalEndPoints.IndexOf(_originalEndPoints.First(p => GetIndex(p.X, p.Y) == connectionIndex));
                        yield return _connectionIds[index];
                    }
                }
            }
        }

        public IEnumerable<Point> GetCeckpoints()
        {
            return _points.GetCeckpoints();
        }

        /// <summary>
        /// Builds a new CFC point at newPoint, or at originalPoint's position when newPoint is
        /// null, carrying over Flags and IsJoint; InitFromPathTable uses it to move a stored first
        /// point onto the registered original start.
        /// </summary>
        ICFCPoint CloneCFCPoint(Point? newPoint, ICFCPoint originalPoint)
        {
            ICFCPoint pointToReturn = APEnvironment.CreateCFCPoint();
            pointToReturn.X = newPoint == null ? originalPoint.X : newPoint.Value.X;
            pointToReturn.Y = newPoint == null ? originalPoint.Y : newPoint.Value.Y;
            pointToReturn.Flags = originalPoint.Flags;
            pointToReturn.IsJoint = originalPoint.IsJoint;

            return pointToReturn;
        }

		/// <summary>
		/// Rebuilds grid flags and connection indices from the stored paths of the current page, so
		/// later routing sees existing lines. Each stored point and the points between consecutive
		/// stored points are flagged under the connection's key, and two-point unroutable records
		/// go back into _unroutableConnections. When startPointConnection is given, paths beginning
		/// there become bendable so new routes may join them.
		/// </summary>
		public void InitFromPathTable(Point? startPointConnection, ICFCConnectionPathTable paths, bool bClearPointFlags = false)
		{
			bool bStartPointConnection = startPointConnection != null;

			// With bClearPointFlags set, old grid flags are dropped first, so only what the table
			// holds remains.
			if (bClearPointFlags)
			{
				_points.ClearPointFlags();
			}

			foreach (ICFCRoutingConnection con in paths.GetConnections(_nPageId))
			{
				ICFCPoint[] points = paths.GetPoints(con);

				// Only connections registered through AddConnection are handled; others in the
				// table are ignored.
				int connectionIndex = _connectionIds.IndexOf(con.ConnectionId);

				if (connectionIndex >= 0)
				{
					Point originalEndPoint = _originalEndPoints[connectionIndex];
					Point originalStartPoint = _originalStartPoints[connectionIndex];

					if (con.IsUnroutable)
					{
						// An unroutable entry is only restored when it has exactly two points,
						// start and end.
						if (!(points == null || points.Count() != 2))
						{
							UnroutableConnection uConnection = new UnroutableConnection(points.First().ToPoint(), points.Last().ToPoint(), con.ConnectionId);
							_unroutableConnections.Add(uConnection);
						}
					}
					else
					{
						// True only when a start point was passed and this connection begins
						// exactly there.
						bool haveToAddConnection = bStartPointConnection ? con.StartPoint.ToPoint() == startPointConnection.Value : false;
						bool bPointAdded = false;

						if (points != null && points.Length > 0)
						{
							int index = 0;
							// When the stored path no longer starts or ends at the registered
							// original points and the connection is not locked, the registered
							// originals are used instead: the first point is drawn at the original
							// start, the last at the original end, and the key comes from the
							// original end.
							if (originalStartPoint != Point.Empty && points.First().ToPoint() != originalStartPoint ||
							originalEndPoint != Point.Empty && points.Last().ToPoint() != originalEndPoint)
							{
								if (con is ICFCRoutingConnection2 && !((ICFCRoutingConnection2)con).IsLocked)
								{
									bPointAdded = true;
									index = GetIndex(originalEndPoint.X, originalEndPoint.Y);
								}
							}
							// Otherwise a locked connection is keyed by its registered original
							// end, and any other by the last stored point; for a last point (7,2)
							// the key is 7<<16|2 = 458754.
							if (!bPointAdded)
							{
								if (con is ICFCRoutingConnection2 && ((ICFCRoutingConnection2)con).IsLocked)
								{
									index = GetIndex(originalEndPoint.X, originalEndPoint.Y);
								}
								else
								{
									index = GetIndex(points.Last().X, points.Last().Y);
								}
							}

							// Walks the segments point p to p+1; the last point has no successor
							// and is flagged after the loop.
							for (int p = 0; p < points.Length; p++)
							{
								if (p + 1 == points.Length)
								{
									break;
								}
								ICFCPoint point = points[p];

								// With a start point given, every point after the first becomes
								// BendEnabled; without one, or on the first point, the flag is
								// cleared. The change is made on the point objects returned by
								// GetPoints.
								if (bStartPointConnection && p > 0)
								{
									point.Flags |= PointFlags.BendEnabled;
								}
								else if (!haveToAddConnection || p == 0)
								{
									point.Flags &= ~PointFlags.BendEnabled;
								}
								// The stored flags go onto the grid under the key; control points
								// additionally get ControlPoint.
								_points.AddPointFlags(bPointAdded && p == 0 ? originalStartPoint : point.ToPoint(), point.Flags, index);
								if (points[p].IsControlpoint)
								{
									_points.AddPointFlags(bPointAdded && p == 0 ? originalStartPoint : point.ToPoint(), PointFlags.ControlPoint, index);
								}
								ICFCPoint pointAdded = null;
								if (bPointAdded && p == 0)
								{
									pointAdded = CloneCFCPoint(originalStartPoint, points[p]);
								}
								// Fills the grid between this point and the next;
								// haveToAddConnection decides whether those interior points are
								// bendable.
								CalcIntermediatePoints(pointAdded != null ? pointAdded : points[p], points[p + 1], index, haveToAddConnection);
							}
							PointFlags lastPointFlags = points.Last().Flags;
							Point lastPoint = bPointAdded ? originalEndPoint : points.Last().ToPoint();
							// The last point is flagged separately because the loop stops one
							// point early.
							_points.AddPointFlags(lastPoint, lastPointFlags, index);
						}
					}
				}
			}
		}

        /// <summary>
        /// Flags the grid points strictly between two points of a path. A segment with equal Y is
        /// taken as horizontal and gets Left|Right, any other as vertical with Top|Bottom, both
        /// with BendEnabled unless inclJoints is false. For (2,5)→(6,5) the points x=3,4,5 at y=5
        /// get Left|Right under index.
        /// </summary>
        void CalcIntermediatePoints(ICFCPoint startPoint, ICFCPoint endPoint, int index, bool inclJoints)
        {
            int from = 0;
            int to = 0;
            PointFlags flags;

            if (startPoint.Y == endPoint.Y)
            {
                flags = PointFlags.Left | PointFlags.Right | PointFlags.BendEnabled;
                if (startPoint.X < endPoint.X)
                {
                    from = startPoint.X;
                    to = endPoint.X;
                }
                else
                {
                    from = endPoint.X;
                    to = startPoint.X;
                }
            }
            else
            {
                flags = PointFlags.Top | PointFlags.Bottom | PointFlags.BendEnabled;
                if (startPoint.Y < endPoint.Y)
                {
                    from = startPoint.Y;
                    to = endPoint.Y;
                }
                else
                {
                    from = endPoint.Y;
                    to = startPoint.Y;
                }
            }
            if (!inclJoints)
            {
                flags &= ~PointFlags.BendEnabled;
            }

            for (int i = from + 1; i < to; i++)
            {
                if (from + 1 >= to)
                {
                    break;
                }
                // Horizontal flags decide the axis: horizontal segments step X at the start's Y,
                // vertical ones step Y at the start's X.
                Point p = flags.HasFlag(PointFlags.Left | PointFlags.Right) ? new Point(i, startPoint.Y) : new Point(startPoint.X, i);
                if (p != endPoint.ToPoint())
                {
                    _points.AddPointFlags(p, flags, index);
                }
            }
			// Horizontally adjacent points have no interior; instead the left one gets Right and
			// the right one Left when the stored point lacks it. With from/to sorted, for
			// (6,5)→(5,5) startPoint is the right-hand point, yet it receives Right.
			if (from + 1 == to && flags.HasFlag(PointFlags.Left | PointFlags.Right))
			{
				if (!startPoint.Flags.HasFlag(PointFlags.Right))
				{
					_points.AddPointFlags(startPoint.ToPoint(), PointFlags.Right, index);
				}
				if (!endPoint.Flags.HasFlag(PointFlags.Left))
				{
					_points.AddPointFlags(endPoint.ToPoint(), PointFlags.Left, index);
				}
			}
        }

        /// <summary>
        /// Registers an id whose locked path keeps both ends during RouteAllConnections.
        /// </summary>
        public void AddOffsetConnection(long nConnectionId)
		{
			_offsetConnectionIds.Add(nConnectionId);
		}

		/// <summary>
		/// Appends one connection to the parallel lists. The original points are the keys: GetIndex
		/// of originalEndPoint becomes the connection's grid index, and an end point that differs
		/// from its original makes its EndPoint Primary.
		/// </summary>
		public void AddConnection(Point startPoint, Point originalStartPoint, Point endPoint, Point originalEndPoint, long connectionId)
		{
			_startPoints.Add(startPoint);
			_originalStartPoints.Add(originalStartPoint);
			_originalEndPoints.Add(originalEndPoint);
			_endPoints.Add(endPoint);
			_connectionIds.Add(connectionId);
			Debug.Assert(_startPoints.Count == _endPoints.Count);
			Debug.Assert(_startPoints.Count == _connectionIds.Count);
		}

		/// <summary>
		/// Marks every point of the rectangle Obstacle under index -1; Left/Top are inclusive and
		/// the far edges exclusive, so (1,2,3,2) marks x=1..3, y=2..3, six points.
		/// </summary>
		public void AddObstacle(Rectangle rect)
		{
			for (int x = rect.Left; x < rect.Left + rect.Width; x++)
			{
				for (int y = rect.Top; y < rect.Top + rect.Height; y++)
				{
					_points.AddPointFlags(x, y, PointFlags.Obstacle, -1);
				}
			}
		}

		bool IsIntermediateEndPoint(int candidateX, int candidateY)
		{
			return IsIntermediateEndPoint(new Point(candidateX, candidateY));
		}

		bool IsIntermediateEndPoint(Point candidate)
		{
			return _intermediateEndPoints.Contains(candidate);
		}

		/// <summary>
		/// Routes every registered connection that needs it and writes results to the
		/// implementation object's path table. A first pass sorts connections into keep or route,
		/// dropping end points of locked, invalidated connections whose ends moved. Then each
		/// remaining start point is handled as one group: wave, trace per end point, walk and
		/// store. Returns false only when the advanced-mode deadline stops a wave; the remaining
		/// connections are then recorded as unroutable.
		/// </summary>
		public bool RouteAllConnections(DateTime? breakAfter, TimeSpan? maxBroadcastTime, ICFCRoutingImplementationObject implObject, TimeSpan? breakAfterAdvancedMode, long? nPageId, LHashSet<long> invalidatedConnections)
		{
			// Stored for InitFromPathTable, FillRoutingPathTable and SaveUnroutableConnections,
			// which filter and create connections by page.
			_nPageId = nPageId;

			// Positions in the parallel lists still to route; each loop iteration removes one
			// group of them.
			LList<int> connectionsToEliminate = new LList<int>();
			// Pairs of (grid key, original end point) routed in the current group;
			// AddUnroutableConnection removes failed ones.
			LList<KeyValuePair<int, Point>> routedConnections = new LList<KeyValuePair<int, Point>>();
			// Original start points of locked connections that lost an end point; their group
			// later rebuilds paths from that start as bendable.
			LList<Point> endPointsWithContact = new LList<Point>();

			Debug.Assert(_startPoints.Count == _endPoints.Count);

			if (implObject != null && implObject.RoutingPaths is ICFCConnectionPathTable3)
			{
				(implObject.RoutingPaths as ICFCConnectionPathTable3).CheckErrors(implObject);
			}

			///<summary>
			/// copy indices of connections that are not fully defeined
			///</summary>
			for (int i = 0; i < _startPoints.Count; i++)
			{
				///<summary>
				/// connection is defined already
				///</summary>
				if (implObject != null && implObject.RoutingPaths is ICFCConnectionPathTable3)
				{
					// Path tables that look up connections by id allow a finer decision per
					// connection.
					ICFCRoutingConnection2 con = (implObject.RoutingPaths as ICFCConnectionPathTable3).GetConnection(_connectionIds[i]) as ICFCRoutingConnection2;

					if (con != null)
					{
						// A locked, invalidated connection keeps its route unless an end moved: a
						// moved start drops the last stored point, a moved end drops the first one
						// and remembers the new first point as intermediate end point; then the
						// connection is routed again.
						if (con.IsLocked && invalidatedConnections.Contains(con.ConnectionId))
						{
							ICFCPoint[] points = implObject.RoutingPaths.GetPoints(con);

							if (_originalStartPoints[i] != _startPoints[i] &&
								!_offsetConnectionIds.Contains(con.ConnectionId))
							{
								ICFCPoint removePoint = points.Last();
								connectionsToEliminate.Add(i);

								implObject.RoutingPaths.RemovePoint(new LList<ICFCRoutingConnection>() { con }, removePoint);
								endPointsWithContact.Add(_originalStartPoints[i]);
							}
							else if (_originalEndPoints[i] != _endPoints[i] &&
								!_offsetConnectionIds.Contains(con.ConnectionId))
							{
								ICFCPoint removePoint = points.First();
								connectionsToEliminate.Add(i);

								implObject.RoutingPaths.RemovePoint(new LList<ICFCRoutingConnection>() { con }, removePoint);
								points = implObject.RoutingPaths.GetPoints(con);
								endPointsWithContact.Add(_originalStartPoints[i]);
								if (points != null)
								{
									_intermediateEndPoints.Add(points.First().ToPoint());
								}
							}
							else
							{
								// Neither end moved, so the locked route stands and the id is
								// removed from the caller's invalidatedConnections set.
								invalidatedConnections.Remove(con.ConnectionId);
							}
						}
						else if (!con.IsLocked && invalidatedConnections.Contains(con.ConnectionId))
						{
							connectionsToEliminate.Add(i);
							implObject.RoutingPaths.RemoveConnection(con);
						}
						else
						{
							// Not invalidated, whether locked or not: the route stays and the
							// position is kept for target handling of its start point group.
							_lockedConnectionIndices.Add(i);
						}
					}
					else if (con == null)
					{
						// A connection the table does not know is routed.
						connectionsToEliminate.Add(i);
					}
				}
				else if (implObject != null)
				{
					// Older path tables only answer containment, so connections already present
					// keep their paths.
					var c = Common.CreateCFCRoutingConnection(_connectionIds[i], _nPageId);
					if (!implObject.RoutingPaths.ContainsConnection(c))
					{
						connectionsToEliminate.Add(i);
					}
				}
				else
				{
					// Without an implementation object every connection is routed.
					connectionsToEliminate.Add(i);
				}
			}

			// Counts connections still expected to succeed; each failure decrements it, and the
			// value decides whether joints are checked and flags rebuilt after the loop.
			int connectionCount = connectionsToEliminate.Count;

			_unroutableConnections.Clear();

			bool nOk = true;

			// The advanced-mode limit is a duration; it becomes one absolute deadline for the
			// whole run.
			DateTime? _breakAfterAdvancedMode = breakAfterAdvancedMode != null ? (DateTime?)(DateTime.Now + breakAfterAdvancedMode.Value) : null;
			while (connectionsToEliminate.Count > 0)
			{
				routedConnections = new LList<KeyValuePair<int, Point>>();
				// _init is static, so this first-run test is shared by every instance; it is
				// cleared on the first pass either way.
				if (_init && implObject != null)
				{
					if (implObject.RoutingPaths.Count > 0 && connectionCount == 0)
					{
						InitFromPathTable(null, implObject.RoutingPaths, false);
						_init = false;
						break;
					}
					_init = false;
				}

				// The first remaining position opens a group; its start point collects every other
				// remaining connection from the same point.
				Point startPoint = _startPoints[connectionsToEliminate[0]];
				Point startPointOriginal = _originalStartPoints[connectionsToEliminate[0]];
				Point originalEndPoint = _originalEndPoints[connectionsToEliminate[0]];
				LList<EndPoint> endPoints = new LList<EndPoint>();
				LHashSet<Point> endPointSet = new LHashSet<Point>();
				LList<Point> allEndPointsSet = new LList<Point>();
				// The connection's grid key comes from its original end point, and the same key is
				// used when flagging the trace.
				int originalPointIndex = GetIndex(originalEndPoint.X, originalEndPoint.Y);
				endPoints.Add(new EndPoint(_endPoints[connectionsToEliminate[0]], originalPointIndex, _originalEndPoints[connectionsToEliminate[0]]));
				endPointSet.Add(_endPoints[connectionsToEliminate[0]]);
				allEndPointsSet.Add(_endPoints[connectionsToEliminate[0]]);
				routedConnections.Add(new KeyValuePair<int, Point>(originalPointIndex, _originalEndPoints[connectionsToEliminate[0]]));
				connectionsToEliminate.RemoveAt(0);

				// Other connections from the same start join the group only when missing from the
				// table or invalidated; removing at i and stepping i back keeps the scan aligned,
				// so with positions [4,7,9] and 7 joining, the next check is 9.
				for (int i = 0; i < connectionsToEliminate.Count; i++)
				{
					if (startPoint == _startPoints[connectionsToEliminate[i]])  // startpoint ist gleich
					{
						long connectionId = _connectionIds[connectionsToEliminate[i]];
						if (implObject != null && !implObject.RoutingPaths.ContainsConnection(Common.CreateCFCRoutingConnection(connectionId, _nPageId))
							|| invalidatedConnections.Contains(connectionId))
						{
							int nMainEndPointIndex = connectionsToEliminate[i];
							Point selectedOriginalEndPoint = _originalEndPoints[nMainEndPointIndex];
							int nEndPointIndex = GetIndex(selectedOriginalEndPoint.X, selectedOriginalEndPoint.Y);
							endPoints.Add(new EndPoint(_endPoints[nMainEndPointIndex], nEndPointIndex, _originalEndPoints[nMainEndPointIndex]));
							endPointSet.Add(_endPoints[nMainEndPointIndex]);
							allEndPointsSet.Add(_endPoints[nMainEndPointIndex]);
							routedConnections.Add(new KeyValuePair<int, Point>(nEndPointIndex, _originalEndPoints[nMainEndPointIndex]));
							connectionsToEliminate.RemoveAt(i);
							i--;
						}
					}
				}
				// Kept connections from the same start add their original ends as targets, so the
				// wave distance and the blocking around those ends cover them too.
				foreach (int connectionPointIdx in _lockedConnectionIndices)
				{
					if (startPoint == _startPoints[connectionPointIdx])
					{
						allEndPointsSet.Add(_originalEndPoints[connectionPointIdx]);
					}
				}

				// Verbindungsstartpunkt und Verbindungsendpunkte entfernen, um
				// zu verhindern, dass diese Punkte Verbindungen blockieren
				_points.ClearPointFlags(startPoint, PointFlags.Obstacle);
				// End points are freed from Obstacle so the wave and trace can reach them.
				foreach (EndPoint pt in endPoints)
				{
					_points.ClearPointFlags(pt.OriginalEndPoint, PointFlags.Obstacle);
				}

				// Startpunkt und Endpunkte als Endpunkte bzw. Kontrollpunkte markieren
				_points.AddPointFlags(startPoint.X, startPoint.Y - 1, PointFlags.Blocked, -1);
				// With the points above and below the start blocked, routes can only leave the
				// start sideways, since PerformBroadcast and CanAcknowlegdeTo reject Blocked
				// points.
				_points.AddPointFlags(startPoint.X, startPoint.Y + 1, PointFlags.Blocked, -1);

				// Targets are likewise closed above and below, unless that neighbour is itself a
				// target or the target is an intermediate end point; a target (10,4) blocks (10,3)
				// and (10,5).
				foreach (Point pt in allEndPointsSet)
				{
					Point kp1 = new Point(pt.X, pt.Y - 1);   // Kontrollpunkt 1 (oben)
					Point kp2 = new Point(pt.X, pt.Y + 1);   // Kontrollpunkt 2 (unten)
					if (!endPointSet.Contains(kp1) && !IsIntermediateEndPoint(pt))
					{
						_points.AddPointFlags(kp1, PointFlags.Blocked, -1);
					}
					if (!endPointSet.Contains(kp2) && !IsIntermediateEndPoint(pt))
					{
						_points.AddPointFlags(kp2, PointFlags.Blocked, -1);
					}
				}

				// Flags des Startpunkts und der Endpunkte den Punkten zuweisen. Dies ist vorläufig notwendig, um
				// Punkten im Connection-Path bis`zum Abschluss von Route() Flags zuzuweisen, da sonst die Information,
				// welche Verbindungs-Typen sich in einem Knoten vereinigen, verloren ginge.
				_points.AddPointFlags(startPoint, _points.GetPointFlags(startPoint), originalPointIndex);
				// Re-adding the current flags under the connection's key records that key at each
				// end point without changing its flags.
				foreach (EndPoint pt in endPoints)
				{
					_points.AddPointFlags(pt.Point, _points.GetPointFlags(pt.Point), pt.Index);
				}

				// Flag zur Kennzeichnung der Flächen auf der aktuellen Ebene löschen
				_points.ClearPointFlags(PointFlags.BendEnabled);
				// BendEnabled was just cleared, so only cells marked during this group's trace
				// count as bendable there.
				StartBroadcast(startPoint);

				// The wave limit is twice the largest Manhattan distance to any target: start
				// (2,3) with targets (8,3) and (5,10) gives 6 and 10, so the limit is 20;
				// PerformBroadcast caps it at 500.
				short nMaxDistance = 0;
				foreach (Point point in allEndPointsSet)
				{
					short distance = (short)(Math.Abs(startPoint.X - point.X) + Math.Abs(startPoint.Y - point.Y));
					if (distance > nMaxDistance)
					{
						nMaxDistance = distance;
					}
				}
				// Each group gets its own broadcast deadline from maxBroadcastTime.
				DateTime? breakMomentBroadcast = null;
				if (maxBroadcastTime != null)
				{
					breakMomentBroadcast = DateTime.Now + maxBroadcastTime.Value;
				}
				// PerformBroadcast returns false only when the advanced-mode deadline has passed;
				// then every end point of the group is recorded unroutable and the loop ends,
				// leaving later groups for the clean-up below.
				if (!PerformBroadcast(allEndPointsSet, (short)(2 * nMaxDistance), breakAfter, breakMomentBroadcast, _breakAfterAdvancedMode))
				{
					foreach (EndPoint pt in endPoints)
					{
						AddUnroutableConnection(startPointOriginal, pt.OriginalEndPoint, routedConnections);
						connectionCount--;
					}
					nOk = false;
					break;
				}
				// Rebuilds the flags of already routed lines after the wave, so the trace sees
				// existing paths and can join them; without a routing object there is no path table.
				if (implObject != null)
				{
					// startPointOriginal is passed only when a locked connection from it lost an
					// end point, so its stored paths become bendable and the new route may join
					// them.
					InitFromPathTable(endPointsWithContact.Contains(startPointOriginal) ? (Point?)startPointOriginal : null, implObject.RoutingPaths, false);
				}

				// EndPoint equality compares only Point, so grouping by the EndPoint keeps every
				// occurrence after the first of each location.
				_duplicates = from p in endPoints
							  group p by p into grp
							  from p in grp.Skip(1)
							  select p;

				// Duplicate end points are made bendable so that a second connection to the same
				// point can join the first.
				foreach (EndPoint pt in _duplicates)
				{
					_points.AddPointFlags(pt.Point, PointFlags.BendEnabled, -1);
				}
				// Für jeden Endpunkt eine Verbindung realisieren
				foreach (EndPoint ptReal in endPoints.OrderByDescending(p => p.Primary))
				{
					
					// Kreuzungsabschnitt suchen, der frei ist
					bool bAcknowledged = false;
					// Candidate columns for the middle vertical section run from halfway between
					// start and end toward the end: start x=2, end x=10 tries 6, 7, 8, 9. Each try
					// runs in a grid transaction that is committed on success and rolled back
					// otherwise.
					if (startPoint.X < ptReal.Point.X)
					{
						for (int nTry = (startPoint.X + ptReal.Point.X) / 2; nTry < ptReal.Point.X; nTry++)
						{
							_points.StartTransition();
							if (Acknowledge(ptReal, nTry, startPoint))
							{
								bAcknowledged = true;
								_points.CommitTransaction();     // Transaktion beenden
								break;
							}
							_points.RollbackTransaction();
						}
					}
					else
					{
						// The mirrored case steps leftward: start x=10, end x=2 tries 6, 5, 4, 3.
						for (int nTry = (startPoint.X + ptReal.Point.X) / 2; nTry > ptReal.Point.X; nTry--)
						{
							_points.StartTransition();
							if (Acknowledge(ptReal, nTry, startPoint))
							{
								bAcknowledged = true;
								_points.CommitTransaction();     // Transaktion beenden
								break;
							}
							_points.RollbackTransaction();
						}
					}

					// Starttyp nicht in Kreuzungsabschnitt gefunden => Verbindung nicht routbar
					if (!bAcknowledged)
					{
						// No column worked, so this end point is recorded unroutable and the
						// remaining end points of the group are still tried.
						AddUnroutableConnection(startPointOriginal, ptReal.OriginalEndPoint, routedConnections);
						connectionCount--;
						continue;
					}

				}
				// Start and end points become obstacles again so later groups route around them.
				_points.AddPointFlags(startPoint, PointFlags.Obstacle, -1);
				foreach (EndPoint pt in endPoints)
				{
					_points.AddPointFlags(pt.OriginalEndPoint, PointFlags.Obstacle, -1);
				}

				// Each successful trace is walked from the start along the connection's key to its
				// original end.
				foreach (KeyValuePair<int, Point> kv in routedConnections)
				{
					// With bCompleteRoute set, the walk only leaves the start through its right
					// neighbour, matching the sideways exit forced above; the result begins at
					// that neighbour, so the start is added in front when missing.
					IEnumerable<Point> points = WalkConnection(kv.Key, startPointOriginal, kv.Value, true);
					if (points != null)
					{
						if (!points.Any(p => p.X == startPointOriginal.X && p.Y == startPointOriginal.Y))
						{
							((LList<Point>)points).Insert(0, startPointOriginal);
						}
					}
					if (implObject != null)
					{
						// The id comes from the position of the original end point in the parallel
						// lists.
						FillRoutingPathTable(_connectionIds[_originalEndPoints.IndexOf(kv.Value)], points, implObject.RoutingPaths);
					}
					// A route that was walked and stored here no longer counts as unroutable for
					// this start and end.
					Func<IUnroutableConnection, bool> pred = p => p.StartPoint == startPoint && p.EndPoint == kv.Value;
					if (_unroutableConnections.Any(pred))
					{
						_unroutableConnections.Remove(_unroutableConnections.First(pred));
					}
				}

				// Blocked marks only apply to one group, so they are cleared before the next start
				// point.
				_points.ClearPointFlags(PointFlags.Blocked);
			}
			// After routing, locked paths may carry joints that no longer have three branches;
			// CheckJointsOnLockedConnections removes those.
			if (connectionCount > 0 && implObject != null)
			{
				CheckJointsOnLockedConnections(implObject, nPageId);
			}
			if (connectionCount == 0 || !nOk) // Here we do NOT check the count of the start points, since the flags are already set correctly.
			{
				///<summary>
				/// if "_startPoints.Count" equals 0 then do not NEED this last calculation, because the flags of the last computed
				/// connection will still be valid. This is no performance tweak, there would be errors if the flags will
				/// be computed.
				///</summary>
				if (_startPoints.Count > 0 && implObject != null)
				{
					// Rebuilds the grid from the updated table once every connection has been
					// handled or the run was stopped.
					InitFromPathTable(null, implObject.RoutingPaths, false);
				}
			}
			if (_init)
			{
				_init = false;
			}

			/// <summary>
			/// missed connections are not yet calculated. they will now be inserted as unroutable
			/// </summary>
			if (!nOk)
			{
				// After a timeout, connections never reached are recorded unroutable with their
				// current start and original end.
				foreach (int i in connectionsToEliminate)
				{
					Point start = _startPoints[i];
					Point end = _originalEndPoints[i];
					AddUnroutableConnection(start, end, routedConnections);
				}
			}
			// Collisions are gathered before unroutable entries are saved, which rebuilds flags
			// from the table.
			CheckCollisions();
			if (implObject != null)
			{
				SaveUnroutableConnections(implObject);
			}
			return nOk;
		}

		/// <summary>
		/// For every locked connection of the page, clears the joint marking on points whose grid
		/// neighbourhood no longer has three connected sides: the bit with value SHL on the grid
		/// and IsJoint on the stored point.
		/// </summary>
		void CheckJointsOnLockedConnections(ICFCRoutingImplementationObject implementationObject , long? nPageId)
		{
			var cons = implementationObject.RoutingPaths.GetConnections(nPageId);
			// A null connection set means there is nothing to check.
			if (cons == null)
			{
				return;
			}
			foreach (var c in cons.Where(p => p is ICFCRoutingConnection2 && ((ICFCRoutingConnection2)p).IsLocked))
			{
				foreach (var point in implementationObject.RoutingPaths.GetPoints(c))
				{
					if (point.IsJoint && !IsJointByConnections(point.ToPoint()))
					{
						_points.ClearPointFlags(point.X, point.Y, (PointFlags)SHL);
						point.IsJoint = false;
					}
				}
			}
		}

		/// <summary>
		/// Counts the four neighbours that carry any connection id with a direction flag; three or
		/// more count as a joint, so connections left, right and below give 3 and true.
		/// </summary>
		bool IsJointByConnections(Point pt)
		{
			int i = 0;
			if (GetConnectionIds(pt.X, pt.Y - 1).Any())
			{
				i++;
			}
			if (GetConnectionIds(pt.X, pt.Y + 1).Any())
			{
				i++;
			}
			if (GetConnectionIds(pt.X - 1, pt.Y).Any())
			{
				i++;
			}
			if (GetConnectionIds(pt.X + 1, pt.Y).Any())
			{
				i++;
			}
			return i >= 3;
		}

		/// <summary>
		/// Records one failed connection. endPoint must be a registered original end point, because
		/// its position in _originalEndPoints selects the id; the routed pair with the same key is
		/// dropped and the key is removed from the grid.
		/// </summary>
		void AddUnroutableConnection(Point startPoint, Point endPoint, LList<KeyValuePair<int, Point>> routedConnections)
		{
			int index = GetIndex(endPoint.X, endPoint.Y);
			_unroutableConnections.Add(new UnroutableConnection(startPoint, endPoint, _connectionIds[_originalEndPoints.IndexOf(endPoint)]));
			routedConnections.RemoveAll(p => p.Key == index);
			_points.ClearConnectionIndices(index);
		}

		/// <summary>
		/// Writes each unroutable connection into the path table as a two-point connection flagged
		/// IsUnroutable, unlocking it if it was locked and replacing any stored points.
		/// </summary>
		void SaveUnroutableConnections(ICFCRoutingImplementationObject implObject)
		{
			foreach (UnroutableConnection con in _unroutableConnections)
			{
				int index = GetIndex(con.EndPoint.X, con.EndPoint.Y);
				ICFCRoutingConnection cCon = null;
				if (implObject.RoutingPaths is ICFCConnectionPathTable3)
				{
					cCon = (implObject.RoutingPaths as ICFCConnectionPathTable3).GetConnection(con.ConnectionId);
					if (cCon != null)
					{
						(implObject.RoutingPaths as ICFCConnectionPathTable3).ClearConnectionPoints(new LList<ICFCRoutingConnection>() { cCon });
						if (cCon is ICFCRoutingConnection2 && ((ICFCRoutingConnection2)cCon).IsLocked)
						{
							((ICFCRoutingConnection2)cCon).IsLocked = false;
						}
					}
					else
					{
						// A connection missing from the table is created from the id at the end
						// point's position in _endPoints; end points not found there are skipped.
						if (_endPoints.IndexOf(con.EndPoint) < 0)
						{
							continue;
						}
						cCon = Common.CreateCFCRoutingConnection(_connectionIds[_endPoints.IndexOf(con.EndPoint)], _nPageId);
					}
				}
				else
				{
					if (_endPoints.IndexOf(con.EndPoint) < 0)
					{
						continue;
					}
					cCon = Common.CreateCFCRoutingConnection(_connectionIds[_endPoints.IndexOf(con.EndPoint)], _nPageId);
				}

				// The old entry is removed before the two-point unroutable form is added.
				implObject.RoutingPaths.RemoveConnection(cCon);
				cCon.IsUnroutable = true;
				cCon.StartPoint = CreateCFCPoint(con.StartPoint);
				implObject.RoutingPaths.AddPoint(cCon, con.StartPoint, PointFlags.NoFlag, false, false);
				implObject.RoutingPaths.AddPoint(cCon, con.EndPoint, PointFlags.NoFlag, false, false);
			}
			// Flags are rebuilt with clearing, so grid marks of the dropped routes disappear.
			if (_unroutableConnections.Count > 0)
			{
				InitFromPathTable(null, implObject.RoutingPaths, true);
			}
		}

		/// <summary>
		/// Stores one walked route in the path table: the first point, then only bends and joints,
		/// then the last point, each with its grid flags. Routes with a null point list are
		/// ignored.
		/// </summary>
		void FillRoutingPathTable(long connectionId, IEnumerable<Point> route, ICFCConnectionPathTable routingTable)
		{
			if (route != null)
			{
				Point lastPoint;
				Direction direction;
				ICFCRoutingConnection routingConnection = Common.CreateCFCRoutingConnection(connectionId, _nPageId);
				if (routingTable is ICFCConnectionPathTable3)
				{
					// A table with id lookup reuses the existing connection and clears its points;
					// a null result falls back to a newly created connection.
					routingConnection = (routingTable as ICFCConnectionPathTable3).GetConnection(connectionId);
					(routingTable as ICFCConnectionPathTable3).ClearConnectionPoints(new LList<ICFCRoutingConnection>() { routingConnection });
				}
				else
				{
					routingConnection = Common.CreateCFCRoutingConnection(connectionId, _nPageId);
				}
				if (routingConnection == null)
				{
					routingConnection = Common.CreateCFCRoutingConnection(connectionId, _nPageId);
				}
				var firstPoint = route.First();
				lastPoint = firstPoint;
				routingConnection.StartPoint = CreateCFCPoint(firstPoint);
				PointFlags flags = _points.GetPointFlags(firstPoint);
				routingTable.AddPoint(routingConnection, firstPoint, flags, false, false);
				foreach (Point routePoint in route)
				{
					// Each point is compared with the one before it to find the direction it was
					// entered from.
					bool isJoint = IsJoint(routePoint.X, routePoint.Y);
					direction = GetDirection(lastPoint, routePoint);

					// Straight runs are not stored: along (3,5),(4,5),(5,5),(5,6), point (5,5) is
					// entered from the left and, with the connection continuing below, IsBend
					// makes it a stored point.
					if (IsBend(routePoint.X, routePoint.Y, direction, connectionId) || isJoint)
					{
						flags = _points.GetPointFlags(routePoint);
						//delete this flag BEFORE cfc point is created
						flags &= ~PointFlags.Obstacle;
						ICFCPoint cfcRoutePoint = CreateCFCPoint(routePoint, flags);
						// Direction flags are corrected from the neighbours before the point is
						// added.
						CheckPointFlags(cfcRoutePoint);
						// A joint drops ControlPoint, and the point is also added as a joint to
						// every other connection in the table that passes through it.
						if (isJoint && cfcRoutePoint.Flags.HasFlag(PointFlags.ControlPoint))
						{
							cfcRoutePoint.Flags &= ~PointFlags.ControlPoint;
							IEnumerable<long> connectionIds = GetConnectionIds(routePoint.X, routePoint.Y);
							foreach (long id in connectionIds)
							{
								if (id != connectionId)
								{
									ICFCRoutingConnection connection = Common.CreateCFCRoutingConnection(id, _nPageId);
									if (routingTable.ContainsConnection(connection))
									{
										routingTable.AddPoint(connection, routePoint, cfcRoutePoint.Flags, true, true);
									}
								}
							}
						}
						routingTable.AddPoint(routingConnection, routePoint, cfcRoutePoint.Flags, isJoint, isJoint);
					}
					lastPoint = routePoint;
				}

				///<summary>
				///adding the last point for correct flag calculation on the last point
				///</summary>
				firstPoint = route.Last();
				// The last point is added with its grid flags even when it was stored as a bend.
				flags = _points.GetPointFlags(firstPoint);
				routingTable.AddPoint(routingConnection, firstPoint, flags, false, false);
			}
		}
		#region Korrekturmethoden für Endpunkte

		/// <summary>
		/// Makes the four direction flags of a point match its neighbours: a side is flagged
		/// exactly when the neighbour there carries a connection pointing back. The | operators
		/// evaluate all four checks; the result is true when any flag changed.
		/// </summary>
		internal bool CheckPointFlags(ICFCPoint point)
		{
			bool bModifiedFlags = false;

			return bModifiedFlags | CheckRightConnection(point) | CheckLeftConnection(point) | CheckTopConnection(point) | CheckBottomConnection(point);
		}

		/// <summary>
		/// The right neighbour counts as connected when it has ids through its Left side, that is
		/// ids also present at this point.
		/// </summary>
		bool CheckRightConnection(ICFCPoint point)
		{
			Point pointRight = new Point(point.X + 1, point.Y);
			bool bPointRightConnected = GetLeftConnectionIds(pointRight.X, pointRight.Y).Any();

			if (!bPointRightConnected && point.Flags.HasFlag(PointFlags.Right))
			{
				point.Flags = point.Flags & ~PointFlags.Right;
				return true;
			}
			if (bPointRightConnected && !point.Flags.HasFlag(PointFlags.Right))
			{
				point.Flags = point.Flags | PointFlags.Right;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Mirror of the right check: the left neighbour must carry ids through its Right side.
		/// </summary>
		bool CheckLeftConnection(ICFCPoint point)
		{
			Point pointLeft = new Point(point.X - 1, point.Y);
			bool bPointLeftConnected = GetRightConnectionIds(pointLeft.X, pointLeft.Y).Any();

			if (!bPointLeftConnected && point.Flags.HasFlag(PointFlags.Left))
			{
				point.Flags = point.Flags & ~PointFlags.Left;
				return true;
			}
			if (bPointLeftConnected && !point.Flags.HasFlag(PointFlags.Left))
			{
				point.Flags = point.Flags | PointFlags.Left;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The upper neighbour must carry ids through its Bottom side.
		/// </summary>
		bool CheckTopConnection(ICFCPoint point)
		{
			Point pointTop = new Point(point.X, point.Y - 1);
			bool bPointTopConnected = GetBottomConnectionIds(pointTop.X, pointTop.Y).Any();

			if (!bPointTopConnected && point.Flags.HasFlag(PointFlags.Top))
			{
				point.Flags = point.Flags & ~PointFlags.Top;
				return true;
			}
			if (bPointTopConnected && !point.Flags.HasFlag(PointFlags.Top))
			{
				point.Flags = point.Flags | PointFlags.Top;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The lower neighbour must carry ids through its Top side.
		/// </summary>
		bool CheckBottomConnection(ICFCPoint point)
		{
			Point pointBottom = new Point(point.X, point.Y + 1);
			bool bPointBottomConnected = GetTopConnectionIds(pointBottom.X, pointBottom.Y).Any();

			if (!bPointBottomConnected && point.Flags.HasFlag(PointFlags.Bottom))
			{
				point.Flags = point.Flags & ~PointFlags.Bottom;
				return true;
			}
			if (bPointBottomConnected && !point.Flags.HasFlag(PointFlags.Bottom))
			{
				point.Flags = point.Flags | PointFlags.Bottom;
				return true;
			}
			return false;
		}
		#endregion


		#region Methoden für CFC-Interface

		/// <summary>
		/// Names a step by the side it came from: (4,5)→(4,6) is FromTop, (4,5)→(3,5) is FromRight.
		/// Equal points or points on neither a common row nor column give None.
		/// </summary>
		internal Direction GetDirection(Point lastHandledPoint, Point pt)
		{
			Direction nDirection = Direction.None;

			if (lastHandledPoint.X == pt.X)
			{
				if (pt.Y > lastHandledPoint.Y)
				{
					nDirection = Direction.FromTop;
				}
				else if (pt.Y < lastHandledPoint.Y)
				{
					nDirection = Direction.FromBottom;
				}
			}
			else if (lastHandledPoint.Y == pt.Y)
			{
				if (pt.X > lastHandledPoint.X)
				{
					nDirection = Direction.FromLeft;
				}
				else if (pt.X < lastHandledPoint.X)
				{
					nDirection = Direction.FromRight;
				}
			}

			return nDirection;
		}

		/// <summary>
		/// Creates a CFC point at the grid position with default flags.
		/// </summary>
		ICFCPoint CreateCFCPoint(Point point)
		{
			ICFCPoint pointToAdd = APEnvironment.CreateCFCPoint();
			pointToAdd.X = point.X;
			pointToAdd.Y = point.Y;

			return pointToAdd;
		}

		ICFCPoint CreateCFCPoint(Point point, PointFlags flags)
		{
			ICFCPoint pointToAdd = CreateCFCPoint(point);
			pointToAdd.Flags = flags;

			return pointToAdd;
		}

		/// <summary>
		/// Flags of one grid point, read directly from the grid store.
		/// </summary>
		public PointFlags GetPointFlags(Point pointGrid)
		{
			return _points.GetPointFlags(pointGrid);
		}

		/// <summary>
		/// Replaces the flags of one grid point.
		/// </summary>
		public void SetPointFlags(Point pointGrid, PointFlags flags)
		{
			_points.SetPointFlags(pointGrid.X, pointGrid.Y, flags);
		}

		public IEnumerable<IUnroutableConnection> UnroutableConnections
		{
			get { return _unroutableConnections; }
		}

		/// <summary>
		/// Ids of every connection at the point, provided any direction flag is set there; Distinct
		/// removes repeats.
		/// </summary>
		public IEnumerable<long> GetConnectionIds(int x, int y)
		{
			return GetAllConnectionIds(x, y, PointFlags.Left | PointFlags.Top | PointFlags.Right | PointFlags.Bottom).Distinct();
		}

		/// <summary>
		/// Ids that run from this point into its left neighbour: the point needs Left and the
		/// neighbour must carry the same index.
		/// </summary>
		public IEnumerable<long> GetLeftConnectionIds(int x, int y)
		{
			return GetConnectionIds(x, y, -1, 0, PointFlags.Left);
		}

		public IEnumerable<long> GetTopConnectionIds(int x, int y)
		{
			return GetConnectionIds(x, y, 0, -1, PointFlags.Top);
		}

		public IEnumerable<long> GetRightConnectionIds(int x, int y)
		{
			return GetConnectionIds(x, y, 1, 0, PointFlags.Right);
		}

		public IEnumerable<long> GetBottomConnectionIds(int x, int y)
		{
			return GetConnectionIds(x, y, 0, 1, PointFlags.Bottom);
		}

		/// <summary>
		/// Yields ids for every connection index at the point when its flags share a bit with
		/// flagToCheck. Each index is mapped back to an id by finding the registered original end
		/// point whose GetIndex equals it.
		/// </summary>
		private IEnumerable<long> GetAllConnectionIds(int x, int y, PointFlags flagToCheck)
		{
			if ((_points.GetPointFlags(x, y) & flagToCheck) == PointFlags.NoFlag)
			{
				yield break;
			}
			foreach (int connectionIndex in _points.GetPointConnectionIndices(x, y))
			{
				if (_originalEndPoints != null)
				{
					int index = _originalEndPoints.IndexOf(_originalEndPoints.First(p => GetIndex(p.X, p.Y) == connectionIndex));
					if (index < 0)
					{
						yield break;
					}
					yield return _connectionIds[index];
				}
			}
		}

		/// <summary>
		/// Like GetAllConnectionIds, but only for indices also stored at the neighbour given by the
		/// offset, so the connection really continues on that side.
		/// </summary>
		private IEnumerable<long> GetConnectionIds(int x, int y, int xOffset, int yOffset, PointFlags flagToCheck)
		{
			if ((_points.GetPointFlags(x, y) & flagToCheck) == PointFlags.NoFlag)
			{
				yield break;
			}
			foreach (int connectionIndex in _points.GetPointConnectionIndices(x, y))
			{
				if (_points.HasPointConnectionIndex(x + xOffset, y + yOffset, connectionIndex) && _originalEndPoints != null)
				{
					int index = _originalEndPoints.IndexOf(_originalEndPoints.First(p => GetIndex(p.X, p.Y) == connectionIndex));
					if (index < 0)
					{
						yield break;
					}
					yield return _connectionIds[index];
				}
			}
		}

		/// <summary>
		/// Asks the grid for colliding connections, given the current and original start points
		/// (Union removes repeats) and the original end points, and adds new ones to _collisions.
		/// </summary>
		public void CheckCollisions()
		{
			LList<Point> startends = new LList<Point>(_startPoints.Union(_originalStartPoints));
			foreach (int nConIdx in _points.GetCollisionConnections(startends, _originalEndPoints))
			{
                if (!_collisions.Contains(nConIdx))
                {
                    _collisions.Add(nConIdx);
                }
            }
		}

		/// <summary>
		/// Tests the bit with value SHL, the same bit PerformJoint sets on a joined point.
		/// </summary>
		public bool IsJoint(int x, int y)
		{
			return (((int)_points.GetPointFlags(x, y) & SHL) != 0);
		}

		/// <summary>
		/// A bend is where the connection turns: after a vertical step it continues left or right,
		/// after a horizontal step up or down. None is never a bend.
		/// </summary>
		public bool IsBend(int x, int y, Direction direction, long connectionId)
		{
			IEnumerable<long> top = GetTopConnectionIds(x, y);
			IEnumerable<long> left = GetLeftConnectionIds(x, y);
			IEnumerable<long> right = GetRightConnectionIds(x, y);
			IEnumerable<long> bottom = GetBottomConnectionIds(x, y);
			switch (direction)
			{
				case Direction.FromTop:
				case Direction.FromBottom:
					if (left.Contains(connectionId) || right.Contains(connectionId))
					{
						return true;
					}
					return false;
				case Direction.FromLeft:
				case Direction.FromRight:
					if (top.Contains(connectionId) || bottom.Contains(connectionId))
					{
						return true;
					}
					return false;
				default:
					return false;
			}
		}

		/// <summary>
		/// Tests the ControlPoint flag on the grid.
		/// </summary>
		public bool IsControlpoint(int x, int y)
		{
			return (_points.GetPointFlags(x, y).HasFlag(PointFlags.ControlPoint));
		}

		#endregion

		#region Broadcast-Methoden
		/// <summary>
		/// Resets the wave: distances are cleared, the queue holds only the start, at distance 0.
		/// </summary>
		void StartBroadcast(Point startPoint)
		{
			_points.ClearDistances();
			_broadcast.Clear();        // queue for points
			_broadcast.Enqueue(startPoint);
			_points.SetDistance(startPoint, 0);
		}
		/// <summary>
		/// Breadth-first wave from the start that gives each reachable point its distance in steps.
		/// A neighbour is entered once, when its distance still reads short.MaxValue, its flags
		/// hold neither Obstacle nor Blocked (or it is an intermediate end point) and IsAllowed
		/// accepts crossing it. The wave ends successfully when all targets are dequeued, the limit
		/// is passed or the queue empties; it fails only past the advanced-mode deadline.
		/// </summary>
		bool PerformBroadcast(LList<Point> endPoints, short nMaxDistance, DateTime? breakAfterTotal, DateTime? breakAfter, DateTime? breakAfterTotalAdvancedMode)
		{
			const short MAX_BROADCAST_DISTANCE = 500;

			LList<Point> remainingEndpoints = new LList<Point>(endPoints);


			// Limit the maximum distance
			nMaxDistance = (nMaxDistance <= 500) ? nMaxDistance : MAX_BROADCAST_DISTANCE;

			while (_broadcast.Count > 0)
			{
				// Both halves of the test check the same value, so only the advanced-mode deadline
				// stops the wave here.
				if (breakAfterTotalAdvancedMode != null && breakAfterTotalAdvancedMode != null)
				{
					DateTime now = DateTime.Now;
					if (now > breakAfterTotalAdvancedMode)
					{
						return false;
					}
				}
				Point curPoint = _broadcast.Dequeue();
				short curDist = _points.GetDistance(curPoint);

				// Remove returns true only for a target, so the wave ends early once the last
				// target is reached.
				if (remainingEndpoints.Remove(curPoint) && remainingEndpoints.Count == 0) // last endpoint reached ?
					return true;

				// In breadth-first order every later point is at least as far, so the first point
				// past the limit stops the wave, which still reports success.
				if (curDist > nMaxDistance)
					return true;   // Broadcast-Abbruch

				// check point above
				if (curPoint.Y - 1 >= 0
					&& _points.GetDistance(curPoint.X, curPoint.Y - 1) == short.MaxValue)
				{
					if ((_points.GetPointFlags(curPoint.X, curPoint.Y - 1) & (PointFlags.Obstacle | PointFlags.Blocked)) == 0
						|| IsIntermediateEndPoint(curPoint.X, curPoint.Y - 1))
					{
						Point pointToCheck = new Point(curPoint.X, curPoint.Y - 1);
						if (IsAllowed(endPoints, pointToCheck, PointFlags.Top | PointFlags.Bottom))
						{
							_broadcast.Enqueue(pointToCheck);
							_points.SetDistance(pointToCheck, (short)(curDist + 1));
						}
					}
				}
				// check point under
				if (curPoint.Y + 1 >= 0
					&& _points.GetDistance(curPoint.X, curPoint.Y + 1) == short.MaxValue)
				{
					if ((_points.GetPointFlags(curPoint.X, curPoint.Y + 1) & (PointFlags.Obstacle | PointFlags.Blocked)) == 0
						|| IsIntermediateEndPoint(curPoint.X, curPoint.Y + 1))
					{
						Point pointToCheck = new Point(curPoint.X, curPoint.Y + 1);
						if (IsAllowed(endPoints, pointToCheck, PointFlags.Top | PointFlags.Bottom))
						{
							_broadcast.Enqueue(pointToCheck);
							_points.SetDistance(pointToCheck, (short)(curDist + 1));
						}
					}
				}
				// check point left
				if (curPoint.X - 1 >= 0
					&& _points.GetDistance(curPoint.X - 1, curPoint.Y) == short.MaxValue)
				{
					if ((_points.GetPointFlags(curPoint.X - 1, curPoint.Y) & (PointFlags.Obstacle | PointFlags.Blocked)) == 0
						|| IsIntermediateEndPoint(curPoint.X - 1, curPoint.Y))
					{
						Point pointToCheck = new Point(curPoint.X - 1, curPoint.Y);
						if (IsAllowed(endPoints, pointToCheck, PointFlags.Left | PointFlags.Right))
						{
							_broadcast.Enqueue(pointToCheck);
							_points.SetDistance(pointToCheck, (short)(curDist + 1));
						}
					}
				}
				// check point right
				if (curPoint.X + 1 >= 0
					&& _points.GetDistance(curPoint.X + 1, curPoint.Y) == short.MaxValue)
				{
					if ((_points.GetPointFlags(curPoint.X + 1, curPoint.Y) & (PointFlags.Obstacle | PointFlags.Blocked)) == 0
						|| IsIntermediateEndPoint(curPoint.X + 1, curPoint.Y))
					{
						Point pointToCheck = new Point(curPoint.X + 1, curPoint.Y);
						if (IsAllowed(endPoints, pointToCheck, PointFlags.Left | PointFlags.Right))
						{
							_broadcast.Enqueue(pointToCheck);
							_points.SetDistance(pointToCheck, (short)(curDist + 1));
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// A point already carrying both flags of the step's axis lies on a line running the same
		/// way; it may be entered only when SequenceContain on the target list accepts the points
		/// of the connections stored there. Other points are always allowed.
		/// </summary>
		bool IsAllowed(IList<Point> endPoints, Point point, PointFlags flags)
		{
			if (_points.GetPointFlags(point).HasFlag(flags))
			{
				IList<Point> limits = _points.GetPointConnectionIndices(point).Select(p => _points.GetPoint(p)).ToList();
				if (endPoints.SequenceContain(limits))
				{
					return true;
				}
				return false;
			}
			return true;
		}
		#endregion

		/******************************************************************************
		*	Acknowledge() - Bestätigung der Erreichbarkeit eines Eckpunktes aufgrund des
		*					Informationsaustausches mit seinen Nachbarknoten.
		*
		*	Parameter:
		*		endPoint :     (i) Eckpunkt der Verbindung
		*		nMidPointX :   (i) x-Weltkoordinate des mittleren senkrechten Abschnitts
		*		startPoint :   (i) Startpunkt der Verbindung
		*
		*	Ergebnisse:
		*		FALSE : kein Anschluss am Kreuzungspunkt gefunden
		*		TRUE :  Anschluss gefunden
		******************************************************************************/

		bool Acknowledge(EndPoint endPoint, int nMidPointX, Point startPoint)
		{
			// Traces one end point back to the start over decreasing distances, each step
			// requiring a neighbour exactly one closer. Moves are flagged on both cells under the
			// connection's key: the exit side on the current cell here, the entry side on the next
			// cell on the following pass. Reaching distance 0 or a successful joint ends it with
			// true; no allowed neighbour gives false.
			Point ptCurPoint = endPoint.Point;   // aktueller Eckpunkt
			Direction nDirection = Direction.FromRight;       // Anschlusseintritt des Eckpunkts
			bool bMidPointPassed = false; // Mittlerer vert. Abschnitt wurde bereits durchlaufen
			bool bFirstPass = true;       // Start des Eckpunkts

			short nDistance;

			// The id comes from the end point's position in _endPoints.
			int _nEndPointIndexnIndex = _endPoints.IndexOf(endPoint.Point);

			long _lConnectionId = _connectionIds[_nEndPointIndexnIndex];

			// An end point at its original place that already carries another connection's index
			// is refused.
			if (_endPoints[_nEndPointIndexnIndex] == _originalEndPoints[_nEndPointIndexnIndex] && _points.GetPointConnectionIndices(endPoint.Point).Any(p => p != endPoint.Index))
			{
				return false;
			}

			// For a Primary end point, every other index at the start must belong to a connection
			// from this same start; any connection from a different start refuses the trace.
			IEnumerable<int> startPointConnections = _points.GetPointConnectionIndices(startPoint).Where(p => p != GetIndex(endPoint.Point.X, endPoint.Point.Y));
			if (startPointConnections.Count() > 0 && endPoint.Primary)
			{
				foreach (int connIndex in startPointConnections)
				{
					Point point = _points.GetPoint(connIndex);
					int pointIndex = _originalEndPoints.IndexOf(point);
					if (_startPoints[pointIndex] != startPoint)
					{
						return false;
					}
				}
			}

			#region Schleife für jede der drei vorgeschriebenen Vorzugsrichtungen
			// Unreached points read short.MaxValue, so the loop condition holds throughout and the
			// loop ends only through a return.
			while (((nDistance = _points.GetDistance(ptCurPoint)) >= 0))
			{
				// Passing the middle column switches to the post-middle rules and moves the next
				// marker halfway toward the start: start x=2, column 6 gives 4.
				if (ptCurPoint.X == nMidPointX)
				{
					bMidPointPassed = true;
					nMidPointX = (startPoint.X + nMidPointX) / 2;
				}
				// A point is joinable when it is BendEnabled or carries the SHL-valued joint bit.
				bool bJoint = ((int)_points.GetPointFlags(ptCurPoint) & (int)PointFlags.BendEnabled) != 0;
				bJoint |= ((int)_points.GetPointFlags(ptCurPoint) & SHL) != 0;

				// The visited point is marked BendEnabled, which CanAcknowlegdeTo treats as a
				// point where crossing lines are allowed.
				_points.AddPointFlags(ptCurPoint, PointFlags.BendEnabled, -1);

				#region Je nach Anschlußsituation des Eckpunkts wird nun nach dem benachbarten Knoten
				// gesucht, an den die Verbindung weitergeführt werden darf. Von der Bewertung her
				// wird bevorzugt eine Verbindung zum weiter entfernten Nachbarknoten geschlagen.
				// Stellt man einen Connection-Type fest, der sich nur an einem Ende anschließen
				// lässt, dann beginnt der parent Mechanismus an dieser Stelle wieder von vorn.
				switch (nDirection)
				{
					// Entered from the right, so the trace normally keeps going left; after
					// passing the middle column it first tries up, then down, then left.
					case Direction.FromRight:
						if (!bFirstPass)
						{
							// Eintritt der Verbindung am Endpoint knoten markieren
							_points.AddPointFlags(ptCurPoint, PointFlags.Right, endPoint.Index);
						}

						if (bJoint && PerformJoint(ptCurPoint, endPoint.Index, startPoint))
						{
							return true;
						}
						// Distance 0 is the start point itself, so the trace is complete.
						if (nDistance == 0) // northpole or southpole is reachable
						{
							return true;
						}
						if (bMidPointPassed)
						{
							if (CanAcknowlegdeTo(ptCurPoint.X, ptCurPoint.Y - 1,
								(short)(nDistance - 1), false, _lConnectionId, endPoint.Index, startPoint))
							{
								_points.AddPointFlags(ptCurPoint, PointFlags.Top, endPoint.Index);
								ptCurPoint = new Point(ptCurPoint.X, ptCurPoint.Y - 1);
								nDirection = Direction.FromBottom;
								bMidPointPassed = false;
								break;
							}
							if (CanAcknowlegdeTo(ptCurPoint.X, ptCurPoint.Y + 1,
								(short)(nDistance - 1), false, _lConnectionId, endPoint.Index, startPoint))
							{
								_points.AddPointFlags(ptCurPoint, PointFlags.Bottom, endPoint.Index);
								ptCurPoint = new Point(ptCurPoint.X, ptCurPoint.Y + 1);
								nDirection = Direction.FromTop;
								bMidPointPassed = false;
								break;
							}
							if (CanAcknowlegdeTo(ptCurPoint.X - 1, ptCurPoint.Y,
								(short)(nDistance - 1), true, _lConnectionId, endPoint.Index, startPoint))
							{
								_points.AddPointFlags(ptCurPoint, PointFlags.Left, endPoint.Index);
								ptCurPoint = new Point(ptCurPoint.X - 1, ptCurPoint.Y);
								break;
							}
							return false;
						}
						// Before the middle column, going left is preferred, then turning up or
						// down.
						if (CanAcknowlegdeTo(ptCurPoint.X - 1, ptCurPoint.Y,
							(short)(nDistance - 1), true, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Left, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X - 1, ptCurPoint.Y);
							break;
						}
						if (CanAcknowlegdeTo(ptCurPoint.X, ptCurPoint.Y - 1,
							(short)(nDistance - 1), false, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Top, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X, ptCurPoint.Y - 1);
							nDirection = Direction.FromBottom;
							break;
						}
						if (CanAcknowlegdeTo(ptCurPoint.X, ptCurPoint.Y + 1,
							(short)(nDistance - 1), false, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Bottom, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X, ptCurPoint.Y + 1);
							nDirection = Direction.FromTop;
							break;
						}
						return false;

					// Entered from the left: continue right, otherwise turn up or down.
					case Direction.FromLeft:
						if (!bFirstPass)
						{
							// Eintritt der Verbindung am Endpoint knoten markieren
							_points.AddPointFlags(ptCurPoint, PointFlags.Left, endPoint.Index);
						}

						if (bJoint && PerformJoint(ptCurPoint, endPoint.Index, startPoint))
						{
							return true;
						}
						if (nDistance == 0) // northpole or southpole is reachable
						{
							return true;
						}
						if (CanAcknowlegdeTo(ptCurPoint.X + 1, ptCurPoint.Y,
							(short)(nDistance - 1), true, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Right, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X + 1, ptCurPoint.Y);
							break;
						}
						if (CanAcknowlegdeTo(ptCurPoint.X, ptCurPoint.Y - 1,
							(short)(nDistance - 1), false, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Top, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X, ptCurPoint.Y - 1);
							nDirection = Direction.FromBottom;
							break;
						}
						if (CanAcknowlegdeTo(ptCurPoint.X, ptCurPoint.Y + 1,
							(short)(nDistance - 1), false, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Bottom, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X, ptCurPoint.Y + 1);
							nDirection = Direction.FromTop;
							break;
						}
						return false;

					// Entered from above: continue down, otherwise turn left or right.
					case Direction.FromTop:
						if (!bFirstPass)
						{
							// Eintritt der Verbindung am Endpoint knoten markieren
							_points.AddPointFlags(ptCurPoint, PointFlags.Top, endPoint.Index);
						}

						if (bJoint && PerformJoint(ptCurPoint, endPoint.Index, startPoint))
						{
							return true;
						}

						// Targetgroup node is reachable. This is NOT necessarily to be checked here.
						// It will be done by the neighbour node to acknowledge the group.
						if (nDistance == 0)
						{
							return true;
						}

						if (CanAcknowlegdeTo(ptCurPoint.X, ptCurPoint.Y + 1,
							(short)(nDistance - 1), false, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Bottom, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X, ptCurPoint.Y + 1);
							break;
						}
						if (CanAcknowlegdeTo(ptCurPoint.X - 1, ptCurPoint.Y,
							(short)(nDistance - 1), true, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Left, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X - 1, ptCurPoint.Y);
							nDirection = Direction.FromRight;
							break;
						}
						if (CanAcknowlegdeTo(ptCurPoint.X + 1, ptCurPoint.Y,
							(short)(nDistance - 1), true, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Right, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X + 1, ptCurPoint.Y);
							nDirection = Direction.FromLeft;
							break;
						}
						return false;

					// Entered from below: continue up, otherwise turn left or right.
					case Direction.FromBottom:
						if (!bFirstPass)
						{
							// Eintritt der Verbindung am Endpoint knoten markieren
							_points.AddPointFlags(ptCurPoint, PointFlags.Bottom, endPoint.Index);
						}

						if (bJoint && PerformJoint(ptCurPoint, endPoint.Index, startPoint))
						{
							return true;
						}
						if (nDistance == 0) // northpole or southpole is reachable
						{
							return true;
						}
						if (CanAcknowlegdeTo(ptCurPoint.X, ptCurPoint.Y - 1,
							(short)(nDistance - 1), false, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Top, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X, ptCurPoint.Y - 1);
							break;
						}
						if (CanAcknowlegdeTo(ptCurPoint.X - 1, ptCurPoint.Y,
							(short)(nDistance - 1), true, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Left, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X - 1, ptCurPoint.Y);
							nDirection = Direction.FromRight;
							break;
						}
						if (CanAcknowlegdeTo(ptCurPoint.X + 1, ptCurPoint.Y,
							(short)(nDistance - 1), true, _lConnectionId, endPoint.Index, startPoint))
						{
							_points.AddPointFlags(ptCurPoint, PointFlags.Right, endPoint.Index);
							ptCurPoint = new Point(ptCurPoint.X + 1, ptCurPoint.Y);
							nDirection = Direction.FromLeft;
							break;
						}
						return false;

					default:
						return false;
				}
				#endregion

				// From the second pass on, the entry side of each point is flagged.
				bFirstPass = false;
			}
			return true;
			#endregion
		}



		/******************************************************************************
		*	CanAcknowlegdeTo() - Bestätigung des Erreichbarkeit des adressierten Knotens
		*						 seitens des Begehungspunkts, sofern der Nachbar-Knoten
		*						 die benötigte Reichweite besitzt. In diesem Fall
		*						 nehmen die an den Nachbarknoten angeschlossenen
		*						 Anschlußtypen den untergeordneten Endpunkt in ihre
		*						 Erreichbarkeitsliste auf.
		*
		*	Parameter:
		*		nNeighborPointX : x-Position des Nachbarn
		*		nNeighborPointY : y-Position des Nachbarn
		*		nRequiredDistance : auf Überspannung zu checkende Distanz
		*		bHorizontal : (i) Routing-Richtung - horizontal?
		*		nConnectionId : (i) Id der zu routenden Verbindung
		*		connectionIndex : (i) Index der zu routenden Verbindung
		*		startPoint : (i) Startpunkt der Verbindung
		*	Ergebnisse:
		*		FALSE : Adressierter Punkt liegt außerhalb des Marshalling-Arrays.
		*				Adressierter Punkt nicht einsehbar oder der für den
		*				Anschluss eingestellte Type ist am Nachbarpunkt nicht zugelassen.
		*		TRUE : sonst
		*
		******************************************************************************/

		bool CanAcknowlegdeTo(int nNeighborPointX, int nNeighborPointY,
			short nRequiredDistance, bool bHorizontal, long nConnectionId, int connectionIndex, Point startPoint)
		{
			// Decides whether the trace may step to a neighbour. It must lie inside the grid,
			// carry exactly the required distance, be neither Obstacle nor Blocked, and a joint
			// there must lead back to the start along this connection. Start points always pass; a
			// point carrying the bits in mask 5 (horizontal step) or 10 (vertical step) passes
			// only when BendEnabled or the joint bit is set, and it must not already carry this
			// connection's id.
			if (nNeighborPointX < 0 || nNeighborPointY < 0
				|| nNeighborPointX >= _points.Width || nNeighborPointY >= _points.Height)
			{
				return false;
			}

			if (_points.GetDistance(nNeighborPointX, nNeighborPointY) != nRequiredDistance)
			{
				return false;
			}

			PointFlags nFlags = _points.GetPointFlags(nNeighborPointX, nNeighborPointY);

			if (((int)nFlags & ((int)PointFlags.Obstacle | (int)PointFlags.Blocked)) != 0)
			{
				return false;
			}
			Point pt = new Point(nNeighborPointX, nNeighborPointY);
			// For a joint, WalkConnection must find a path from it to the start along this
			// connection's key, otherwise the step is refused.
			if (nFlags.HasFlag((PointFlags)SHL) && WalkConnection(connectionIndex, pt, startPoint, false) == null)
			{
				return false;
			}

			// Nachbarknoten ist ein Startpunkt => sofort als richtig werten
			if (_startPoints.Contains(pt))
			{
				return true;
			}

			// Anschluss an vertikaler/horizontaler Seite und Horizontalflag/Vertikalflag gesetzt
			// und Anschlussknoten nicht im mittleren Abschnitt und Knoten nicht joint
			// => Verbindung nicht realisierbar
			if (bHorizontal && ((int)nFlags & 5) != 0
				&& ((int)nFlags & (int)PointFlags.BendEnabled) == 0
				&& !nFlags.HasFlag((PointFlags)SHL))
			{
				return false;
			}
			// Anschluss an horizontaler/vertikaler Seite und Vertikalflag/Horizontalflag gesetzt
			// und Anschlussknoten nicht im mittleren Abschnitt und Knoten nicht joint
			// => Verbindung nicht realisierbar
			if (!bHorizontal && ((int)nFlags & 10) != 0
				&& ((int)nFlags & (int)PointFlags.BendEnabled) == 0
				&& ((int)nFlags & SHL) == 0)
			{
				return false;
			}
			// A neighbour already on this connection's route would make the trace run into itself.
			IEnumerable<long> ids = GetConnectionIds(nNeighborPointX, nNeighborPointY);
			if (ids != null && ids.Contains(nConnectionId))
			{
				return false;
			}


			// Ziel erreichbar, d.h. Verbindung kann zum Nachbarknoten fortgesetzt werden
			return true;
		}

		/// <summary>
		/// Joins the current connection onto another one at a point: it takes the first different
		/// index stored there, or the same index when that key belongs to a duplicate end point.
		/// The point gets the SHL-valued joint bit under the current key and loses ControlPoint,
		/// and every point of the other connection's walk back to the start gets the current key
		/// too, so both share that route. Returns false when no such index exists or no walk is
		/// found.
		/// </summary>
		bool PerformJoint(Point point, int connectionIndex, Point startPoint)
		{
			int index = 0;
			bool bAbbajden = false;
			foreach (int connIndex in _points.GetPointConnectionIndices(point))
			{
				if (connIndex != connectionIndex || _duplicates.Any(p => GetIndex(p.Point.X, p.Point.Y) == connIndex) && connIndex == connectionIndex)
				{
					index = connIndex;
					bAbbajden = true;
					break;
				}
			}
			if (!bAbbajden)
			{
				return false;
			}
			_points.AddPointFlags(point, (PointFlags)SHL, connectionIndex);
			_points.ClearPointFlags(point, PointFlags.ControlPoint);
			IEnumerable<Point> route = WalkConnection(index, point, startPoint, false);
			if (route != null)
			{
				foreach (Point ptOnRoute in route)
				{
					_points.AddPointFlags(ptOnRoute, _points.GetPointFlags(ptOnRoute), connectionIndex);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Finds a path from firstPoint to matchPoint along cells carrying connectionIndex, trying
		/// each neighbour that has flags and is not Blocked (only the right one when bCompleteRoute
		/// is set). Each neighbour branch is put in front of its walk, and the shortest result
		/// wins, ties going to the earlier of left, right, up, down. The returned list excludes
		/// firstPoint; null means no branch reached matchPoint.
		/// </summary>
		internal IEnumerable<Point> WalkConnection(int connectionIndex, Point firstPoint, Point matchPoint, bool bCompleteRoute)
		{
			LList<Point> connectionsChecked = new LList<Point>();
			Point leftPoint = new Point(firstPoint.X - 1, firstPoint.Y);
			LList<Point> left = null;
			if (!bCompleteRoute && !_points.GetPointFlags(leftPoint).HasFlag(PointFlags.Blocked)
				&& _points.GetPointFlags(leftPoint) != PointFlags.NoFlag)
			{
				left = WalkConnection(connectionIndex, leftPoint, matchPoint, Direction.FromRight);
				if (left != null)
				{
					left.Insert(0, new Point(firstPoint.X - 1, firstPoint.Y));
				}
			}

			LList<Point> right = null;
			Point rightPoint = new Point(firstPoint.X + 1, firstPoint.Y);
			if (!_points.GetPointFlags(rightPoint).HasFlag(PointFlags.Blocked)
				&& _points.GetPointFlags(rightPoint) != PointFlags.NoFlag)
			{
				right = WalkConnection(connectionIndex, rightPoint, matchPoint, Direction.FromLeft);
				if (right != null)
				{
					right.Insert(0, new Point(firstPoint.X + 1, firstPoint.Y));
				}
			}

			LList<Point> up = null;
			Point upPoint = new Point(firstPoint.X, firstPoint.Y - 1);
			if (!bCompleteRoute && !_points.GetPointFlags(upPoint).HasFlag(PointFlags.Blocked)
				&& _points.GetPointFlags(upPoint) != PointFlags.NoFlag)
			{
				up = WalkConnection(connectionIndex, upPoint, matchPoint, Direction.FromBottom);
				if (up != null)
				{
					up.Insert(0, new Point(firstPoint.X, firstPoint.Y - 1));
				}
			}

			LList<Point> down = null;
			Point downPoint = new Point(firstPoint.X, firstPoint.Y + 1);
			if (!bCompleteRoute && !_points.GetPointFlags(downPoint).HasFlag(PointFlags.Blocked)
				&& _points.GetPointFlags(downPoint) != PointFlags.NoFlag)
			{
				down = WalkConnection(connectionIndex, downPoint, matchPoint, Direction.FromTop);
				if (down != null)
				{
					down.Insert(0, new Point(firstPoint.X, firstPoint.Y + 1));
				}
			}
			// A null candidate is always replaced, so the first non-null branch is kept unless a
			// later one is strictly shorter.
			connectionsChecked = left;
			if (connectionsChecked == null
				|| (connectionsChecked != null && right != null && right.Count < connectionsChecked.Count))
			{
				connectionsChecked = right;
			}
			if (connectionsChecked == null
				|| (connectionsChecked != null && up != null && up.Count < connectionsChecked.Count))
			{
				connectionsChecked = up;
			}
			if (connectionsChecked == null
				|| (connectionsChecked != null && down != null && down.Count < connectionsChecked.Count))
			{
				connectionsChecked = down;
			}
			return connectionsChecked;
		}

		/// <summary>
		/// Greedy walk along one connection: from each point it takes the first neighbour in the
		/// order left, up, right, down that carries the index, is not yet on the walk and that the
		/// current point's flags point to, never stepping back the way it came. For
		/// (5,5)→(6,5)→(6,6) with matching flags it returns [(6,5),(6,6)]. An empty list means
		/// start and match coincide; null means a dead end.
		/// </summary>
		private LList<Point> WalkConnection(int connectionIndex, Point firstPoint, Point matchPoint, Direction direction)
		{
			Point nextPoint = firstPoint;
			LList<Point> walkingConnections = new LList<Point>();

			if (firstPoint == matchPoint)
			{
				return walkingConnections;
			}

			while (true)
			{
				#region left
				// Arriving from the left means the left cell is where the walk came from, so it is
				// skipped.
				if (direction != Direction.FromLeft)
				{
					Point left = new Point(nextPoint.X - 1, nextPoint.Y);
					if (_points.HasPointConnectionIndex(left, connectionIndex)
						&& !walkingConnections.Contains(left)
						&& _points.GetPointFlags(nextPoint).HasFlag(PointFlags.Left))
					{
						nextPoint = left;
						direction = Direction.FromRight;
						walkingConnections.Add(nextPoint);

						if (nextPoint == matchPoint)
						{
							return walkingConnections;
						}
						continue;
					}
				}
				#endregion

				#region up
				if (direction != Direction.FromTop)
				{
					Point up = new Point(nextPoint.X, nextPoint.Y - 1);
					if (_points.HasPointConnectionIndex(up, connectionIndex)
						&& !walkingConnections.Contains(up)
						&& _points.GetPointFlags(nextPoint).HasFlag(PointFlags.Top))
					{

						nextPoint = up;
						direction = Direction.FromBottom;
						walkingConnections.Add(nextPoint);

						if (nextPoint == matchPoint)
						{
							return walkingConnections;
						}
						continue;
					}
				}
				#endregion

				#region right
				if (direction != Direction.FromRight)
				{
					Point right = new Point(nextPoint.X + 1, nextPoint.Y);
					if (_points.HasPointConnectionIndex(right, connectionIndex)
						&& !walkingConnections.Contains(right)
						&& _points.GetPointFlags(nextPoint).HasFlag(PointFlags.Right))
					{

						nextPoint = right;
						direction = Direction.FromLeft;
						walkingConnections.Add(nextPoint);

						if (nextPoint == matchPoint)
						{
							return walkingConnections;
						}
						continue;
					}
				}
				#endregion

				#region down
				if (direction != Direction.FromBottom)
				{
					Point down = new Point(nextPoint.X, nextPoint.Y + 1);
					if (_points.HasPointConnectionIndex(down, connectionIndex)
						&& !walkingConnections.Contains(down)
						&& _points.GetPointFlags(nextPoint).HasFlag(PointFlags.Bottom))
					{

						nextPoint = down;
						direction = Direction.FromTop;
						walkingConnections.Add(nextPoint);

						if (nextPoint == matchPoint)
						{
							return walkingConnections;
						}
						continue;
					}
				}
				#endregion
				break;
			}
			return null;
		}

		/// <summary>
		/// Bounding rectangle of the grid contents, from the grid store.
		/// </summary>
		public Rectangle GetBoundingRectangle()
		{
			return _points.GetBoundingRectangle();
		}

		/// <summary>
		/// Checks the current start and end points, not the originals.
		/// </summary>
		internal bool IsStartOrEndpoint(Point pointToCheck)
		{
			if (_startPoints.Contains(pointToCheck))
			{
				return true;
			}
			if (_endPoints.Contains(pointToCheck))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shared by every instance: true until the first RouteAllConnections run handles its first
		/// group.
		/// </summary>
		static bool _init = true;

		/// <summary>
		/// One routing target: its current point, the connection's grid key and the original end
		/// point. Equality and hash use only the current point, so two targets at the same location
		/// count as duplicates.
		/// </summary>
		class EndPoint
		{
			internal readonly Point Point;
			internal readonly int Index;
			internal readonly Point OriginalEndPoint;

			internal EndPoint(Point point, int index, Point originalEndPoint)
			{
				Point = point;
				Index = index;
				OriginalEndPoint = originalEndPoint;
			}

			/// <summary>
			/// True when the end point was moved away from its original place; such targets are
			/// traced first and get the start-point check in Acknowledge.
			/// </summary>
			internal bool Primary
			{
				get
				{
					return Point != OriginalEndPoint;
				}
			}

			#region System.Object overrides
			public override bool Equals(object obj)
			{
				if (obj == null || !(obj is EndPoint))
				{
					return false;
				}
				if (((EndPoint)obj).Point.X == Point.X)
				{
					return ((EndPoint)obj).Point.Y == Point.Y;
				}

				return false;
			}


			public override int GetHashCode()
			{
				// Points with the same coordinate sum share a hash, such as (3,4) and (4,3);
				// Equals still tells them apart.
				return (Point.X + Point.Y).GetHashCode();
			}
			#endregion
		}
	}
}
