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
		Constant = CONSTANT,
		Const = CONSTANT,
		AllConst = AT_OFFSET + 1,
		Local = 1 << 8,
		Input = 1 << 9,
		Output = 1 << 10,
		InOut = 1 << 11,
		GlobalExternal = 1 << 12,
		Retain = 1 << 13,
		Temp = 1 << 14,
		Strategy = 1 << 15,
		GlobalInvisible = 1 << 16,
		External = 1 << 17,
		AccessVar = 1 << 18,
		EnvVar = 1 << 19,
		Public = 1 << 20,
		Protected = 1 << 21,
		Internal = 1 << 22,
		Inout = 2,
		IsConstant = 3,
		IsEnumeration = 4,
		IsInOut = 5,
		IsInput = 6,
		IsOutput = 7,
		Pointer = 8,
		PropPrivate = 9,
		Property = 10,
		RetainVariable = 11,
		Static = 12,
		VAR_INPUT = 13,
		varRetain = 14,
		OnlineChangedCopy = 1 << 23,
		OnlineChangedInit = 1 << 24,
		VirtualFunctionTableOnlineChange = 1 << 25,
		Disabled = 1 << 26, OnlyInRetain = 1 << 27
	}
}
