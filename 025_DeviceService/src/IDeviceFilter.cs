/*
 * Filter holding device includes, an optional child-count cap, and per-device include lookup.
 */
using PELTELOR.ElreVia.Core.Device;
using System.Collections.Generic;

namespace DeviceService
{
	public interface IDeviceFilter
	{
		int? MaxChildrenCount
		{
			get;
		}

		IEnumerable<IDeviceInclude> Includes
		{
			get;
		}

		IDeviceInclude GetInclude(IDeviceIdentification deviceIdentification);
	}
}
