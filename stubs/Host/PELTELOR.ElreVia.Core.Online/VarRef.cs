// Stands in for the host framework's VarRef: a reference to a value of an application by where it lies.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	public class VarRef : IVarRef
	{
		public VarRef(Guid applicationGuid, IAddressInfo addressInfo)
		{
			ApplicationGuid = applicationGuid;
			AddressInfo = addressInfo;
		}

		public Guid ApplicationGuid { get; }

		public IAddressInfo AddressInfo { get; }

		public IExpression WatchExpression => null;

		public bool GetFlag(VarRefFlag flag) => false;

		public object ConstantValue => null;
	}
}
