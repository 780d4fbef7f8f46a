// Stands in for the host framework's VarFlag.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum VarFlag
	{
		VAR_IS_TEMPLATE,
		VAR_IS_REFERENCE,
		CONSTANT,
		AT_OFFSET,
		Constant = CONSTANT
	}
}
