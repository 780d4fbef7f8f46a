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
	}
}
