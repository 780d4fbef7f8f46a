using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A source connection mark: hands its input on, under its name, to the sink marks of that name.
	/// </summary>
	[TypeGuid("{F4C7A29E-1B5D-4E83-9A60-7D2F8C3E1B04}")]
	public class CFCSourceConnectionMark : CFCElement
	{
		public CFCSourceConnectionMark() : base(1, 0, 1)
		{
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

		public override bool CanRouteOver2Editors
		{
			get { return true; }
		}
	}
}
