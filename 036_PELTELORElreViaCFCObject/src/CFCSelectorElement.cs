using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A selector: splits the structure at its input into its outputs; its text names the structure type.
	/// </summary>
	[TypeGuid("{B83F1D6C-5E29-4A74-8C0B-3E7D9F2A4C15}")]
	public class CFCSelectorElement : CFCElement
	{
		public CFCSelectorElement() : base(1, 0, 1)
		{
		}

		public override bool HasExecutionOrder
		{
			get { return true; }
		}

		public override int MinInputPinCount
		{
			get { return 1; }
		}

		public override int MaxInputPinCount
		{
			get { return 1; }
		}
	}
}
