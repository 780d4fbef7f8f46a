using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Describes one scanned target by device, type and vendor name, device id, address and parent
    /// address, cache lock state, and block driver type and address; all members are read-only.
    /// </summary>
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [PseudoClass]
    [VersionHint("3.5.8.0")]
    public interface IScriptScanTargetDescription
    {
        string device_name { get; }
        string type_name { get; }
        string vendor_name { get; }
        IDeviceId device_id { get; }
        string address { get; }
        string parent_address { get; }
        bool locked_in_cache { get; }
        BlockDriverType block_driver { get; }
        string block_driver_address { get; }
    }
}
