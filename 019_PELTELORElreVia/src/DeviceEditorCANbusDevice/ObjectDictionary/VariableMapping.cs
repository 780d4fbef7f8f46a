/*
 * Plain data holding a create flag, a variable string and a default-variable string.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
	public class VariableMapping
	{
		public bool bCreateVariable;
		public string stVariable;
		public string stDefaultVariable;
	}
}
