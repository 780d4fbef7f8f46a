// Stands in for the host framework's POU factory: its arguments are the guid to insert before, the implementation language's factory
// guid, a reserved one, the declaration text and the kind of POU.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.POUObject
{
	[TypeGuid("{39c4ed2b-903c-464c-9041-7df4ecee9609}")]
	public class HostPOUObjectFactory : HostObjectFactory<HostPOUObject>, IObjectFactory2
	{
		private static readonly Guid StFactoryGuid = new Guid("{cc393387-a21c-4f68-a3e3-84c36951965d}");

		public HostPOUObjectFactory() : base("POU")
		{
		}

		/// <summary>
		/// The implementation is made by the implementation factory of the language (structured text when none is given).
		/// </summary>
		public override IObject Create(string[] stBatchArguments)
		{
			HostPOUObject pou = new HostPOUObject();
			if (stBatchArguments.Length > 3)
			{
				pou.ImplementationFactoryGuid = string.IsNullOrEmpty(stBatchArguments[1]) ? Guid.Empty : new Guid(stBatchArguments[1]);
				pou.DeclarationText = stBatchArguments[3];
				Guid factoryGuid = pou.ImplementationFactoryGuid == Guid.Empty ? StFactoryGuid : pou.ImplementationFactoryGuid;
				pou.Implementation = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(factoryGuid).Create();
			}
			return pou;
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stBatchArguments)
		{
		}
	}
}
