using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The CFC property of an object: whether its body runs in the explicit order the user set
	/// (unset: the object has not chosen).
	/// </summary>
	[TypeGuid("{B2E94C63-7D18-4A5F-8C20-3E6A9F1D4B77}")]
	public class CFCProperty : GenericObject2, ICFCProperty
	{
		[DefaultSerialization("UseExplicitExecutionOrder")]
		private bool? _bUseExplicitExecutionOrder;

		public bool? UseExplicitExecutionOrder
		{
			get { return _bUseExplicitExecutionOrder; }
			set { _bUseExplicitExecutionOrder = value; }
		}
	}
}
