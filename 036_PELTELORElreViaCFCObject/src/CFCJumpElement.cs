using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A jump to the label its text names, taken when its input is TRUE.
	/// </summary>
	[TypeGuid("{9B4E2C07-1D6A-4F38-85C9-7A2F0E3B6D41}")]
	public class CFCJumpElement : CFCElement
	{
		public CFCJumpElement() : base(1, 0, 1)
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

		public override int MinOutputPinCount
		{
			get { return 0; }
		}

		public override int MaxOutputPinCount
		{
			get { return 0; }
		}
	}
}
