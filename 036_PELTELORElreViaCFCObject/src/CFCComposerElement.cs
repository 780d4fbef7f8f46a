using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A composer: builds a structure from its inputs; its text names the structure type.
	/// </summary>
	[TypeGuid("{62D9F4B8-3A1E-4C57-9B8F-0D4A7E2C1F96}")]
	public class CFCComposerElement : CFCElement
	{
		public CFCComposerElement() : base(0, 1, 1)
		{
		}

		public override bool HasExecutionOrder
		{
			get { return true; }
		}

		public override int MinOutputPinCount
		{
			get { return 1; }
		}

		public override int MaxOutputPinCount
		{
			get { return 1; }
		}
	}
}
