// Stands in for the host framework's "replace device" command, which updates a device (named as the slots that ask for it name it): its
// batch arguments are the project handle, the new device type, id and version, "-M=" and the module id (when given), and the device's
// object guid. The device gets a copy of the new description; for each of its connectors the device-update factories that match it are
// started (on the device's connector as it was before the update), merge each parameter the device had before into the new one (a
// parameter no factory merges keeps its old value) or add a new one, and are ended; a parameter that only the device had stays. The
// device manager then tells that it was updated. The modules of the device's old description below it follow it to the new description.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}")]
	public class HostReplaceDeviceCmd : IStandardCommand
	{
		public Guid Category => new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}");

		public string Name => "Update Device";

		public string Description => "Updates a device to another device description";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => true;

		public string[] BatchCommand => new[] { "device", "update" };

		public void ExecuteBatch(params string[] arguments)
		{
			if (arguments.Length < 5)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 5);
			if (arguments.Length > 6)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 6);
			int nProjectHandle = int.Parse(arguments[0], CultureInfo.CurrentCulture);
			int nType = int.Parse(arguments[1], CultureInfo.CurrentCulture);
			IDeviceIdentification deviceId = arguments.Length == 6
				? new HostModuleIdentification(nType, arguments[2], arguments[3], arguments[4].Substring("-M=".Length))
				: new HostDeviceIdentification(nType, arguments[2], arguments[3]);
			HostDeviceDescription description = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().GetDevice(deviceId) as HostDeviceDescription;
			if (description == null)
				throw new InvalidOperationException("No device description is installed for device " + arguments[2] + " version " + arguments[3]);
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Guid objectGuid = new Guid(arguments[arguments.Length - 1]);
			IDeviceIdentification oldId = ((IDeviceObject)objectManager.GetObjectToRead(nProjectHandle, objectGuid).Object).DeviceIdentification;
			DeviceCancelEventArgs updating = new DeviceCancelEventArgs(nProjectHandle, objectGuid, oldId);
			(ComponentManager.Singleton.GetSystemInstance<IDeviceManager>() as HostDeviceManager)?.RaiseDeviceUpdating(updating);
			if (updating.CancelReason != null)
				throw updating.CancelReason;
			IMetaObject meta = objectManager.GetObjectToModify(nProjectHandle, objectGuid);
			Update((HostDeviceObject)meta.Object, deviceId, description);
			objectManager.SetObject(meta, true);
			(ComponentManager.Singleton.GetSystemInstance<IDeviceManager>() as HostDeviceManager)?.RaiseDeviceUpdated(new DeviceEventArgs(nProjectHandle, meta.ObjectGuid, deviceId));
			UpdateModules(nProjectHandle, meta.ObjectGuid, oldId, deviceId);
		}

		/// <summary>
		/// The devices below the updated one that are modules of its old description are updated to the same module of the new one, or to
		/// the module that a registered update-ID provider names instead.
		/// </summary>
		private void UpdateModules(int nProjectHandle, Guid objectGuid, IDeviceIdentification oldId, IDeviceIdentification newId)
		{
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
			IUpdateDeviceIDProvider[] providers = ComponentManager.Singleton.FindImplementations(typeof(IUpdateDeviceIDProvider))
				.Select(t => (IUpdateDeviceIDProvider)ComponentManager.Singleton.Instantiate(t)).ToArray();
			foreach (Guid child in objectManager.GetMetaObjectStub(nProjectHandle, objectGuid).SubObjectGuids)
			{
				IModuleIdentification module = (objectManager.GetObjectToRead(nProjectHandle, child).Object as IDeviceObject)?.DeviceIdentification as IModuleIdentification;
				if (module == null || module.Type != oldId.Type || module.Id != oldId.Id || module.Version != oldId.Version)
					continue;
				IDeviceIdentification defaultId = repository.CreateModuleIdentification(newId.Type, newId.Id, newId.Version, module.ModuleId);
				IModuleIdentification targetId = (providers.Select(p => p.GetTargetDeviceID(nProjectHandle, child, defaultId)).FirstOrDefault(id => id != null) ?? defaultId) as IModuleIdentification;
				if (targetId != null && repository.GetDevice(targetId) != null)
					ExecuteBatch(nProjectHandle.ToString(CultureInfo.CurrentCulture), targetId.Type.ToString(CultureInfo.CurrentCulture), targetId.Id, targetId.Version, "-M=" + targetId.ModuleId, child.ToString());
			}
		}

		private static void Update(HostDeviceObject device, IDeviceIdentification deviceId, HostDeviceDescription description)
		{
			XElement copy = description.CreateCopy();
			IConnectorCollection oldConnectors = device.Connectors;
			IUpdateDeviceParametersFactory[] factories = ComponentManager.Singleton.FindImplementations(typeof(IUpdateDeviceParametersFactory))
				.Select(t => (IUpdateDeviceParametersFactory)ComponentManager.Singleton.Instantiate(t)).ToArray();
			device.DeviceIdentification = deviceId;
			device.DeviceInfo = description.DeviceInfo;
			foreach (IConnector connector in new HostConnectorCollection(HostDeviceDescription.DeviceElement(copy), device))
			{
				IConnector oldConnector = oldConnectors?.Cast<IConnector>().FirstOrDefault(c => c.ConnectorId == connector.ConnectorId);
				long[] describedIds = connector.HostParameterSet.Cast<IParameter>().Select(p => p.Id).ToArray();
				IUpdateDeviceParametersFactory[] matching = factories.Where(f => f.GetMatch(device, connector)).ToArray();
				// The factories start on the connector as it was before the update, and end on the updated one.
				foreach (IUpdateDeviceParametersFactory factory in matching)
					factory.StartUpdateParameters(device, oldConnector ?? connector);
				IParameterSet parameters = connector.HostParameterSet;
				foreach (IParameter parameter in parameters.Cast<IParameter>().ToArray())
				{
					IParameter oldParameter = oldConnector?.HostParameterSet.GetParameter(parameter.Id);
					if (oldParameter == null)
						matching.Any(f => f.AddParameter(parameters, parameter));
					else if (!matching.Any(f => f.MergeParameter(parameters, oldParameter, parameter)) && oldParameter.GetTypeString() == parameter.GetTypeString())
						KeepValue(oldParameter, parameter);
				}
				// A parameter the device had and the new description has not (as the channels a plug-in made) stays.
				foreach (HostParameter oldParameter in (oldConnector?.HostParameterSet.Cast<IParameter>() ?? new IParameter[0]).OfType<HostParameter>().Where(p => !describedIds.Contains(p.Id)).ToArray())
					((HostParameterSet)parameters).Element.Add(new XElement(oldParameter.Element));
				foreach (IUpdateDeviceParametersFactory factory in matching)
					factory.EndUpdateParameters(device, connector);
			}
			device.Description = copy;
		}

		private static void KeepValue(IDataElement oldElement, IDataElement newElement)
		{
			if (!newElement.HasSubElements)
				newElement.Value = oldElement.Value;
			foreach (IDataElement sub in newElement.SubElements)
			{
				if (oldElement.SubElements.Contains(sub.Identifier))
					KeepValue(oldElement.SubElements[sub.Identifier], sub);
			}
		}

		public string[] CreateBatchArguments() => new string[0];

		public bool IsVisible(bool bContextMenu) => false;

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
	}
}
