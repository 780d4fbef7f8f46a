/*
 * Supplies the full collection of device constraints known to the service.
 */
using System.Collections;
using System.Collections.Generic;

namespace DeviceService
{
	public interface IDeviceConstraintsProvider
	{
		IEnumerable<IDeviceConstraints> GetDevicesConstraints();
	}
}
