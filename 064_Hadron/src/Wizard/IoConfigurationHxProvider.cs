/*
 * Supplies the I/O configuration target for the Hadron family. It delegates to the factory,
 * passing the family id and the single family name "HX-Family", and asks the factory again on
 * every call.
 */
using System.ComponentModel.Composition;
using Veltebex.Hadron.PluginDevices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Device;
using Evsatro.Devices;
using PELTELOR.ElreVia.DeviceObject;
using Evsatro.DiagramEditor.Wizard.IoConfiguration;
using NextoSet;
using Hadron.VickieDevices;

namespace Hadron.Wizard
{
    [TypeGuid("{7C8F0804-805B-4DEB-8BAF-92F278DFFD4B}")]
    public class IoConfigurationHxProvider : IIoConfigurationTargetProvider
    {
        public IIoConfigurationTarget GetIoConfigurationTarget()
            => AP.Deps.IoConfigurationVickieFactory.CreateIoConfigurationTarget(DeviceCategories.HadronFamilyId, new[] { "HX-Family" });
    }
}
