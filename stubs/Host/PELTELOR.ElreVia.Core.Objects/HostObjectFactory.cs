// Stands in for the host framework's object factories of its own object types (folders, tasks, POUs, devices): each creates its stand-in object.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public abstract class HostObjectFactory<T> : IObjectFactory where T : IObject
	{
		protected HostObjectFactory(string stBaseName)
		{
			ObjectBaseName = stBaseName;
		}

		public string Name => ObjectBaseName;

		public string Description => ObjectBaseName;

		public Type ObjectType => typeof(T);

		public string ObjectBaseName { get; }

		public Guid Namespace => Guid.Empty;

		public IObject Create()
		{
			return Create(new string[0]);
		}

		public abstract IObject Create(string[] stBatchArguments);

		public virtual void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		public bool AcceptsParentObject(IObject parentObject) => true;
	}
}
