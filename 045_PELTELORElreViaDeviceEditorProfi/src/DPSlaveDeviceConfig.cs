/*
 * View model for a PROFIBUS slave's connector parameters: node address, baud rate, maximum input
 * and output lengths, optional size lists and the modular-station flag. LoadData reads them from
 * the connector's host parameter set. SaveData writes the four editable values back and, for
 * non-modular stations, resizes the I/O assembly to the maximum lengths. Setters raise change
 * notifications, CheckReload names the parameters whose change requires a reload, and the
 * IDataErrorInfo indexer validates the address. AdjustIOAssemblySize uses the current property
 * values, so LoadData must run first, as UpdateSlave does.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;

namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave
{
    /// <summary>
    /// Members count up from nodeAddress = 100: baudrate is 101, maxInputLen 102, maxOutputLen 103,
    /// inputSizes 104, outputSizes 105 and modularStation 106. These values are used directly as
    /// parameter ids.
    /// </summary>
    internal enum EnumParameters : long
    {
        nodeAddress = 100,
        baudrate,
        maxInputLen,
        maxOutputLen,
        inputSizes,
        outputSizes,
        modularStation,
    }

    internal class DPSlaveDeviceConfig : AbstractViewModel, IDataErrorInfo
    {
        #region ViewModel


        private int _nAddress = 0;
        private uint _nBaudrate = 0;
        private ushort _nMaxInputLen = 0;
        private ushort _nMaxOutputLen = 0;
        private List<ExtEnumerationValue<uint>> _supportedBaudrates = null;
        private ushort[] _inputSizes = null;
        private ushort[] _outputSizes = null;
        private bool _modularStation = false;

        /// <summary>
        /// Set by the first LoadData call. After that, the baud rate list, size arrays and modular
        /// flag are not reread; only the four numeric values are.
        /// </summary>
        private bool _bInit = false;

        public int Address
        {
            get { return _nAddress; }
            set
            {
                _nAddress = value;
                NotifyPropertyChanged("Address");
            }
        }
        public uint Baudrate
        {
            get { return _nBaudrate; }
            set
            {
                _nBaudrate = value;
                NotifyPropertyChanged("Baudrate");
            }
        }
        public ushort MaxInputLen
        {
            get { return _nMaxInputLen; }
            set
            {
                _nMaxInputLen = value;
                NotifyPropertyChanged("MaxInputLen");
            }
        }
        public ushort MaxOutputLen
        {
            get { return _nMaxOutputLen; }
            set
            {
                _nMaxOutputLen = value;
                NotifyPropertyChanged("MaxOutputLen");
            }
        }
        public List<ExtEnumerationValue<uint>> SupportedBaudrates
        {
            get { return _supportedBaudrates; }
            private set
            {
                _supportedBaudrates = value;
                NotifyPropertyChanged("SupportedBaudrates");
            }
        }
        /// <summary>
        /// Only changes to parameters 100 to 103 request a reload; the size lists and the modular
        /// flag are not watched.
        /// </summary>
        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            long lParameterId = e.Parameter.Id;
            switch (lParameterId)
            {
                case (long)EnumParameters.nodeAddress:
                case (long)EnumParameters.baudrate:
                case (long)EnumParameters.maxInputLen:
                case (long)EnumParameters.maxOutputLen:
                    return true;
            }
            return false;
        }

        public ushort[] InputSizes
        {
            get { return _inputSizes; }
        }
        public ushort[] OutputSizes
        {
            get { return _outputSizes; }
        }
        public bool ModularStation
        {
            get { return _modularStation; }
            private set { _modularStation = value; }
        }
        public override void LoadData(DeviceObject.IConnector con)
        {
            ParameterSetAdapter psa = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

            if (!_bInit)
            {
                _bInit = true;
                ExtEnumerationValue<uint>[] enumGroup1 = psa.ReadEnumeration<uint>((long)EnumParameters.baudrate).EnumValues;
                SupportedBaudrates = new List<ExtEnumerationValue<uint>>(enumGroup1);

                ArrayParameter<ushort> inputLenParameter = psa.ReadArray<ushort>((long)EnumParameters.inputSizes);
                if (inputLenParameter.Exists)
                {
                    // When the array parameter does not exist the field stays null, so InputSizes
                    // and OutputSizes can return null.
                    _inputSizes = (ushort[])inputLenParameter;
                }

                ArrayParameter<ushort> outputLenParameter = psa.ReadArray<ushort>((long)EnumParameters.outputSizes);
                if (outputLenParameter.Exists)
                {
                    _outputSizes = (ushort[])outputLenParameter;
                }

                if (con.HostParameterSet.GetParameter((long)EnumParameters.modularStation) != null)
                {
                    ModularStation = psa.ReadBool((long)EnumParameters.modularStation).BooleanValue;
                }
                else
                {
                    ModularStation = false;
                }
            }

            // These four values are refreshed on every call, so a reload triggered through
            // CheckReload picks up edited parameters.
            int nAddress = psa.ReadNumber<int>((long)EnumParameters.nodeAddress).NumericValue;
            Address = nAddress;
            Baudrate = psa.ReadNumber<uint>((long)EnumParameters.baudrate).NumericValue;
            MaxInputLen = psa.ReadNumber<ushort>((long)EnumParameters.maxInputLen).NumericValue;
            MaxOutputLen = psa.ReadNumber<ushort>((long)EnumParameters.maxOutputLen).NumericValue;
        }
        public override void SaveData(DeviceObject.IConnector con)
        {
            ParameterSetAdapter psa = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

            psa.Write((long)EnumParameters.nodeAddress, Address);
            psa.Write((long)EnumParameters.baudrate, Baudrate);
            psa.Write((long)EnumParameters.maxInputLen, MaxInputLen);
            psa.Write((long)EnumParameters.maxOutputLen, MaxOutputLen);

            // Modular stations keep their assembly size; non-modular ones are resized to the
            // MaxInputLen and MaxOutputLen just written.
            if (!ModularStation)
            {
                AdjustIOAssemblySize(con);
            }
        }

        /// <summary>
        /// Input and output channels are sized separately, with the same TBitFieldByte type and the
        /// IB or QB name argument. Nothing happens when the host parameter set is not an
        /// IParameterSet2.
        /// </summary>
        internal void AdjustIOAssemblySize(IConnector con)
        {
            IParameterSet2 hostParameterSet = con.HostParameterSet as IParameterSet2;
            if (hostParameterSet != null)
            {
                IOParameterUtil.AdjustIOAssemblySize(hostParameterSet, MaxInputLen, ChannelType.Input, "local:TBitFieldByte", "IB");
                IOParameterUtil.AdjustIOAssemblySize(hostParameterSet, MaxOutputLen, ChannelType.Output, "local:TBitFieldByte", "QB");
            }
        }
                #region IDataErrorInfo メンバ

        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Only Address is validated: 0 or 127 return the range message built from 1 and 126. An
        /// address of 126, or any other column, yields an empty string, meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Address":
                        if (Address < 1 || Address > 126)
                        {
                            return string.Format(Util.Res.ErrorValueNotInRange, 1, 126);
                        }
                        break;
                }

                return string.Empty;
            }
        }

        #endregion        
        
        #endregion
    }
}
