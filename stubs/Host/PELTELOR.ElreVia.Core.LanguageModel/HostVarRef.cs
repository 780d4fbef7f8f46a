// Stands in for the host framework's variable references: the variable of a built application that an expression names; the stand-in locates no addresses.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostVarRef : IVarRef
	{
		public HostVarRef(Guid applicationGuid, IExpression expression)
		{
			ApplicationGuid = applicationGuid;
			Expression = expression;
		}

		public Guid ApplicationGuid { get; }

		public IExpression Expression { get; }

		public IAddressInfo AddressInfo => null;

		public IExpression WatchExpression => Expression;

		public bool GetFlag(VarRefFlag flag) => false;

		public object ConstantValue => null;
	}
}
