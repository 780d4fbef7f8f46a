/*
 * Describes the return element as a CFC element with exactly one input pin and no output pins,
 * since the minimum and maximum counts are equal. HasExecutionOrder being true gives it a place in
 * the execution order.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A return, taken when its input is TRUE.
	/// </summary>
	[TypeGuid("{E15B8D3A-7C2F-4A69-B4D0-2F6E9A1C8B53}")]
	public class CFCReturnElement : CFCElement
	{
		public CFCReturnElement() : base(1, 0, 0)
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
