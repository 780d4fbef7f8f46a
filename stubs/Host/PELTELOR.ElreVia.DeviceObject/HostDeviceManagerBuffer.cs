// Stands in for the host framework's device buffer: the guids of the devices of the open projects that a filter accepts, kept as objects are added, loaded and removed.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostDeviceManagerBuffer : IDeviceManagerBuffer
	{
		private readonly IDeviceManager _deviceManager;

		private readonly Predicate<IDeviceManagerInfo> _filter;

		private readonly Dictionary<Guid, int> _projects = new Dictionary<Guid, int>();

		public HostDeviceManagerBuffer(IDeviceManager deviceManager, IObjectManager objectManager, Predicate<IDeviceManagerInfo> filter)
		{
			_deviceManager = deviceManager;
			_filter = filter;
			objectManager.ObjectAdded += (sender, e) => Check(e.ProjectHandle, e.ObjectGuid);
			objectManager.ObjectLoaded += (sender, e) => Check(e.ProjectHandle, e.ObjectGuid);
			objectManager.ObjectRemoved += (sender, e) => Remove(e.MetaObject.ObjectGuid);
			objectManager.ProjectClosed += (sender, e) => RemoveProject(e.ProjectHandle);
		}

		/// <summary>
		/// The devices of the projects that are open (a closed project's devices drop out).
		/// </summary>
		public ICollection<Guid> DeviceGuids
		{
			get
			{
				IProjects projects = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
				lock (_projects)
					return _projects.Where(pair => projects.GetProjectByHandle(pair.Value) != null).Select(pair => pair.Key).ToList();
			}
		}

		private void Check(int nProjectHandle, Guid objectGuid)
		{
			IDeviceManagerInfo info = _deviceManager.CreateInfo(nProjectHandle, objectGuid);
			if (info != null && info.IsDevice && _filter(info))
			{
				lock (_projects)
					_projects[objectGuid] = nProjectHandle;
			}
		}

		private void Remove(Guid objectGuid)
		{
			lock (_projects)
				_projects.Remove(objectGuid);
		}

		private void RemoveProject(int nProjectHandle)
		{
			lock (_projects)
			{
				foreach (Guid objectGuid in new List<Guid>(_projects.Keys))
				{
					if (_projects[objectGuid] == nProjectHandle)
						_projects.Remove(objectGuid);
				}
			}
		}
	}
}
