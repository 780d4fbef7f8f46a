/*
 * Holds the Modbus start addresses for coils, discrete inputs, holding registers and input
 * registers, plus an overlay-IO switch, for one connector. It loads them from the connector's host
 * parameter set through a ParameterSetAdapter and saves them back the same way. LoadData has to
 * run before SaveData: it fills the four addresses from the StartAddresses struct and derives
 * OverlayIO from the DataModel number, and SaveData writes these values back to the same
 * parameters. The Enabled flags record whether each parameter exists. Every setter raises a change
 * notification so bound views follow.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave
{
    public class ModbusDataModel : AbstractViewModel
    {
		private ushort _StartAddressCoils;
		private ushort _StartAddressDiscreteInputs;
		private ushort _StartAddressHoldingRegister;
		private ushort _StartAddressInputRegister;
		/// <summary>
		/// Only LoadData sets this, from whether the StartAddresses struct exists; the private
		/// setter keeps views from changing it.
		/// </summary>
		private bool _StartAddressesEnabled;
		private bool _OverlayIO;
		/// <summary>
		/// Only LoadData sets this, from whether the DataModel parameter exists; OverlayIO is still
		/// read and written either way.
		/// </summary>
		private bool _OverlayIOEnabled;

		public ushort StartAddressCoils 
		{
			get { return _StartAddressCoils; }
			set { _StartAddressCoils = value; NotifyPropertyChanged(nameof(StartAddressCoils)); }
		}
		public ushort StartAddressDiscreteInputs
		{
			get { return _StartAddressDiscreteInputs; }
			set { _StartAddressDiscreteInputs = value; NotifyPropertyChanged(nameof(StartAddressDiscreteInputs)); }
		}
		public ushort StartAddressHoldingRegister
		{
			get { return _StartAddressHoldingRegister; }
			set { _StartAddressHoldingRegister = value; NotifyPropertyChanged(nameof(StartAddressHoldingRegister)); }
		}
		public ushort StartAddressInputRegister
		{
			get { return _StartAddressInputRegister; }
            set { _StartAddressInputRegister = value; NotifyPropertyChanged(nameof(StartAddressInputRegister)); }
		}
		public bool StartAddressesEnabled
		{
			get { return _StartAddressesEnabled; }
            private set { _StartAddressesEnabled = value; NotifyPropertyChanged(nameof(StartAddressesEnabled)); }
		}

		public bool OverlayIO
		{
			get { return _OverlayIO; }
			set { _OverlayIO = value; NotifyPropertyChanged(nameof(OverlayIO)); }
		}
		public bool OverlayIOEnabled
		{
			get { return _OverlayIOEnabled; }
			private set { _OverlayIOEnabled = value; NotifyPropertyChanged(nameof(OverlayIOEnabled)); }
		}

		/// <summary>
		/// Only the StartAddresses and DataModel parameters feed this model, so a change to any
		/// other parameter needs no reload here.
		/// </summary>
		public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            long id = e.Parameter.Id;
			if (id == ParamIDs.StartAddresses) return true;
			if (id == ParamIDs.DataModel) return true;
			return false;
		}
		
        public override void LoadData(IConnector con)
        {
			ParameterSetAdapter parSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

			StructParameter startAddressParam = parSetAdapter.ReadStruct(ParamIDs.StartAddresses);
			// When the StartAddresses parameter is absent the start address fields keep their
			// previous values and are not written back on save.
			StartAddressesEnabled = startAddressParam.Exists;
			if (startAddressParam.Exists)
			{
				StartAddressCoils = (ushort)startAddressParam.ReadNumber<ushort>("Coils");
				StartAddressDiscreteInputs = (ushort)startAddressParam.ReadNumber<ushort>("DiscreteInputs");
				StartAddressHoldingRegister = (ushort)startAddressParam.ReadNumber<ushort>("HoldingRegister");
				StartAddressInputRegister = (ushort)startAddressParam.ReadNumber<ushort>("InputRegister");
			}

			var oooEnableParam = parSetAdapter.ReadNumber<uint>(ParamIDs.DataModel);
			OverlayIOEnabled = oooEnableParam.Exists;
			// Only a stored value of exactly 1 turns OverlayIO on; for example, both 0 and 2 give
			// false.
			OverlayIO = (uint)oooEnableParam == 1;
		}

		public override void SaveData(IConnector con)
        {
            ParameterSetAdapter parSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

			StructParameter startAddressParam = parSetAdapter.ReadStruct(ParamIDs.StartAddresses);
			if (startAddressParam.Exists)
			{
				// Each member is written under the same name LoadData read it from, so a load
				// followed by a save leaves unchanged addresses as they were.
				startAddressParam.Write("Coils", StartAddressCoils);
				startAddressParam.Write("DiscreteInputs", StartAddressDiscreteInputs);
				startAddressParam.Write("HoldingRegister", StartAddressHoldingRegister);
				startAddressParam.Write("InputRegister", StartAddressInputRegister);
			}

			// The DataModel parameter is written even when LoadData found it missing, unlike the
			// start address struct.
			parSetAdapter.Write(ParamIDs.DataModel, OverlayIO ? 1 : 0);
		}
	}
}
