// Stands in for the host framework's meta object: it holds an object of the host object manager stand-in with its place in the project.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostMetaObject : IMetaObject
	{
		private readonly HostObjectManager _manager;

		internal readonly List<Guid> Children = new List<Guid>();

		public HostMetaObject(HostObjectManager manager, int nProjectHandle, Guid objectGuid, Guid parentObjectGuid, string stName, IObject obj, bool bToModify)
		{
			_manager = manager;
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
			ParentObjectGuid = parentObjectGuid;
			Name = stName;
			Object = obj;
			IsToModify = bToModify;
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		public Guid ParentObjectGuid { get; }

		public string Name { get; }

		public IObject Object { get; internal set; }

		public bool IsToModify { get; }

		public Type ObjectType
		{
			get { return Object != null ? Object.GetType() : null; }
		}

		/// <summary>
		/// The properties attached to the object; none until some are set.
		/// </summary>
		public IObjectProperty[] Properties { get; set; } = new IObjectProperty[0];

		public Guid[] SubObjectGuids
		{
			get { return _manager.ChildrenOf(ProjectHandle, ObjectGuid); }
		}

		/// <summary>
		/// Hands the meta object to an object whose MetaObject property can be set.
		/// </summary>
		internal static void Attach(IObject obj, IMetaObject meta)
		{
			PropertyInfo property = obj != null ? obj.GetType().GetProperty("MetaObject", typeof(IMetaObject)) : null;
			if (property != null && property.CanWrite)
				property.SetValue(obj, meta, null);
		}
	}
}
