// Stands in for the host framework's project structure: the tree of the objects that the host object manager stand-in stores under one project handle.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostProjectStructure : IProjectStructure2, IProjectStructure8
	{
		private readonly HostObjectManager _manager;

		private readonly int _nProjectHandle;

		public HostProjectStructure(HostObjectManager manager, int nProjectHandle)
		{
			_manager = manager;
			_nProjectHandle = nProjectHandle;
		}

		/// <summary>
		/// The stand-in raises no change notifications of its own; the object manager's events tell of changes.
		/// </summary>
		public event EventHandler<PSChangedEventArgs> Changed
		{
			add { }
			remove { }
		}

		public event EventHandler<PSChangedEventArgs> TransactionCompleted
		{
			add { }
			remove { }
		}

		/// <summary>
		/// The node of the object, or null when the project holds no such object (the stand-in has no previews).
		/// </summary>
		public IPSNode FindNode(Guid objectGuid, bool includePreviews = false)
		{
			return _manager.ExistsObject(_nProjectHandle, objectGuid) ? new HostPSNode(_manager, _nProjectHandle, objectGuid) : null;
		}

		/// <summary>
		/// Adds the object at the top of the project.
		/// </summary>
		public IPSNode AddNode(Guid objectGuid, IObject obj, string stName)
		{
			_manager.AddObject(_nProjectHandle, Guid.Empty, objectGuid, obj, stName, -1);
			return new HostPSNode(_manager, _nProjectHandle, objectGuid);
		}

		public IPSNode[] GetNodes()
		{
			return _manager.TopObjectsOf(_nProjectHandle).Select(guid => (IPSNode)new HostPSNode(_manager, _nProjectHandle, guid)).ToArray();
		}

		/// <summary>
		/// Removes the nodes' objects (and so their subtrees) from the project.
		/// </summary>
		public void RemoveNodes(IPSNode[] nodes)
		{
			foreach (IPSNode node in nodes)
			{
				_manager.RemoveObject(_nProjectHandle, node.ObjectGuid);
			}
		}

		public IPSNode[] GetAllNodes()
		{
			return _manager.GetAllObjects(_nProjectHandle).Select(guid => (IPSNode)new HostPSNode(_manager, _nProjectHandle, guid)).ToArray();
		}
	}
}
