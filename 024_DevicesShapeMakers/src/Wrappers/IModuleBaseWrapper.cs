/*
 * Module wrapper contract adding slot count, rack placement, border color and an I/O check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevicesShapeMakers.Wrappers
{
	public interface IModuleBaseWrapper : IDeviceBaseWrapper
	{
		uint Slots { get; }

		#region Rack-related

		bool HasRack { get; }
		int RackNumber { get; }
		int RackSlot { get; }
		Guid RackUniqueId { get; }

		string OrderNumber { get; }

		Color GetBorderColor();

		#endregion

		bool IsIoModule();

		/// <summary>
		/// Connector type arrives as a raw byte, matching ConnectorType's byte values.
		/// </summary>
		IEnumerable<(string Name, byte Order, byte ConnectorType)> GetConnectors();
	}
}
