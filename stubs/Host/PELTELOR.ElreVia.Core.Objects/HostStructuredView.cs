// Stands in for the host framework's structured view: a view over the objects of one project of the host object manager stand-in,
// whose nodes are the objects themselves (the project's top stands under the empty guid).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostStructuredView : IStructuredView6
	{
		private readonly HostObjectManager _manager;

		private readonly int _nProjectHandle;

		public HostStructuredView(HostObjectManager manager, int nProjectHandle, Guid structuredViewGuid)
		{
			_manager = manager;
			_nProjectHandle = nProjectHandle;
			StructuredViewGuid = structuredViewGuid;
		}

		public Guid StructuredViewGuid { get; }

		/// <summary>
		/// The stand-in pastes nothing, so it never raises this.
		/// </summary>
		public event EventHandler<SVNodeAddingEventArgs> NodeAdding { add { } remove { } }

		public ISVNode GetNode(Guid objectGuid)
		{
			return objectGuid == Guid.Empty || _manager.ExistsObject(_nProjectHandle, objectGuid) ? new HostSVNode(_manager, _nProjectHandle, objectGuid) : null;
		}

		public ISVNode AddObject(Guid objectGuid, IObject obj, string stName)
		{
			return GetNode(Guid.Empty).AddObject(objectGuid, obj, stName, -1);
		}
	}
}
