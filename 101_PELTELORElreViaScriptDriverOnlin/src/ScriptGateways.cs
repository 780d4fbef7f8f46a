/*
 * Lists gateways for scripts and creates, finds and removes them through the online manager. Each
 * ScriptGateway wrapper is cached by guid in a static dictionary and is built from the guid alone.
 * Visible gateways, those flagged neither HIDDEN nor INVALID, are re-read from the online manager
 * on every enumeration, count, name search and membership test. Guid lookup, by contrast, does not
 * check visibility. Adding a gateway starts from the driver's default parameters, overrides them
 * with script values after conversion and validation, then registers the gateway and returns its
 * cached wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    class ScriptGateways : IScriptGateways
    {
        internal static readonly ScriptGateways INSTANCE = new ScriptGateways();
        /// <summary>
        /// Entries are never removed, including after remove_gateway, so a guid always maps to the
        /// same wrapper object.
        /// </summary>
        private static readonly Dictionary<Guid, ScriptGateway> _gatewayCache = new Dictionary<Guid, ScriptGateway>();

        /// <summary>
        /// Throws KeyNotFoundException for an unknown guid. Hidden or invalid gateways are still
        /// returned, because no visibility check is made here.
        /// </summary>
        public IScriptGateway this[Guid guid] { get { return GetOrCreateWrapper(GetGateway(guid)); } }

        public IScriptGateway this[string name_or_guid]
        {
            get
            {
                if (name_or_guid == null)
                    throw new ArgumentNullException("name_or_guid");

                Guid guid;
                if (Guid.TryParse(name_or_guid, out guid))
                {
                    // Any failure is swallowed, so a guid-shaped string that matches no gateway is
                    // tried as a name instead.
                    try
                    {
                        return GetOrCreateWrapper(GetGateway(guid));
                    }
                    catch (Exception) { }
                }

                // Exactly one visible gateway must carry the name; none gives KeyNotFoundException
                // and several give InvalidOperationException.
                using (var e = find_with_name(name_or_guid).GetEnumerator())
                {
                    if (!e.MoveNext())
                        throw new KeyNotFoundException(string.Format(Resources.NameX0NotFound, name_or_guid));
                    var result = e.Current;
                    if (e.MoveNext())
                        throw new InvalidOperationException(string.Format(Resources.NameX0IsAmbigous, name_or_guid));
                    return result;
                }
            }
        }

        public IEnumerable<IScriptGateway> find_with_name(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            // The query is deferred. Names compare ordinally and case-sensitively, and only
            // visible gateways are searched.
            return GetVisibleGateways().Where(g => name.Equals(g.Name)).Select(GetOrCreateWrapper);
        }

        public void remove_gateway(IScriptGateway gateway)
        {
            remove_gateway(gateway.guid);
        }

        public void remove_gateway(Guid guid)
        {
            // Leaves the wrapper cache untouched; the online manager alone decides what happens to
            // the gateway.
            APEnvironment.OnlineMgr.RemoveGateway(guid);
        }

        public IScriptGateway add_new_gateway(
            string name,
            IDictionary<object, object> parameters,
            IScriptGatewayDriver driver = null,
            Guid? gateway_guid = null)
        {
            if (driver == null)
                driver = ScriptGatewayDrivers.Instance.default_driver;

            // set up default parameters.
            IGatewayParams gwparams = APEnvironment.OnlineMgr.GetGatewayDriver(driver.guid).CreateParams();

            // overwrite default parameters with the ones we got here.
            foreach (var kvp in parameters)
            {
                long paramId;
                IScriptGatewayParameterDescription pd;
                // A key may be a description object, a name resolved through the driver's
                // descriptions, or a number cast to long at run time. For example, int 5 becomes
                // 5L, and an unknown or ambiguous name throws.
                if (kvp.Key is IScriptGatewayParameterDescription)
                    paramId = ((IScriptGatewayParameterDescription)kvp.Key).id;
                else if (kvp.Key is string)
                    paramId = driver.gateway_parameters[(string)kvp.Key].id;
                else
                    paramId = (long)(dynamic)kvp.Key;
                // Looking up the id again makes an id this driver does not define throw before
                // anything is assigned, including ids taken from description objects.
                pd = driver.gateway_parameters[paramId];

                var pt = pd.parameter_type;
                var value = convert_gateway_parameter(kvp.Value, pt);
                // Validation runs on the converted value, not on what the script passed.
                pd.validate(value);

                // A failure on a later entry stops the loop before AddGateway, so nothing is
                // registered even though gwparams is partly filled.
                gwparams[paramId] = value;
            }

            IGateway res;
            // The overload without a guid is used when the caller supplied none.
            if (!gateway_guid.HasValue)
                res = APEnvironment.OnlineMgr.AddGateway(name, driver.guid, gwparams);
            else
                res = APEnvironment.OnlineMgr.AddGateway(name, gateway_guid.Value, driver.guid, gwparams);
            return GetOrCreateWrapper(res);
        }

        public object convert_gateway_parameter(object parameter, ParamType paramType)
        {
            return ParameterConverter.ConvertToGatewayParameter(parameter, paramType);
        }

        public IEnumerator<IScriptGateway> GetEnumerator()
        {
            // Each enumeration queries the online manager again, and the wrappers come from the
            // cache.
            return GetVisibleGateways().Select(GetOrCreateWrapper).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int __len__()
        {
            // Counts by enumerating the current visible gateways, so the result can change between
            // calls.
            return GetVisibleGateways().Count();
        }

        public bool __contains__(object item)
        {
            Guid? guid = item as Guid?;
            Guid guidParsed;
            if (!guid.HasValue && item is string
                && Guid.TryParse(item as string, out guidParsed))
            {
                guid = guidParsed;
            }
            // Only visible gateways count, so a hidden gateway's guid gives false even though
            // this[guid] returns it.
            return guid.HasValue && GetVisibleGateways().Any(g => g.GatewayGuid == guid);
        }

        internal static IScriptGateway GetOrCreateWrapper(IGateway gateway)
        {
            return GetOrCreateWrapper(gateway.GatewayGuid);
        }

        internal static IScriptGateway GetOrCreateWrapper(Guid guid)
        {
            ScriptGateway sg;
            // The guid is not checked against the online manager, so a wrapper is created and
            // cached for any guid.
            if (_gatewayCache.TryGetValue(guid, out sg))
            {
                return sg;
            }
            else
            {
                sg = new ScriptGateway(guid);
                _gatewayCache[guid] = sg;
                return sg;
            }
        }

        internal static IGateway GetGateway(Guid guid)
        {
            IGateway gateway = APEnvironment.OnlineMgr.GetGateway(guid);
            if (gateway == null)
                throw new KeyNotFoundException(string.Format(Resources.GatewayX0NotFound, guid));
            return gateway;
        }

        internal static IEnumerable<IGateway> GetVisibleGateways()
        {
            return APEnvironment.OnlineMgr.GetGateways().Where(g => IsVisibleGateway(g));
        }

        internal static bool IsVisibleGateway(IGateway gateway)
        {
            // Either flag alone hides the gateway.
            if (gateway.Flags.HasFlag(GatewayFlags.HIDDEN))
                return false;
            if (gateway.Flags.HasFlag(GatewayFlags.INVALID))
                return false;

            return true;
        }
    }
}
