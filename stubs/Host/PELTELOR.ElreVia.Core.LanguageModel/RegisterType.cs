// Stands in for the host framework's RegisterType.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>The register kinds: general purpose (Normal), floating point (FPU), address (ADR) and the reference kinds; the other names name the same kind.</summary>
	public enum RegisterType
	{
		Normal,
		FPU,
		ADR,
		Reference,
		ReferenceLessOperatorCmp,
		General = Normal,
		GP = Normal,
		GPR = Normal,
		Register = Normal,
		integer = Normal,
		Float = FPU,
		FLOAT = FPU,
		FPUType = FPU,
		FPURegister = FPU,
		REAL = FPU,
		REG = FPU,
		pointer = ADR,
		Direct = Normal,
		GENREG = Normal,
		Int = Normal,
		Integer = Normal,
		FP = FPU,
		FPUREG = FPU,
		FloatingPoint = FPU
	}
}
