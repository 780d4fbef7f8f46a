using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A pin of direction Input of a CFC element.
	/// </summary>
	[TypeGuid("{2B7D9E41-5A3C-4F86-B1D2-7C4E8A0F3B65}")]
	public class CFCInputPin : CFCPin
	{
		public override PinDirection Direction
		{
			get { return PinDirection.Input; }
		}
	}
}
