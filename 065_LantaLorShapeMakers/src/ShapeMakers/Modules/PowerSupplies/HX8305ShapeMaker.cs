/*
 * Power supply drawn exactly like the other power supplies, including the connector panel below
 * it.
 */
using LantaLor.ShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;
using Nevron.Diagram;

namespace LantaLor.ShapeMakers.ShapeMakers.Modules.PowerSupplies
{
	public class HX8305ShapeMaker : HadronPowerSupplyShapeMaker
	{
		public HX8305ShapeMaker(IModuleBaseWrapper baseWrapper) : base(baseWrapper)
		{
		}
	}
}
