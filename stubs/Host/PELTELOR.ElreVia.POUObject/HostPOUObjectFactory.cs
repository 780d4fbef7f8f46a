// Stands in for the host framework's POU factory: its arguments are the guid to insert before, the implementation language's factory
// guid, a reserved one, the declaration text and the kind of POU.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUObject
{
	[TypeGuid("{39c4ed2b-903c-464c-9041-7df4ecee9609}")]
	public class HostPOUObjectFactory : HostObjectFactory<HostPOUObject>, IObjectFactory2
	{
		public HostPOUObjectFactory() : base("POU")
		{
		}

		public override IObject Create(string[] stBatchArguments)
		{
			HostPOUObject pou = new HostPOUObject();
			if (stBatchArguments.Length > 3)
			{
				pou.ImplementationFactoryGuid = new Guid(stBatchArguments[1]);
				pou.DeclarationText = stBatchArguments[3];
			}
			return pou;
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stBatchArguments)
		{
		}
	}
}
