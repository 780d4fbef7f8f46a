// Stands in for the host framework's IModbusInitPage: the Modbus master editor's page that lists the initial values it writes.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IModbusInitPage
	{
		Control Control { get; }

		/// <summary>
		/// Shows the init parameters, one row each.
		/// </summary>
		void SetChannels(IEnumerable<IParameter> channels);

		/// <summary>
		/// Shows the init parameter again after it was edited.
		/// </summary>
		void UpdateChannel(IParameter channel);

		/// <summary>
		/// Raised when the user asks to edit an init parameter; the event data name the parameter.
		/// </summary>
		event EventHandler EditChannel;
	}
}
