// Stands in for the host framework's CGOperators.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>
	/// The operators by which the code generators choose a runtime function; each names the
	/// operator of the language model that it stands for.
	/// </summary>
	public static class CGOperators
	{
		public const Operator OP_ADDITION = Operator.Addition;
		public const Operator OP_ADDITION_NW = Operator.AdditionAssignment;
		public const Operator OP_MINUS = Operator.Subtraction;
		public const Operator OP_MINUS_NW = Operator.SubtractionAssignment;
		public const Operator OP_MULTIPLICATION = Operator.Multiplication;
		public const Operator OP_MULTIPLICATION_NW = Operator.MultiplicationAssignment;
		public const Operator OP_DIVISION = Operator.Division;
		public const Operator OP_ASSIGN_DIV = Operator.DivisionAssignment;
		public const Operator OP_MODE = Operator.Modulo;
		public const Operator OP_AND = Operator.And;
		public const Operator OP_ASSIGN_AND = Operator.BitwiseAndAssignment;
		public const Operator OP_OR = Operator.Or;
		public const Operator OP_ASSIGN_OR = Operator.BitwiseOrAssignment;
		public const Operator OP_XOR = Operator.Xor;
		public const Operator OP_ASSIGN_XOR = Operator.BitwiseExclusiveOrAssignment;
		public const Operator OP_CO = Operator.Not;
		public const Operator OP_CMP_MIN = Operator.Min;
		public const Operator OP_CMP_MAX = Operator.Max;
		public const Operator OP_LIMIT = Operator.Limit;
		public const Operator OP_EXPT = Operator.Power;
		public const Operator OP_TRUNC = Operator.Trunc;
		public const Operator OP_ABS = Operator.Abs;
		public const Operator OP_SQRT = Operator.Sqrt;
		public const Operator OP_SIN = Operator.Sin;
		public const Operator OP_COS = Operator.Cos;
		public const Operator OP_TAN = Operator.Tan;
		public const Operator OP_ASIN = Operator.Asin;
		public const Operator OP_ACOS = Operator.Acos;
		public const Operator OP_ATAN = Operator.Atan;
		public const Operator OP_LN = Operator.Ln;
		public const Operator OP_LOG = Operator.Log;
		public const Operator OP_EXP = Operator.Exp;
		public const Operator OP_EQ = Operator.Equal;
		public const Operator OP_NE = Operator.NotEqual;
		public const Operator OP_LT = Operator.Less;
		public const Operator OP_GT = Operator.Greater;
		public const Operator OP_LE = Operator.LessEqual;
		public const Operator OP_GE = Operator.GreaterEqual;
		public const Operator OP_EQ_SN = Operator.EQ_Negative;
		public const Operator OP_NE_SN = Operator.NE_Negative;
		public const Operator OP_LT_SN = Operator.LT_Negative;
		public const Operator OP_GT_SN = Operator.GT_Negative;
		public const Operator OP_LE_SN = Operator.LE_Negative;
		public const Operator OP_GE_SN = Operator.GE_Negative;
		public const Operator OP_SHIFT_LEFT = Operator.Left;
		public const Operator OP_SHIFT_RIGHT = Operator.Right;
		public const Operator OP_ROTATE_LEFT = Operator.Rol;
		public const Operator OP_ROTATE_RIGHT = Operator.Ror;
	}
}
