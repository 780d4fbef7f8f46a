/*
 * Builds the fieldbus tree bottom-up: slaves first, then masters holding slaves, interfaces, entry
 * points from masters and slaves, and finally the fieldbus from entry points.
 */
using PELTELOR.ElreVia.Core.Device;
using System.Collections.Generic;

namespace TargetWizard.Fieldbuses
{
	public interface IWizardFieldbusFactory
	{
		/// <summary>
		/// Optional arguments default to null, so base name and count limit may be absent.
		/// </summary>
		IWizardFieldbusSlave		CreateSlave(string displayName, IDeviceIdentification identification, string baseName = null, int? maxCount = null);
		IWizardFieldbusMaster		CreateMaster(string displayName, IDeviceIdentification identification, IEnumerable<IWizardFieldbusSlave> slaves = null,string baseName = null, int? maxSlavesCount = null);
		IWizardFieldbusInterface	CreateInterface(string displayName, IDeviceIdentification identification, string baseName = null);
		IWizardFieldbusEntryPort	CreateEntryPoint(string displayName, IEnumerable<IWizardFieldbusMaster> masters, IEnumerable<IWizardFieldbusSlave> slaves, IWizardFieldbusInterface fieldbusIterface = null);
		IWizardFieldbus				CreateFieldbus(IEnumerable<IWizardFieldbusEntryPort> entryPoints);
	}
}
