/*
 * Walks CFC items as a visitor and gathers, in grid units, what a connection routing pass needs.
 * Pins, texts and elements each add their cell's absolute bounds, converted from pixels to grids,
 * as an obstacle to one shared RoutingTable. Connections add start and end points taken from their
 * pin cells, and are kept only if at least one end pixel passes the optional filter rectangle.
 * Locked connections that have stored routing points reuse those points, or are shifted when both
 * ends have moved. Callers read RoutingTable and Connections after the visit.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Linq;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class ConnectionRoutingVisitor : AbstractCFCItemVisitor
    {
		/// <summary>
		/// the current gfx ed adapter
		/// </summary>
        private GfxEdAdapter _adapter;
		/// <summary>
		/// rectangle filter (in pixels); connections outside this recangle
		/// won't be appended to the lists
		/// </summary>
        private System.Nullable<Rectangle> _filterRect;
		/// <summary>
		/// collects routing obstacles and rounding waypoints
		/// </summary>
        private RoutingTable _routingTable = new RoutingTable();
		/// <summary>
		/// set of connections
		/// </summary>
        private LList<ICFCConnection> _connections = new LList<ICFCConnection>();

		/// <summary>
		/// ctor
		/// </summary>
        public ConnectionRoutingVisitor(GfxEdAdapter adapter, Nullable<Rectangle> filterRect = null)
        {
            if (adapter == null)
                throw new ArgumentNullException("adapter");
            _adapter = adapter;
			_filterRect = filterRect;
        }

		/// <summary>
		/// gets the routing table, containing all obstacles and rounding waypoints
		/// </summary>
		public RoutingTable RoutingTable
		{
			get
			{
				return _routingTable;
			}
		}

		/// <summary>
		/// gets the set of connections
		/// </summary>
		public ICFCConnection[] Connections
		{
			get
			{
				return _connections.ToArray();
			}
		}

		protected override void DoAction(PELTELOR.ElreVia.CFCObject.ICFCConnection item)
		{
			AddConnection ( item );
		}

		protected override void DoAction(PELTELOR.ElreVia.CFCObject.ICFCPin item)
		{
			AddObstacle(item.Id);
		}

		protected override void DoAction(PELTELOR.ElreVia.CFCObject.ICFCText item)
		{
			//just an obstacle
			AddObstacle ( item.Id );
		}

		protected override bool DoAction(PELTELOR.ElreVia.CFCObject.ICFCElement item)
		{
			AddObstacle ( item.Id );
			return true;
		}

		/// <summary>
		/// Items whose id has no GfxCell add no obstacle.
		/// </summary>
		private void AddObstacle(long nItemId)
		{
			GfxCell cell = _adapter.GetCellForItem(nItemId);
			if (cell != null)
			{
                Rectangle rectangleInPixels = cell.AbsoluteBounds;
                Rectangle rectangleInGrids = _adapter.PixelToGrid(rectangleInPixels);
                _routingTable.AddObstacle(rectangleInGrids);
            }
		}

        private void AddConnection(ICFCConnection connection)
        {
            GfxCell sourcePinCell = _adapter.GetCellForItem(connection.SourcePinId);
            GfxCell destinationPinCell = _adapter.GetCellForItem(connection.DestinationPinId);

            // If the routing paths object does not implement ICFCConnectionPathTable3, routingData
            // stays null and the connection is added by its endpoints only.
            ICFCConnectionPathTable3 routingTable = _adapter.Host.RoutingImplementationObject.RoutingPaths as ICFCConnectionPathTable3;
			// When loading and parsing a parameter list, the creation of the cells is eventuall processed after the 
			// now refactored Layout (previous implementation: ConnectionRoutingAndLayout)
			ICFCRoutingConnection2 routingData = null;
			ICFCPoint[] routingPoints = null;

			if (routingTable != null)
			{
				routingData = routingTable.GetConnection(connection.Id) as ICFCRoutingConnection2;
				if (routingData != null)
					routingPoints = routingTable.GetPoints(routingData);
			}
			

            // A connection is dropped entirely when either pin has no cell.
            if (sourcePinCell != null && destinationPinCell != null)
            {
                Point startPointInPixels = sourcePinCell.AbsoluteLocation;
                Point endPointInPixels = destinationPinCell.AbsoluteLocation;
                // One endpoint inside the filter is enough: a start inside and an end outside
                // still adds the connection.
                if (ApplyFilter(startPointInPixels) || ApplyFilter(endPointInPixels))
                {
                    Point startPointInGrids = _adapter.PixelToGrid(startPointInPixels);
                    Point endPointInGrids = _adapter.PixelToGrid(endPointInPixels);
                    // At least two stored points are required, so that First and Last are
                    // different points and the indices 1 and l - 2 are valid.
                    if (routingData != null && routingData.IsLocked && routingPoints != null && routingPoints.Count() > 1)
                    {
                        Point rP = routingPoints.First().ToPoint();
                        Point vorletztes = routingPoints.Last().ToPoint();
                        int l = routingPoints.Count();

                        // Both ends differ from the stored path, so the whole path is shifted by
                        // the start's change. Example: start at grid (10,4) and first stored point
                        // at (8,4) give an offset of (2,0), moving every point two grids right.
                        // The connection is then marked as offset and added with plain endpoints.
                        if (rP != startPointInGrids && vorletztes != endPointInGrids)
                        {
                            Point offset = Point.Empty;
                            offset.X = startPointInGrids.X - rP.X;
                            offset.Y = startPointInGrids.Y - rP.Y;

                            // Adds the offset to X and Y of each point in the array, in place.
                            OffsetPoints(routingPoints, offset);
                            // StartPoint is set after the shift so it matches the moved first
                            // point.
                            routingData.StartPoint = routingPoints.First();

                            _routingTable.AddOffsetConnection(routingData.ConnectionId);
                            _routingTable.AddConnection(startPointInGrids, startPointInGrids, endPointInGrids, endPointInGrids, connection.Id);
                        }
                        else if (rP != startPointInGrids)
                        {
                            // Only the start differs: the second stored point is passed as the
                            // third argument, where the end point would otherwise go.
                            Point zweiter = routingPoints[1].ToPoint();
                            _routingTable.AddConnection(startPointInGrids, startPointInGrids, zweiter, endPointInGrids, connection.Id);
                        }
                        else if (vorletztes != endPointInGrids)
                        {
                            // Only the end differs: the second-to-last stored point is passed as
                            // the first argument, in place of the start point.
                            Point vorVorletztes = routingPoints[l - 2].ToPoint();
                            _routingTable.AddConnection(vorVorletztes, startPointInGrids, endPointInGrids, endPointInGrids, connection.Id);
                        }
                        else
                        {
                            _routingTable.AddConnection(startPointInGrids, startPointInGrids, endPointInGrids, endPointInGrids, connection.Id);
                        }
                    }
                    else
                    {
                        _routingTable.AddConnection(startPointInGrids, startPointInGrids, endPointInGrids, endPointInGrids, connection.Id);
                    }
                    // Only connections that passed the filter and both cell lookups are listed in
                    // Connections.
                    _connections.Add(connection);
                }
            }
        }

        private void OffsetPoints(ICFCPoint[] points, Point offset)
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i].X += offset.X;
                points[i].Y += offset.Y;
            }
        }

        /// <summary>
        /// With a filter, a rectangle passes if it overlaps the filter at all.
        /// </summary>
        private bool ApplyFilter(Rectangle rectangleInPixels)
        {
            if (_filterRect.HasValue)
                return _filterRect.Value.IntersectsWith(rectangleInPixels);
            return true;
        }

        private bool ApplyFilter(Point pointInPixels)
        {
            // Rectangle.Contains excludes the right and bottom edges, so with a filter at (0,0)
            // sized 100x100 the point (100,50) fails.
            if (_filterRect.HasValue)
                return _filterRect.Value.Contains(pointInPixels);
            return true;
        }
    }
}
