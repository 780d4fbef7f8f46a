/*
 * Power supply that reuses the shared power-supply shape and its connector panel unchanged.
 */
using LantaLor.ShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;

namespace LantaLor.ShapeMakers.ShapeMakers.Modules.PowerSupplies
{
	public class HX8300ShapeMaker : HadronPowerSupplyShapeMaker
	{
		public HX8300ShapeMaker(IModuleBaseWrapper baseWrapper) : base(baseWrapper)
		{
		}
	}
}
