/*
 * Exposes the gateway drivers to scripts through one shared instance backed by static state. The
 * static constructor wraps every driver the online manager reports and stores each wrapper in a
 * guid dictionary and in a visible list. Guid lookup can also ask the online manager for a driver
 * it did not list and cache the new wrapper, but only in the dictionary. Such drivers are found by
 * guid and by __contains__, but not by enumeration, __len__ or name search. String lookup tries
 * the text as a guid first, then requires exactly one name match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.ScriptEngine;


namespace PELTELOR.ElreVia.ScriptDriverOnline
{

    public class ScriptGatewayDrivers : IScriptGatewayDrivers
    {
        public static readonly ScriptGatewayDrivers Instance = new ScriptGatewayDrivers();

        /// <summary>
        /// Holds every wrapper created, both those from the static constructor and those added
        /// later by WrapperByGuid.
        /// </summary>
        private static readonly Dictionary<Guid, ScriptGatewayDriver> _driverWrappers = new Dictionary<Guid, ScriptGatewayDriver>();
        /// <summary>
        /// Only drivers from the static constructor. This order sets the enumeration order and the
        /// fallback choice in default_driver.
        /// </summary>
        private static readonly List<ScriptGatewayDriver> _visibleDrivers = new List<ScriptGatewayDriver>();
        /// <summary>
        /// Guid of the driver that default_driver prefers when it is present in the dictionary.
        /// </summary>
        private readonly Guid TCP_DRIVER_GUID = new Guid("{1a8061b1-cbef-4374-910e-34758a8b914c}");

        static ScriptGatewayDrivers()
        {
            // (Re)build list of wrappers for all existing drivers.
            foreach (var driver in APEnvironment.OnlineMgr.GetGatewayDrivers())
            {
                ScriptGatewayDriver wrapper = new ScriptGatewayDriver(driver);
                // Dictionary.Add throws ArgumentException if the online manager reports two
                // drivers with the same guid, which makes type initialization fail.
                _driverWrappers.Add(driver.DriverGuid, wrapper);
                _visibleDrivers.Add(wrapper);
            }
        }

        internal static ScriptGatewayDriver WrapperByGuid(Guid guid, bool bThrowException)
        {
            ScriptGatewayDriver wrapper;
            if (_driverWrappers.TryGetValue(guid, out wrapper))
                return wrapper;

            // try to get driver.
            var driver = APEnvironment.OnlineMgr.GetGatewayDriver(guid);
            if (driver != null)
            {
                wrapper = new ScriptGatewayDriver(driver);
                // Cached in the dictionary only, so the driver is not listed by enumeration,
                // __len__ or find_with_name.
                _driverWrappers.Add(guid, wrapper);
                return wrapper;
            }

            // The driver is unknown here, so indexing the dictionary throws KeyNotFoundException
            // for the guid. The non-throwing mode returns null instead.
            if (bThrowException)
                return _driverWrappers[guid];
            else
                return null;
        }

        public IScriptGatewayDriver this[Guid guid]
        { 
            get { return WrapperByGuid(guid, true); }
        }

        public IScriptGatewayDriver this[string name_or_guid]
        {
            get
            {
                if (name_or_guid == null)
                    throw new ArgumentNullException("name_or_guid");

                Guid guid;
                ScriptGatewayDriver wrapper;
                // A string that parses as a guid but names no driver does not fail here; it falls
                // through to the name search below.
                if (Guid.TryParse(name_or_guid, out guid))
                {
                    if ((wrapper = WrapperByGuid(guid, false)) != null)
                        return wrapper;
                }

                // Requires a unique match: no driver with the name gives KeyNotFoundException, and
                // two drivers with that name give InvalidOperationException.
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

        public IEnumerable<IScriptGatewayDriver> find_with_name(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            // The filter is deferred until enumeration, searches only visible drivers and compares
            // names ordinally and case-sensitively.
            return _visibleDrivers.Where(d => name.Equals(d.name));
        }

        public IScriptGatewayDriver default_driver
        {
            get
            {
                ScriptGatewayDriver wrapper;
                // The preferred guid is checked in the dictionary, not the visible list. Without
                // it, First throws InvalidOperationException when no drivers were listed.
                if (_driverWrappers.TryGetValue(this.TCP_DRIVER_GUID, out wrapper))
                    return wrapper;
                else
                    return _visibleDrivers.First();
            }
        }

        public IEnumerator<IScriptGatewayDriver> GetEnumerator()
        {
            return _visibleDrivers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int __len__()
        {
            return _visibleDrivers.Count;
        }

        public bool __contains__(object item)
        {
            // A boxed Guid is used directly, and a string is used if it parses as a guid. Any
            // other item gives false. The check uses the dictionary, so lazily added drivers count
            // here.
            Guid? guid = item as Guid?;
            Guid guidParsed;
            if (!guid.HasValue && item is string
                && Guid.TryParse(item as string, out guidParsed))
            {
                guid = guidParsed;
            }
            return guid.HasValue && _driverWrappers.ContainsKey(guid.Value);
        }
    }
}
