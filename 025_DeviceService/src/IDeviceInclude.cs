/*
 * Describes one allowed entry: a device or connector match criterion, an optional maximum count,
 * and interface names.
 */
using CdsObjectsHelper;
using CdsObjectsHelper.Devices;
using System.Collections.Generic;

namespace DeviceService
{
	public interface IDeviceInclude
	{
		MatchDeviceCriteria MatchDevice
		{
			get;
		}

		MatchConnectorCriteria MatchConnector
		{
			get;
		}

		int? MaxCount
		{
			get;
		}

		IEnumerable<string> Interfaces
		{
			get;
		}
	}
}
