/*
 * Power supply whose shape and connector panel come unchanged from the power-supply base maker.
 */
using LantaLor.ShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;

namespace LantaLor.ShapeMakers.ShapeMakers.Modules.PowerSupplies
{
	public class HX8325ShapeMaker : HadronPowerSupplyShapeMaker
	{
		public HX8325ShapeMaker(IModuleBaseWrapper baseWrapper) : base(baseWrapper)
		{
		}
	}
}
