// Stands in for the host framework's entry of an object in the project file: the object with its guid, parent and name.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
	public class HostStoredObject : GenericObject2
	{
		[DefaultSerialization("ObjectGuid")]
		public Guid ObjectGuid { get; set; }

		[DefaultSerialization("ParentObjectGuid")]
		public Guid ParentObjectGuid { get; set; }

		[DefaultSerialization("Name")]
		public string Name { get; set; }

		[DefaultSerialization("Object")]
		private object _object;

		public IObject Object
		{
			get { return _object as IObject; }
			set { _object = value; }
		}
	}
}
