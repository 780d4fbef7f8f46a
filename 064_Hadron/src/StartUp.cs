/*
 * Hooks Hadron into the component system at start-up. The constructor adds the assembly that holds
 * DeviceBuilderHadron to DeviceBuilder. Once all system instances exist,
 * OnAllSystemInstancesAvailable adds eight module identifiers to the shared I/O modules list.
 */
using PELTELOR.ElreVia.Core.Components;
using NextoVickie;
using PELTELOR.ElreVia.Core;
using Evsatro.Devices;
using Evsatro.DiagramEditor;
using Evsatro.DiagramEditor.IoMappings;
using LantaLor;
using CodeBase.Messages;
using CodeBase.Commands;
using Evsatro.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Helper;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron
{
    [TypeGuid("{7ad5f091-b30b-4a32-abb5-61b5d36af01d}")]
    [SystemInterface("Hadron.StartUp")]
    public class StartUp : ISystemInstanceRequiresInitialization
    {
        public StartUp()
        {
            DeviceBuilder.AddExternalAssembly(typeof(DeviceBuilderHadron).Assembly);
        }

        /// <summary>
        /// The modules list is fetched here, after all system instances are available, rather than
        /// in the constructor.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            var ioModulesList = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<Evsatro.DiagramEditor.IoMappings.IIoModulesList>();
            ioModulesList.AddIoModule("074B HX1100");
            ioModulesList.AddIoModule("074B HX1120");
            ioModulesList.AddIoModule("074B HX2200");
            ioModulesList.AddIoModule("074B HX2300");
            ioModulesList.AddIoModule("074B HX2320");
            ioModulesList.AddIoModule("074B HX6000");
            ioModulesList.AddIoModule("074B HX6020");
            ioModulesList.AddIoModule("074B HX6065");
        }
    }
}
