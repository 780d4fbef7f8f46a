// Stands in for the host framework's compiled array types: an ARRAY[l..u, ..] OF <elementary type> with literal borders, as the host's compiler would give it.
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostArrayType : ICompiledType, IArrayType
	{
		public HostArrayType(ICompiledType baseType, IArrayDimension[] dimensions)
		{
			Base = baseType;
			Dimensions = dimensions;
		}

		public TypeClass Class => TypeClass.T_ARRAY;

		public IType Base { get; }

		public IArrayDimension[] Dimensions { get; }

		public IType BaseType => Base;

		public ICompiledType DeRefType => null;

		public bool IsInteger => false;

		/// <summary>
		/// The size in bytes: the element's size times the number of elements.
		/// </summary>
		public int Size(IScope scope) => Dimensions.Aggregate(Base.Size(scope), (size, dimension) => size * (int)(((ILiteralExpression)dimension.UpperBorder).LongValue - ((ILiteralExpression)dimension.LowerBorder).LongValue + 1));

		public override string ToString() => "ARRAY [" + string.Join(", ", Dimensions.Select(d => d.LowerBorder + ".." + d.UpperBorder)) + "] OF " + Base;

		public class Dimension : IArrayDimension
		{
			public Dimension(IExpression lowerBorder, IExpression upperBorder)
			{
				LowerBorder = lowerBorder;
				UpperBorder = upperBorder;
			}

			public IExpression LowerBorder { get; }

			public IExpression UpperBorder { get; }
		}
	}
}
