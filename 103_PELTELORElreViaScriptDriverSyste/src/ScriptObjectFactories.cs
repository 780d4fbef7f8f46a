using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    /// <summary>
    /// Defines the collection of object factories that are known to the system. 
    /// </summary>
    /// <remarks>
    /// Each object factory can be used in scripts for creating project objects like POUs or Declarations.
    /// </remarks>
    class ScriptObjectFactories : IScriptObjectFactories
    {
        /// <summary>
        /// Built once, thread-safe, on first access; factories registered later are not included.
        /// </summary>
        internal static readonly Lazy<ScriptObjectFactories> S_INSTANCE = new Lazy<ScriptObjectFactories>();
        /// <summary>
        /// ToDictionary throws ArgumentException if two factories share a type guid.
        /// </summary>
        readonly Dictionary<Guid, ScriptObjectFactory> _factories =
            APEnvironment.ObjectMgr.ObjectFactoryManager.Factories.ToDictionary(
                factory => TypeGuidAttribute.FromObject(factory).Guid,
                factory => new ScriptObjectFactory(factory));

        /// <summary>
        /// Returns the object factory with the given <see cref="T:System.Guid">guid</see>.
        /// </summary>
        /// <value>The script object factory.</value>
        public IScriptObjectFactory this[Guid factory_guid] { get { return _factories[factory_guid]; } }

        /// <summary>
        /// This does a lazy linear scan over all factories whose created object type has the given
        /// guid. It yields nothing if none match.
        /// </summary>
        public IEnumerable<IScriptObjectFactory> search_factories_for(Guid typeguid)
        {
            foreach (ScriptObjectFactory factory in _factories.Values)
            {
                if (factory.object_type == typeguid)
                {
                    yield return factory;
                }
            }
        }
        
        #region IEnumerable

        /// <summary>
        /// Returns an enumerator that iterates through the factories.
        /// </summary>
        /// <returns>An enumerator.</returns>
        public IEnumerator<IScriptObjectFactory> GetEnumerator()
        {
            // The cast relies on IEnumerator<out T> covariance from ScriptObjectFactory to its
            // interface.
            return (IEnumerator<IScriptObjectFactory>)_factories.Values.GetEnumerator();
        }        
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _factories.Values.GetEnumerator();
        }
        #endregion 
    }
}
