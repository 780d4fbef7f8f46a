using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Holds all routing information for a routing surface.
    /// </summary>
    internal class SparsePointArray
    {
        /// <summary>
        /// Coordinates are packed into one int with x in the upper 16 bits and y in the lower 16,
        /// so both axes are limited to 0..65535.
        /// </summary>
        private const int WIDTH = 65536;
        private const int HEIGHT = 65536;
        private const int SHL = 16;

        private LDictionary<int, PointFlags> _flags = new LDictionary<int, PointFlags>();
        private LDictionary<int, short> _distances = new LDictionary<int, short>();
        /// <summary>
        /// A point used by exactly one connection is kept here. Once a second connection uses it,
        /// the entry moves to _connectionIndices2, so a point is never in both maps.
        /// </summary>
        private LDictionary<int, int> _connectionIndices1 = new LDictionary<int, int>();
        private LDictionary<int, LHashSet<int>> _connectionIndices2 = new LDictionary<int, LHashSet<int>>();
        /// <summary>
        /// Joint candidates and temporary obstacles live in their own sets rather than in _flags,
        /// so they can be cleared in one step without touching the stored flags.
        /// </summary>
        private LHashSet<int> _jointCandidates = new LHashSet<int>();
        private LHashSet<int> _tempObstacles = new LHashSet<int>();
        /// <summary>
        /// Null means no transaction is open and AddPointFlags writes straight through. A non-null
        /// list means calls are buffered until commit.
        /// </summary>
        private LList<TransactionEntry> _transactionList;

        /// <summary>
        /// Opening a second time while a transaction is already open keeps the existing buffer
        /// rather than starting a new one.
        /// </summary>
        public void StartTransition()
        {
            if (_transactionList == null)
            {
                _transactionList = new LList<TransactionEntry>();
            }
        }

        public void CommitTransaction()
        {
            if (_transactionList != null)
            {
                // The list is copied because RollbackTransaction sets _transactionList to null,
                // and AddPointFlags only writes through when there is no list. Without this order
                // every entry would be buffered again and lost.
                LList<TransactionEntry> transactionListCopy = new LList<TransactionEntry>(_transactionList);

                RollbackTransaction();

                foreach (TransactionEntry entry in transactionListCopy)
                {
                    AddPointFlags(GetPoint(entry.PositionIndex), entry.Flags, entry.ConnectionIndex);
                }
            }
        }

        public void RollbackTransaction()
        {
            // we don't need to rollback beacause we don't perform any changes before a transaction is committed
            _transactionList?.Clear();
            _transactionList = null;
        }

        /// <summary>
        /// Structure for a linked list that records all changes
        /// that were performed during a transaction.
        /// </summary>
        private class TransactionEntry
        {
            internal int PositionIndex { get; set; }
            internal PointFlags Flags { get; set; }
            internal int ConnectionIndex { get; set; }

            internal TransactionEntry(int nPositionIndex, PointFlags flags, int nConnectionIndex)
            {
                PositionIndex = nPositionIndex;
                Flags = flags;
                ConnectionIndex = nConnectionIndex;
            }
        }

        #region position index generation

        /// <summary>
        /// For example, x = 3 and y = 5 give 3 &lt;&lt; 16 | 5 = 196613. A negative y or a y above
        /// 65535 would spill into the x bits.
        /// </summary>
        internal static int GetIndex(int x, int y)
        {
            return x << SHL | y;
        }

        /// <summary>
        /// Returns the connections that pass over a true obstacle point, leaving out every given
        /// start and end point. Each connection id appears once.
        /// </summary>
        public IEnumerable<int> GetCollisionConnections(LList<Point> startPoints, LList<Point> endPoints)
        {
            // get connections from the base array
            LDictionary<int, int> singleIndices = new LDictionary<int, int>(_connectionIndices1);

            // get connections from overlapping
            LDictionary<int, LHashSet<int>> multiIndices = new LDictionary<int, LHashSet<int>>(_connectionIndices2);
            LHashSet<int> obstacleIndices = new LHashSet<int>(_flags.
                                                            Where(p => p.Value.HasFlag(PointFlags.PF_True_Obstacle)).
                                                            Select(t => t.Key));

            // get unique list of connection indices with overlappings
            LList<int> collisionConnectionIndices = new LList<int>();

            LList<Point> allPoints = new LList<Point>(startPoints);
            allPoints.AddRange(endPoints);

            foreach (Point point in allPoints)
            {
                int positionIndex = GetIndex(point.X, point.Y);

                singleIndices.Remove(positionIndex);
                multiIndices.Remove(positionIndex);
            }

            foreach (KeyValuePair<int, int> pair in singleIndices)
            {
                // Start points were already removed above, so this test cannot exclude anything
                // more here.
                if (!startPoints.Contains(GetPoint(pair.Key)))
                {
                    if (obstacleIndices.Contains(pair.Key))
                        collisionConnectionIndices.Add(pair.Value);
                }
            }

            if (multiIndices.Count > 0)
            {
                foreach (KeyValuePair<int, LHashSet<int>> pair in multiIndices)
                {
                    if (!startPoints.Contains(GetPoint(pair.Key)))
                    {
                        if (obstacleIndices.Contains(pair.Key))
                            collisionConnectionIndices.AddRange(pair.Value);
                    }
                }
            }

            // Distinct is lazy, so the result is evaluated when the caller enumerates it.
            return collisionConnectionIndices.Distinct();
        }

        /// <summary>
        /// Inverse of GetIndex: 196613 &gt;&gt; 16 = 3, and 196613 - (3 &lt;&lt; 16) = 5.
        /// </summary>
        internal Point GetPoint(int index)
        {
            int nx = index >> SHL;
            int ny = index - (nx << SHL);
            return new Point(nx, ny);
        }

        #endregion position index generation

        #region local PointFlags

        /// <summary>
        /// Returns all flags for a point.
        /// </summary>
        /// <param name="x">X-Position of the location</param>
        /// <param name="y">Y-Position of the location</param>
        /// <returns>Flags for the given location</returns>
        public PointFlags GetPointFlags(int x, int y)
        {
            int index = GetIndex(x, y);
            PointFlags flags = 0;

            // A point with no entries at all returns 0.
            if (_flags.ContainsKey(index))
            {
                flags |= _flags[index];
            }

            if (_jointCandidates.Contains(index))
            {
                flags |= PointFlags.PF_JointCandidate;
            }

            if (_tempObstacles.Contains(index))
            {
                flags |= PointFlags.PF_TempObstacle;
            }

            return flags;
        }

        /// <summary>
        /// Returns all flags of one point.
        /// </summary>
        /// <param name="point"><see cref="Point">Point</see> representing a location</param>
        /// <returns>Flags for the given location</returns>
        public PointFlags GetPointFlags(Point point)
        {
            return GetPointFlags(point.X, point.Y);
        }

        #endregion local PointFlags

        #region local PointConnectionIndex

        public IEnumerable<int> GetPointConnectionIndices(int x, int y)
        {
            int index = GetIndex(x, y);
            // The single map is checked first. This relies on a point never being held in both
            // maps.
            if (_connectionIndices1.TryGetValue(index, out var i))
            {
                yield return i;
            }
            else if (_connectionIndices2.TryGetValue(index, out var values))
            {
                foreach (var j in values)
                {
                    yield return j;
                }
            }
        }

        public IEnumerable<int> GetPointConnectionIndices(Point point)
        {
            return GetPointConnectionIndices(point.X, point.Y);
        }

        public bool HasPointConnectionIndex(Point point, int connectionIndex)
        {
            return HasPointConnectionIndex(point.X, point.Y, connectionIndex);
        }

        public bool HasPointConnectionIndex(int x, int y, int connectionIndex)
        {
            int index = GetIndex(x, y);
            int i;
            if (_connectionIndices1.TryGetValue(index, out i))
            {
                return i == connectionIndex;
            }
            if (_connectionIndices2.TryGetValue(index, out var pValues))
            {
                return pValues.Contains(connectionIndex);
            }
            return false;
        }

        /// <summary>
        /// Removes all entries in the connection index array that are equal
        /// to the given index.
        /// </summary>
        /// <param name="connectionIndex">Index to delete</param>
        public void ClearConnectionIndices(int connectionIndex)
        {
            // Both maps are searched, because one connection may own single points and also share
            // other points.
            if (_connectionIndices1.ContainsValue(connectionIndex))
            {
                LList<KeyValuePair<int, int>> itemsToRemove = new LList<KeyValuePair<int, int>>();
                foreach (KeyValuePair<int, int> pair in _connectionIndices1.Where(p => p.Value == connectionIndex))
                {
                    itemsToRemove.Add(pair);
                }

                itemsToRemove.ForEach(p => _connectionIndices1.Remove(p.Key));
            }
            if (_connectionIndices2.Values.Any(p => p.Any(t => t == connectionIndex)))
            {
                LList<KeyValuePair<int, LHashSet<int>>> itemsToUpdate = new LList<KeyValuePair<int, LHashSet<int>>>();

                foreach (KeyValuePair<int, LHashSet<int>> pair in _connectionIndices2.
                                                                  Where(p => p.Value.Any(t => t == connectionIndex)))
                {
                    // A shared point that falls back to one remaining connection is moved back to
                    // the single map, which keeps the rule that _connectionIndices2 only holds
                    // points with two or more ids.
                    pair.Value.Remove(connectionIndex);
                    if (pair.Value.Count == 1)
                    {
                        // add second index to single point connection list
                        _connectionIndices1.Add(pair.Key, pair.Value.First());

                        // remove dictionary entry
                        itemsToUpdate.Add(pair);
                    }
                }

                // Removal happens after the loop because the dictionary cannot change while it is
                // being enumerated.
                itemsToUpdate.ForEach(p => _connectionIndices2.Remove(p.Key));
            }
        }

        #endregion local PointConnectionIndex

        #region local PointDistance

        /// <summary>
        /// Returns the distance value of a point.
        /// </summary>
        /// <param name="x">X-Position of the location</param>
        /// <param name="y">Y-Position of the location</param>
        /// <returns>The distance value of the given point</returns>
        public short GetDistance(int x, int y)
        {
            int index = GetIndex(x, y);
            short distance;
            if (_distances.TryGetValue(index, out distance))
            {
                return distance;
            }
            // 32767 is short.MaxValue, and SetDistance treats this same value as removing the
            // entry.
            return 32767; // Temporary constant to mark an unused point
        }

        public short GetDistance(Point point)
        {
            return GetDistance(point.X, point.Y);
        }

        /// <summary>
        /// All cp flags are located in _flags.
        /// </summary>
        /// <returns>checkPoints</returns>
        public IEnumerable<Point> GetCeckpoints()
        {
            // ToArray makes a snapshot, so later flag changes do not affect the returned points.
            return _flags.
                    Where(p => p.Value.HasFlag(PointFlags.PF_Routing_Checkpoint)).
                    Select(p => GetPoint(p.Key)).ToArray();
        }

        #endregion local PointDistance

        #region local PointFlags

        /// <summary>
        /// Sets the flags of a location.
        /// If no value is set yet, it will be stored in dictionary.
        /// Otherwise the old flag value will be overwritten.
        /// </summary>
        /// <param name="point"><see cref="Point">Point</see>L representing a location</param>
        /// <param name="flags">Flags concerning the location</param>
        public void SetPointFlags(Point pointGrid, PointFlags flags)
        {
            SetPointFlags(pointGrid.X, pointGrid.Y, flags);
        }

        /// <summary>
        /// Sets the flags of a location.
        /// If no value is set yet, it will be stored in dictionary.
        /// Otherwise the old flag value will be overwritten.
        /// </summary>
        /// <param name="x">X-Position of the location</param>
        /// <param name="y">Y-Position of the location</param>
        /// <param name="flags">Flags concerning the location</param>
        public void SetPointFlags(int x, int y, PointFlags flags)
        {
            int index = GetIndex(x, y);

            // Joint-candidate and temp-obstacle bits are stored in their own sets, so they are
            // stripped before the value is written to _flags.
            PointFlags pointFlags = flags & ~(PointFlags.PF_JointCandidate | PointFlags.PF_TempObstacle);

            var isJointCandidate = (flags & PointFlags.PF_JointCandidate) != 0;
            var isTempObstacle = (flags & PointFlags.PF_TempObstacle) != 0;

            // Only points that already have an entry are overwritten. An unknown point, or flags
            // that reduce to 0, change nothing, and in that case the joint and temp sets are not
            // updated either.
            if (pointFlags != 0 && _flags.ContainsKey(index))
            {
                _flags[index] = pointFlags;

                if (isJointCandidate)
                {
                    _jointCandidates.Add(index);
                }

                if (isTempObstacle)
                {
                    _tempObstacles.Add(index);
                }
            }
        }

        /// <summary>
        /// Sets all flags for a point.
        /// </summary>
        /// <param name="x">X-Position of the location</param>
        /// <param name="y">Y-Position of the location</param>
        /// <param name="flags">Flags for the given location</param>
        /// <param name="connectionIndex"></param>
        public void AddPointFlags(int x, int y, PointFlags flags, int connectionIndex)
        {
            int index = GetIndex(x, y);

            // While a transaction is open nothing is stored. The call is only recorded and is
            // replayed by CommitTransaction.
            if (_transactionList != null)
            {
                _transactionList.Add(new TransactionEntry(index, flags, connectionIndex));
            }
            else
            {
                PointFlags pointFlags = flags & ~(PointFlags.PF_JointCandidate | PointFlags.PF_TempObstacle);
                var isJointCandidate = (flags & PointFlags.PF_JointCandidate) != 0;
                var isTempObstacle = (flags & PointFlags.PF_TempObstacle) != 0;

                if (pointFlags != 0)
                {
                    if (_flags.ContainsKey(index))
                    {
                        // Flags are OR-ed into the existing value. Unlike SetPointFlags, this
                        // never clears bits.
                        _flags[index] |= pointFlags;
                    }
                    else
                    {
                        _flags[index] = pointFlags;
                    }
                }

                if (isJointCandidate)
                {
                    _jointCandidates.Add(index);
                }

                if (isTempObstacle)
                {
                    _tempObstacles.Add(index);
                }

                // A negative connection index means the point gets flags but is not linked to any
                // connection.
                if (connectionIndex >= 0)
                {
                    if (_connectionIndices1.TryGetValue(index, out var i))
                    {
                        // Adding the same connection again to a point it already owns is a no-op.
                        if (i != connectionIndex)
                        {
                            // Rule of thumb is that route point flags with a
                            // connection index are directly followed by route
                            // point flags with the same connection index.
                            // Thus, if there is already an entry in the array,
                            // the insert value is also a connection index.

                            // remove 1. connection index from 1-dimensional list
                            // and create 2-dimensional list for 2+ connection index list
                            LHashSet<int> connections = new LHashSet<int>();
                            connections.Add(i);
                            connections.Add(connectionIndex);
                            _connectionIndices2[index] = connections;
                            _connectionIndices1.Remove(index);
                        }
                    }
                    else if (_connectionIndices2.TryGetValue(index, out var p))
                    {
                        p.Add(connectionIndex);
                    }
                    else
                    {
                        _connectionIndices1.Add(index, connectionIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Sets all flags for a point.
        /// </summary>
        /// <param name="point">Point var</param>
        /// <param name="flags">Flags for the given location</param>
        /// <param name="connectionIndex"></param>
        public void AddPointFlags(Point point, PointFlags flags, int connectionIndex)
        {
            AddPointFlags(point.X, point.Y, flags, connectionIndex);
        }

        /// <summary>
        /// Checks if a point is a bend by checking the point flags.
        /// </summary>
        /// <param name="x">X-Position of the location</param>
        /// <param name="y">Y-Position of the location</param>
        public bool IsBend(int x, int y)
        {
            bool bBend = false;
            int index = GetIndex(x, y);
            PointFlags flags;

            // Any of the four direction bits counts as a bend. A point without an entry is not a
            // bend.
            if (_flags.TryGetValue(index, out flags))
            {
                // If flag in hash table contains one of the listed flags point is a bend.
                if (flags.HasFlag(PointFlags.PF_DirX1) || flags.HasFlag(PointFlags.PF_DirX2) || flags.HasFlag(PointFlags.PF_DirY1) || flags.HasFlag(PointFlags.PF_DirY2))
                    bBend = true;
            }
            else
            {
                return false;
            }

            return bBend;
        }

        /// <summary>
        /// Checks if a point is a joint by checking the point flags.
        /// </summary>
        /// <param name="x">X-Position of the location</param>
        /// <param name="y">Y-Position of the location</param>
        /// <returns></returns>
        public bool IsJoint(int x, int y)
        {
            bool bJunction = false;
            int index = GetIndex(x, y);
            // The indexer throws for a point that has no flags entry, so callers must only ask
            // about points that are known.
            PointFlags flags = _flags[index];

            // If flag in hash table contains PF_Routing_Joint it is a joint
            if (flags.HasFlag(PointFlags.PF_Routing_Joint))
                bJunction = true;

            return bJunction;
        }

        private void ClearPointFlags(int index, PointFlags flags)
        {
            PointFlags pointFlags = flags & ~(PointFlags.PF_JointCandidate | PointFlags.PF_TempObstacle);
            var isJointCandidate = (flags & PointFlags.PF_JointCandidate) != 0;
            var isTempObstacle = (flags & PointFlags.PF_TempObstacle) != 0;

            if (pointFlags != 0 && _flags.ContainsKey(index))
            {
                PointFlags currentValue = _flags[index];
                currentValue &= ~(pointFlags);

                // Once no flag bits are left, the point's connection links are dropped too, so the
                // maps stay consistent with _flags.
                if (currentValue == 0)
                {
                    _flags.Remove(index);
                    _connectionIndices1.Remove(index);
                    _connectionIndices2.Remove(index);
                }
                else
                {
                    _flags[index] = currentValue;
                }
            }

            if (isJointCandidate)
            {
                _jointCandidates.Remove(index);
            }

            if (isTempObstacle)
            {
                _tempObstacles.Remove(index);
            }
        }

        public void ClearPointFlags(int x, int y, PointFlags flags)
        {
            ClearPointFlags(GetIndex(x, y), flags);
        }

        public void ClearPointFlags(Point point, PointFlags flags)
        {
            ClearPointFlags(point.X, point.Y, flags);
        }

        public void ClearPointFlags(PointFlags flags)
        {
            PointFlags pointFlags = flags & ~(PointFlags.PF_JointCandidate | PointFlags.PF_TempObstacle);
            var isJointCandidate = (flags & PointFlags.PF_JointCandidate) != 0;
            var isTempObstacle = (flags & PointFlags.PF_TempObstacle) != 0;

            if (pointFlags != 0)
            {
                // The keys are copied because ClearPointFlags may remove entries from _flags while
                // the loop runs.
                foreach (int key in new LList<int>(_flags.Keys))
                {
                    ClearPointFlags(key, pointFlags);
                }
            }

            if (isJointCandidate)
            {
                _jointCandidates.Clear();
            }

            if (isTempObstacle)
            {
                _tempObstacles.Clear();
            }
        }

        public void ClearPointFlags()
        {
            // Only the stored flags are cleared. The connection maps, joint candidates and
            // temporary obstacles are kept.
            _flags.Clear();
        }

        /// <summary>
        /// Sets the distance value of a point.
        /// If the distance doesn't exist, it will be stored in dictionary.
        /// Otherwise the old distance value will be updated.
        /// </summary>
        /// <param name="x">X-Position of the location</param>
        /// <param name="y">Y-Position of the location</param>
        /// <param name="nDistance">New distance value for the given point</param>
        public void SetDistance(int x, int y, short nDistance)
        {
            int index = GetIndex(x, y);
            if (_distances.ContainsKey(index))
            {
                // 32767 removes an existing entry. If no entry exists, the value is stored even
                // though it equals the unused marker.
                if (nDistance == 32767)
                {
                    _distances.Remove(index);
                    return;
                }
            }

            _distances[index] = nDistance;
        }

        public void SetDistance(Point point, short nDistance)
        {
            SetDistance(point.X, point.Y, nDistance);
        }

        public void ClearDistances()
        {
            _distances.Clear();
        }
        #endregion local PointFlags
        /// <summary>
        /// Width of the bounding rectangle.
        /// </summary>
        public int Width => WIDTH;

        /// <summary>
        /// Height of the bounding rectangle.
        /// </summary>
        public int Height => HEIGHT;

        /// <summary>
        /// Returns the bounding rectangle that tightly encloses all points
        /// for which a flag other than 0 is stored in the dictionary.
        /// </summary>
        /// <returns>bounding rectangle</returns>
        public Rectangle GetBoundingRectangle()
        {
            int left = int.MaxValue;
            int top = int.MaxValue;
            int right = int.MinValue;
            int bottom = int.MinValue;

            foreach (KeyValuePair<int, PointFlags> pair in _flags)
            {
                int index = pair.Key;

                int nx = index >> SHL;
                // This gives the same result as GetPoint, but uses a mask to extract y.
                int ny = index & 0xffff;

                if (pair.Value != 0)
                {
                    left = Math.Min(left, nx);
                    top = Math.Min(top, ny);
                    right = Math.Max(right, nx);
                    bottom = Math.Max(bottom, ny);
                }
            }

            // Width and height are right - left and bottom - top, so a single point gives a 0x0
            // rectangle. If no flags are stored, the int min and max sentinels remain and the size
            // arithmetic overflows.
            return new Rectangle(left, top, right - left, bottom - top);
        }
    }
}
