/*
 * Wraps a core object factory for scripts; every property reads the wrapped factory on each
 * access, so nothing is cached.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    class ScriptObjectFactory : IScriptObjectFactory
    {
        private readonly IObjectFactory _factory;

        public ScriptObjectFactory(IObjectFactory factory)
        {
            _factory = factory;
        }

        public Guid guid { get { return TypeGuidAttribute.FromObject(_factory).Guid; } }

        /// <summary>
        /// Takes the type GUID of the produced object type, not of the factory;
        /// search_factories_for matches against this value.
        /// </summary>
        public Guid object_type { get { return TypeGuidAttribute.FromType(_factory.ObjectType).Guid; } }

        public Guid object_namespace { get { return _factory.Namespace; } }

        public string name { get { return _factory.Name; } }

        public string description { get { return _factory.Description; } }
    }
}
