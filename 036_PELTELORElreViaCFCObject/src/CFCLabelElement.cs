/*
 * Defines the CFC label element, which has no pins yet still holds a place in the execution order.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A label: the target of jumps, named by its text.
	/// </summary>
	[TypeGuid("{4C9A7E13-6F2B-4D80-A15E-8B3D1F9C2E67}")]
	public class CFCLabelElement : CFCElement
	{
		public CFCLabelElement() : base(0, 0, 1)
		{
		}

		/// <summary>
		/// With no wired inputs it waits for nothing, so ordering by data flow can move it ahead of
		/// an element still waiting for its sources.
		/// </summary>
		public override bool HasExecutionOrder
		{
			get { return true; }
		}

		public override int MinInputPinCount
		{
			get { return 0; }
		}

		public override int MaxInputPinCount
		{
			get { return 0; }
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
