// Stands in for the device-diagram editor (not in the repository): it reads the project's devices into 109's configuration and racks and keeps the shapes 109's makers give them in a diagram per project; it draws nothing itself.
namespace Evsatro.DiagramEditor
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using DevicesShapeMakers.ShapeMakers.DevicesBase;
    using Evsatro.Devices;
    using Evsatro.Devices.DeviceData;
    using Evsatro.Devices.DeviceData.DevicesBase;
    using Evsatro.Devices.ShapeControllers.DevicesBase;
    using Nevron.Diagram;

    /// <summary>
    /// The diagram editor (a system instance): when a project has been loaded, and when a device is
    /// added, it puts the devices of a known device type into the project's configuration; a rack
    /// gets the next number, a module the rack and slot its bus connector's position parameter
    /// names (rack * 256 + slot), else the first slot where it fits; the shape its maker gives goes
    /// into the project's diagram.
    /// </summary>
    [TypeGuid("{6F0B3E51-2C8D-4B7A-9E35-1D09A2C4E109}")]
    [SystemInterface("Evsatro.DiagramEditor.HostDiagramEditor")]
    public class HostDiagramEditor : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// The parameter of a module's bus connector that holds its rack number * 256 + slot.
        /// </summary>
        private const long RackSlotParameterId = 0x40110000;

        /// <summary>
        /// The diagram of each project, by project handle.
        /// </summary>
        private static readonly Dictionary<int, NDocument> Diagrams = new Dictionary<int, NDocument>();

        /// <summary>
        /// Gets the diagram of the project: the shapes of its devices, each with the device's unique id.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The diagram.</returns>
        public static NDocument GetDiagram(int projectHandle)
        {
            lock (Diagrams)
            {
                NDocument diagram;
                if (!Diagrams.TryGetValue(projectHandle, out diagram))
                {
                    diagram = new NDocument();
                    Diagrams.Add(projectHandle, diagram);
                }

                return diagram;
            }
        }

        /// <summary>
        /// Reads the devices when a project has been loaded and when one is added; the shapes come
        /// from the host's shape maker repository.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            ComponentManager.Singleton.GetSystemInstance<ShapeMakerManager.IShapeMakerRepository>();
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            objectManager.ProjectLoadFinished += (sender, e) =>
            {
                foreach (Guid objectGuid in objectManager.GetAllObjects(e.ProjectHandle))
                {
                    ReadDevice(e.ProjectHandle, objectGuid);
                }
            };
            objectManager.ObjectAdded += (sender, e) => ReadDevice(e.ProjectHandle, e.ObjectGuid);
        }

        /// <summary>
        /// Puts the object, when it is a device of a known type not yet in the configuration, into
        /// the configuration and its shape into the diagram, and puts the modules without a rack into racks.
        /// </summary>
        private static void ReadDevice(int projectHandle, Guid objectGuid)
        {
            Configuration configuration = Configuration.GetConfiguration(projectHandle);
            if (configuration.GetDevice(objectGuid) != null)
            {
                return;
            }

            DeviceDataBase data = Configuration.FindDevice(objectGuid, projectHandle);
            if (data == null)
            {
                return;
            }

            DeviceBase device = DeviceBuilder.CreateDeviceFromData(data);
            RackDataBase rack = data as RackDataBase;
            if (rack != null)
            {
                rack.Number = configuration.GetRacks().Length - 1;
                rack.TotalSlots = ((RackBase)device).Slots;
            }

            DeviceShapeMaker shapeMaker = (DeviceShapeMaker)device.ShapeWrapper.ShapeMakerObject;
            shapeMaker.Shape = shapeMaker.CreateNewShape();
            shapeMaker.Shape.UniqueId = data.UniqueId;
            GetDiagram(projectHandle).AddChild(shapeMaker.Shape);

            foreach (ModuleDataBase module in configuration.Devices.OfType<ModuleDataBase>().Where(module => module.Rack == null).ToList())
            {
                Place(configuration, module);
            }
        }

        /// <summary>
        /// Puts the module into the rack and slot its position parameter names, or else into the
        /// first slot of a rack where it fits; without such a rack it stays out.
        /// </summary>
        private static void Place(Configuration configuration, ModuleDataBase module)
        {
            RackDataBase[] racks = configuration.GetRacks();
            IParameter position = module.ChildConnector?.HostParameterSet?.GetParameter(RackSlotParameterId);
            if (position != null)
            {
                int value = int.Parse(position.Value, CultureInfo.InvariantCulture);
                RackDataBase rack = racks.FirstOrDefault(candidate => candidate.Number == value / 256);
                rack?.AddDevice(module, value % 256, module.RackSize);
                return;
            }

            ModuleBase moduleType = (ModuleBase)DeviceBuilder.CreateDeviceFromData(module);
            foreach (RackDataBase rack in racks)
            {
                RackBase rackType = (RackBase)DeviceBuilder.CreateDeviceFromData(rack);
                for (int slot = 0; slot < rack.TotalSlots; slot++)
                {
                    if (rackType.CanConnectTo(moduleType, slot))
                    {
                        rack.AddDevice(module, slot, module.RackSize);
                        return;
                    }
                }
            }
        }
    }
}
