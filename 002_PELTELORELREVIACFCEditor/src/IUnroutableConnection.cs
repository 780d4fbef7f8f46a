/*
 * A connection identified by its id, together with its start and end points.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface IUnroutableConnection
    {
        long ConnectionId { get; }
        Point EndPoint { get; }
        Point StartPoint { get; }
    }
}
