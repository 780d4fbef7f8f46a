/*
 * Holds the object filter for a PLC's object rule, and falls back to the default filter, which
 * excludes no object type, when given null.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace DeviceService
{
    internal class ObjectRelationship : IObjectRelationship
    {
        private readonly IObjectFilter _filter;

        public ObjectRelationship(IObjectFilter filter)
        {
            _filter = filter ?? AP.Deps.ObjectConstraintsFactory.DefaultFilterAnyObject;
        }

        public IObjectFilter Filter { get { return _filter; } }
    }
}
