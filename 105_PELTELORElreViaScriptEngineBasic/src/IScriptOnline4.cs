/*
 * Adds read-only access to the gateway and gateway driver collections; both properties have only
 * getters, so scripts can use the collections but not replace them.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.8.0")]
    public interface IScriptOnline4 : IScriptOnline3
    {

        IScriptGateways gateways
        {
            get;
        }

        IScriptGatewayDrivers gateway_drivers
        {
            get;
        }


    }
}
