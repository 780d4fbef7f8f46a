/*
 * Sets up this driver for a script executor. OnDriverLoad registers a device repository instance
 * and several enum and helper types under fixed script names. The CreateDeviceId overloads build
 * DeviceId wrappers from an existing identification, from type, id and version, or from a target
 * identity.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    [TypeGuid("{9E06837B-9BA7-4554-9125-AF696EABDB05}")]
    public class ScriptDriverDeviceObject : IScriptDriverDeviceObject
    {
        public void OnDriverLoad(IScriptExecutor executor)
        {
            // The repository receives the executor itself. The remaining entries are types
            // prepared by the engine, so scripts can refer to DeviceId and the listed enums by
            // these names.
            executor.ProvideObjectForScript("device_repository", new ScriptDeviceRepository(executor));
            executor.ProvideObjectForScript("DeviceID", executor.Engine.PrepareType(typeof(DeviceId)));
            executor.ProvideObjectForScript("AccessRight", executor.Engine.PrepareType(typeof(AccessRight)));
            executor.ProvideObjectForScript("ChannelType", executor.Engine.PrepareType(typeof(ChannelType)));
            executor.ProvideObjectForScript("DiagType", executor.Engine.PrepareType(typeof(DiagType)));
            executor.ProvideObjectForScript("ConnectorRole", executor.Engine.PrepareType(typeof(ConnectorRole)));
            executor.ProvideObjectForScript("StopResetBehaviour", executor.Engine.PrepareType(typeof(StopResetBehaviour)));
            executor.ProvideObjectForScript("AlwaysUpdateVariablesMode", executor.Engine.PrepareType(typeof(AlwaysUpdateVariablesMode)));
        }

        public IDeviceId CreateDeviceId(IDeviceIdentification original)
        {
            return new DeviceId(original);
        }
        public IDeviceId CreateDeviceId(int iType, string stId, string stVersion)
        {
            return new DeviceId(iType, stId, stVersion);
        }
        public IDeviceId CreateDeviceId(ITargetIdent original)
        {
            return new DeviceId(original);
        }
    }
}
