/*
 * Collects a driver's parameter descriptions once, at construction, and keeps each wrapper both in
 * an id dictionary and in a list in the driver's order. Id lookup uses the dictionary; name lookup
 * scans the list and requires exactly one match. Enumeration and __len__ use the list, and
 * membership tests accept only integral ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    public class ScriptGatewayParameterDescriptions : IScriptGatewayParameterDescriptions
    {
        private readonly Dictionary<long, ScriptGatewayParameterDescription> _descriptionCache;
        private readonly IList<ScriptGatewayParameterDescription> _descriptionCacheList;

        public ScriptGatewayParameterDescriptions(IGatewayDriver driver)
        {
            var parameters = driver.GetParameterDescriptions();
            // Both containers are presized from the array the driver returned.
            _descriptionCacheList = new List<ScriptGatewayParameterDescription>(parameters.Length);
            _descriptionCache = new Dictionary<long, ScriptGatewayParameterDescription>(parameters.Length);

            foreach (var gwParamDesc in parameters)
            {
                var desc = new ScriptGatewayParameterDescription(gwParamDesc);
                // Add throws ArgumentException on a duplicate id, so construction fails if the
                // driver reports two parameters with the same id.
                _descriptionCache.Add(gwParamDesc.Id, desc);
                _descriptionCacheList.Add(desc);
            }
        }

        public IScriptGatewayParameterDescription this[long id]
        {
            // An unknown id makes the dictionary throw KeyNotFoundException.
            get { return _descriptionCache[id]; }
        }

        public IScriptGatewayParameterDescription this[string name]
        {
            get
            {
                if (name == null)
                    throw new ArgumentNullException("name");

                IScriptGatewayParameterDescription desc = null;
                // The scan continues past the first match so duplicates are detected. For example,
                // two parameters named "Port" cause InvalidOperationException rather than
                // returning either one.
                foreach (ScriptGatewayParameterDescription d in _descriptionCacheList)
                {
                    // String == compares ordinally and case-sensitively.
                    if (name == d.name)
                    {
                        if (desc == null)
                            desc = d;
                        else
                            throw new InvalidOperationException(string.Format(Resources.NameX0IsAmbigous, name));
                    }
                }

                if (desc == null)
                    throw new KeyNotFoundException(string.Format(Resources.NameX0NotFound, name));

                return desc;
            }
        }

        public IEnumerator<IScriptGatewayParameterDescription> GetEnumerator()
        {
            return _descriptionCacheList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _descriptionCacheList.GetEnumerator();
        }

        public int __len__()
        {
            return _descriptionCacheList.Count;
        }

        public bool __contains__(object item)
        {
            // Only integral ids can match; any other item, including null, is not contained.
            if (!(item is long || item is int || item is short || item is sbyte ||
                  item is byte || item is ushort || item is uint))
                return false;
            // Widening to long is needed because a boxed int 3 would not match the long key 3.
            // Every accepted type fits in long.
            long id = Convert.ToInt64(item);
            return _descriptionCache.ContainsKey(id);
        }
    }
}
