/*
 * Wraps one gateway driver for scripts, forwarding guid and name to it and building the
 * parameter-description collection on first use. gateway_parameters and DescriptionsByKey return
 * the same cached object.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    class ScriptGatewayDriver : IScriptGatewayDriver
    {
        private readonly IGatewayDriver _driver;
        private ScriptGatewayParameterDescriptions _parameterDescriptions;

        public ScriptGatewayDriver(IGatewayDriver driver)
        {
            Trace.Assert(driver != null);
            _driver = driver;
        }

        public Guid guid
        {
            get { return _driver.DriverGuid; }
        }

        public string name
        {
            get { return _driver.Name; }
        }

        public IScriptGatewayParameterDescriptions gateway_parameters
        {
            get
            {
                CreateDescriptionCache();
                return _parameterDescriptions;
            }
        }

        internal ScriptGatewayParameterDescriptions DescriptionsByKey
        {
            get
            {
                CreateDescriptionCache();
                return _parameterDescriptions;
            }
        }

        /// <summary>
        /// Builds the descriptions only on the first call and reuses them afterwards, so the
        /// driver's parameter list is read once per wrapper.
        /// </summary>
        internal void CreateDescriptionCache()
        {
            if (_parameterDescriptions == null)
                _parameterDescriptions = new ScriptGatewayParameterDescriptions(_driver);
        }
    }
}
