/*
 * Moves J1939 parameter groups (PGs) and their signals between PgList and a connector's host
 * parameter set, for either transmit or receive PGs, as chosen at construction. Each PG uses a
 * block of parameter ids that starts at the first offline id and advances by PG_OFFSET: the base
 * id holds name, description and the EnablePG custom item, base+1 holds online data, and base+2
 * holds transmission settings for Tx PGs only. Signals start at base+PGSIGNAL_OFFSET and advance
 * by SIGNAL_OFFSET, each with offline, online, convert and I/O channel parameters at +0 to +3.
 * LoadPGsFromConfig fills PgList, and SavePGsToConfig writes PgList back. The save first prunes
 * and renames the existing blocks, then rewrites or creates every block and stores the count of
 * downloaded PGs. Scaling and offset are stored as the unsigned decimal form of a double's 64-bit
 * pattern, and for local-device Tx PGs the stored scaling is the reciprocal of the edited one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
using static PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer.Signal;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// One instance handles either Tx or Rx PGs for its whole lifetime, and PgList is the working
    /// copy that load fills and save writes back.
    /// </summary>
    public class J1939PGConfigHelper
    {
        /// <summary>
        /// Selects the Tx or Rx id range, turns the base+2 transmission block on or off, and turns
        /// on the reciprocal-scaling rule for local devices. It is readonly, so one instance never
        /// mixes Tx and Rx blocks.
        /// </summary>
        private readonly bool _bTxPGs;

        /// <summary>
        /// A PG's position in this list decides its parameter block on save: index i is written at
        /// the first offline id plus i*PG_OFFSET, and signal j at
        /// base+PGSIGNAL_OFFSET+j*SIGNAL_OFFSET.
        /// </summary>
        public List<ConfigParameterGroup> PgList { get; set; } = new List<ConfigParameterGroup>();

        public J1939PGConfigHelper(bool bTxPGs)
        {
            _bTxPGs = bTxPGs;
        }

        /// <summary>
        /// Reads consecutive PG blocks until the first base id that is absent, so a gap ends the
        /// list even if later blocks exist. An exception while reading one PG discards that PG,
        /// together with any signals already read for it, and scanning goes on with the next block.
        /// </summary>
        public void LoadPGsFromConfig(IConnector con)
        {
            IConverterFromIEC converterIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            IParameterSet2 ps = con.HostParameterSet as IParameterSet2;

            bool bLocalDev = J1939Helper.IsLocalDevice(con.GetDeviceObject());

            // The list is cleared before the null check, so a connector with no usable parameter
            // set leaves PgList empty rather than holding groups from an earlier load.
            PgList.Clear();

            // no pg list
            if (ps == null)
                return;

            // These out targets are reused by every GetInteger call below.
            object intObject;
            TypeClass typeClass;

            // read pgs
            for (
                long tempPGId1 = _bTxPGs ? J1939Constants.FIRST_TXPG_OFFLINE_ID : J1939Constants.FIRST_RXPG_OFFLINE_ID;
                tempPGId1 <=
                (_bTxPGs ? J1939Constants.LAST_TXPG_OFFLINE_ID : J1939Constants.LAST_RXPG_OFFLINE_ID);
                tempPGId1 += J1939Constants.PG_OFFSET)
            {
                // The loop steps the base id from the first to the last offline id of the selected
                // direction in PG_OFFSET steps; with first id F, the third PG is read at
                // F+2*PG_OFFSET.
                try
                {

                    // This break leaves the for loop itself, not only the try block, so nothing
                    // after the first absent base id is loaded.
                    if (!ps.Contains(tempPGId1))
                        break;

                    // read pg
                    ConfigParameterGroup configPG = new ConfigParameterGroup(_bTxPGs);

                    // If the base parameter is not an IParameter10, the cast yields null and the
                    // next line throws, which the catch below turns into skipping this PG.
                    IParameter10 parameter = ps.GetParameter(tempPGId1) as IParameter10;

                    // Name and description are kept as IEC double-byte string literals and decoded
                    // here. SavePGsToConfig encodes them with the matching converter.
                    configPG.sName = converterIEC.GetDoubleByteString(parameter.SubElements[J1939Constants.PG_OFFLINE_NAME].Value);
                    configPG.sDescription = converterIEC.GetDoubleByteString(parameter.SubElements[J1939Constants.PG_OFFLINE_DESC].Value);
                    
                    ICustomItemList2 customItems = parameter.CustomItems as ICustomItemList2;
                    // Enabled comes from whether an EnablePG custom item is present, not from a
                    // sub-element value; SavePGsToConfig adds or removes that item to match.
                    configPG.Enabled = customItems.FindCustomItems("EnablePG").Length != 0;

                    // Online data at base+1 is optional. When it is absent, PGN and length keep
                    // whatever the ConfigParameterGroup constructor set.
                    parameter = ps.GetParameter(tempPGId1 + 1) as IParameter10;
                    if (parameter != null)
                    {
                        // Only Rx PGs can use the point-to-point layout, which adds a source
                        // address. The parameter's type string decides the layout, and every other
                        // type, including all Tx PGs, is read with the standard PGN and length
                        // sub-elements.
                        if (!_bTxPGs && string.Equals(parameter.ParamType, J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_P2PONLINE_PARAMS_TYPE))
                        {
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.PG_P2PONLINE_PGN].Value, out intObject, out typeClass);
                            // Convert.ToUInt32 throws on a value that does not fit, such as a
                            // negative number, and the outer catch then drops the whole PG.
                            configPG.uiPGN = Convert.ToUInt32(intObject);
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.PG_P2PONLINE_LENGTH].Value, out intObject, out typeClass);
                            configPG.usLength = Convert.ToUInt16(intObject);
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.PG_P2PONLINE_SOURCEADDRESS].Value, out intObject, out typeClass);
                            configPG.SourceAddress = Convert.ToByte(intObject);
                        }
                        else
                        {
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.PG_ONLINE_PGN].Value, out intObject,
                                out typeClass);
                            configPG.uiPGN = Convert.ToUInt32(intObject);
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.PG_ONLINE_LENGTH].Value, out intObject,
                                out typeClass);
                            configPG.usLength = Convert.ToUInt16(intObject);
                        }
                    }

                    // The transmission settings block at base+2 exists only for Tx PGs.
                    if (_bTxPGs)
                    {
                        parameter = ps.GetParameter(tempPGId1 + 2) as IParameter10;
                        if (parameter != null)
                        {
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.PG_TRANSMISSION_PRIORITY].Value,
                                out intObject, out typeClass);
                            configPG.byPriority = Convert.ToByte(intObject);
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.PG_TRANSMISSION_TRANS_MODE].Value,
                                out intObject,
                                out typeClass);
                            // Any byte value is cast to TransmissionMode, including values that
                            // match no named member.
                            configPG.TxSettings.Mode = (TransmissionMode)Convert.ToByte(intObject);
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.PG_TRANSMISSION_CYCLETIMEFACTOR].Value,
                                out intObject,
                                out typeClass);
                            configPG.TxSettings.CycleTimeFactor = Convert.ToUInt32(intObject);
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.PG_TRANSMISSION_DEST_ADDRESS].Value,
                                out intObject,
                                out typeClass);
                            configPG.TxSettings.Destination = Convert.ToByte(intObject);
                        }
                    }

                    // Read pg signals
                    for (long tempSignalId = tempPGId1 + J1939Constants.PGSIGNAL_OFFSET;
                         tempSignalId <= tempPGId1 + 4095;
                         tempSignalId += J1939Constants.SIGNAL_OFFSET)
                    {
                        // Signal ids run from base+PGSIGNAL_OFFSET up to base+4095 in
                        // SIGNAL_OFFSET steps, and the first absent offline id ends this PG's
                        // signal list. A failure in any signal escapes to the outer catch and
                        // discards the whole PG.
                        if (!ps.Contains(tempSignalId))
                            break;

                        ConfigSignal configSignal = new ConfigSignal();

                        // read offline data
                        parameter = ps.GetParameter(tempSignalId) as IParameter10;

                        // The SPN is an integer literal, while name, description and unit use the
                        // same double-byte string encoding as the PG name.
                        converterIEC.GetInteger(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_SPN].Value, out intObject, out typeClass);
                        configSignal.uiSPN = Convert.ToUInt32(intObject);
                        configSignal.sName = converterIEC.GetDoubleByteString(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_SPNNAME].Value);
                        configSignal.sDescription = converterIEC.GetDoubleByteString(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_DESC].Value);
                        configSignal.sUnit = converterIEC.GetDoubleByteString(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_UNIT].Value);
                        Double minMax;
                        // Min and max are parsed with the invariant culture to match the dot
                        // separator written on save. When parsing fails, TryParse leaves minMax at
                        // 0, so an unreadable bound loads as 0.
                        Double.TryParse(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_MIN].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out minMax);
                        configSignal.dMin = minMax;
                        Double.TryParse(parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_MAX].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out minMax);
                        configSignal.dMax = minMax;

                        // read online data
                        parameter = ps.GetParameter(tempSignalId + 1) as IParameter10;
                        // The signal's Link is created only when online data exists. It copies the
                        // PGN read above, so the PG's online data must be read before its signals.
                        if (parameter != null)
                        {
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.SIGNAL_ONLINE_BITSIZE].Value, out intObject,
                                out typeClass);
                            configSignal.usBitSize = Convert.ToUInt16(intObject);

                            configSignal.Link = new PGLink {Pgn = configPG.uiPGN};
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.SIGNAL_ONLINE_BITPOS].Value, out intObject,
                                out typeClass);
                            configSignal.Link.BitPos = Convert.ToUInt16(intObject);
                        }

                        // read convert data parameters 
                        parameter = ps.GetParameter(tempSignalId + 2) as IParameter10;
                        // The convert block is used only when its type is the 64-bit convert type;
                        // otherwise the signal keeps the conversion defaults of ConfigSignal.
                        if (parameter != null && (parameter as IParameter12).ParamType == J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_CONVERT64_PARAMS_TYPE)
                        {
                            // EnableConversion is taken from the download flag. On save that flag
                            // is written as "PG download enabled and conversion on", so a PG saved
                            // without download reads back with conversion off.
                            configSignal.EnableConversion = parameter.Download;
                            converterIEC.GetInteger(parameter.SubElements[J1939Constants.SIGNAL_CONVERT_RAWDATATYPE].Value, out intObject,
                                out typeClass);
                            configSignal.eDatatype = (J1939Datatype)Convert.ToByte(intObject);

                            Byte byFlags = 0;
                            // Flag bits 0 and 1 (mask 3) mark stored scaling, and bit 2 (value 4)
                            // marks big endian; save writes 3, or 7 for a big-endian signal. If
                            // parsing fails, byFlags stays 0, which means no scaling is read and
                            // the signal is little endian.
                            Byte.TryParse(parameter.SubElements[J1939Constants.SIGNAL_CONVERT_FLAGS].Value, out byFlags);
                            if ((byFlags & 3) != 0) //Scaling flag set
                            {
                                ulong uiScale;

                                // The value is the unsigned decimal text of the double's bit
                                // pattern, reinterpreted through Int64. For example,
                                // 4607182418800017408 is 0x3FF0000000000000, which is 1.0. If
                                // parsing fails, uiScale is 0, which gives 0.0.
                                ulong.TryParse(parameter.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value, out uiScale);

                                var dblScale = BitConverter.Int64BitsToDouble((Int64) uiScale);

                                // For a local device's Tx PGs the stored factor is the reciprocal,
                                // so inverting it here gives back the edited value: stored 0.5
                                // loads as 2.0. A magnitude at or below EPSILON is left as it is,
                                // to avoid dividing by almost zero.
                                if (bLocalDev && _bTxPGs && Math.Abs(dblScale) > J1939Constants.EPSILON)
                                    dblScale = (1.0/dblScale);

                                configSignal.dScaling = dblScale;
                                // uiScale is reused for the offset, and the offset is never
                                // inverted.
                                ulong.TryParse(parameter.SubElements[J1939Constants.SIGNAL_CONVERT_OFFSET].Value, out uiScale);
                                configSignal.dOffset = BitConverter.Int64BitsToDouble((Int64) uiScale);


                            }
                            // Big endian is read from bit 2 whether or not the scaling bits are
                            // set.
                            configSignal.bBigEndian = (byFlags & 4) != 0;
                        }

                        // read channel id
                        parameter = ps.GetParameter(tempSignalId + 3) as IParameter10;
                        // Only the presence of the I/O channel parameter at +3 is recorded here,
                        // as its id.
                        if (parameter != null)
                        {
                            configSignal.CurrentIoChannelId = tempSignalId + 3;
                        }

                        // Runs after CurrentIoChannelId has been set for this signal;
                        // SavePGsToConfig calls it again on the writable connector before changing
                        // anything.
                        configSignal.ReadCurrentMapping(con);

                        configPG.SignalList.Add(configSignal);

                    }

                    // A PG is added only after all of its signals have been read without an
                    // exception.
                    PgList.Add(configPG);
                }
                catch //a pg that cannot be read is skipped
                {
                    // Goes on to the next PG block; only the absence of a base id stops the scan.
                    continue;
                }
            }
        }

        /// <summary>
        /// Saves PgList in two passes inside BeginUpdate/EndUpdate. The first pass walks the
        /// existing blocks: it renames sections of PGs and signals still in the list and deletes
        /// blocks and signals beyond the list's length. It also deletes convert parameters of
        /// signals without conversion and every existing I/O channel parameter. The second pass
        /// writes each list entry to consecutive blocks, creates any missing parameters and sets
        /// the activated-PG count. variableCreator supplies unique IEC identifiers for channels
        /// whose signal has no stored mapping.
        /// </summary>
        public void SavePGsToConfig(IConnector WritableCon, UniqueVariableCreator variableCreator)
        {
            IParameterSet2 ps = WritableCon.HostParameterSet as IParameterSet2;
            if (ps == null)
                return;

            IStringTable stringTable = ps.StringTable;
            // Converts in the opposite direction to the converter in LoadPGsFromConfig, so names
            // written here decode on load.
            IConverterToIEC3 converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal) as IConverterToIEC3;
            IParameter12 parameter = null;
            IStringRef refString;
            IParameterSection3 section;

            bool bLocalDev = J1939Helper.IsLocalDevice(WritableCon.GetDeviceObject());
            
            // The same formats are used for renaming in the first pass and for creating in the
            // second, so section names such as "PG 1: PGN 65265" or "Signal 0: SPN 190" match in
            // both passes.
            string SignalheaderFormatstring = "Signal {0}: SPN {1}";
            string PgheaderFormatstring = "PG {0}: PGN {1}";

            // invalid parameters
            if (ps == null || stringTable == null)
                return;

            // BeginUpdate is called only when the set supports IParameterSet5, and the finally
            // block pairs it with EndUpdate even when an exception leaves the method.
            IParameterSet5 parameterSet5 = ps as IParameterSet5;
            if (parameterSet5 != null)
                parameterSet5.BeginUpdate();

            try
            {
                // set pg parameter
                long offlineId = _bTxPGs ? J1939Constants.FIRST_TXPG_OFFLINE_ID : J1939Constants.FIRST_RXPG_OFFLINE_ID;
                // curPG indexes PgList in step with offlineId during the first pass.
                uint curPG = 0;

                // Every signal is refreshed from the writable connector before the first pass
                // removes any channel parameter at +3; the second pass then restores channels from
                // configSignal.Mapping.
                foreach (var configPgs in PgList)
                {
                    foreach (var configSignal in configPgs.SignalList)
                    {
                        configSignal.ReadCurrentMapping(WritableCon);
                    }
                    
                }

                // The first pass covers only blocks that already exist and stops at the first
                // absent base id.
                while (offlineId <= (_bTxPGs ? J1939Constants.LAST_TXPG_OFFLINE_ID : J1939Constants.LAST_RXPG_OFFLINE_ID))
                {
                        // remove identifier of pg if exists and no pg configured --> delete
                        ConfigParameterGroup configPG = null;
                        ChannelType pgIoChannelType = 0;

                        // no pg configured --> remove pg parameter and signals parameter
                        if (!ps.Contains(offlineId))
                            break;

                        // curPG + 1 <= Count is the same test as curPG < Count. For example, with
                        // three stored blocks and two list entries, the third block gets no PG and
                        // is deleted.
                        if (curPG + 1 <= PgList.Count)
                            configPG = PgList[(int) curPG];

                        if (configPG != null)
                        {
                            parameter = ps.GetParameter(offlineId) as IParameter12;
                            section = parameter.Section as IParameterSection3;
                            if (section != null)
                            {
                                string name = string.Format(PgheaderFormatstring, curPG, configPG.uiPGN);
                                // A new string reference is created only when the section name
                                // actually changes.
                                if (!section.Name.Equals(name))
                                {
                                    refString = stringTable.CreateStringRef("", "", name);
                                    section.SetName(refString);
                                }
                            }

                            pgIoChannelType = configPG.IoChannelType(bLocalDev, _bTxPGs);
                        }


                        // A surplus PG loses its base, online and transmission parameters. Its
                        // signals are removed by the loop below, because configPG stays null
                        // there.
                        if (configPG == null)
                        {
                            ps.RemoveParameter(offlineId);

                            if (ps.Contains(offlineId + 1))
                                ps.RemoveParameter(offlineId + 1); //pgonlinedata

                            if (ps.Contains(offlineId + 2))
                                ps.RemoveParameter(offlineId + 2); //pgtransmissionsettings
                        }


                        // remove unused pg signals
                        uint curSignal = 0;
                        // Signals are matched by position, just as PGs are; any stored signal slot
                        // past the end of the PG's SignalList is deleted.
                        for (long offlineSignalId = offlineId + J1939Constants.PGSIGNAL_OFFSET;
                            offlineSignalId <= offlineId + 4095;
                            offlineSignalId += J1939Constants.SIGNAL_OFFSET)
                        {
                            // no more signals
                            ConfigSignal configSignal = null;

                            if (!ps.Contains(offlineSignalId))
                                break;

                            if (configPG != null && (curSignal + 1 <= configPG.SignalList.Count))
                                configSignal = configPG.SignalList[(int) curSignal];

                            // remove signal offline id if no signal configured
                            if (configSignal == null)
                            {
                                ps.RemoveParameter(offlineSignalId);

                                if (ps.Contains(offlineSignalId + 1))
                                    ps.RemoveParameter(offlineSignalId + 1); //onlinedata
                            }
                            else
                            {
                                parameter = ps.GetParameter(offlineSignalId) as IParameter12;
                                section = parameter.Section as IParameterSection3;
                                if (section != null)
                                {
                                    string name = string.Format(SignalheaderFormatstring, curSignal, configSignal.uiSPN);
                                    if (!section.Name.Equals(name))
                                    {
                                        refString = stringTable.CreateStringRef("", "", name);
                                        section.SetName(refString);
                                    }
                                }
                            }

                            // The second pass adds a convert parameter for every listed signal
                            // again, so for a signal with conversion off this ends with a new
                            // convert parameter whose download flag is false.
                            if (configSignal == null || !configSignal.EnableConversion)
                            {
                                if (ps.Contains(offlineSignalId + 2))
                                    ps.RemoveParameter(offlineSignalId + 2); //convert
                            }

                            // Every existing channel parameter is removed. The second pass
                            // recreates one only when the PG's channel type is not 0.
                            if (ps.Contains(offlineSignalId + 3))
                            {
                                // remove channel, it is recreated with the current settings
                                ps.RemoveParameter(offlineSignalId + 3);
                            }

                            curSignal++;
                        }


                        curPG++;

                        // Steps to the next block in the same id layout that LoadPGsFromConfig
                        // uses.
                        offlineId += J1939Constants.PG_OFFSET;
                    }

                        // add pg
                        IParameterSection2 pgSection;
                        // All PG sections in the second pass hang under a single top-level "Tx
                        // PGs" or "Rx PGs" section.
                        pgSection = ParameterHelper.GetOrCreateSection(ps, null, _bTxPGs ? "Tx PGs" : "Rx PGs");

                        string strExtName;
                        // One empty string reference is shared by every parameter description and
                        // by empty units.
                        IStringRef emptyString = stringTable.CreateStringRef("", "", "");
                        int iActivatedPGs = 0;

                        // The second pass starts again at the first id, so the PG at list index i
                        // lands at the first id plus i*PG_OFFSET.
                        offlineId = _bTxPGs ? J1939Constants.FIRST_TXPG_OFFLINE_ID : J1939Constants.FIRST_RXPG_OFFLINE_ID;
                        foreach (var configPgs in PgList)
                        {
                            // bEnabled is the download state and can differ from the user's
                            // Enabled flag. A local device keeps Enabled. For a non-local device,
                            // Tx P2P PGs and every Rx PG are turned off.
                            bool bEnabled = configPgs.Enabled;
                            if (bEnabled && !bLocalDev)
                            {
                                if (_bTxPGs)
                                {
                                    if (configPgs.Type == ParameterGroup.PGType.P2P)
                                    {
                                        // remove p2p pgs on Tx Part!
                                        bEnabled = false;
                                    }
                                }
                                else
                                {
                                    bEnabled = false;
                                }
                            }

                            // Counts PGs that will be downloaded, not PGs marked Enabled; this
                            // count is stored as "Activated PGs" at the end.
                            if (bEnabled)
                                iActivatedPGs++;

                            // A value of 0 means the PG gets no I/O channel section and no channel
                            // parameters for its signals.
                            ChannelType chnlTypePg = configPgs.IoChannelType(bLocalDev, _bTxPGs);

                            // The header uses the PG's list index, so it matches the name given in
                            // the first pass at the same position.
                            string strHeaderPG = String.Format(PgheaderFormatstring, PgList.IndexOf(configPgs),
                                configPgs.uiPGN);
                            IParameterSection2 mainSection = ParameterHelper.GetOrCreateSection(ps, pgSection, strHeaderPG);

                            string strCdsType = "";

                            // pg
                            if (ps.Contains(offlineId))
                            {
                                parameter = ps.GetParameter(offlineId) as IParameter12;
                                if (!Object.Equals(parameter.Section, mainSection))
                                    parameter.MoveToSection(mainSection);
                            }
                            else
                            {
                                refString = stringTable.CreateStringRef("", "", "PG Offline Data");
                                strCdsType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_OFFLINE_PARAMS_TYPE;
                                parameter = ps.AddParameter(offlineId, refString, emptyString, AccessRight.Read,
                                    AccessRight.Read | AccessRight.WriteOffline, ChannelType.None, strCdsType, mainSection) as IParameter12;
                            }

                            var customItems = parameter.CustomItems as ICustomItemList2;
                            int[] ids = customItems.FindCustomItems("EnablePG");
                            // The EnablePG item follows configPgs.Enabled rather than bEnabled, so
                            // the user's choice is kept even when download is turned off. Only the
                            // first matching item is removed.
                            if (ids.Length != 0 && !configPgs.Enabled)
                            {
                                customItems.RemoveAt(ids[0]);
                            }
                            else if (ids.Length == 0 && configPgs.Enabled)
                            {
                                customItems.Add("<EnablePG />", -1);
                            }

                            // Offline name and description data is never downloaded.
                            parameter.SetDownload(false);
                            parameter.SubElements[J1939Constants.PG_OFFLINE_NAME].Value = converter.GetDoubleByteString(configPgs.sName, true);
                            parameter.SubElements[J1939Constants.PG_OFFLINE_DESC].Value = converter.GetDoubleByteString(configPgs.sDescription, true);

                            // Only Rx P2P PGs use the point-to-point online layout; every other PG
                            // uses the standard one.
                            if (!_bTxPGs && configPgs.Type == ParameterGroup.PGType.P2P)
                                strCdsType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_P2PONLINE_PARAMS_TYPE;
                            else
                                strCdsType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_ONLINE_PARAMS_TYPE;

                            // When the stored online parameter has the other layout, for example
                            // after an Rx PG switched to or from P2P, it is removed and recreated
                            // with the required type.
                            bool bAdd2nd = true;
                            //pgonlinedata
                            if (ps.Contains(offlineId + 1))
                            {
                                parameter = ps.GetParameter(offlineId + 1) as IParameter12;
                                if (!Object.Equals(parameter.Section, mainSection))
                                    parameter.MoveToSection(mainSection);

                                if (!parameter.ParamType.Equals(strCdsType))
                                    ps.RemoveParameter(offlineId + 1);
                                else
                                    bAdd2nd = false;
                            }

                            if (bAdd2nd)
                            {
                                refString = stringTable.CreateStringRef("", "", "PG Online Data");
                                parameter = ps.AddParameter(offlineId + 1, refString, emptyString, AccessRight.Read,
                                    AccessRight.Read | AccessRight.WriteOffline, ChannelType.None, strCdsType, mainSection) as IParameter12;
                            }

                            // Online PG data is downloaded exactly when the PG counts as
                            // activated.
                            parameter.SetDownload(bEnabled);
                            // Numbers are written as plain decimal text, which LoadPGsFromConfig
                            // reads back with GetInteger. The source address is written only in
                            // the P2P layout.
                            if (!_bTxPGs && configPgs.Type == ParameterGroup.PGType.P2P)
                            {
                                // P2P
                                parameter.SubElements[J1939Constants.PG_P2PONLINE_PGN].Value = configPgs.uiPGN.ToString();
                                parameter.SubElements[J1939Constants.PG_P2PONLINE_LENGTH].Value = configPgs.usLength.ToString();
                                parameter.SubElements[J1939Constants.PG_P2PONLINE_SOURCEADDRESS].Value = configPgs.SourceAddress.ToString();
                            }
                            else
                            {
                                parameter.SubElements[J1939Constants.PG_ONLINE_PGN].Value = configPgs.uiPGN.ToString();
                                parameter.SubElements[J1939Constants.PG_ONLINE_LENGTH].Value = configPgs.usLength.ToString();
                            }

                            // pg transmission cfg
                            if (_bTxPGs)
                            {
                                // Transmission settings exist only for Tx PGs and are created with
                                // the PG transmission type when missing.
                                if (ps.Contains(offlineId + 2))
                                {
                                    parameter = ps.GetParameter(offlineId + 2) as IParameter12;
                                    if (!Object.Equals(parameter.Section, mainSection))
                                        parameter.MoveToSection(mainSection);
                                }
                                else
                                {
                                    refString = stringTable.CreateStringRef("", "", "PG Transmission Settings");
                                    strCdsType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.PG_TRANSMISSION_TYPE;
                                    parameter = ps.AddParameter(offlineId + 2, refString, emptyString, AccessRight.Read,
                                        AccessRight.Read | AccessRight.WriteOffline, ChannelType.None, strCdsType, mainSection) as IParameter12;
                                }

                                // Transmission settings are downloaded only for a local device
                                // with the PG activated.
                                parameter.SetDownload(bLocalDev && bEnabled);
                                parameter.SubElements[J1939Constants.PG_TRANSMISSION_PRIORITY].Value = configPgs.byPriority.ToString();
                                parameter.SubElements[J1939Constants.PG_TRANSMISSION_TRANS_MODE].Value = ((byte) configPgs.TxSettings.Mode).ToString();
                                parameter.SubElements[J1939Constants.PG_TRANSMISSION_CYCLETIMEFACTOR].Value = configPgs.TxSettings.CycleTimeFactor.ToString();
                                parameter.SubElements[J1939Constants.PG_TRANSMISSION_DEST_ADDRESS].Value = configPgs.TxSettings.Destination.ToString();
                            }

                            // signal config section
                            IParameterSection2 sectionPgChannels = null;

                            // The channel section is a top-level section named after the PG's
                            // name, not its header.
                            if (chnlTypePg != 0)
                            {
                                // get or create i/o channelsection
                                sectionPgChannels = ParameterHelper.GetOrCreateSection(ps, null, configPgs.sName);
                            }

                            // Each signal gets its own child section under a "Signals" section
                            // inside the PG section.
                            IParameterSection2 sectionNetvariables = ParameterHelper.GetOrCreateSection(ps, mainSection, "Signals");

                            // add signals
                            long offlineSignalId = offlineId + J1939Constants.PGSIGNAL_OFFSET;
                            foreach (var configSignal in configPgs.SignalList)
                            {
                                strExtName = String.Format(SignalheaderFormatstring, configPgs.SignalList.IndexOf(configSignal), configSignal.uiSPN);
                                IParameterSection2 childSection = ParameterHelper.GetOrCreateSection(ps, sectionNetvariables, strExtName, "");

                                // offline data
                                if (ps.Contains(offlineSignalId))
                                {
                                    parameter = ps.GetParameter(offlineSignalId) as IParameter12;

                                    if (!Object.Equals(parameter.Section, childSection))
                                        parameter.MoveToSection(childSection);
                                }
                                else
                                {
                                    refString = stringTable.CreateStringRef("", "", "Signal Offline Data");
                                    strCdsType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_OFFLINE_PARAMS_TYPE;

                                    parameter = ps.AddParameter(offlineSignalId, refString, emptyString, AccessRight.Read,
                                        AccessRight.Read | AccessRight.WriteOffline, ChannelType.None, strCdsType, childSection) as IParameter12;
                                }

                                // Offline signal data is never downloaded.
                                parameter.SetDownload(false);
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_SPN].Value = configSignal.uiSPN.ToString();
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_SPNNAME].Value = converter.GetDoubleByteString(configSignal.sName, true);
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_DESC].Value = converter.GetDoubleByteString(configSignal.sDescription, true);
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_UNIT].Value = converter.GetDoubleByteString(configSignal.sUnit, true);
                                // The replace call forces a dot as the decimal separator under
                                // locales that use a comma. Double.TryParse on load uses the
                                // invariant culture to match.
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_MIN].Value = configSignal.dMin.ToString().Replace(',', '.');
                                // Max uses the same dot-separator form as min above.
                                parameter.SubElements[J1939Constants.SIGNAL_OFFLINE_MAX].Value = configSignal.dMax.ToString().Replace(',', '.');

                                // online data
                                if (ps.Contains(offlineSignalId + 1))
                                {
                                    parameter = ps.GetParameter(offlineSignalId + 1) as IParameter12;

                                    if (!Object.Equals(parameter.Section, childSection))
                                        parameter.MoveToSection(childSection);
                                }
                                else
                                {
                                    refString = stringTable.CreateStringRef("", "", "Signal Online Data");
                                    strCdsType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_ONLINE_PARAMS_TYPE;

                                    parameter = ps.AddParameter(offlineSignalId + 1, refString, emptyString, AccessRight.Read,
                                        AccessRight.Read | AccessRight.WriteOffline, ChannelType.None, strCdsType, childSection) as IParameter12;
                                }
                                // Bit size and bit position are downloaded whenever the PG is
                                // activated.
                                parameter.SetDownload(bEnabled);
                                parameter.SubElements[J1939Constants.SIGNAL_ONLINE_BITSIZE].Value = configSignal.usBitSize.ToString();
                                parameter.SubElements[J1939Constants.SIGNAL_ONLINE_BITPOS].Value = configSignal.Link.BitPos.ToString();

                                // convert sub parameter
                                if (ps.Contains(offlineSignalId + 2))
                                {
                                    parameter = ps.GetParameter(offlineSignalId + 2) as IParameter12;

                                    if (!Object.Equals(parameter.Section, childSection))
                                        parameter.MoveToSection(childSection);
                                }
                                else
                                {
                                    refString = stringTable.CreateStringRef("", "", "Convert Data");
                                    strCdsType = J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.SIGNAL_CONVERT64_PARAMS_TYPE;
                                    parameter = ps.AddParameter(offlineSignalId + 2, refString, emptyString, AccessRight.Read,
                                        AccessRight.Read | AccessRight.WriteOffline, ChannelType.None, strCdsType, childSection) as IParameter12;
                                }
                                // The convert parameter is downloaded only when the PG is
                                // activated and the signal's conversion is on.
                                parameter.SetDownload(bEnabled && configSignal.EnableConversion);
                                // The scaling bits are always set on save, so LoadPGsFromConfig
                                // always reads scaling and offset back for a saved signal.
                                Byte byFlags = 3;
                                if (configSignal.bBigEndian)
                                    byFlags |= 4;

                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_FLAGS].Value = byFlags.ToString();
                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_RAWDATATYPE].Value = Convert.ToByte(configSignal.eDatatype).ToString();
                                // This mirrors the inversion on load: for a local device's Tx PGs,
                                // a scale of 2.0 is stored as 0.5. Values at or below EPSILON in
                                // magnitude are stored unchanged.
                                double dblScale = configSignal.dScaling;
                                if (bLocalDev && _bTxPGs && Math.Abs(dblScale) > J1939Constants.EPSILON)
                                    dblScale = (1.0 / dblScale);
                                // The double's bits are stored as an unsigned decimal, so negative
                                // values become large numbers; -1.0 is written as
                                // 13830554455654793216 and cast back to Int64 on load.
                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value = ((ulong) BitConverter.DoubleToInt64Bits(dblScale)).ToString();
                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_OFFSET].Value = ((ulong)BitConverter.DoubleToInt64Bits(configSignal.dOffset)).ToString();
                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_PSIGVALUE].Value = "0";
                                // Records the channel's type class next to the raw data type
                                // written above.
                                parameter.SubElements[J1939Constants.SIGNAL_CONVERT_DATATYPE].Value = Convert.ToByte(configSignal.IoChannelTypeClass).ToString();


                                // io channel parameter and info channel
                                if (chnlTypePg != 0)
                                {
                                    // The channel parameter at +3 is created with the PG's channel
                                    // type and the signal's I/O data type, inside the PG's
                                    // top-level channel section.
                                    if (ps.Contains(offlineSignalId + 3))
                                    {
                                        parameter = ps.GetParameter(offlineSignalId + 3) as IParameter12;
                                    }
                                    else
                                    {
                                        refString = stringTable.CreateStringRef("", "", configSignal.sName);

                                        parameter = ps.AddParameter(offlineSignalId + 3, refString, emptyString, AccessRight.Read,
                                            AccessRight.Read | AccessRight.WriteOffline, chnlTypePg, configSignal.IoChannelDataType, sectionPgChannels) as IParameter12;
                                    }

                                    // unit
                                    string unit = string.Empty;
                                    if (configSignal.EnableConversion)
                                        unit = configSignal.sUnit;

                                    if (!unit.Equals(parameter.Unit))
                                    {
                                        if (string.IsNullOrEmpty(unit))
                                            refString = emptyString;
                                        else
                                            refString = stringTable.CreateStringRef("", "", unit);

                                        parameter.SetUnit(refString);
                                    }

                                    // create variable name and send to mappingsmanager
                                    if (configSignal.Mapping != null)
                                    {
                                        configSignal.Mapping.RestoreMappings(parameter);
                                    }
                                    else
                                    {
                                        string mapping = J1939Helper.BuildIecIdentifier(configSignal.sName);
                                        mapping = variableCreator.CreateUniqueIdentifier(mapping);
                                        parameter.IoMapping.VariableMappings.AddMapping(mapping, true);
                                    }

                                    // Keeps the signal's channel id in step with the parameter
                                    // just written, as LoadPGsFromConfig does.
                                    configSignal.CurrentIoChannelId = offlineSignalId + 3;
                                }

                                offlineSignalId += J1939Constants.SIGNAL_OFFSET;
                            }

                            // Moves to the next block, so PG list positions and parameter ids stay
                            // in step.
                            offlineId += J1939Constants.PG_OFFSET;
                        }

                        // set actualPGsCount
                        if (ps.Contains(_bTxPGs ? J1939Constants.NUMBER_OF_TXPGs_ID : J1939Constants.NUMBER_OF_RXPGs_ID))
                        {
                            parameter = ps.GetParameter(_bTxPGs ? J1939Constants.NUMBER_OF_TXPGs_ID : J1939Constants.NUMBER_OF_RXPGs_ID) as IParameter12;
                        }
                        else
                        {
                            refString = stringTable.CreateStringRef("", "", "Activated PGs");
                            parameter = ps.AddParameter(_bTxPGs ? J1939Constants.NUMBER_OF_TXPGs_ID : J1939Constants.NUMBER_OF_RXPGs_ID, refString, emptyString, AccessRight.Read,
                                AccessRight.Read, ChannelType.None, "std:UDINT", pgSection) as IParameter12;
                        }
                        parameter.Value = iActivatedPGs.ToString();
                        parameter.SetDownload(true);
                    
                
            }
            finally
            {
                if (parameterSet5 != null)
                    parameterSet5.EndUpdate();
            }
        }

        /// <summary>
        /// When the local-device state changes, inverts every stored Tx scaling in place, so the
        /// stored value follows the reciprocal rule that load and save use for local Tx PGs. Rx PGs
        /// are left alone. Calling it twice gives back the original values. PgList is not changed,
        /// so groups already loaded keep the scaling they were read with.
        /// </summary>
        public void OnLocalDeviceChanged(IConnector WritableCon)
        {
            if(!_bTxPGs)
                return;

            IParameterSet2 ps = WritableCon.HostParameterSet as IParameterSet2;
            long offlineId = J1939Constants.FIRST_TXPG_OFFLINE_ID;

            if (ps == null)
                return;

            // change datatype of txpgs AND ONLY TXPGS!!!
            for (
                long tempPGId1 = offlineId;
                tempPGId1 <=
                (J1939Constants.LAST_TXPG_OFFLINE_ID);
                tempPGId1 += J1939Constants.PG_OFFSET)
            {
                // A return here, not a break, ends the whole method at the first absent Tx PG
                // block.
                if (!ps.Contains(tempPGId1))
                    return;

                // Read pg signals
                for (long tempSignalId = tempPGId1 + J1939Constants.PGSIGNAL_OFFSET;
                        tempSignalId <= tempPGId1 + 4095;
                        tempSignalId += J1939Constants.SIGNAL_OFFSET)
                {
                    if (!ps.Contains(tempSignalId))
                        break;

                    // Only signals that have a convert parameter are changed. Scaling is decoded
                    // from its bit pattern, inverted and encoded again in the same unsigned
                    // decimal form that SavePGsToConfig writes.
                    if (ps.Contains(tempSignalId + 2))
                    {
                        var param = ps.GetParameter(tempSignalId + 2);
                        ulong uiScale;

                        ulong.TryParse(param.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value, out uiScale);

                        var dblScale = BitConverter.Int64BitsToDouble((Int64) uiScale);

                        dblScale = (1.0/dblScale);

                        param.SubElements[J1939Constants.SIGNAL_CONVERT_SCALING].Value = ((ulong)BitConverter.DoubleToInt64Bits(dblScale)).ToString();
                    }
                }
            }
        }

    }
}
