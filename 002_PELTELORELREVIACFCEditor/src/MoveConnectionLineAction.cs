/*
 * Moves one straight segment of a routed CFC connection to another grid row or column, as an
 * editor action built on AbstractRoutingAction. The constructor works out the shifted start and
 * end points and the signed offset once. Redo then checks the move against the routing table and
 * edits the path table of the implementation object by replacing, inserting or removing points,
 * while setting offset flags and joint marks on the points involved. The branch Redo takes depends
 * on whether the segment's start, end or both are control points, and the helpers that set _action
 * must run before the ones that read it. After the edits, Redo rebuilds the routing table from the
 * path table, recreates the path points of the moved connections, refreshes control point flags
 * and locks the moved connections.
 */
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.CFCObject;
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Holds the segment being dragged, the target grid cell and the points computed from them.
    /// Only Redo changes any document data, and it returns null on every path, including each
    /// rejected move.
    /// </summary>
    internal class MoveConnectionLineAction : AbstractRoutingAction
    {
        #region Attributes

        /// <summary>
        /// The segment being moved. Its ExistingConnections list is the set of connections every
        /// path edit applies to, and Redo may add connections to it while it runs.
        /// </summary>
        private ICFCLineSegment _lineSegment = null;
        /// <summary>
        /// Grid cell the user dropped on. Only its Y is read for a horizontal segment and only its
        /// X for a vertical one.
        /// </summary>
        private Point _pointGrid = Point.Empty;
        /// <summary>
        /// Routing table passed in by the caller. Redo replaces it with a table rebuilt from the
        /// edited path table, and every later check reads that new table.
        /// </summary>
        private RoutingTable _routingTable = null;
        /// <summary>
        /// Direction of the move. It starts as NegativeOffsetHorizontal and is set by
        /// HandleStartpointIfControlpoint, HandleEndpointIfControlpoint or the orientation switch
        /// in Redo. IsLineMovedOverControlPoint, GetNotAffectedConnections and MovementAffectsJoint
        /// read it, so it must be set before they run.
        /// </summary>
        private MovingLineAction _action = MovingLineAction.NegativeOffsetHorizontal;
        private GfxEdAdapter _adapter = null;
        /// <summary>
        /// Target positions of the segment's start and end. The constructor fills them, and Redo
        /// adds offset, join and intersection flags to them before writing them into the path
        /// table.
        /// </summary>
        private ICFCPoint _newStartpoint = null;
        private ICFCPoint _newEndpoint = null;
        /// <summary>
        /// Signed distance in grid cells between the old and new position, across the segment's
        /// orientation. Redo treats zero the same as a negative value, because every test is
        /// "_nOffset &gt; 0".
        /// </summary>
        private int _nOffset = 0;

        #endregion Attributes

        #region Constructor

        /// <summary>
        /// Computes the new points and the offset right away, so NewStartpoint and NewEndpoint hold
        /// their target positions even before Redo runs.
        /// </summary>
        public MoveConnectionLineAction(IHost host, ICFCLineSegment lineSegment, ICFCRoutingImplementationObject implementationObject, Point pointGrid, RoutingTable routingTable, GfxEdAdapter adapter) : base(host, implementationObject)
        {
            _lineSegment = lineSegment;
            _pointGrid = pointGrid;
            _routingTable = routingTable;
            _adapter = adapter;
            // Both points are created empty and then filled by CreateNewPoints, which copies the
            // flags of the old points and shifts their coordinates.
            _newStartpoint = APEnvironment.CreateCFCPoint();
            _newEndpoint = APEnvironment.CreateCFCPoint();
            _nOffset = CreateNewPoints();
        }

        #endregion Constructor

        #region Overrides

        /// <summary>
        /// Returns an empty string, so the action has no text of its own for display.
        /// </summary>
        public override string Description
        {
            get { return string.Empty; }
        }

        #endregion Overrides

        #region Properties

        /// <summary>
        /// Target start position computed in the constructor. After Redo it also carries the flags
        /// that Redo added.
        /// </summary>
        public ICFCPoint NewStartpoint
        {
            get { return _newStartpoint; }
        }

        public ICFCPoint NewEndpoint
        {
            get { return _newEndpoint; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns false when the move must be refused, either because a joint at the segment's end
        /// would come loose, or because the new position lies on top of another routed line. It is
        /// called first in each of Redo's four branches.
        /// </summary>
        private bool CheckExistingConnections(ICFCPoint newStartpoint, ICFCPoint newEndpoint)
        {
            //first check if current line has joint on start-/endpoint and if yes, check if this joint should move as well
            bool bIsStartOrEndPointJoint = _lineSegment.StartPoint.IsJoint || _lineSegment.EndPoint.IsJoint;
            // True when some connection routed through the new start cell is one of the segment's
            // own connections, meaning the new point lands back on the segment's own path. The
            // next line does the same check for the new end.
            bool bNewStartPointIsEndPoint = _routingTable.GetConnectionIds(newStartpoint.X, newStartpoint.Y).Any(p => _lineSegment.ExistingConnections.Any(t => t.ConnectionId == p));
            bool bNewEndPointIsEndPoint = _routingTable.GetConnectionIds(newEndpoint.X, newEndpoint.Y).Any(p => _lineSegment.ExistingConnections.Any(t => t.ConnectionId == p));
            if (bIsStartOrEndPointJoint && !(bNewEndPointIsEndPoint || bNewStartPointIsEndPoint))//if line has joints and new points aren't their endpoints the line was moved, therefore don't continue
                return false;

            //then check if other lines are moved over this line at any point
            int nAxisChange;
            // For each orientation, the loop walks the cells from the lower to the higher
            // coordinate of the new position, excluding the higher one itself.
            int nMax;
            // A segment whose orientation is neither Vertical nor Horizontal skips both cases and
            // is accepted.
            switch (_lineSegment.Orientation)
            {
                case Orientation.Vertical:
                    {
                        // Example: a new vertical segment from (5,2) to (5,7) gives nAxisChange 2
                        // and nMax 7. The loop runs i = 2..6 and tests only i = 3, 4 and 5.
                        nAxisChange = Math.Min(newStartpoint.Y, newEndpoint.Y);
                        nMax = Math.Max(newStartpoint.Y, newEndpoint.Y);
                        for (int i = nAxisChange; i < nMax; i++)
                        {
                            if (i != nAxisChange && i != nMax - 1)//skip existing start and endponit
                            {
                                // A cell counts as occupied when it holds a connection id that
                                // differs from one of the segment's connections, and its flags
                                // have both TopOffset and BottomOffset set. HasFlag with a
                                // combined value requires every bit in that value.
                                bool check = _routingTable.GetConnectionIds(newStartpoint.X, i).Any(p => _lineSegment.ExistingConnections.Any(t => t.ConnectionId != p)) &&
                                  _routingTable.GetPointFlags(new Point(newStartpoint.X, i)).HasFlag(PointFlags.TopOffset | PointFlags.BottomOffset);
                                // One occupied cell is enough to refuse the whole move.
                                if (check)
                                    return false;
                            }
                        }
                        break;
                    }
                case Orientation.Horizontal:
                    {
                        // Unlike the vertical case, every cell from the lower X up to one before
                        // the higher X is tested, including the first cell.
                        nAxisChange = Math.Min(newStartpoint.X, newEndpoint.X);
                        nMax = Math.Max(newStartpoint.X, newEndpoint.X);
                        for (int i = nAxisChange; i < nMax; i++)
                        {
                            // This is the horizontal counterpart of the vertical test. It requires
                            // both RightOffset and LeftOffset to be set on the cell.
                            if (_routingTable.GetConnectionIds(i, newStartpoint.Y).Any(p => _lineSegment.ExistingConnections.Any(t => t.ConnectionId != p)) &&
                            _routingTable.GetPointFlags(new Point(i, newStartpoint.Y)).HasFlag(PointFlags.RightOffset | PointFlags.LeftOffset))
                                return false;
                        }

                        break;
                    }
            }

            // Reached when the joint check passed and no occupied cell was found along the new
            // position.
            return true;
        }

        /// <summary>
        /// Tells whether moving in the current _action direction would cross a connection that
        /// leaves the given cell on that side. Example: with NegativeOffsetHorizontal, any top
        /// connection at the cell gives true. Redo calls it with the old control point, after the
        /// matching Handle method has set _action.
        /// </summary>
        private bool IsLineMovedOverControlPoint(Point point)
        {
            bool bIsMovedOverControlPoint;

            // All four side counts are computed up front, but only the count matching _action is
            // used.
            int nNofTopConnections = _routingTable.GetTopConnectionIds(point.X, point.Y).Count();
            int nNofBottomConnections = _routingTable.GetBottomConnectionIds(point.X, point.Y).Count();
            int nNofLeftConnections = _routingTable.GetLeftConnectionIds(point.X, point.Y).Count();
            int nNofRightConnections = _routingTable.GetRightConnectionIds(point.X, point.Y).Count();

            if (_action == MovingLineAction.NegativeOffsetHorizontal && nNofTopConnections > 0)
                bIsMovedOverControlPoint = true;
            else if (_action == MovingLineAction.PositiveOffsetHorizontal && nNofBottomConnections > 0)
                bIsMovedOverControlPoint = true;
            else if (_action == MovingLineAction.NegativeOffsetVertical && nNofLeftConnections > 0)
                bIsMovedOverControlPoint = true;
            else if (_action == MovingLineAction.PositiveOffsetVertical && nNofRightConnections > 0)
                bIsMovedOverControlPoint = true;
            else
                bIsMovedOverControlPoint = false;

            return bIsMovedOverControlPoint;
        }

        /// <summary>
        /// Carries out the move. It returns null in every case, and each early return stops before
        /// the routing table is rebuilt, even though flags on the new points or on neighbouring
        /// points may already have been changed.
        /// </summary>
        public override object Redo()
        {
            // Set when the segment ends are replaced in place rather than inserted around control
            // points. It covers the case where both ends are control points and the case where
            // neither is.
            bool bCheckJoins = false;
            // When both ends are control points, the new points are later inserted after the old
            // start and the old points stay in the path.
            bool bStartEndControlpoints = false;//variable tests if start and endpoint are both controlpoints
            // Set in the joint handling, so that connections left in place get their old start
            // point written back.
            bool bDeletePoints = false;
            bool bInsertJoint = false;
            ICFCPoint ptLineStartBefore = null;
            // Neighbour points of the segment in the path table. They are used to reject moves
            // past a control point and to receive offset flags.
            ICFCPoint ptLineEndAfter = null;
            // Ids of connections next to the old start that stay in place. It stays empty unless
            // the joint handling fills it, and the later control point replacement reads it.
            LList<long> ltConnIDs = new LList<long>();

            // Without an implementation object nothing is changed and null is returned.
            if (_impl != null)
            {
                if (_lineSegment.EndPoint.IsControlpoint && _lineSegment.StartPoint.IsControlpoint) //if start and endpoint is a controlpoint move both
                {
                    if (!CheckExistingConnections(_newStartpoint, _newEndpoint))
                        return null;
                    bStartEndControlpoints = true;
                    bCheckJoins = true;
                }
                else if (_lineSegment.StartPoint.IsControlpoint)//go here if startpoint is controlpoint
                {
                    if (!CheckExistingConnections(_newStartpoint, _newEndpoint))
                        return null;

                    // Sets the offset flag on the new start and sets _action. This must happen
                    // before IsLineMovedOverControlPoint, which reads _action.
                    HandleStartpointIfControlpoint(_newStartpoint);

                    if (IsLineMovedOverControlPoint(_lineSegment.StartPoint.ToPoint()))
                        return null;

                    // The old start is kept and rewritten with itself, the new start is inserted
                    // after it, and the old end is replaced by the new end. The result is a bend
                    // at the control point instead of moving the control point.
                    _impl.RoutingPaths.ReplacePoint(_lineSegment.ExistingConnections, _lineSegment.StartPoint, _lineSegment.StartPoint);
                    _impl.RoutingPaths.InsertPoint(_lineSegment.ExistingConnections, _lineSegment.StartPoint, _newStartpoint);
                    _impl.RoutingPaths.ReplacePoint(_lineSegment.ExistingConnections, _lineSegment.EndPoint, _newEndpoint);
                }
                else if (_lineSegment.EndPoint.IsControlpoint)//go here if enpoint is controlpoint
                {
                    if (!CheckExistingConnections(_newStartpoint, _newEndpoint))
                        return null;

                    // This mirrors the start-point branch. It sets the end's offset flag and
                    // _action before the control point crossing check.
                    HandleEndpointIfControlpoint(_newEndpoint);

                    if (IsLineMovedOverControlPoint(_lineSegment.EndPoint.ToPoint()))
                        return null;

                    // The old end control point stays. The old start is replaced by the new start,
                    // and the new end is inserted after the new start, so the path bends back to
                    // the kept end.
                    _impl.RoutingPaths.ReplacePoint(_lineSegment.ExistingConnections, _lineSegment.EndPoint, _lineSegment.EndPoint);
                    _impl.RoutingPaths.ReplacePoint(_lineSegment.ExistingConnections, _lineSegment.StartPoint, _newStartpoint);
                    _impl.RoutingPaths.InsertPoint(_lineSegment.ExistingConnections, _newStartpoint, _newEndpoint);
                }
                else
                {
                    // Neither end is a control point, so both ends are later replaced directly
                    // with their new positions.
                    if (!CheckExistingConnections(_newStartpoint, _newEndpoint))
                        return null;
                    bCheckJoins = true;//true if no controlpoints are moved and replaced
                }

                //get points before and after the line
                ptLineStartBefore = _impl.RoutingPaths.GetPointBefore(_lineSegment.StartPoint);
                // The neighbour lookups use the segment's original points, so they must run here.
                // For the two single-control-point branches they run after the path table has
                // already been edited above.
                ptLineEndAfter = _impl.RoutingPaths.GetPointAfter(_lineSegment.EndPoint);
                if (ptLineEndAfter == null && _lineSegment.StartPoint.IsControlpoint)//if startpoint is controlpoint check other direction for pointEndAfter (now consists of two connections) workaround because previous action is not handled in undomanager
                    ptLineEndAfter = _impl.RoutingPaths.GetPointAfter(_newEndpoint);

                // The rest of the move runs only for the in-place cases, which covers both ends
                // being control points or neither being one.
                if (bCheckJoins)//no controlpoint was replaced
                {
                    if (ptLineStartBefore == null || ptLineEndAfter == null)//theoretically can't happen
                        return null;

                    //check that 'new' points (actually destination points) are not connection startpoints, e.g. startpoints are never moved by code
                    if (_routingTable.IsStartOrEndpoint(_newStartpoint.ToPoint()) || _routingTable.IsStartOrEndpoint(_newEndpoint.ToPoint()))
                        return null;

                    // When the new points land exactly on control point neighbours at both ends,
                    // the old start and end are removed, so the segment merges into its
                    // neighbours.
                    if (ptLineStartBefore.IsControlpoint && ptLineEndAfter.IsControlpoint && _newStartpoint.X == ptLineStartBefore.X && _newStartpoint.Y == ptLineStartBefore.Y && _newEndpoint.X == ptLineEndAfter.X && _newEndpoint.Y == ptLineEndAfter.Y)
                    {
                        _impl.RoutingPaths.RemovePoint(_lineSegment.ExistingConnections, _lineSegment.StartPoint);
                        _impl.RoutingPaths.RemovePoint(_lineSegment.ExistingConnections, _lineSegment.EndPoint);
                    }
                    // For each orientation, flags are chosen by the offset sign. Example: a
                    // horizontal segment moved by +3 gets TopOffset on its new points and
                    // BottomOffset on its neighbours, and _action becomes
                    // PositiveOffsetHorizontal.
                    switch (_lineSegment.Orientation)
                    {
                        case Orientation.Horizontal:
                            // Refused when both new points already carry both horizontal offset
                            // flags in the routing table, meaning another line runs through them.
                            if (_routingTable.GetPointFlags(_newStartpoint.ToPoint()).HasFlag(PointFlags.RightOffset | PointFlags.LeftOffset) && _routingTable.GetPointFlags(_newEndpoint.ToPoint()).HasFlag(PointFlags.RightOffset | PointFlags.LeftOffset))//check if moved line is over other existing line -> skip if yes
                                return null;
                            // When both ends are control points, an existing offset flag on the
                            // side the segment moves towards means a line is already drawn there,
                            // so the move is refused.
                            if (bStartEndControlpoints)//check if other controlpoints that should be moved are already 'drawn' -> skip if yes
                            {
                                if (_nOffset > 0)
                                {
                                    if (_lineSegment.StartPoint.Flags.HasFlag(PointFlags.BottomOffset) || _lineSegment.EndPoint.Flags.HasFlag(PointFlags.BottomOffset))
                                        return null;
                                }
                                else
                                {
                                    if (_lineSegment.StartPoint.Flags.HasFlag(PointFlags.TopOffset) || _lineSegment.EndPoint.Flags.HasFlag(PointFlags.TopOffset))
                                        return null;
                                }
                            }
                            // A positive offset marks the new points with TopOffset, and a zero or
                            // negative offset, handled below, marks them with BottomOffset.
                            if (_nOffset > 0)
                            {
                                _newStartpoint.Flags |= PointFlags.TopOffset;
                                _newEndpoint.Flags |= PointFlags.TopOffset;

                                //check if point before and after is controlpoint -> skip if condition is met
                                if (ptLineStartBefore.IsControlpoint && _newStartpoint.Y > ptLineStartBefore.Y && _lineSegment.StartPoint.Y < ptLineStartBefore.Y)//if before is controlpoint and moving has to be skipped
                                    return null;
                                // Example of the neighbour check: a control point after the
                                // segment at Y 5, an old end at Y 3 and a new end at Y 7 means the
                                // segment would jump over it, so the move is refused.
                                if (ptLineEndAfter.IsControlpoint && _newEndpoint.Y > ptLineEndAfter.Y && _lineSegment.EndPoint.Y < ptLineEndAfter.Y)//if after is controlpoint and moving has to be skipped
                                    return null;

                                //tag points before and after line to make path clear and prevent overlapping drawings
                                if (ptLineStartBefore != null)
                                    ptLineStartBefore.Flags |= PointFlags.BottomOffset;
                                // The neighbours are null-checked here, but the IsControlpoint
                                // checks just above already read them. They are non-null here
                                // because bCheckJoins refused null neighbours earlier.
                                if (ptLineEndAfter != null)
                                    ptLineEndAfter.Flags |= PointFlags.BottomOffset;

                                // _action is set only after the checks pass, so
                                // GetNotAffectedConnections and MovementAffectsJoint later see the
                                // final direction.
                                _action = MovingLineAction.PositiveOffsetHorizontal;
                            }
                            else
                            {
                                _newStartpoint.Flags |= PointFlags.BottomOffset;
                                _newEndpoint.Flags |= PointFlags.BottomOffset;

                                //check if controlpoint is moved over and if yes, remove it
                                if (_routingTable.GetPointFlags(_newStartpoint.ToPoint()).HasFlag(PointFlags.ControlPoint))//if point is old startpoint, delete
                                    _impl.RoutingPaths.RemovePoint(_lineSegment.ExistingConnections, _lineSegment.StartPoint);
                                // When the routing table already marks the new end cell as a
                                // control point, the old end is removed from the path instead of
                                // being moved onto it.
                                if (_routingTable.GetPointFlags(_newEndpoint.ToPoint()).HasFlag(PointFlags.ControlPoint))
                                    _impl.RoutingPaths.RemovePoint(_lineSegment.ExistingConnections, _lineSegment.EndPoint);

                                //check if point before and after is controlpoint and skip if moved condition is met
                                if (ptLineStartBefore.IsControlpoint && _newStartpoint.Y < ptLineStartBefore.Y && _lineSegment.StartPoint.Y > ptLineStartBefore.Y)//if before is controlpoint and moving has to be skipped
                                    return null;
                                if (ptLineEndAfter.IsControlpoint && _newEndpoint.Y > ptLineEndAfter.Y && _lineSegment.EndPoint.Y < ptLineEndAfter.Y)//if after is controlpoint and moving has to be skipped
                                    return null;

                                if (ptLineStartBefore != null)
                                    ptLineStartBefore.Flags |= PointFlags.TopOffset;
                                if (ptLineEndAfter != null)
                                    ptLineEndAfter.Flags |= PointFlags.TopOffset;

                                // A zero offset also ends here, so a segment dropped on its own
                                // row is treated as moved in the negative direction.
                                _action = MovingLineAction.NegativeOffsetHorizontal;
                            }
                            break;
                        case Orientation.Vertical:
                            // The vertical case does not make the occupied-line check that the
                            // horizontal case makes at its start. It goes straight to the control
                            // point checks.
                            if (bStartEndControlpoints)//check if other controlpoints that should be moved are already 'drawn' -> skip if yes
                            {
                                if (_nOffset > 0)
                                {
                                    if (_lineSegment.StartPoint.Flags.HasFlag(PointFlags.LeftOffset) || _lineSegment.EndPoint.Flags.HasFlag(PointFlags.LeftOffset))
                                        return null;
                                }
                                else
                                {
                                    if (_lineSegment.StartPoint.Flags.HasFlag(PointFlags.RightOffset) || _lineSegment.EndPoint.Flags.HasFlag(PointFlags.RightOffset))
                                        return null;
                                }
                            }
                            // Positive X offsets use RightOffset on the new points and negative
                            // ones use LeftOffset. Unlike the horizontal case, no flags are put on
                            // the neighbours.
                            if (_nOffset > 0)
                            {
                                _newStartpoint.Flags |= PointFlags.RightOffset;
                                _newEndpoint.Flags |= PointFlags.RightOffset;

                                //check if before or after is controlpoint
                                if (ptLineStartBefore.IsControlpoint && _newStartpoint.X > ptLineStartBefore.X && _lineSegment.StartPoint.X < ptLineStartBefore.X)//if before is controlpoint and moving has to be skipped
                                    return null;
                                if (ptLineEndAfter.IsControlpoint && _newEndpoint.X > ptLineEndAfter.X && _lineSegment.EndPoint.X < ptLineEndAfter.X)
                                    return null;

                                _action = MovingLineAction.PositiveOffsetVertical;
                            }
                            else
                            {
                                _newStartpoint.Flags |= PointFlags.LeftOffset;
                                _newEndpoint.Flags |= PointFlags.LeftOffset;

                                //check if before or after is controlpoint
                                if (ptLineStartBefore.IsControlpoint && _newStartpoint.X < ptLineStartBefore.X && _lineSegment.StartPoint.X > ptLineStartBefore.X)//if before is controlpoint and moving has to be skipped
                                    return null;
                                if (ptLineEndAfter.IsControlpoint && _newEndpoint.X < ptLineEndAfter.X && _lineSegment.EndPoint.X > ptLineEndAfter.X)
                                    return null;

                                _action = MovingLineAction.NegativeOffsetVertical;

                            }
                            break;
                    }
                    // With both ends as control points, the new start is inserted after the old
                    // start and the new end after the new start, so the old points stay and the
                    // segment becomes a detour.
                    if (bStartEndControlpoints)
                    {
                        _impl.RoutingPaths.InsertPoint(_lineSegment.ExistingConnections, _lineSegment.StartPoint, _newStartpoint);
                        _impl.RoutingPaths.InsertPoint(_lineSegment.ExistingConnections, _newStartpoint, _newEndpoint);
                    }
                    else
                    {
                        //cache control for joins
                        if (_routingTable.IsJoint(_newEndpoint.X, _newEndpoint.Y))//mark new endpoint as join (for example coming from control switch to query)
                            _newEndpoint.Flags |= PointFlags.Join;

                        // Stays null unless the move affects a joint. The later joint reinsertion
                        // only happens when it is set.
                        ICFCPoint ptIntOrigPointBefore = null;
                        if (ptLineStartBefore != null)
                        {
                            // When the control point before the segment sits exactly where the new
                            // start lands, the new start is flagged so the drawing code can treat
                            // the two as overlapping.
                            if (ptLineStartBefore.IsControlpoint && ptLineStartBefore.ToPoint() == _newStartpoint.ToPoint())//if startpoint controlpoint and before controlpoint are intersecting
                            {
                                _newStartpoint.Flags |= PointFlags.IntersectControlpointLine;
                            }
                        }
                        IntermediateJointMode eMode = IntermediateJointMode.None;
                        Point ptJointOrCandidate = Point.Empty;
                        // True when the old or new start is a joint, or when an intermediate joint
                        // or joint candidate lies between the old and new position. eMode and
                        // ptJointOrCandidate say which one was found.
                        bool bMovementAffectsJoint = MovementAffectsJoint(out eMode, out ptJointOrCandidate);
                        if (bMovementAffectsJoint)
                        {
                            bool bInsertExistingConnAsControlpoint = false;//if there are other connections parallel of the moved line and - joint candidates are moved the connections should be transfomred to a controlpoint and line
                            // Starts from the segment's original start, with its flags reloaded
                            // from the routing table. This becomes the point reinserted to keep a
                            // joint in place.
                            ptIntOrigPointBefore = _lineSegment.StartPoint;
                            ptIntOrigPointBefore.Flags = _routingTable.GetPointFlags(ptIntOrigPointBefore.ToPoint());
                            switch (_lineSegment.Orientation)
                            {
                                case Orientation.Horizontal:
                                    {
                                        bool bConnectionBeside = false;
                                        // The left offset is cleared on the start, and then the
                                        // offset on the side the segment moves from is added. For
                                        // example, a positive horizontal move adds BottomOffset.
                                        ptIntOrigPointBefore.Flags &= ~PointFlags.LeftOffset;
                                        _lineSegment.StartPoint.Flags &= ~PointFlags.LeftOffset;
                                        bDeletePoints = true;
                                        // Connections directly above and below the old start stay
                                        // in place. Their ids decide below which connections get
                                        // their start point rewritten.
                                        ltConnIDs = (LList<long>)GetNotAffectedConnections();
                                        switch (_action)
                                        {
                                            case MovingLineAction.PositiveOffsetHorizontal:
                                                ptIntOrigPointBefore.Flags |= PointFlags.BottomOffset;
                                                // Looks at the cell beyond the old start in the move
                                                // direction. Example: a start at (4,10) moving by +3
                                                // checks (4,11).
                                                bConnectionBeside = _routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y + 1).Any();
                                                break;
                                            case MovingLineAction.NegativeOffsetHorizontal:
                                                ptIntOrigPointBefore.Flags |= PointFlags.TopOffset;
                                                bConnectionBeside = _routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y - 1).Any();
                                                break;
                                        }
                                        // When a connection sits in that neighbouring cell and
                                        // exactly two connections pass through the old start, that
                                        // start no longer counts as a joint.
                                        if (bConnectionBeside && _routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y).Count() == 2)
                                        {
                                            _lineSegment.StartPoint.Flags &= ~PointFlags.Join;
                                            bDeletePoints = true;
                                        }
                                        break;
                                    }
                                case Orientation.Vertical:
                                    {
                                        ltConnIDs = (LList<long>)GetNotAffectedConnections();
                                        // More than two connections at the old start, without all
                                        // four offset flags set together in the table, means the
                                        // joint is dissolved.
                                        if (_routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y).Count() > 2 && !_routingTable.GetPointFlags(_lineSegment.StartPoint.ToPoint()).HasFlag(PointFlags.RightOffset | PointFlags.TopOffset | PointFlags.LeftOffset | PointFlags.BottomOffset))
                                        {
                                            _lineSegment.StartPoint.Flags &= ~PointFlags.Join;
                                            bDeletePoints = true;
                                        }
                                        else if (_routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y).Count() == 2)//isolated changes
                                        {
                                            // With exactly two connections, the joint is dissolved
                                            // when the cell on the side opposite the move is
                                            // empty, or when the start already has both horizontal
                                            // offset flags.
                                            if ((_nOffset < 0 && !_routingTable.GetConnectionIds(_lineSegment.StartPoint.X + 1, _lineSegment.StartPoint.Y).Any()) ||
                                                (_nOffset > 0 && !_routingTable.GetConnectionIds(_lineSegment.StartPoint.X - 1, _lineSegment.StartPoint.Y).Any()) ||
                                                _lineSegment.StartPoint.Flags.HasFlag(PointFlags.RightOffset | PointFlags.LeftOffset))
                                            {
                                                _lineSegment.StartPoint.Flags &= ~PointFlags.Join;
                                                bDeletePoints = true;
                                            }
                                        }
                                        else if (_routingTable.GetConnectionIds(_newStartpoint.X, _newStartpoint.Y).Any())
                                        {
                                            bInsertExistingConnAsControlpoint = true;
                                        }
                                        break;
                                    }
                            }

                            // The Join flag is added here and removed again after the loop if the
                            // new start cell turns out to be empty.
                            if (_routingTable.GetConnectionIds(_newStartpoint.X, _newStartpoint.Y).Any())//mark new startpoint as join, if there are intersecting connectionlines
                                _newStartpoint.Flags |= PointFlags.Join;
                            // Goes through every connection at the old start. Connections that
                            // stay in place get their points rewritten, and the others are added
                            // to the moved set when its list can be changed.
                            foreach (long nConnID in _routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y))
                            {
                                ICFCRoutingConnection routingConnection = null;
                                // Uses the path table's own connection object when that interface
                                // is available, and otherwise creates one from the id.
                                if (_impl.RoutingPaths is ICFCConnectionPathTable3)
                                    routingConnection = ((ICFCConnectionPathTable3)_impl.RoutingPaths).GetConnection(nConnID);
                                if (routingConnection == null)
                                    routingConnection = Common.CreateCFCRoutingConnection(nConnID, _adapter.Host);
                                if (ltConnIDs.Contains(nConnID))//only move original line
                                {
                                    if (bDeletePoints)
                                        _impl.RoutingPaths.ReplacePoint(new LList<ICFCRoutingConnection>() { routingConnection }, _lineSegment.StartPoint, _lineSegment.StartPoint);
                                    if (bInsertExistingConnAsControlpoint)
                                        _impl.RoutingPaths.ReplacePoint(new LList<ICFCRoutingConnection>() { routingConnection }, _newStartpoint, _newStartpoint);//mark new startpoint as join
                                }
                                else if (!_lineSegment.ExistingConnections.Contains(routingConnection) && _lineSegment.ExistingConnections is IList<ICFCRoutingConnection>)//if unselected connections are selected, add to list
                                    (_lineSegment.ExistingConnections as IList<ICFCRoutingConnection>).Add(routingConnection);
                            }
                            //make joint when fitting, otherwise unmark
                            if (!_routingTable.GetConnectionIds(_newStartpoint.X, _newStartpoint.Y).Any())
                                _newStartpoint.Flags &= ~PointFlags.Join;//unjoin if not actually a joint

                            // An intermediate joint is unmarked, and a joint candidate is marked
                            // as a joint, at the point found by MovementAffectsJoint.
                            if (eMode != IntermediateJointMode.None)
                            {
                                if (eMode.HasFlag(IntermediateJointMode.Joint))
                                    MarktIntermediatePointAsJoint(ptJointOrCandidate, false);

                                if (eMode.HasFlag(IntermediateJointMode.JointCandidate))
                                    MarktIntermediatePointAsJoint(ptJointOrCandidate, true);
                            }
                        }
                        // Read before the start is replaced, because the reinsertion test below
                        // must use the neighbour's joint state from before the edit.
                        bool bFirstBeforePointIsJoint = ptLineStartBefore.IsJoint;
                        _impl.RoutingPaths.ReplacePoint(_lineSegment.ExistingConnections, _lineSegment.StartPoint, _newStartpoint);
                        // After moving a horizontal segment, the old start is put back after the
                        // previous point when it is still a joint and the previous point is not in
                        // the same column. This keeps the joint's position for the connections
                        // that stay.
                        if (ptIntOrigPointBefore != null && _lineSegment.Orientation == Orientation.Horizontal &&
                            _routingTable.IsJoint(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y) && ptLineStartBefore.X != _lineSegment.StartPoint.X)//we have to tolerate y-axis change over a joint
                        {
                            _impl.RoutingPaths.InsertPoint(_lineSegment.ExistingConnections, ptLineStartBefore, ptIntOrigPointBefore);
                            bInsertJoint = true;
                        }
                        else if (ptIntOrigPointBefore != null && _lineSegment.Orientation == Orientation.Vertical && _routingTable.IsJoint(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y) && _routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y).Except(_lineSegment.ExistingConnections.Select(p => p.ConnectionId)).Count() > 0 && bFirstBeforePointIsJoint &&
                            ptLineStartBefore.ToPoint() != _newStartpoint.ToPoint())
                        {
                            // A positive move reinserts the old start. A negative move instead
                            // removes the previous point, but only when the new start lies left of
                            // it.
                            if (_nOffset > 0)
                            {
                                _impl.RoutingPaths.InsertPoint(_lineSegment.ExistingConnections, ptLineStartBefore, ptIntOrigPointBefore);
                                bInsertJoint = true;
                            }
                            else if (_action == MovingLineAction.NegativeOffsetVertical && bFirstBeforePointIsJoint && _newStartpoint.X < ptLineStartBefore.X)//only insert joint, if moved to opposite direction
                            {
                                _impl.RoutingPaths.RemovePoint(_lineSegment.ExistingConnections, ptLineStartBefore);
                            }
                        }
                        if (ptLineEndAfter != null && ptLineEndAfter.IsControlpoint && ptLineEndAfter.ToPoint() == _newEndpoint.ToPoint())//if endpoint controlpoint and after controlpoint are intersecting
                        {
                            _newEndpoint.Flags |= PointFlags.IntersectControlpointLine;
                        }
                        // The end is always replaced last, after any joint reinsertion at the
                        // start side.
                        _impl.RoutingPaths.ReplacePoint(_lineSegment.ExistingConnections, _lineSegment.EndPoint, _newEndpoint);
                    }
                }

                //after data is clean create routing table again
                ConnectionRoutingVisitor visitor = new ConnectionRoutingVisitor(_adapter);
                _impl.Accept(visitor);
                _routingTable = visitor.RoutingTable;
                _routingTable.InitFromPathTable(null, _impl.RoutingPaths);

                // When CheckPointFlags reports the old start, each connection that stays in place
                // and still passes through it gets that point rewritten.
                if (_routingTable.CheckPointFlags(_lineSegment.StartPoint))//replace controlpoints with bendflags
                {
                    foreach (long nConnId in ltConnIDs)
                    {
                        if (_routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y).Contains(nConnId))
                        {
                            ICFCRoutingConnection routingConnection = Common.CreateCFCRoutingConnection(nConnId, _adapter.Host);
                            _impl.RoutingPaths.ReplacePoint(new LList<ICFCRoutingConnection>() { routingConnection }, _lineSegment.StartPoint, _lineSegment.StartPoint);
                        }
                    }
                    if (bInsertJoint)
                        _impl.RoutingPaths.ReplacePoint(_lineSegment.ExistingConnections, _lineSegment.StartPoint, _lineSegment.StartPoint);//replace controlpoint with joint if necessary
                }
                // The same refresh is applied to the new start for every connection in the moved
                // set.
                if (_routingTable.CheckPointFlags(_newStartpoint))
                    foreach (ICFCRoutingConnection conn in _lineSegment.ExistingConnections)
                    {
                        _impl.RoutingPaths.ReplacePoint(new LList<ICFCRoutingConnection>() { conn }, _newStartpoint, _newStartpoint);
                    }
                // RecreatePathPoints rebuilds the moved connections' points from the new table,
                // and CheckControlpoints updates the offset flags. The table is then reloaded so
                // that the final flag checks use the rebuilt paths.
                RecreatePathPoints();
                CheckControlpoints();
                _routingTable.InitFromPathTable(null, _impl.RoutingPaths);
                _routingTable.CheckPointFlags(_newStartpoint);
                _routingTable.CheckPointFlags(_newEndpoint);
                if (ptLineStartBefore != null)
                    _routingTable.CheckPointFlags(ptLineStartBefore);
                if (ptLineEndAfter != null)
                    _routingTable.CheckPointFlags(ptLineEndAfter);

                // Every moved connection that supports ICFCRoutingConnection2 is locked once the
                // move is finished.
                foreach (ICFCRoutingConnection routingConnection in _lineSegment.ExistingConnections)
                {
                    if (routingConnection is ICFCRoutingConnection2)
                        (routingConnection as ICFCRoutingConnection2).IsLocked = true;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets all connections that are NOT affected by the movement because they're in parallel, e.g., they should stay at their position. This needs to be taken into consideration when a line is split into a control line
        /// </summary>
        /// <returns>List of connection ids</returns>
        private System.Collections.Generic.IList<long> GetNotAffectedConnections()
        {
            // Example: a vertical segment from (5,2) down to (5,7) adds the ids at (5,1) and
            // (6,2). A segment whose start and end share the same Y adds nothing.
            LList<long> notAffectedConnections = new LList<long>();
            switch (_action)
            {
                case MovingLineAction.PositiveOffsetVertical:
                case MovingLineAction.NegativeOffsetVertical:
                    if (_lineSegment.EndPoint.Y > _lineSegment.StartPoint.Y)
                    {
                        notAffectedConnections.AddRange(_routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y - 1));
                        notAffectedConnections.AddRange(_routingTable.GetConnectionIds(_lineSegment.StartPoint.X + 1, _lineSegment.StartPoint.Y));
                    }
                    else if (_lineSegment.EndPoint.Y < _lineSegment.StartPoint.Y)
                    {
                        notAffectedConnections.AddRange(_routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y + 1));
                        notAffectedConnections.AddRange(_routingTable.GetConnectionIds(_lineSegment.StartPoint.X + 1, _lineSegment.StartPoint.Y));
                    }

                    break;
                case MovingLineAction.PositiveOffsetHorizontal:
                case MovingLineAction.NegativeOffsetHorizontal:
                    // Horizontal moves use the cells directly above and below the start, whatever
                    // the direction of the move.
                    notAffectedConnections.AddRange(_routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y + 1));
                    notAffectedConnections.AddRange(_routingTable.GetConnectionIds(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y - 1));
                    break;
            }

            return notAffectedConnections;
        }

        /// <summary>
        /// Rebuilds the stored points of every connection that shares a source pin cell with a
        /// moved connection, by walking the rebuilt routing table. Any exception restores a clone
        /// of the path table taken at the start.
        /// </summary>
        private void RecreatePathPoints()
        {
            // Keyed by connection, so a connection found through several source cells is only
            // rebuilt once, and the last point found wins.
            LDictionary<ICFCConnection, Point> ltConnToPoints = new LDictionary<ICFCConnection, Point>();
            ICFCConnectionPathTable tableBackup = _impl.RoutingPaths.Clone() as ICFCConnectionPathTable;
            try
            {
                foreach (ICFCRoutingConnection conn in _lineSegment.ExistingConnections)
                {
                    ICFCConnection connection = _impl.Find(conn.ConnectionId) as ICFCConnection;
                    if (connection != null)
                    {
                        GfxCell gfxCell = _adapter.GetCellForItem(connection.SourcePinId);
                        if (gfxCell != null)
                        {
                            // Pin locations are in pixels and are converted to grid cells, so they
                            // can be looked up in the routing table.
                            Point ptGfx = gfxCell.AbsoluteLocation;
                            Point pt = _adapter.PixelToGrid(ptGfx);
                            foreach (long nConnId in _routingTable.GetConnectionIds(pt.X, pt.Y))
                            {
                                // Every connection routed through the source cell is collected,
                                // not only the selected ones, because connections from the same
                                // pin share that cell.
                                ICFCConnection conn1 = _impl.Find(nConnId) as ICFCConnection;
                                ltConnToPoints[conn1] = pt;
                            }
                        }
                    }
                }
                //update pathtable
                foreach (KeyValuePair<ICFCConnection, Point> pair in ltConnToPoints)
                {
                    ICFCRoutingConnection conn = Common.CreateCFCRoutingConnection(pair.Key.Id, _adapter.Host);
                    // The rebuild needs ClearConnectionPoints, so path tables without
                    // ICFCConnectionPathTable3 keep their points unchanged.
                    if (_impl.RoutingPaths is ICFCConnectionPathTable3)
                    {
                        GfxCell gfxCell = _adapter.GetCellForItem(pair.Key.DestinationPinId);
                        if (gfxCell != null)
                        {
                            Point ptDest = _adapter.PixelToGrid(gfxCell.AbsoluteLocation);
                            // Walks the routing table between the destination pin cell and the
                            // source point. The result lists the cells the connection passes
                            // through.
                            System.Collections.Generic.IEnumerable<Point> connectionCells = _routingTable.WalkConnection(_routingTable.GetIndex(ptDest.X, ptDest.Y), pair.Value, ptDest, true);
                            // A null walk result stops the whole method at once. Any connections
                            // not yet handled keep their old points, and connections already
                            // rebuilt stay rebuilt.
                            if (connectionCells != null)
                                (_impl.RoutingPaths as ICFCConnectionPathTable3).ClearConnectionPoints(new LList<ICFCRoutingConnection>() { conn });
                            else
                                return;
                            Point ptPrevious = pair.Value;
                            // The source point is always stored first, with no joint marking.
                            _impl.RoutingPaths.AddPoint(conn, pair.Value, _routingTable.GetPointFlags(pair.Value), false);
                            foreach (Point pt in connectionCells)
                            {
                                // Only joints, bends (judged from the step direction between
                                // consecutive cells) and control points become stored points.
                                // Straight cells are skipped, apart from the destination.
                                if (_routingTable.IsJoint(pt.X, pt.Y) || _routingTable.IsBend(pt.X, pt.Y, _routingTable.GetDirection(ptPrevious, pt), pair.Key.Id) ||
                                    _routingTable.IsControlpoint(pt.X, pt.Y))
                                {
                                    _impl.RoutingPaths.AddPoint(conn, pt, _routingTable.GetPointFlags(pt), _routingTable.IsJoint(pt.X, pt.Y));
                                    // Each newly added point gets its flags checked right away
                                    // against the table.
                                    _routingTable.CheckPointFlags(_impl.RoutingPaths.GetPoints(conn).Last());
                                }
                                else if (pt == ptDest)
                                    _impl.RoutingPaths.AddPoint(conn, pt, _routingTable.GetPointFlags(pt), false);

                                // The previous cell is remembered, so the bend test on the next
                                // cell knows the direction of travel.
                                ptPrevious = pt;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                _impl.RoutingPaths = tableBackup;
            }
        }

        /// <summary>
        /// Reports whether the move touches a joint, and looks for a joint or joint candidate
        /// strictly between the old and new start position. The loop stops at the first one it
        /// finds.
        /// </summary>
        private bool MovementAffectsJoint(out IntermediateJointMode mode,
            out Point ptJointOrCandidate)
        {
            bool bResult = true;
            bool bMovementAffectsJoint = false;
            ptJointOrCandidate = Point.Empty;
            mode = IntermediateJointMode.None;

            if (_routingTable.IsJoint(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y))
                bMovementAffectsJoint = true;

            if (_routingTable.IsJoint(_newStartpoint.X, _newStartpoint.Y))
                bMovementAffectsJoint = true;

            // For each direction, the range runs from the lower to the higher coordinate along the
            // move axis. The other coordinate stays fixed at the old start.
            int nTargetMinAxis = 0;
            int nTargetMaxAxis = 0;
            int nTargetCoordOfAxisValue = 0;
            switch (_action)
            {
                case MovingLineAction.PositiveOffsetVertical:
                    nTargetCoordOfAxisValue = _lineSegment.StartPoint.Y;
                    nTargetMaxAxis = _newStartpoint.X;
                    nTargetMinAxis = _lineSegment.StartPoint.X;
                    break;
                case MovingLineAction.NegativeOffsetVertical:
                    nTargetCoordOfAxisValue = _lineSegment.StartPoint.Y;
                    nTargetMinAxis = _newStartpoint.X;
                    nTargetMaxAxis = _lineSegment.StartPoint.X;

                    break;
                // Example: NegativeOffsetHorizontal from start (4,10) to new Y 7 fixes X at 4 and
                // scans Y 8 and 9. A positive move from Y 10 to Y 13 scans Y 11 and 12.
                case MovingLineAction.NegativeOffsetHorizontal:
                    nTargetCoordOfAxisValue = _lineSegment.StartPoint.X;
                    nTargetMinAxis = _newStartpoint.Y;
                    nTargetMaxAxis = _lineSegment.StartPoint.Y;
                    break;
                case MovingLineAction.PositiveOffsetHorizontal:
                    nTargetCoordOfAxisValue = _lineSegment.StartPoint.X;
                    nTargetMaxAxis = _newStartpoint.Y;
                    nTargetMinAxis = _lineSegment.StartPoint.Y;

                    break;
            }

            Point? ptLastPoint = null;
            bool bIsFirst = true;
            // Both ends of the range are excluded, so a move of one cell scans nothing and only
            // the start joint checks above count.
            for (int i = nTargetMinAxis + 1; i < nTargetMaxAxis; i++)
            {
                Point ptCheckFromPoint = Point.Empty;
                Point ptCheckToPoint = Point.Empty;
                if (_action == MovingLineAction.PositiveOffsetVertical || _action == MovingLineAction.NegativeOffsetVertical)
                {
                    ptCheckFromPoint = new Point(i, nTargetCoordOfAxisValue);
                    ptCheckToPoint = new Point(i + 1, nTargetCoordOfAxisValue);
                }
                else
                {
                    ptCheckFromPoint = new Point(nTargetCoordOfAxisValue, i);
                    ptCheckToPoint = new Point(nTargetCoordOfAxisValue, i + 1);
                }
                // Connections in the cell other than the moved ones. A count of exactly one marks
                // a single crossing line.
                IEnumerable<long> routingConnectionIds = _routingTable.GetConnectionIds(ptCheckFromPoint.X, ptCheckFromPoint.Y)
                    .Except(_lineSegment.ExistingConnections.Select(p => p.ConnectionId));
                if (_routingTable.IsJoint(ptCheckFromPoint.X, ptCheckFromPoint.Y))//we have a joint/candidate to move
                {
                    // An existing joint with one other connection becomes an intermediate joint.
                    // For vertical segments this applies only to negative moves.
                    if (_lineSegment.Orientation == Orientation.Vertical && _action == MovingLineAction.NegativeOffsetVertical && routingConnectionIds.Count() == 1)
                    {
                        mode |= IntermediateJointMode.Joint;
                        ptJointOrCandidate = ptCheckFromPoint;
                        bMovementAffectsJoint |= bResult;
                        break;
                    }
                    if (_lineSegment.Orientation == Orientation.Horizontal && routingConnectionIds.Count() == 1)
                    {
                        mode |= IntermediateJointMode.Joint;
                        ptJointOrCandidate = ptCheckFromPoint;
                        bMovementAffectsJoint |= bResult;
                        break;
                    }
                }
                else if (!ptLastPoint.HasValue && _routingTable.GetConnectionIds(ptCheckFromPoint.X, ptCheckFromPoint.Y).Any() && !bIsFirst && routingConnectionIds.Count() > 0)//if we drag a component over an existing connection move the joint
                {
                    mode |= IntermediateJointMode.JointCandidate;
                    ptJointOrCandidate = ptCheckFromPoint;
                    bMovementAffectsJoint |= bResult;
                    break;
                }
                else if (ptLastPoint.HasValue && !_routingTable.GetConnectionIds(ptCheckToPoint.X, ptCheckToPoint.Y).Any() && routingConnectionIds.Count() > 0)//if we drag a component from existing connection move the joint
                {
                    mode |= IntermediateJointMode.JointCandidate;
                    ptJointOrCandidate = ptCheckFromPoint;
                    bMovementAffectsJoint |= bResult;
                    break;
                }

                // Remembers the last occupied cell. After the first pass, bIsFirst is false.
                if (_routingTable.GetConnectionIds(ptCheckFromPoint.X, ptCheckFromPoint.Y).Any())
                    ptLastPoint = ptCheckFromPoint;
                bIsFirst = ptLastPoint == null && false;
            }
            return bMovementAffectsJoint;
        }

        /// <summary>
        /// Sets the Join flag on the stored point at the given cell, or clears it when bMark is
        /// false, for every connection routed through that cell. Each changed point is written back
        /// with ReplacePoint.
        /// </summary>
        private void MarktIntermediatePointAsJoint(Point ptJointOrCandidate, bool bMark)
        {
            // Point.Empty means nothing was found, so nothing changes. A real point at (0,0) is
            // treated the same way.
            if (ptJointOrCandidate != Point.Empty)
            {
                foreach (long conn in _routingTable.GetConnectionIds(ptJointOrCandidate.X, ptJointOrCandidate.Y))
                {
                    ICFCRoutingConnection routingConnection = Common.CreateCFCRoutingConnection(conn, _adapter.Host);
                    ICFCPoint[] points = _impl.RoutingPaths.GetPoints(routingConnection);
                    if (points != null)
                    {
                        // Connections whose stored points do not include that cell are left alone.
                        ICFCPoint point = points.FirstOrDefault(p => p.X == ptJointOrCandidate.X && p.Y == ptJointOrCandidate.Y);
                        if (point != null)
                        {
                            if (bMark)
                                point.Flags |= PointFlags.Join;
                            else
                                point.Flags &= ~PointFlags.Join;
                            _impl.RoutingPaths.ReplacePoint(new List<ICFCRoutingConnection>() { routingConnection }, point, point);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used only when the start is a control point. It applies the same flag and direction rule
        /// as Redo's in-place branch to the new start. Example: a vertical segment with offset -2
        /// gets LeftOffset and NegativeOffsetVertical.
        /// </summary>
        private void HandleStartpointIfControlpoint(ICFCPoint newStartpoint)
        {
            if (_nOffset > 0)
            {
                switch (_lineSegment.Orientation)
                {
                    case Orientation.Horizontal:
                        newStartpoint.Flags |= PointFlags.TopOffset;
                        _action = MovingLineAction.PositiveOffsetHorizontal;
                        break;
                    case Orientation.Vertical:
                        newStartpoint.Flags |= PointFlags.RightOffset;
                        _action = MovingLineAction.PositiveOffsetVertical;
                        break;
                }
            }
            else
            {
                switch (_lineSegment.Orientation)
                {
                    case Orientation.Horizontal:
                        newStartpoint.Flags |= PointFlags.BottomOffset;
                        _action = MovingLineAction.NegativeOffsetHorizontal;
                        break;
                    case Orientation.Vertical:
                        newStartpoint.Flags |= PointFlags.LeftOffset;
                        _action = MovingLineAction.NegativeOffsetVertical;
                        break;
                }
            }
        }

        /// <summary>
        /// This is the end-point counterpart used when only the end is a control point. A zero
        /// offset is treated as negative here too.
        /// </summary>
        private void HandleEndpointIfControlpoint(ICFCPoint newEndpoint)
        {
            if (_nOffset > 0)
            {
                switch (_lineSegment.Orientation)
                {
                    case Orientation.Horizontal:
                        newEndpoint.Flags |= PointFlags.TopOffset;
                        _action = MovingLineAction.PositiveOffsetHorizontal;
                        break;
                    case Orientation.Vertical:
                        newEndpoint.Flags |= PointFlags.RightOffset;
                        _action = MovingLineAction.PositiveOffsetVertical;
                        break;
                }
            }
            else
            {
                switch (_lineSegment.Orientation)
                {
                    case Orientation.Horizontal:
                        newEndpoint.Flags |= PointFlags.BottomOffset;
                        _action = MovingLineAction.NegativeOffsetHorizontal;
                        break;
                    case Orientation.Vertical:
                        newEndpoint.Flags |= PointFlags.LeftOffset;
                        _action = MovingLineAction.NegativeOffsetVertical;
                        break;
                }
            }
        }

        /// <summary>
        /// Recomputes the four offset flags of every control point in the path table from the
        /// routing table. Each flag is set only when the neighbouring cell has a connection on the
        /// side facing the point.
        /// </summary>
        private void CheckControlpoints()
        {
            //cache update for controlpoints
            System.Collections.Generic.IEnumerable<ICFCPoint> controlpointPoints = _impl.RoutingPaths.GetControlpoints();
            foreach (ICFCPoint point in controlpointPoints)
            {
                // The cell at Y-1 having bottom connections sets TopOffset, and the cell at Y+1
                // having top connections sets BottomOffset.
                if (_routingTable.GetBottomConnectionIds(point.X, point.Y - 1).Count() == 0)
                    point.Flags &= ~PointFlags.TopOffset;
                else
                    point.Flags |= PointFlags.TopOffset;
                if (_routingTable.GetTopConnectionIds(point.X, point.Y + 1).Count() == 0)
                    point.Flags &= ~PointFlags.BottomOffset;
                else
                    point.Flags |= PointFlags.BottomOffset;
                // The cell at X+1 having left connections sets LeftOffset, and the cell at X-1
                // having right connections sets RightOffset.
                if (_routingTable.GetLeftConnectionIds(point.X + 1, point.Y).Count() == 0)
                    point.Flags &= ~PointFlags.LeftOffset;
                else
                    point.Flags |= PointFlags.LeftOffset;
                if (_routingTable.GetRightConnectionIds(point.X - 1, point.Y).Count() == 0)
                    point.Flags &= ~PointFlags.RightOffset;
                else
                    point.Flags |= PointFlags.RightOffset;
            }
        }

        /// <summary>
        /// Copies the old points' flags, without the intersection flag, and their joint state, then
        /// shifts them across the segment's orientation. Example: a horizontal segment from (4,10)
        /// to (12,10) dropped on grid Y 13 gets offset 3, a new start (4,13) and a new end (12,13).
        /// </summary>
        private int CreateNewPoints()
        {
            int nOffset = 0;
            // The intersection flag describes the old overlap with a neighbouring control point.
            // Redo sets it again on the new points when they overlap.
            _newStartpoint.Flags = _lineSegment.StartPoint.Flags.HasFlag(PointFlags.IntersectControlpointLine) ? _lineSegment.StartPoint.Flags & ~PointFlags.IntersectControlpointLine : _lineSegment.StartPoint.Flags;//remove mask if present
            _newStartpoint.IsJoint = _lineSegment.StartPoint.IsJoint;
            _newEndpoint.Flags = _lineSegment.EndPoint.Flags.HasFlag(PointFlags.IntersectControlpointLine) ? _lineSegment.EndPoint.Flags & ~PointFlags.IntersectControlpointLine : _lineSegment.EndPoint.Flags;//remove mask if present
            _newEndpoint.IsJoint = _lineSegment.EndPoint.IsJoint;
            // For any other orientation, the new points keep their default coordinates and the
            // offset stays 0.
            switch (_lineSegment.Orientation)
            {
                case Orientation.Horizontal:
                    nOffset = _pointGrid.Y - _lineSegment.StartPoint.Y;
                    _newStartpoint.Y = _lineSegment.StartPoint.Y + nOffset;//move by gridsize
                    _newStartpoint.X = _lineSegment.StartPoint.X;
                    _newEndpoint.Y = _lineSegment.EndPoint.Y + nOffset;
                    _newEndpoint.X = _lineSegment.EndPoint.X;
                    break;
                case Orientation.Vertical:
                    nOffset = _pointGrid.X - _lineSegment.StartPoint.X;
                    _newStartpoint.X = _lineSegment.StartPoint.X + nOffset;
                    _newStartpoint.Y = _lineSegment.StartPoint.Y;
                    _newEndpoint.X = _lineSegment.EndPoint.X + nOffset;
                    _newEndpoint.Y = _lineSegment.EndPoint.Y;
                    break;
            }

            return nOffset;
        }
        #endregion Methods

        #region Nested types

        /// <summary>
        /// Stored as bit values, so Joint and JointCandidate can be combined with |= and tested
        /// with HasFlag.
        /// </summary>
        private enum IntermediateJointMode : byte
        {
            None = 0,
            Joint = 1,
            JointCandidate = 2,
        }

        /// <summary>
        /// The names pair a sign with the line's orientation. A horizontal line moves along Y and a
        /// vertical line along X, and the sign follows the sign of _nOffset.
        /// </summary>
        private enum MovingLineAction
        {
            PositiveOffsetHorizontal = 0,
            NegativeOffsetVertical = 1,
            PositiveOffsetVertical = 2,
            NegativeOffsetHorizontal = 3,
        }

        #endregion Nested types
    }
}
