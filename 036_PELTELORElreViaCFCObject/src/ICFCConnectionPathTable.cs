/*
 * Defines the routing table that stores the ordered path points of each routing connection, along
 * with control points and line segments looked up by position. Versions 2 and 3 extend the base by
 * inheritance, so an ICFCConnectionPathTable3 implementation also offers every member of the
 * earlier two. Points are added one at a time with flags and a joint marker. Replacing, inserting
 * and removing points take an enumerable of affected connections rather than a single one.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Definiert die Schnittstelle der Anschlußwegetabelle des CFC-Editors.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCConnectionPathTable : IGenericObject, IArchivable, ICloneable, IComparable
    {
        void Clear();
        /// <summary>
        /// calculatePosition defaults to false, so calls that pass only the flags and joint marker
        /// leave it off.
        /// </summary>
        void AddPoint (ICFCRoutingConnection connection, Point point, PointFlags flags, bool bIsJoint, bool calculatePosition = false);
        ICFCPoint[] GetPoints (ICFCRoutingConnection connection);
        bool ContainsConnection(ICFCRoutingConnection connection);
        /// <summary>
        /// The page id is nullable, so callers may pass null.
        /// </summary>
        ICFCRoutingConnection[] GetConnections(long? pageId);
        void RemoveConnection(ICFCRoutingConnection connection);
        int Count { get; }
        /// <summary>
        /// Kept for callers of the base interface; ICFCConnectionPathTable3 adds an overload that
        /// receives the implementation object to check against.
        /// </summary>
        [Obsolete("Use the ICFCConnectionPathTable3.CheckErrors(ICFCImplementationObject impl) instead.")]
        void CheckErrors();

        void CreateControlpoint(ICFCRoutingConnection connection, Point pointGrid);
        void ClearControlpoints ();
        ICFCLineSegment GetLineSegment(Point pointGrid);
        void ReplacePoint(IEnumerable<ICFCRoutingConnection> affectedConnections, ICFCPoint pointToBeReplaced, ICFCPoint point);
        void InsertPoint(IEnumerable<ICFCRoutingConnection> affectedConnections, ICFCPoint pointBefore, ICFCPoint point);
        /// <summary>
        /// Neighbour lookups take only a point, so the table must be able to find that point's
        /// position within a path without being given the connection.
        /// </summary>
        ICFCPoint GetPointBefore(ICFCPoint point);
        ICFCPoint GetPointAfter(ICFCPoint point);
        IEnumerable<ICFCPoint> GetControlpoints();
        void RemoveControlpoint(ICFCRoutingConnection connection, Point point);
        void RemovePoint(IEnumerable<ICFCRoutingConnection> affectedConnections, ICFCPoint point);
    }

    [ReleasedInterface]
    public interface ICFCConnectionPathTable2 : ICFCConnectionPathTable
    {
        void ClearBut (long[] itemIds);
    }

    [ReleasedInterface]
    public interface ICFCConnectionPathTable3 : ICFCConnectionPathTable2
    {
        void ClearConnectionPoints(IEnumerable<ICFCRoutingConnection> affectedConnections);
        ICFCRoutingConnection GetConnection (long nConnectionId);
        void CheckErrors (ICFCImplementationObject implementationObject);
    }
}
