using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// An operator a box can name: its IEC name and its language-model operator.
	/// </summary>
	internal class OperatorInfo
	{
		internal OperatorInfo(string stName, Operator op)
		{
			Name = stName;
			Operator = op;
		}

		public string Name { get; }

		public Operator Operator { get; }

		/// <summary>
		/// The fewest inputs the operator takes: one for NOT and MOVE, three for SEL and LIMIT, else two.
		/// </summary>
		public int MinInputPinCount
		{
			get
			{
				switch (Operator)
				{
					case Operator.NOT:
					case Operator.Move:
						return 1;
					case Operator.SEL:
					case Operator.LIMIT:
						return 3;
					default:
						return 2;
				}
			}
		}

		/// <summary>
		/// The most inputs the operator takes: any number for the extensible operators (ADD, MUL, AND, OR, XOR, the
		/// short-circuiting ones, MAX, MIN, MUX and the comparisons but NE), else its fixed number.
		/// </summary>
		public int MaxInputPinCount
		{
			get
			{
				switch (Operator)
				{
					case Operator.ADD:
					case Operator.MUL:
					case Operator.AND:
					case Operator.OR:
					case Operator.XOR:
					case Operator.AndThen:
					case Operator.OrElse:
					case Operator.MAX:
					case Operator.MIN:
					case Operator.MUX:
					case Operator.GT:
					case Operator.GE:
					case Operator.EQ:
					case Operator.LE:
					case Operator.LT:
						return int.MaxValue;
					default:
						return MinInputPinCount;
				}
			}
		}
	}
}
