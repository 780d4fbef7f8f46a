/*
 * Builds object filters, whose excludes are object factories, and relationships that wrap them.
 * The default filter is created once on first use through the factory registered in AP.Deps with
 * null excludes, so it excludes no object type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace DeviceService
{
    [TypeGuid("{184922c2-0520-4caa-a2ab-dbc4031b23ea}")]
    internal class ObjectConstraintsFactory : IObjectConstraintsFactory
    {
        private static readonly Lazy<IObjectFilter> LazyDefaultFilterAnyObject = new Lazy<IObjectFilter>(() => AP.Deps.ObjectConstraintsFactory.CreateFilter(null));

        public IObjectFilter DefaultFilterAnyObject { get { return LazyDefaultFilterAnyObject.Value; } }

        public IObjectFilter CreateFilter(IEnumerable<IObjectFactory> excludes)
        {
            return new ObjectFilter(excludes);
        }

        public IObjectRelationship CreateRelationship(IObjectFilter filter)
        {
            return new ObjectRelationship(filter);
        }
    }

    internal class ObjectFilter : IObjectFilter
    {
        public ObjectFilter(IEnumerable<IObjectFactory> excludes)
        {
            // A null list becomes empty and a non-null one is copied, so Excludes is never null
            // and VerifyObjectRelationshipForPlc can enumerate it directly.
            var localExcludes = excludes != null ? excludes.ToArray() : null;
            Excludes = localExcludes ?? Enumerable.Empty<IObjectFactory>();
        }

        public IEnumerable<IObjectFactory> Excludes { get; private set; }
    }
}
