/*
 * Backs the editor page for the Modbus start addresses of coils, discrete inputs, holding
 * registers and input registers. LoadData and SaveData move these four values between the view
 * model and the struct parameter with ID 30 in the connector's host parameter set. When that
 * struct is absent, StartAddressesEnabled is false and nothing is written back. CheckReload tells
 * the caller to reload only when that struct parameter changes. Each setter raises a change
 * notification whose name must match its property name, so bound controls refresh.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave
{
    public class ModbusDataModel : AbstractViewModel
    {
        /// <summary>
        /// ID of the struct parameter that holds the four start addresses. LoadData, SaveData and
        /// CheckReload all use this same ID.
        /// </summary>
        const long MemoryLayoutSlaveId = 30;

        UInt16 _StartAddressCoils;
        UInt16 _StartAddressDiscreteInputs;
        UInt16 _StartAddressHoldingRegister;
        UInt16 _StartAddressInputRegister;
        bool _StartAddressesEnabled;
        bool _OverlayIO;
        bool _OverlayIOEnabled;

        #region properties
        public UInt16 StartAddressCoils
        {
            get { return _StartAddressCoils; }
            set
            {
                _StartAddressCoils = value;
                NotifyPropertyChanged("StartAddressCoils");
            }
        }

        public UInt16 StartAddressDiscreteInputs
        {
            get { return _StartAddressDiscreteInputs; }
            set
            {
                _StartAddressDiscreteInputs = value;
                NotifyPropertyChanged("StartAddressDiscreteInputs");
            }
        }

        public UInt16 StartAddressHoldingRegister
        {
            get { return _StartAddressHoldingRegister; }
            set
            {
                _StartAddressHoldingRegister = value;
                NotifyPropertyChanged("StartAddressHoldingRegister");
            }
        }

        public UInt16 StartAddressInputRegister
        {
            get { return _StartAddressInputRegister; }
            set
            {
                _StartAddressInputRegister = value;
                NotifyPropertyChanged("StartAddressInputRegister");
            }
        }
        public bool StartAddressesEnabled
        {
            get { return _StartAddressesEnabled; }
            private set
            {
                _StartAddressesEnabled = value;
                NotifyPropertyChanged("StartAddressesEnabled");
            }
        }
        public bool OverlayIO
        {
            get { return _OverlayIO; }
            set
            {
                _OverlayIO = value;
                NotifyPropertyChanged("OverlayIO");
            }
        }
        public bool OverlayIOEnabled
        {
            get { return _OverlayIOEnabled; }
            private set
            {
                _OverlayIOEnabled = value;
                NotifyPropertyChanged("OverlayIOEnabled");
            }
        }
        #endregion

        #region AbstractViewModel overrides

        /// <summary>
        /// Returns true only when the changed parameter is the start-address struct, so changes to
        /// other parameters do not reload this page.
        /// </summary>
        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            if (e.Parameter.Id == MemoryLayoutSlaveId)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The address fields are read only when the struct exists. Otherwise they keep their
        /// previous values, and only the enabled flag turns false.
        /// </summary>
        public override void LoadData(IConnector con)
        {
            ParameterSetAdapter psetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            StructParameter param = psetAdapter.ReadStruct(MemoryLayoutSlaveId);
            StartAddressesEnabled = param.Exists;
            if (param.Exists)
            {
                // The member names passed here must match the struct's member names. SaveData uses
                // the same four names.
                StartAddressCoils = (UInt16)param.ReadNumber<UInt16>("Coils");
                StartAddressDiscreteInputs = (UInt16)param.ReadNumber<UInt16>("DiscreteInputs");
                StartAddressHoldingRegister = (UInt16)param.ReadNumber<UInt16>("HoldingRegister");
                StartAddressInputRegister = (UInt16)param.ReadNumber<UInt16>("InputRegister");
            }
        }
        /// <summary>
        /// Writes the four addresses back under the same member names LoadData reads. When the
        /// struct is missing, the call does nothing.
        /// </summary>
        public override void SaveData(IConnector con)
        {
            ParameterSetAdapter psetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            StructParameter param = psetAdapter.ReadStruct(MemoryLayoutSlaveId);
            if (param.Exists)
            {
                param.Write("Coils", StartAddressCoils);
                param.Write("DiscreteInputs", StartAddressDiscreteInputs);
                param.Write("HoldingRegister", StartAddressHoldingRegister);
                param.Write("InputRegister", StartAddressInputRegister);
            }
        }
        #endregion
    }
}
