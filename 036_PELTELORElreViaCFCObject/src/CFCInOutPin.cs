using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A pin of direction InOut of a CFC element.
	/// </summary>
	[TypeGuid("{A4E82C19-7F5B-4D3E-9C61-0B8D2E4F6A37}")]
	public class CFCInOutPin : CFCPin
	{
		public override PinDirection Direction
		{
			get { return PinDirection.InOut; }
		}
	}
}
