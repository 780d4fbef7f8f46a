/*
 * View model for the serial gateway settings edited by GatewayControl: it reads and writes three
 * host parameters of a connector and tells which parameter changes need a reload.
 */
using System;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave.EditorPages
{

    class GatewayModel : AbstractViewModel
    {
        /// <summary>
        /// Plain property without change notification; LoadData sets it from whether the gateway
        /// parameter exists at all.
        /// </summary>
        public bool Enabled { get; set; }

        private bool _enabled;
        /// <summary>
        /// Stored in _enabled; each setter here raises PropertyChanged even when the value is
        /// unchanged.
        /// </summary>
        public bool Active
        {
            get { return _enabled; }
            set 
            { 
                _enabled = value;
                NotifyPropertyChanged("Active");
            }
        }

        private ushort _ComPort;
        public ushort ComPort
        {
            get { return _ComPort; }
            set 
            { 
                _ComPort = value;
                NotifyPropertyChanged("ComPort");
            }
        }

        private UInt32 _BaudRate;
        public UInt32 BaudRate
        {
            get { return _BaudRate; }
            set 
            { 
                _BaudRate = value;
                NotifyPropertyChanged("BaudRate");
            }
        }

        public override void LoadData(IConnector con)
        {
            ParameterSetAdapter preConfig = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            Enabled = preConfig.ReadBool(ParamIDs.SerialGatewayEnabled).Exists;
            // When the parameter is absent, Active, ComPort and BaudRate keep their previous
            // values.
            if (Enabled)
            {
                Active = preConfig.ReadBool(ParamIDs.SerialGatewayEnabled);
                // Read as a byte and widened into the ushort property.
                ComPort = preConfig.ReadNumber<byte>(ParamIDs.ComPort);
                BaudRate = preConfig.ReadNumber<UInt32>(ParamIDs.Baudrate);
            }
        }


        public override void SaveData(IConnector con)
        {
            // Nothing is written for a connector without the gateway parameter.
            if (Enabled)
            {
                ParameterSetAdapter preConfig = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
                preConfig.Write(ParamIDs.SerialGatewayEnabled, Active);
                preConfig.Write(ParamIDs.ComPort, ComPort);
                preConfig.Write(ParamIDs.Baudrate, BaudRate);
            }
        }

        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {

            // True only for the three gateway ids 30, 31 and 32; any other parameter change is
            // ignored by this model.
            switch (e.Parameter.Id)
            {
                case ParamIDs.SerialGatewayEnabled:
                case ParamIDs.ComPort:
                case ParamIDs.Baudrate:
                    return true;
                default:
                    return false;
            }
        }

    }
}
