using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A box: a call of a function, function block, program or operator, with the pins and texts the editor gives it.
	/// </summary>
	[TypeGuid("{1F4B7C2E-8D35-4A96-B0E1-6C2A9F3D5E18}")]
	public class CFCBoxElement : CFCElement
	{
		public CFCBoxElement() : base(0, 0, 0)
		{
		}

		public override bool HasExecutionOrder
		{
			get { return true; }
		}

		public override bool HasEnEno
		{
			get { return true; }
		}
	}
}
