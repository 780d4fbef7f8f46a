// Stands in for the host framework's BoxTreeBox: a box (operator, function, function block or method call) with its inputs and outputs.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public class BoxTreeBox : BoxTreeItem, IBoxTreeBox8
	{
		public BoxTreeBox(string stBoxType, Operator callType, IOperand instance, IBoxTree[] inputs, IParamList inputParams, IParamList outputParams, IOperandList outputs)
		{
			BoxType = stBoxType;
			CallType = callType;
			Instance = instance ?? new Operand(string.Empty);
			InputItemList = inputs ?? new IBoxTree[0];
			InputParams = inputParams ?? new ParamList(null, null);
			OutputParams = outputParams ?? new ParamList(null, null);
			Outputs = outputs ?? new OperandList();
			InputFlags = new IFlags2[InputItemList.Length];
			for (int i = 0; i < InputFlags.Length; i++)
				InputFlags[i] = new Flags();
		}

		public string BoxType { get; set; }

		public Operator CallType { get; set; }

		public IOperand Instance { get; set; }

		public IBoxTree[] InputItemList { get; set; }

		public IParamList InputParams { get; set; }

		public IParamList OutputParams { get; set; }

		public IOperandList Outputs { get; set; }

		public bool? En { get; set; }

		public bool? Eno { get; set; }

		public IFlags2[] InputFlags { get; set; }

		public ISTSnippet STSnippet { get; set; }

		public bool ProvidesSTSnippet { get; set; }

		public int? MainOutputIndex { get; set; }

		public bool ContainsExtensibleInputs { get; set; }

		public override void Visit(IBoxTreeVisitor visitor)
		{
			visitor.VisitBox(this);
		}
	}
}
