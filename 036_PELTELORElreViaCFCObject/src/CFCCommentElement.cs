/*
 * Defines the chart comment element, which has one text, no pins, and every pin-count limit at
 * zero.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A comment: a text on the chart.
	/// </summary>
	[TypeGuid("{D2A6C84F-9B3E-4F15-A7D1-5C8E0B2F3A79}")]
	public class CFCCommentElement : CFCElement
	{
		public CFCCommentElement() : base(0, 0, 1)
		{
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
