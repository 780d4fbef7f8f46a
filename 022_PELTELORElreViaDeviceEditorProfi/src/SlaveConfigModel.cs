/*
 * Holds a DP slave's settings between its connector parameters and the slave page. LoadData fills
 * the fields straight from the station address, the symbolic flag, SlavePrmData and the GSD
 * support flag, then raises one change notification for all properties. SaveData writes the
 * address and flag back, turns the watchdog time into two factors and mirrors the time base into
 * the first user parameter byte. The property setters raise a notification for each change;
 * LoadData bypasses them.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceEditorProfibus.Data;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// The parameters of a DP slave's parameterization telegram (station status, watchdog factors,
    /// min. TSDR, ident number, user parameter data) and its station address, as the slave page
    /// edits them. The watchdog time is the product of the two factors and the time base, 10 ms or,
    /// when the slave supports it and DPV1 status byte 1 says so, 1 ms.
    /// </summary>
    internal class SlaveConfigModel : AbstractViewModel, IUsrPrmContainer
    {
        /// <summary>Bit of DPV1 status byte 1 (the first user parameter byte) that selects the 1 ms base.</summary>
        private const byte WD_BASE_1MS = 0x04;

        private byte _stationAddress;
        private ushort _identNumber;
        private byte _minTsdr;
        private byte _stationStatus;
        private byte _group;
        private uint _watchdogTime;
        private bool _wdBase1ms;
        private bool _wdBase1msSupp;
        private bool _symbolic;
        /// <summary>
        /// Both arrays start empty, and the DataImage setter turns null into an empty array, so the
        /// image is never null.
        /// </summary>
        private byte[] _dataImage = new byte[0];
        private byte[] _defaultDataImage = new byte[0];

        public byte StationAddress
        {
            get { return _stationAddress; }
            set { _stationAddress = value; NotifyPropertyChanged("StationAddress"); }
        }

        /// <summary>Ident number as shown, e.g. "0x1234".</summary>
        public string IdentNumber
        {
            get { return string.Format("0x{0:X4}", _identNumber); }
        }

        public byte MinTsdr
        {
            get { return _minTsdr; }
            set { _minTsdr = value; NotifyPropertyChanged("MinTsdr"); }
        }

        public byte StationStatus
        {
            get { return _stationStatus; }
            set { _stationStatus = value; NotifyPropertyChanged("StationStatus"); }
        }

        public uint WatchdogTime
        {
            get { return _watchdogTime; }
            set { _watchdogTime = value; NotifyPropertyChanged("WatchdogTime"); }
        }

        public bool WDBase1ms
        {
            get { return _wdBase1ms; }
            set { _wdBase1ms = value; NotifyPropertyChanged("WDBase1ms"); }
        }

        /// <summary>
        /// Read-only; LoadData sets it from the GSD file of the device.
        /// </summary>
        public bool WDBase1ms_supp
        {
            get { return _wdBase1msSupp; }
        }

        public bool Symbolic
        {
            get { return _symbolic; }
            set { _symbolic = value; NotifyPropertyChanged("Symbolic"); }
        }

        public byte[] DataImage
        {
            get { return _dataImage; }
            // The given array is stored as the same reference, not as a copy.
            set { _dataImage = value ?? new byte[0]; NotifyPropertyChanged("DataImage"); }
        }

        public void SetToDefault()
        {
            // A clone is used so that later edits to DataImage never change the default image.
            DataImage = (byte[])_defaultDataImage.Clone();
        }

        /// <summary>
        /// The two factors (1 to 255 each) whose product times the base comes nearest to the time.
        /// For example 1000 ms on the 10 ms base gives 1 and 100.
        /// </summary>
        public void GetWDFact(uint watchdogTime, bool bBase1ms, out int nFact1, out int nFact2)
        {
            // The first factor is the smallest one that keeps the second at 255 or below, and both
            // are capped at 255. For example, 5000 ms on the 1 ms base gives 5000 units, 5254 /
            // 255 = 20 and 5000 / 20 = 250. A time of 0 gives 1 and 1.
            uint units = Math.Max(1u, (uint)Math.Round(watchdogTime / (double)(bBase1ms ? 1 : 10)));
            nFact1 = (int)Math.Min(255u, (units + 254) / 255);
            nFact2 = (int)Math.Min(255u, Math.Max(1u, (uint)Math.Round(units / (double)nFact1)));
        }

        public uint GetWDTime(byte nFact1, byte nFact2, bool bBase1ms)
        {
            // Integer arithmetic; the largest result, 255 * 255 * 10 = 650250, fits easily.
            return (uint)(nFact1 * nFact2 * (bBase1ms ? 1 : 10));
        }

        public override void LoadData(IConnector con)
        {
            ParameterSetAdapter prmSet = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            _stationAddress = (byte)prmSet.ReadNumber<byte>(SlaveParams.StationAddress.Id);
            BooleanParameter symbolic = prmSet.ReadBool(SlaveParams.SymbolicValues.Id);
            // A missing symbolic parameter reads as false.
            _symbolic = symbolic.Exists && symbolic;
            SlavePrmData data = SlavePrmData.Load(con);
            if (data != null)
            {
                _identNumber = data.identNumber;
                _minTsdr = data.minTsdr;
                _stationStatus = data.stationStatus;
                _group = data.group;
                // The data arrays are taken over by reference, not copied.
                _dataImage = data.userPrmData;
                _defaultDataImage = data.defaultUserPrmData;
                // Bit 2 of the first user byte selects the 1 ms base; an empty image means the 10
                // ms base.
                _wdBase1ms = _dataImage.Length > 0 && (_dataImage[0] & WD_BASE_1MS) != 0;
                // Factors of 0 count as 1, so the loaded time is never 0; for example, factors 0
                // and 50 on the 10 ms base give 500 ms.
                _watchdogTime = GetWDTime(Math.Max((byte)1, data.wdFact1), Math.Max((byte)1, data.wdFact2), _wdBase1ms);
            }
            IDeviceObject device = con.GetDeviceObject();
            GsdFile gsd = device != null ? APEnvironment.ProfibusConfigController.GsdBuffer.GetGsd(device) : null;
            // Without a device or GSD file, the 1 ms base counts as unsupported.
            _wdBase1msSupp = gsd != null && gsd.WatchDogBase1ms;
            // A null property name tells bound views that every property may have changed.
            NotifyPropertyChanged(null);
        }

        public override void SaveData(IConnector con)
        {
            ParameterSetAdapter prmSet = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            prmSet.Write(SlaveParams.StationAddress.Id, (object)_stationAddress);
            prmSet.Write(SlaveParams.SymbolicValues.Id, _symbolic);
            StructParameter prmData = prmSet.ReadStruct(SlaveParams.SlavePrmData.Id);
            if (!prmData.Exists)
            {
                // The station address and symbolic flag are already written when the
                // parameterization struct is missing; everything after this point is skipped.
                return;
            }
            int nFact1, nFact2;
            // The 1 ms base is used only when the slave also supports it; otherwise the factors
            // and the base bit fall back to 10 ms.
            bool bBase1ms = _wdBase1ms && _wdBase1msSupp;
            GetWDFact(_watchdogTime, bBase1ms, out nFact1, out nFact2);
            prmData.Write(SlavePrmDataComponents.stationStatus.Name, _stationStatus);
            prmData.Write(SlavePrmDataComponents.wdFact1.Name, (byte)nFact1);
            prmData.Write(SlavePrmDataComponents.wdFact2.Name, (byte)nFact2);
            prmData.Write(SlavePrmDataComponents.minTsdr.Name, _minTsdr);
            prmData.Write(SlavePrmDataComponents.group.Name, _group);
            StructParameter userPrmData = prmData.ReadStruct(SlavePrmDataComponents.userPrmData.Name);
            // An empty image is not written, so in that case the base bit is not stored either.
            if (userPrmData.Exists && _dataImage.Length > 0)
            {
                // The model's own image stays unchanged; for example, a first byte of 0x00 is
                // written as 0x04 on the 1 ms base.
                byte[] image = (byte[])_dataImage.Clone();
                image[0] = (byte)(bBase1ms ? image[0] | WD_BASE_1MS : image[0] & ~WD_BASE_1MS);
                userPrmData.Write(UsrPrmDataComponents.userParameter.Name, ParamUtil.CreateIECArray(image));
            }
        }
    }
}
