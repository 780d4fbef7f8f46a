using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// An input: a variable or value read into the chart through its one output.
	/// </summary>
	[TypeGuid("{3E8C1A6F-2B47-4D95-A8C3-9F1E5B7D0C26}")]
	public class CFCInputElement : CFCElement
	{
		public CFCInputElement() : base(0, 1, 1)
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
			get { return 1; }
		}

		public override int MaxOutputPinCount
		{
			get { return 1; }
		}
	}
}
