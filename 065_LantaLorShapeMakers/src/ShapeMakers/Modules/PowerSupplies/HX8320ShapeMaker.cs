/*
 * Power supply that takes its whole shape, connector panel included, from the power-supply base
 * maker.
 */
using LantaLor.ShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;

namespace LantaLor.ShapeMakers.ShapeMakers.Modules.PowerSupplies
{
	public class HX8320ShapeMaker : HadronPowerSupplyShapeMaker
	{
		public HX8320ShapeMaker(IModuleBaseWrapper baseWrapper) : base(baseWrapper)
		{
		}
	}
}
