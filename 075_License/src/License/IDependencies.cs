/*
 * Gathers in one place the services this module reads: the engine, the main window wrapper,
 * object, option and license access, and the occurrence registry service.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using License.OccurrenceRegistry;

namespace License
{
    internal interface IDependencies
    {
        // Core

        IEngine3 Engine { get; }
        IWinFormWrapper FrameForm { get; }
        IObjectManager ObjectMgr { get; }
        IOptionStorage OptionStorage { get; }
        ILicenseInfo LicenseInfo { get; }

        // OccurrenceRegistry

        IOccurrenceRegistryService OccurrenceRegistryService { get; }
    }
}
