/*
 * Holds a connection's start point, end point and ID.
 */
using PELTELOR.ElreVia.CFCObject;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class UnroutableConnection : IUnroutableConnection
    {
        public Point StartPoint { get; private set; }

        public Point EndPoint { get; private set; }

        public long ConnectionId { get; private set; }

        /// <summary>
        /// The constructor sets all three values, and the private setters keep them from changing
        /// afterwards.
        /// </summary>
        public UnroutableConnection(Point startPoint, Point endPoint, long connectionId)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
            ConnectionId = connectionId;
        }
    }
}
