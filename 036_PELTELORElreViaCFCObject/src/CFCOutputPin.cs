using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A pin of direction Output of a CFC element.
	/// </summary>
	[TypeGuid("{6C1F3A58-9D2E-4B7A-8E05-3D9B1C7F2A48}")]
	public class CFCOutputPin : CFCPin
	{
		public override PinDirection Direction
		{
			get { return PinDirection.Output; }
		}
	}
}
