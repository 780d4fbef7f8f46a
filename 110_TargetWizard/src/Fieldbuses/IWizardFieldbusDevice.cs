/*
 * Shared properties of fieldbus masters and slaves: two names and a device identification.
 */
using PELTELOR.ElreVia.Core.Device;

namespace TargetWizard.Fieldbuses
{
	public interface IWizardFieldbusDevice
	{
		string			DisplayName { get; }
		string			BaseName { get; }
		IDeviceIdentification Identification { get; }
	}

}
