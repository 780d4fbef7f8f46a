/*
 * Adds three certificate-trust registration members to the online interface, all marked Obsolete,
 * so C# code that calls them gets a compiler warning while the members stay in the contract.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.PropertyPages;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [CompilerOption(IgnoreGlobalUsings = true)]
    [IndexedProperties()]
    [ReleasedInterface()]
    [VersionHint("3.5.16.10")]

    public interface IScriptOnline5 : IScriptOnline4
    {
        /// <summary>
        /// current_node_name defaults to null, so a caller can register or unregister for a device
        /// object without naming a node.
        /// </summary>
        [Obsolete("This functionality is no longer supported!")]
        void register_trusts_certificate(IExtendedObject<IScriptObject> device_object, TrustsCertificateCallback callback, String current_node_name = null);
        [Obsolete("This functionality is no longer supported!")]
        void unregister_trusts_certificate(IExtendedObject<IScriptObject> device_object, String current_node_name = null);
        [Obsolete("This functionality is no longer supported!")]
        void unregister_all_trusts_certificate();
    }
}
