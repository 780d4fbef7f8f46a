using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A sink connection mark: gives out the value of the source mark of its name.
	/// </summary>
	[TypeGuid("{0E5B9D7C-4A2F-4B61-8D3E-6F1C7A9B2E58}")]
	public class CFCSinkConnectionMark : CFCElement
	{
		public CFCSinkConnectionMark() : base(0, 1, 1)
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

		public override bool CanRouteOver2Editors
		{
			get { return true; }
		}
	}
}
