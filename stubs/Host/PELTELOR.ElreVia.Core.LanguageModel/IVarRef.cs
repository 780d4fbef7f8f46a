// Stands in for the host framework's IVarRef.

using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVarRef
	{
		IAddressInfo AddressInfo { get; }

		IExpression WatchExpression { get; }
		bool GetFlag(VarRefFlag flag);
		object ConstantValue { get; }

		Guid ApplicationGuid { get; }
	}
}
