/*
 * Holds the editable settings of one J1939 ECU for a device editor page: preferred address,
 * local-device flag, the 64-bit NAME with its individual fields, and ECU supervision with its
 * lifetime. LoadData reads each setting from the connector's host parameter set only when that
 * parameter exists, converting IEC literals and turning each parameter's write right into a
 * matching control-enabled flag. SaveData writes the values back the same way. Every property
 * setter raises a change notification only when the value actually changes, so bound controls
 * refresh once per edit. All NAME fields read and write the same EcuName instance, so they stay
 * consistent with ulName.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor.Resources;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    class ECUConfigModel : AbstractViewModel
    {
        private byte _byAddress;
        /// <summary>
        /// Control-enabled flags start true, so a control stays editable when LoadData finds no
        /// matching parameter and never assigns the flag.
        /// </summary>
        private bool _bAddressCtrlEnabled = true;

        private bool _bLocalDevice;
        private bool _bLocalDeviceCtrlEnabled = true;

        /// <summary>
        /// Single backing store for ulName and every NAME field property; being readonly, all those
        /// properties always work on this same object.
        /// </summary>
        private readonly EcuName _ecuName = new EcuName();
        private bool _bNameCtrlEnabled = true;

        /// <summary>
        /// _bECUSupervisionEnabled is the chosen setting, while _bECUSupervisionSupported, exposed
        /// as bECUSupervisionCheckboxEnabled, says whether the page may change it; both feed
        /// bECULifeTimeEnabled.
        /// </summary>
        private bool _bECUSupervisionEnabled;
        private bool _bECUSupervisionSupported;

        private uint _uiLifeTime;

        /// <summary>
        /// Built on the first read of IndustryGroupList and reused afterwards.
        /// </summary>
        private List<KeyValuePair<byte, string>> _IndustryGroupList;

        #region Parameter Properties

        public byte byAddress
        {
            get { return _byAddress; }
            set
            {
                if (_byAddress != value)
                {
                    _byAddress = value;
                    NotifyPropertyChanged("byAddress");
                }
            }
        }

        public bool bAddressCtrlEnabled
        {
            get { return _bAddressCtrlEnabled; }
            private set
            {
                if (_bAddressCtrlEnabled != value)
                {
                    _bAddressCtrlEnabled = value;
                    NotifyPropertyChanged("bAddressCtrlEnabled");
                }
            }
        }

        public bool bLocalDevice
        {
            get { return _bLocalDevice; }
            set
            {
                if (_bLocalDevice != value)
                {
                    _bLocalDevice = value;
                    NotifyPropertyChanged("bLocalDevice");
                }
            }
        }

        public bool bLocalDeviceCtrlEnabled
        {
            get { return _bLocalDeviceCtrlEnabled; }
            private set
            {
                if (_bLocalDeviceCtrlEnabled != value)
                {
                    _bLocalDeviceCtrlEnabled = value;
                    NotifyPropertyChanged("bLocalDeviceCtrlEnabled");
                }
            }
        }

        public bool bECUSupervisionEnabled
        {
            get { return _bECUSupervisionEnabled; }
            set
            {
                if (_bECUSupervisionEnabled != value)
                {
                    _bECUSupervisionEnabled = value;
                    NotifyPropertyChanged("bECUSupervisionEnabled");
                    // The lifetime control's enabled state is derived from this value, so its
                    // property is announced as well.
                    NotifyPropertyChanged("bECULifeTimeEnabled");
                }
            }
        }

        public bool bECUSupervisionCheckboxEnabled
        {
            get { return _bECUSupervisionSupported; }
            private set
            {
                if (_bECUSupervisionSupported != value)
                {
                    _bECUSupervisionSupported = value;
                    NotifyPropertyChanged("bECUSupervisionCheckboxEnabled");
                }
            }
        }

        public bool bECULifeTimeEnabled
        {
            // True only when supervision is switched on and LoadData found both supervision
            // parameters with write access to the enable flag; for example, enabled true but no
            // lifetime parameter gives false.
            get { return _bECUSupervisionEnabled && _bECUSupervisionSupported; }
            private set
            {
                _bECUSupervisionEnabled = value;
                NotifyPropertyChanged("bECULifeTimeEnabled");
            }
        }

        public uint uiLifeTime
        {

            get { return _uiLifeTime; }
            set
            {
                if (_uiLifeTime != value)
                {
                    _uiLifeTime = value;
                    NotifyPropertyChanged("uiLifeTime");
                }
            }
        }

        public UInt64 ulName
        {
            get { return _ecuName.Name; }
            set
            {
                if (_ecuName.Name != value)
                {
                    _ecuName.Name = value;
                    // Replacing the whole name changes what every field property below returns, so
                    // each of them is notified, not only ulName.
                    NotifyPropertyChanged("ulName");
                    NotifyPropertyChanged("bArbitraryAddress");
                    NotifyPropertyChanged("byIndustryGroup");
                    NotifyPropertyChanged("byVehicleSystemInstance");
                    NotifyPropertyChanged("byVehicleSystem");
                    NotifyPropertyChanged("bReserved");
                    NotifyPropertyChanged("byFunction");
                    NotifyPropertyChanged("byFunctionInstance");
                    NotifyPropertyChanged("byECUInstance");
                    NotifyPropertyChanged("usManufacturerCode");
                    NotifyPropertyChanged("uiIdentityNumber");
                }
            }
        }

        public bool bNameCtrlEnabled
        {
            get { return _bNameCtrlEnabled; }
            private set
            {
                if (_bNameCtrlEnabled != value)
                {
                    _bNameCtrlEnabled = value;
                    NotifyPropertyChanged("bNameCtrlEnabled");
                }
            }
        }

        public bool bArbitraryAddress
        {
            get { return _ecuName.IsArbitraryAddressCapable; }
            set
            {
                if (_ecuName.IsArbitraryAddressCapable != value)
                {
                    _ecuName.IsArbitraryAddressCapable = value;
                    NotifyPropertyChanged("bArbitraryAddress");
                }
            }
        }

        /// <summary>
        /// Like the other NAME field setters, this changes only its own part of _ecuName; how that
        /// part sits in the 64-bit value is decided by EcuName.
        /// </summary>
        public byte byIndustryGroup
        {
            get { return _ecuName.IndustryGroup; }
            set
            {
                if (_ecuName.IndustryGroup != value)
                {
                    _ecuName.IndustryGroup = value;
                    NotifyPropertyChanged("byIndustryGroup");
                }
            }
        }

        public byte byVehicleSystemInstance
        {
            get { return _ecuName.VehicleSystemInstance; }
            set
            {
                if (_ecuName.VehicleSystemInstance != value)
                {
                    _ecuName.VehicleSystemInstance = value;
                    NotifyPropertyChanged("byVehicleSystemInstance");
                }
            }
        }

        public byte byVehicleSystem
        {
            get { return _ecuName.VehicleSystem; }
            set
            {
                if (_ecuName.VehicleSystem != value)
                {
                    _ecuName.VehicleSystem = value;
                    NotifyPropertyChanged("byVehicleSystem");
                }
            }
        }

        public bool bReserved
        {
            get { return _ecuName.Reserved; }
            set
            {
                if (_ecuName.Reserved != value)
                {
                    _ecuName.Reserved = value;
                    NotifyPropertyChanged("bReserved");
                }
            }
        }

        public byte byFunction
        {
            get { return _ecuName.Function; }
            set
            {
                if (_ecuName.Function != value)
                {
                    _ecuName.Function = value;
                    NotifyPropertyChanged("byFunction");
                }
            }
        }

        public byte byFunctionInstance
        {
            get { return _ecuName.FunctionInstance; }
            set
            {
                if (_ecuName.FunctionInstance != value)
                {
                    _ecuName.FunctionInstance = value;
                    NotifyPropertyChanged("byFunctionInstance");
                }
            }
        }

        public byte byECUInstance
        {
            get { return _ecuName.EcuInstance; }
            set
            {
                if (_ecuName.EcuInstance != value)
                {
                    _ecuName.EcuInstance = value;
                    NotifyPropertyChanged("byECUInstance");
                }
            }
        }

        public ushort usManufacturerCode
        {
            get { return _ecuName.ManufacturerCode; }
            set
            {
                if (_ecuName.ManufacturerCode != value)
                {
                    _ecuName.ManufacturerCode = value;
                    NotifyPropertyChanged("usManufacturerCode");
                }
            }
        }

        public uint uiIdentityNumber
        {
            get { return _ecuName.IdentityNumber; }
            set
            {
                if (_ecuName.IdentityNumber != value)
                {
                    _ecuName.IdentityNumber = value;
                    NotifyPropertyChanged("uiIdentityNumber");
                }
            }
        }

        public List<KeyValuePair<byte, string>> IndustryGroupList
        {
            get
            {
                // Entries 0 to 7 pair each industry group value with a label of the form "n:
                // text"; values 6 and 7 share one resource string, so their labels differ only in
                // the leading number.
                if (_IndustryGroupList == null)
                {
                    _IndustryGroupList = new List<KeyValuePair<byte, string>>();
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(0, "0: " + Strings.IndustryGroup0));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(1, "1: " + Strings.IndustryGroup1));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(2, "2: " + Strings.IndustryGroup2));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(3, "3: " + Strings.IndustryGroup3));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(4, "4: " + Strings.IndustryGroup4));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(5, "5: " + Strings.IndustryGroup5));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(6, "6: " + Strings.IndustryGroup67));
                    _IndustryGroupList.Add(new KeyValuePair<byte, string>(7, "7: " + Strings.IndustryGroup67));
                }
                return _IndustryGroupList;
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Copies each existing host parameter into the matching property, then sets the related
        /// control-enabled flag from that parameter's access right. Any exception is caught and
        /// discarded, so properties assigned before the failure keep their new values and the rest
        /// keep their old ones.
        /// </summary>
        public override void LoadData(IConnector con)
        {
            try
            {
                AccessRight nAccessRight;
                IConverterFromIEC converterFrom = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

                // Returns before touching any property, so a null connector or parameter set
                // leaves the model unchanged.
                if (con == null || con.HostParameterSet == null)
                    return;

                object result;
                TypeClass resultType;
                if (con.HostParameterSet.Contains(J1939Constants.ECU_PREFERRED_ADDRESS))
                {
                    // PREFAD
                    IParameter paPreferredAddress = con.HostParameterSet.GetParameter(J1939Constants.ECU_PREFERRED_ADDRESS);
                    converterFrom.GetInteger(paPreferredAddress.Value, out result, out resultType);
                    // GetInteger turns the parameter's IEC literal into a boxed number;
                    // Convert.ToByte throws OverflowException for values above 255, and the empty
                    // catch then ends loading, so the parameters after this one are not read.
                    byAddress = Convert.ToByte(result);
                    nAccessRight = paPreferredAddress.GetAccessRight(false);
                    // The address control is editable only if the access right includes the Write
                    // flag; a read-only right masks to 0 and disables it.
                    bAddressCtrlEnabled = ((nAccessRight & AccessRight.Write) > 0);
                }

                if (con.HostParameterSet.Contains(J1939Constants.ECU_LOCALDEVICE))
                {
                    // LOCALDEVICE
                    IParameter paLocalDevice = con.HostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE);
                    bLocalDevice = converterFrom.GetBoolean(paLocalDevice.Value);
                    nAccessRight = paLocalDevice.GetAccessRight(false);
                    bLocalDeviceCtrlEnabled = ((nAccessRight & AccessRight.Write) > 0);
                }

                if (con.HostParameterSet.Contains(J1939Constants.ECU_NAME))
                {
                    // NAME
                    IParameter paName = con.HostParameterSet.GetParameter(J1939Constants.ECU_NAME);
                    converterFrom.GetInteger(paName.Value, out result, out resultType);
                    // The NAME is read as a 64-bit value and assigned through ulName, so every
                    // field property is notified in one step.
                    ulName = Convert.ToUInt64(result);
                    nAccessRight = paName.GetAccessRight(false);
                    bNameCtrlEnabled = ((nAccessRight & AccessRight.Write) > 0);
                }

                // ECUSUP_ENABLED
                bECUSupervisionCheckboxEnabled = true;
                // The checkbox is first set enabled, then takes its state from the enable
                // parameter's write right, and is forced off when either supervision parameter is
                // missing.
                if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_ENABLED))
                {
                    IParameter paEcuSupEnabled = con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_ENABLED);
                    bECUSupervisionEnabled = converterFrom.GetBoolean(paEcuSupEnabled.Value);
                    nAccessRight = paEcuSupEnabled.GetAccessRight(false);
                    bECUSupervisionCheckboxEnabled = ((nAccessRight & AccessRight.Write) > 0);
                }
                else
                {
                    bECUSupervisionCheckboxEnabled = false;
                }

                // ECUSUP_LIFETIME
                if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_LIFETIME))
                {
                    IParameter paEcuSupLifetime = con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_LIFETIME);
                    converterFrom.GetInteger(paEcuSupLifetime.Value, out result, out resultType);
                    uiLifeTime = Convert.ToUInt32(result);
                }
                else
                {
                    // A missing lifetime parameter disables the supervision checkbox even when the
                    // enable parameter is writable, which also makes bECULifeTimeEnabled false.
                    bECUSupervisionCheckboxEnabled = false;
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes each value back only to a parameter that exists, converting it to an IEC literal
        /// of the type used here: BYTE for the address, LWORD for the 64-bit name, UINT for the
        /// lifetime. Exceptions are caught and discarded, so a failing write stops the remaining
        /// ones.
        /// </summary>
        public override void SaveData(IConnector con)
        {
            try
            {
                IConverterToIEC converterTo = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.None);

                if (con != null && con.HostParameterSet != null)
                {
                    // PREFAD
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_PREFERRED_ADDRESS))
                    {
                        con.HostParameterSet.GetParameter(J1939Constants.ECU_PREFERRED_ADDRESS).Value = converterTo.GetInteger(byAddress, TypeClass.BYTE);
                    }
                    // LOCALDEVICEUID
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_LOCALDEVICE))
                    {
                        // After this flag is stored, J1939Helper.SetFBInstance receives it for the
                        // device object, even when the local-device parameter is absent.
                        con.HostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE).Value = converterTo.GetBoolean(bLocalDevice);
                    }
                    // Set Instance
                    J1939Helper.SetFBInstance(con.GetDeviceObject(), bLocalDevice);
                    // NameUL
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_NAME))
                    {
                        con.HostParameterSet.GetParameter(J1939Constants.ECU_NAME).Value = converterTo.GetInteger(ulName, TypeClass.LWORD);
                    }
                    // ECUSUP_ENABLED
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_ENABLED))
                    {
                        con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_ENABLED).Value = converterTo.GetBoolean(bECUSupervisionEnabled);
                    }
                    // ECUSUP_LIFETIME
                    if (con.HostParameterSet.Contains(J1939Constants.ECU_SUPERVISION_LIFETIME))
                    {
                        IParameter paEcuSupLifetime = con.HostParameterSet.GetParameter(J1939Constants.ECU_SUPERVISION_LIFETIME);
                             // SetDownload is called only when the parameter also implements
                             // IParameter4; it receives the supervision flag, so whether the
                             // lifetime is downloaded follows whether supervision is enabled.
                             paEcuSupLifetime.Value = converterTo.GetInteger(uiLifeTime, TypeClass.UINT);
                        (paEcuSupLifetime as IParameter4)?.SetDownload(bECUSupervisionEnabled);

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Parameter ids of 16777216 and above never trigger a reload; every other change is
        /// decided by the base class.
        /// </summary>
        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            // not reload if only the device key parameters changed
            if (e.Parameter.Id >= 16777216L)
                return false;

            return base.CheckReload(sender, e);
        }
        #endregion Public methods
    }
}
