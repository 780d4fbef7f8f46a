using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CodeBase.Guids;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Provides functionality to check if used IO points are over a given limit.
    /// </summary>
    public static class PointsVerifier
    {
        /// <summary>
        /// A private instance of the table containing all points.
        /// </summary>
        private static Dictionary<Guid, List<Point>> _pointsTable;

        /// <summary>
        /// The project handle.
        /// </summary>
        private static int _projectHandle;

        /// <summary>
        /// Initializes static members of the <see cref="PointsVerifier"/> class.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This constructor is used to attach events.")]
        static PointsVerifier()
        {
            // The event handlers are attached once for the whole process, and the table starts
            // empty.
            _pointsTable = new Dictionary<Guid, List<Point>>();
            AP.Deps.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            AP.Deps.ObjectMgr.ObjectRemoved += OnObjectRemoved;
        }

        /// <summary>
        /// Gets the number of IO points.
        /// </summary>
        /// <returns>The number of IO points.</returns>
        public static int GetNumberOfPoints()
        {
            int number = 0;
            foreach (var list in _pointsTable.Values)
            {
                // Sizes from all objects are added up; for example sizes 8 and 16 in one list and
                // 4 in another give 28.
                number += list.Sum(p => p.Size);
            }

            return number;
        }

        /// <summary>
        /// Adds the point.
        /// </summary>
        /// <param name="objectGuid">The object GUID.</param>
        /// <param name="point">The point.</param>
        public static void AddPoint(Guid objectGuid, Point point)
        {          
            // The first point for an object starts its list.
            if (!_pointsTable.ContainsKey(objectGuid))
            {
                var pointList = new List<Point> { point };

                _pointsTable.Add(objectGuid, pointList);
            }
            else
            {
                var pointList = _pointsTable[objectGuid];

                // Remove if there is an item with same type and index
                var pointToRemove = _pointsTable[objectGuid].FirstOrDefault(
                    p => p.Index == point.Index && p.BindingType == point.BindingType);

                // A point with the same binding type and index is replaced, so re-adding it does
                // not count it twice. With no match, nothing is removed.
                pointList.Remove(pointToRemove);
                pointList.Add(point);
            }
        }

        /// <summary>
        /// Clears the points.
        /// </summary>
        /// <param name="objectGuid">The object GUID.</param>
        /// <param name="bindingType">Binding device.</param>
        public static void ClearPoints(Guid objectGuid, Type bindingType)
        {
            if (_pointsTable.ContainsKey(objectGuid))
            {
                // Removes only this binding type's points; the object's list stays even when it
                // ends up empty.
                _pointsTable[objectGuid].RemoveAll(p => p.BindingType == bindingType);
            }
        }

        private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Closing a project without opening another keeps the old points.
            if (newProject != null)
            {
                _pointsTable = new Dictionary<Guid, List<Point>>();
                _projectHandle = newProject.Handle;
            }
        }

        private static void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // Drops all points of a deleted object so they stop counting toward the total.
            if (_pointsTable.ContainsKey(e.MetaObject.ObjectGuid))
            {
                _pointsTable.Remove(e.MetaObject.ObjectGuid);
            }
        }
    }
}
