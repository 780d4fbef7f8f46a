/*
 * Takes device binding types one at a time for registration.
 */
using System;
using DeviceBinding;

namespace Protocols.DataLocation
{
	public interface IDataLocationUpdate
	{
		void AddDeviceBindingType(Type deviceBindingType);
	}
}
