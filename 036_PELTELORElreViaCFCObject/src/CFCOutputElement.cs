/*
 * Defines the output element: exactly one input pin, no output pins and one text; unlike the
 * comment element, it takes part in the execution order.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// An output: a variable written from its one input.
	/// </summary>
	[TypeGuid("{7A2D5F91-C4E8-4B13-9D6A-1E3B8C0F4A59}")]
	public class CFCOutputElement : CFCElement
	{
		public CFCOutputElement() : base(1, 0, 1)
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
