// Stands in for the host framework's meta object: it holds an object of the host object manager stand-in with its place in the project.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostMetaObject : IMetaObject2, IMetaObjectStub3, ICloneable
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

		public Guid ParentObjectGuid { get; internal set; }

		public string Name { get; internal set; }

		public IObject Object { get; internal set; }

		public bool IsToModify { get; }

		/// <summary>
		/// Counts the modified objects stored back on the object manager.
		/// </summary>
		public int ModificationCounter { get; internal set; }

		public Type ObjectType
		{
			get { return Object != null ? Object.GetType() : null; }
		}

		/// <summary>
		/// The properties attached to the object; none until some are set.
		/// </summary>
		public IObjectProperty[] Properties { get; set; } = new IObjectProperty[0];

		public Type[] EmbeddedObjectTypes
		{
			get { return Object != null && Object.EmbeddedObjects != null ? Object.EmbeddedObjects.Select(embedded => embedded.GetType()).ToArray() : Type.EmptyTypes; }
		}

		public Guid Namespace
		{
			get { return Guid.Empty; }
		}

		/// <summary>
		/// The property whose class carries the given type guid, or null.
		/// </summary>
		public IObjectProperty GetProperty(Guid propertyGuid)
		{
			return Properties.FirstOrDefault(property => TypeGuidAttribute.FromType(property.GetType())?.Guid == propertyGuid);
		}

		/// <summary>
		/// Adds the property, replacing one of the same type guid.
		/// </summary>
		public void RemoveProperty(Guid propertyGuid)
		{
			Properties = Properties.Where(property => TypeGuidAttribute.FromType(property.GetType())?.Guid != propertyGuid).ToArray();
		}

		public void AddProperty(IObjectProperty property)
		{
			Guid? propertyGuid = TypeGuidAttribute.FromType(property.GetType())?.Guid;
			Properties = Properties.Where(other => TypeGuidAttribute.FromType(other.GetType())?.Guid != propertyGuid).Concat(new[] { property }).ToArray();
		}

		public Guid[] SubObjectGuids
		{
			get { return _manager.ChildrenOf(ProjectHandle, ObjectGuid); }
		}

		/// <summary>
		/// The object's place among its parent's children (or among the project's top objects).
		/// </summary>
		public int Index
		{
			get
			{
				Guid[] siblings = _manager.ChildrenOf(ProjectHandle, ParentObjectGuid);
				return Array.IndexOf(siblings.Length > 0 ? siblings : _manager.TopObjectsOf(ProjectHandle), ObjectGuid);
			}
		}

		/// <summary>
		/// A copy of the meta object holding a copy of its object (where the object can be cloned).
		/// </summary>
		public object Clone()
		{
			IObject obj = (Object as ICloneable)?.Clone() as IObject ?? Object;
			HostMetaObject clone = new HostMetaObject(_manager, ProjectHandle, ObjectGuid, ParentObjectGuid, Name, obj, IsToModify) { Properties = Properties };
			// A copied object belongs to the copy, as one taken for modifying belongs to its meta object.
			if (obj != Object)
				Attach(obj, clone);
			return clone;
		}

		/// <summary>
		/// A meta object is the same as another of the same object of the same project, so that a copy taken for modifying finds what
		/// was kept under the one read.
		/// </summary>
		public override bool Equals(object obj)
		{
			HostMetaObject other = obj as HostMetaObject;
			return other != null && other.ProjectHandle == ProjectHandle && other.ObjectGuid == ObjectGuid;
		}

		public override int GetHashCode()
		{
			return ProjectHandle ^ ObjectGuid.GetHashCode();
		}

		public void ReplaceObject(IObject obj)
		{
			Object = obj;
			Attach(obj, this);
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
