/*
 * Declares one internal contract that exposes host services, such as the engine, event manager,
 * license features, frame form and object managers, as get-only properties.
 */
#region Using Directives

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

using CdsObjectsHelper.Devices.Services;

using CodeBase.CommonInterfaces;

using Evsatro.DiagramEditor.Licensing;

#endregion

namespace SafetySupport
{
    /// <summary>
    /// Being internal, it is visible only inside this assembly, and callers cannot replace services
    /// through it.
    /// </summary>
    internal interface IDependencies
    {
        IAddNewDeviceToProject AddNewDeviceToProject { get; }

        IEngine Engine { get; }

        IEventManager EventMgr { get; }

        ILicenseFeatures LicenseFeatures { get; }

        IWinFormWrapper FrameForm { get; }

        IObjectsImportedManager ObjectsImportedManager { get; }

        IObjectManager8 ObjectMgr { get; }
    }
}   
