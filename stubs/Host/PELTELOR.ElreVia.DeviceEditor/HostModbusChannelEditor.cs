// Stands in for the host framework's Modbus channel pages of the device editor: for a connector whose host parameters hold Modbus channels
// (type ModbusChannelPacked) or initial values (ModbusChannelInit), the registered UI factory makes the page that lists them; when the page
// asks to edit one (its event data name the parameter by a ParameterId), the factory's dialog for it opens, and on OK its cycle time (or
// initial value) and comment are written into the parameter, the page shows it again and the device is stored.
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public class HostModbusChannelEditor : IBaseDeviceEditor, IEditorPage
	{
		public const string ChannelType = "ModbusChannelPacked";

		public const string InitType = "ModbusChannelInit";

		private readonly IUIFactory _factory;

		private readonly HostDeviceEditorFrame _frame;

		private readonly int _nConnectorId;

		private readonly IModbusChannelPage _channelPage;

		private readonly IModbusInitPage _initPage;

		public HostModbusChannelEditor(IUIFactory factory, HostDeviceEditorFrame frame, int nConnectorId, string stParamType)
		{
			_factory = factory;
			_frame = frame;
			_nConnectorId = nConnectorId;
			if (stParamType == ChannelType)
			{
				_channelPage = factory.CreateModbusChannelPage();
				_channelPage.EditChannel += OnEditChannel;
			}
			else
			{
				_initPage = factory.CreateModbusInitPage();
				_initPage.EditChannel += OnEditChannel;
			}
		}

		/// <summary>
		/// The parameters of the type among the connector's host parameters.
		/// </summary>
		public static IParameter[] Channels(IConnector connector, string stParamType)
		{
			return connector.HostParameterSet.Cast<IParameter>().Where(p => (p as IParameter21)?.ParamType == stParamType).ToArray();
		}

		public IEditorPage[] Pages => new IEditorPage[] { this };

		public string PageName => _channelPage != null ? "Modbus Slave Channel" : "Modbus Slave Init";

		private Control _control;

		/// <summary>
		/// The page's own control; under Mono, which lacks WPF, a page whose table is a WPF control is shown as an empty panel.
		/// </summary>
		public Control Control
		{
			get
			{
				try
				{
					return _control ?? (_control = _channelPage?.Control ?? _initPage.Control);
				}
				catch (Exception ex) when (ex is TypeLoadException || ex is System.IO.FileNotFoundException)
				{
					return _control = new Panel();
				}
			}
		}

		public void Reload()
		{
			IParameter[] channels = Channels(_frame.GetConnector(_nConnectorId, false), _channelPage != null ? ChannelType : InitType);
			if (_channelPage != null)
				_channelPage.SetChannels(channels);
			else
				_initPage.SetChannels(channels);
		}

		public void Save(bool bCommit)
		{
		}

		private void OnEditChannel(object sender, EventArgs e)
		{
			long lId = Convert.ToInt64(e.GetType().GetProperty("ParameterId").GetValue(e, null));
			IParameter parameter = _frame.GetConnector(_nConnectorId, true).HostParameterSet.GetParameter(lId);
			if (_channelPage != null)
			{
				IModbusChannelEditorForm form = _factory.CreateModbusChannelEditorForm(parameter);
				if (form.ShowDialog() != DialogResult.OK)
					return;
				parameter.SubElements["CycleTime"].Value = form.CycleTime;
				parameter.UserComment = form.Comment;
				_channelPage.UpdateChannel(parameter);
			}
			else
			{
				IModbusInitEditorForm form = _factory.CreateModbusInitEditorForm(parameter);
				if (form.ShowDialog() != DialogResult.OK)
					return;
				parameter.SubElements["InitValue"].Value = form.InitValue;
				parameter.UserComment = form.Comment;
				_initPage.UpdateChannel(parameter);
			}
			_frame.Save(true);
		}
	}
}
