// Stands in for the host framework's IModbusChannelPage: the Modbus master editor's page that lists its channels.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IModbusChannelPage
	{
		Control Control { get; }

		/// <summary>
		/// Shows the channel parameters, one row each.
		/// </summary>
		void SetChannels(IEnumerable<IParameter> channels);

		/// <summary>
		/// Shows the channel again after it was edited.
		/// </summary>
		void UpdateChannel(IParameter channel);

		/// <summary>
		/// Raised when the user asks to edit a channel; the event data name the parameter.
		/// </summary>
		event EventHandler EditChannel;
	}
}
