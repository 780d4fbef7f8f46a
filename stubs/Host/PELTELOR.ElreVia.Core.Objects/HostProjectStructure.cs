// Stands in for the host framework's project structure: the tree of the objects that the host object manager stand-in stores under one project handle.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;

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

		private static readonly System.Collections.Generic.Dictionary<Tuple<HostObjectManager, int, EventHandler<PSChangedEventArgs>>, Tuple<ObjectEventHandler, ObjectModifiedEventHandler>> s_changedHandlers
			= new System.Collections.Generic.Dictionary<Tuple<HostObjectManager, int, EventHandler<PSChangedEventArgs>>, Tuple<ObjectEventHandler, ObjectModifiedEventHandler>>();

		/// <summary>
		/// Tells of each object added to or modified in the project, as the object manager's events do (a removed object has no node left).
		/// </summary>
		public event EventHandler<PSChangedEventArgs> Changed
		{
			add
			{
				ObjectEventHandler added = (sender, e) => RaiseChanged(value, e.ProjectHandle, e.ObjectGuid, PSChangeAction.Added);
				ObjectModifiedEventHandler modified = (sender, e) => RaiseChanged(value, e.ProjectHandle, e.ObjectGuid, PSChangeAction.Modified);
				lock (s_changedHandlers)
					s_changedHandlers[Tuple.Create(_manager, _nProjectHandle, value)] = Tuple.Create(added, modified);
				_manager.ObjectAdded += added;
				_manager.ObjectModified += modified;
			}
			remove
			{
				Tuple<ObjectEventHandler, ObjectModifiedEventHandler> handlers;
				lock (s_changedHandlers)
				{
					if (!s_changedHandlers.TryGetValue(Tuple.Create(_manager, _nProjectHandle, value), out handlers))
						return;
					s_changedHandlers.Remove(Tuple.Create(_manager, _nProjectHandle, value));
				}
				_manager.ObjectAdded -= handlers.Item1;
				_manager.ObjectModified -= handlers.Item2;
			}
		}

		private void RaiseChanged(EventHandler<PSChangedEventArgs> handler, int nProjectHandle, Guid objectGuid, PSChangeAction action)
		{
			IPSNode node = nProjectHandle == _nProjectHandle ? FindNode(objectGuid) : null;
			if (node != null)
				handler(this, new PSChangedEventArgs(new IPSChange[] { new HostPSChange(node, action) }));
		}

		/// <summary>
		/// Shared by every structure of the project: the host's commands raise it through the object manager.
		/// </summary>
		public event EventHandler<PSChangedEventArgs> TransactionCompleted
		{
			add
			{
				lock (_manager.TransactionCompletedHandlers)
				{
					EventHandler<PSChangedEventArgs> handler;
					_manager.TransactionCompletedHandlers.TryGetValue(_nProjectHandle, out handler);
					_manager.TransactionCompletedHandlers[_nProjectHandle] = handler + value;
				}
			}
			remove
			{
				lock (_manager.TransactionCompletedHandlers)
				{
					EventHandler<PSChangedEventArgs> handler;
					if (_manager.TransactionCompletedHandlers.TryGetValue(_nProjectHandle, out handler))
						_manager.TransactionCompletedHandlers[_nProjectHandle] = handler - value;
				}
			}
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

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// Writes the nodes' objects (with their subtrees when recursive) to the stream, each with its guid and name; the nodes become
		/// top objects of what is written, so pasting puts them under the node pasted on.
		/// </summary>
		public void CopyToStream(IPSNode[] nodes, System.IO.Stream stream, bool bRecursive)
		{
			HostProjectContents contents = new HostProjectContents();
			System.Collections.Generic.Queue<Guid> guids = new System.Collections.Generic.Queue<Guid>(nodes.Select(node => node.ObjectGuid));
			while (guids.Count > 0)
			{
				IMetaObject meta = _manager.GetObjectToRead(_nProjectHandle, guids.Dequeue());
				bool bCopiedNode = nodes.Any(node => node.ObjectGuid == meta.ObjectGuid);
				contents.Objects.Add(new HostStoredObject { ObjectGuid = meta.ObjectGuid, ParentObjectGuid = bCopiedNode ? Guid.Empty : meta.ParentObjectGuid, Name = meta.Name, Object = meta.Object });
				if (bRecursive)
				{
					foreach (Guid child in meta.SubObjectGuids)
						guids.Enqueue(child);
				}
			}
			HostArchiveValues.Write("Archive", contents).Save(stream);
		}

		public IPSNode[] GetAllNodes()
		{
			return _manager.GetAllObjects(_nProjectHandle).Select(guid => (IPSNode)new HostPSNode(_manager, _nProjectHandle, guid)).ToArray();
		}
	}
}
