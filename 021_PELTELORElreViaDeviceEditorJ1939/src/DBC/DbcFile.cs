/*
 * Reads a DBC file into J1939 parameter groups, signals and ECUs. Parse first runs the line-level
 * element parsers over the file, and each parser fills its own tables. Only if that succeeds does
 * it build parameter groups from the parsed messages, indexing them by sender name, receiver
 * address and receiver name. It then builds ECUs from those indexes and wires point-to-point
 * groups between senders and receivers. ParameterGroups and Signals are built lazily from the
 * sender index and cached, so they return null until a parse has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using ParameterGroup = PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer.ParameterGroup;
using Signal = PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer.Signal;
using J1939Datatype = PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer.J1939Datatype;
using PELTELOR.ElreVia.DeviceEditorJ1939.Extensions;


namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC
{
    public class DbcFile
    {
        /// <summary>
        /// Field initializers run before this body, so all six parsers already exist here. The list
        /// order is the initial order in which each line is offered to them, and Parse reorders it
        /// as lines match.
        /// </summary>
        public DbcFile(string filePath)
        {
            _elementParsers = new List<IDbcElementParser>
            {
                _ecuParser, _messageParser, _senderParser, _commentParser, _attributeParser,
                _extendedValueTypeParser
            };

            FilePath = filePath;
        }

        public string FilePath { get; }

        /// <summary>
        /// Null until a successful Parse has run LoadEcus. After that it returns a new list of the
        /// ECUs keyed by name, so adding to or removing from the list leaves the ECU table
        /// unchanged.
        /// </summary>
        public List<Ecu> GetEcus()
        {
            return _ecus?.Values.ToList();
        }

        /// <summary>
        /// Null until a parse has succeeded. The first read after that builds the PGN-keyed map
        /// from the sender index and caches it.
        /// </summary>
        public Dictionary<uint, ParameterGroup> ParameterGroups
        {
            get
            {
                if (_parameterGroups == null && _fileParsed)
                {
                    _parameterGroups = GetParameterGroups();
                }

                return _parameterGroups;
            }
        }

        /// <summary>
        /// Merges the per-sender lists into one entry per PGN. Groups sent by Vector__XXX go in
        /// first, and among them a later group with the same PGN replaces an earlier one. Groups of
        /// real senders are added only for PGNs still missing, so a Vector__XXX group is never
        /// replaced, and between real senders the one enumerated first wins.
        /// </summary>
        private Dictionary<uint, ParameterGroup> GetParameterGroups()
        {
            var parameterGroups = new Dictionary<uint, ParameterGroup>();
            const string VectorXXX = "Vector__XXX";

            // Vector__XXX does not exist as physical ECU. Message with Vector__XXX sender must be added trying all possible sources.
            if (_parameterGroupsBySenderName.TryGetValue(VectorXXX, out var pgs))
            {

                foreach (var g in pgs)
                {

                    parameterGroups[g.uiPGN] = g;

                }

            }

            foreach (var s in _parameterGroupsBySenderName.Keys.Where(sender => sender != VectorXXX))
            {

                pgs = _parameterGroupsBySenderName[s];

                foreach (var pg in pgs.Where(pg => !parameterGroups.ContainsKey(pg.uiPGN)))
                {

                    parameterGroups.Add(pg.uiPGN, pg);

                }

            }

            return parameterGroups;
        }

        /// <summary>
        /// Flattens the signal lists of every group in ParameterGroups and appends the
        /// unlinked-signal message's signals, which no index contains. It is built once after a
        /// successful parse and then cached.
        /// </summary>
        public List<Signal> Signals
        {
            get
            {
                if (_signals == null && _fileParsed)
                {
                    _signals = new List<Signal>();

                    var parameterGroups = ParameterGroups.Select(pair => pair.Value).Select(pg => pg.SignalList);
                    foreach (var list in parameterGroups)
                    {
                        list.ToList().ForEach(signal => { _signals.Add(signal); });
                    }

                    if (_vectorIndependentSigMessage != null)
                    {
                        _signals.AddRange(_vectorIndependentSigMessage.SignalList);
                    }
                }

                return _signals;
            }
        }

        /// <summary>
        /// Never null. When no unlinked-signal message was found, each read returns a new empty
        /// list, so anything added to it is lost.
        /// </summary>
        public List<Signal> UnlinkedSignals => _vectorIndependentSigMessage?.SignalList ?? new List<Signal>();

        /// <summary>
        /// Order matters: LoadParameterGroups fills the sender and receiver indexes that LoadEcus
        /// reads. Both run only when the file exists, no line threw, and at least one line was
        /// recognized.
        /// </summary>
        public bool Parse(ErrorReporter reporter)
        {
            bool success = ParseFile(reporter);

            if (success)
            {
                LoadParameterGroups(reporter);
                LoadEcus(reporter);
            }

            return success;
        }

        /// <summary>
        /// Fresh dictionaries are created on every load so that groups from an earlier parse do not
        /// mix in.
        /// </summary>
        private void LoadParameterGroups(ErrorReporter reporter)
        {
            _parameterGroupsBySenderName = new Dictionary<string, List<ParameterGroup>>();
            _parameterGroupsByReceiverAddress = new Dictionary<ushort, List<ParameterGroup>>();
            _parameterGroupsByReceiverName = new Dictionary<string, List<ParameterGroup>>();
            _p2pDestinationAddress = new Dictionary<ParameterGroup, ushort>();

            foreach (var message in _messageParser.Messages)
            {
                CreateParameterGroup(message, reporter);
            }
        }

        private void CreateParameterGroup(DbcMessage message, ErrorReporter reporter)
        {
            // DBC marks 29-bit extended identifiers with bit 31. Standard 11-bit messages carry no
            // J1939 PGN and are dropped here without a warning.
            if ((message.Id & 0x8000_0000) == 0) return;

            ushort receiverAddress = 0;

            // The 18 PGN bits sit above the 8-bit source address. Example: Id 0x98FEF100 gives
            // 0x98FEF1 & 0x3FFFF = 0xFEF1.
            PGN pgn = new PGN
            {
                uiPgn = (message.Id >> 8) & 0x3FFFF
            };

            // In a point-to-point PGN the PDU-specific byte is the destination, not part of the
            // group identity. It is kept as receiverAddress and cleared, so a P2P value 0xEF21
            // becomes PGN 0xEF00 with receiver 0x21.
            if (pgn.Type == ParameterGroup.PGType.P2P)
            {
                receiverAddress = pgn.PDUSpecific;
                pgn.PDUSpecific = 0;
            }

            // Priority is identifier bits 26 to 28. For 0x98FEF100, shifting right by 26 gives
            // 0x26, and masking with 7 gives 6.
            ParameterGroup pg = new ParameterGroup
            {
                sName = message.Name,
                SignalList = new List<Signal>(),
                uiPGN = pgn.uiPgn,
                byPriority = (byte)((message.Id >> 26) & 7),
                usLength = (ushort)message.Length
            };

            if (pgn.Type == ParameterGroup.PGType.P2P)
            {
                // Keyed by the group object itself, so CreateEcu can look up the destination for
                // exactly this instance.
                _p2pDestinationAddress[pg] = receiverAddress;
            }

            // messageComment stays null when the message has no comment and is passed on as null;
            // CreateSignal handles that through null-conditional access.
            if (_commentParser.MessageComments.TryGetValue(message.Id, out MessageComment messageComment))
            {
                pg.sDescription = messageComment.Comment;
            }

            pg.sDescription ??= string.Empty;

            // Both lookups may leave null, which CreateSignal also handles.
            _extendedValueTypeParser.ExtendedValueTypes.TryGetValue(message.Id,
                out var valueTypes);

            _attributeParser.MessageAttributes.TryGetValue(message.Id, out var messageAttributes);

            // Only signals of the first multiplexor layout become J1939 signals. The rest are
            // counted here and reported below in one warning per message.
            var firstMultiplexorLayout = message.GetFirstMultiplexorLayout();

            var skipped = message.Signals.Count - firstMultiplexorLayout.Count;

            foreach (var dbcSignal in firstMultiplexorLayout)
            {
                var signal = CreateSignal(dbcSignal, messageComment, valueTypes, messageAttributes, pg);

                pg.SignalList.Add(signal);
            }

            // Sorting by start bit gives the signal list in layout order, whatever the order in
            // the file.
            pg.SignalList.Sort((left, right) => left.Link.BitPos.CompareTo(right.Link.BitPos));

            if (skipped > 0)
            {
                reporter?.AddLogMessage(Severity.Warning, -1,
                    string.Format(DbcErrorStrings.MultiplexorSignalSkipped, message.Name, skipped));
            }

            // This container only feeds UnlinkedSignals and Signals. A later message with the same
            // name is dropped, and neither one enters any sender or receiver index.
            if (pg.sName.Equals("VECTOR__INDEPENDENT_SIG_MSG"))
            {
                if (_vectorIndependentSigMessage == null)
                {
                    _vectorIndependentSigMessage = pg;
                }

                return;
            }

            UpdateSenderReceiverEcus(message, pg, receiverAddress);
        }

        /// <summary>
        /// Fills the three lookup tables that CreateEcu reads. Senders come from the sender
        /// parser's entry for this identifier plus the message's own sender, added only if not
        /// already listed. The same group object is appended to each sender's list.
        /// </summary>
        private void UpdateSenderReceiverEcus(DbcMessage message, ParameterGroup pg, ushort receiverAddress)
        {
            if (!_senderParser.Sender.TryGetValue(message.Id, out var senders))
            {
                senders = new List<string>();
            }

            if (!senders.Contains(message.Sender))
            {
                senders.Add(message.Sender);
            }

            foreach (var sender in senders)
            {
                if (!_parameterGroupsBySenderName.TryGetValue(sender, out _))
                {
                    _parameterGroupsBySenderName[sender] = new List<ParameterGroup>();
                }

                _parameterGroupsBySenderName[sender].Add(pg);
            }

            if (pg.Type != ParameterGroup.PGType.P2P)
            {
                return;
            }

            // Addresses 254 and above are not indexed. Because CreateEcu falls back to 254 when
            // the station address is missing, such ECUs find no groups by address and rely on the
            // name index.
            if (receiverAddress < 254)
            {
                if (!_parameterGroupsByReceiverAddress.TryGetValue(receiverAddress, out _))
                {
                    _parameterGroupsByReceiverAddress[receiverAddress] = new List<ParameterGroup>();
                }

                _parameterGroupsByReceiverAddress[receiverAddress].Add(pg);
            }

            // Receivers are gathered from every signal of the message, including multiplexed ones
            // that were not converted. Vector__XXX is excluded. The sequence may repeat a name,
            // and the Contains check below keeps each group once per receiver.
            var distinctReceivers =
                message.Signals.Where(dbcSignal => dbcSignal.Receiver != null)
                    .SelectMany(dbcSignal => dbcSignal.Receiver, (dbcSignal, receiver) => new { dbcSignal, receiver })
                    .Where(c => !c.receiver.Equals("Vector__XXX"))
                    .Select(c => c.receiver);

            foreach (var recv in distinctReceivers)
            {
                if (!_parameterGroupsByReceiverName.TryGetValue(recv, out List<ParameterGroup> _pgs))
                {
                    _pgs = new List<ParameterGroup>();
                    _parameterGroupsByReceiverName[recv] = _pgs;
                }

                if (!_pgs.Contains(pg))
                {
                    _pgs.Add(pg);
                }
            }
        }

        /// <summary>
        /// Maps a DBC signal onto a J1939 signal. The data type starts as signed or unsigned from
        /// the sign flag; an extended value type of Float or Double overrides it, and any other
        /// value keeps it. A missing unit or description becomes an empty string, and a missing SPN
        /// leaves uiSPN unset.
        /// </summary>
        private static Signal CreateSignal(DbcSignal dbcSignal, MessageComment messageComment,
            Dictionary<string, ExtendedValueTypeParser.ExtendedValueType> valueTypes,
            Attributes.MessageAttributes messageAttributes, ParameterGroup pg)
        {

            Signal signal = new Signal
            {
                sName = dbcSignal.Name,

                bBigEndian = dbcSignal.Order == ByteOrder.Motorola,

                dMax = dbcSignal.Max,

                dMin = dbcSignal.Min,

                dOffset = dbcSignal.Offset,

                dScaling = dbcSignal.Factor,

                usBitSize = dbcSignal.Length,

                eDatatype = dbcSignal.Signed ? J1939Datatype.SIGNED : J1939Datatype.UNSIGNED,

                sUnit = dbcSignal.Unit ?? string.Empty
            };

            var description = String.Empty;

            if (messageComment?.SignalComments?.TryGetValue(dbcSignal.Name, out description) == true)
            {
                signal.sDescription = description;
            }

            signal.sDescription ??= string.Empty;

            var extendedValueType = ExtendedValueTypeParser.ExtendedValueType.SignedOrUnsigned;

            if (valueTypes?.TryGetValue(dbcSignal.Name, out extendedValueType) == true)
            {
                switch (extendedValueType)
                {
                    case ExtendedValueTypeParser.ExtendedValueType.Float:

                        signal.eDatatype = J1939Datatype.FLOAT;

                        break;

                    case ExtendedValueTypeParser.ExtendedValueType.Double:

                        signal.eDatatype = J1939Datatype.DOUBLE;

                        break;
                }
            }

            Attributes.SignalAttributes signalAttributes = null;

            if (messageAttributes?.Signals?.TryGetValue(dbcSignal.Name, out signalAttributes) == true)
            {
                if (signalAttributes.SPN.HasValue)
                {
                    signal.uiSPN = signalAttributes.SPN.Value;
                }

            }

            // Links the signal to its group's PGN, with any P2P destination already cleared, and
            // to its start bit, which is also the sort key in CreateParameterGroup.
            signal.Link = new Signal.PGLink
            {
                Pgn = pg.uiPGN,

                BitPos = dbcSignal.StartBit
            };

            // Removes a two-digit hex suffix of the switch value from a multiplexed signal's name,
            // ignoring case and cutting at the last underscore. For example, "Temp_0A" with switch
            // value 10 becomes "Temp".
            if (dbcSignal.IsMultiplexedSignal &&
                dbcSignal.Name.EndsWith($"_{dbcSignal.MultiplexerSwitchValue:X2}",
                    StringComparison.InvariantCultureIgnoreCase))
            {
                signal.sName = dbcSignal.Name.Remove(dbcSignal.Name.LastIndexOf("_", StringComparison.Ordinal));
            }

            return signal;
        }

        /// <summary>
        /// A first pass builds every ECU and records which ECU sends each P2P group and which P2P
        /// groups each ECU receives. The second pass adds a receive entry only where a sending ECU
        /// is known, using that ECU's preferred address as the source. If several ECUs send the
        /// same group, the one processed last supplies the address. Stack-managed groups are
        /// stripped last.
        /// </summary>
        private void LoadEcus(ErrorReporter reporter)
        {
            Dictionary<ParameterGroup, Ecu> p2pSender = new Dictionary<ParameterGroup, Ecu>();
            Dictionary<Ecu, List<ParameterGroup>> p2pReceiver = new Dictionary<Ecu, List<ParameterGroup>>();

            _ecus = new Dictionary<string, Ecu>();

            foreach (var pg in _ecuParser.Ecus)
            {
                CreateEcu(pg, p2pSender, p2pReceiver);
            }

            foreach (var pair in p2pReceiver)
            {
                Ecu recvEcu = pair.Key;
                foreach (var pg in pair.Value)
                {
                    if (!p2pSender.TryGetValue(pg, out var sendEcu)) continue;

                    ConfigParameterGroup cpg =
                        new ConfigParameterGroup(false, pg) { SourceAddress = sendEcu.PreferredAddress };

                    recvEcu.RxP2PParameterGroups.Add(cpg);
                }
            }

            RemoveStackSpecificParameterGroups(reporter);
        }

        /// <summary>
        /// Builds one ECU and records its P2P relations in the two shared maps. Each group it sends
        /// is wrapped as a transmit entry, and a P2P group takes its destination from
        /// _p2pDestinationAddress. The receive set is the union of groups addressed to its
        /// preferred address and groups that name it as receiver.
        /// </summary>
        private void CreateEcu(string ecuName, Dictionary<ParameterGroup, Ecu> p2pSender, Dictionary<Ecu, List<ParameterGroup>> p2pReceiver)
        {
            Ecu ecu = new Ecu();

            ecu.Name = ecuName;
            _commentParser.EcuComments.TryGetValue(ecuName, out var ecuComment);
            ecu.Description = ecuComment;
            ecu.Description ??= string.Empty;

            if (_attributeParser.EcuAttributes.TryGetValue(ecuName, out var ecuAttribute))
            {

                ecu.EcuName = ecuAttribute.EcuName;
                // A missing station address falls back to 254. With no attribute entry at all, the
                // address keeps the value Ecu starts with.
                ecu.PreferredAddress = ecuAttribute.StationAddress ?? 254;

            }

            var noP2PReceiverAddressList = new List<ConfigParameterGroup>();

            if (_parameterGroupsBySenderName.TryGetValue(ecuName, out var pgs))
            {

                ecu.TxParameterGroups.AddRange(pgs.Select(pg =>
                {
                    var cpg = new ConfigParameterGroup(true, pg);

                    if (cpg.Type != ParameterGroup.PGType.P2P)
                    {
                        return cpg;
                    }

                    if (_p2pDestinationAddress.TryGetValue(pg, out ushort destination))
                    {
                        cpg.TxSettings.Destination = (byte)destination;
                    }
                    else
                    {
                        noP2PReceiverAddressList.Add(cpg);
                    }

                    return cpg;
                }));

            }

            // P2P entries without a recorded destination are dropped again, so none remains in the
            // transmit list. They are still registered in p2pSender below.
            noP2PReceiverAddressList.ForEach(pg =>
            {
                ecu.TxParameterGroups.Remove(pg);
            });

            pgs?.ForEach(pg =>
            {
                if (pg.Type == ParameterGroup.PGType.P2P)
                {
                    p2pSender[pg] = ecu;
                }
            });

            var p2pPgs = new List<ParameterGroup>();

            if (!_parameterGroupsByReceiverAddress.TryGetValue(ecu.PreferredAddress, out var byAddress))
            {
                byAddress = new List<ParameterGroup>();
            }

            if (!_parameterGroupsByReceiverName.TryGetValue(ecuName, out var byName))
            {
                byName = new List<ParameterGroup>();
            }

            p2pPgs.AddRange(byAddress);
            p2pPgs.AddRange(byName);

            // A group reached both by address and by name appears only once.
            p2pPgs = p2pPgs.Distinct().ToList();

            p2pReceiver[ecu] = p2pPgs;

            _ecus[ecuName] = ecu;
        }

        /// <summary>
        /// FindAll returns separate lists, so the ECU lists can change while those lists are
        /// walked. Each removed group is logged as a warning, and DM1 and DM2 groups get their own
        /// message text.
        /// </summary>
        private void RemoveStackSpecificParameterGroups(ErrorReporter reporter)
        {
            foreach (var ecu in GetEcus())
            {
                var stackSpecificTxParameterGroups = ecu.TxParameterGroups.FindAll(pg => pg.IsPgManagedByCommunicationStack());

                var stackSpecificRxParameterGroups = ecu.RxP2PParameterGroups.FindAll(pg => pg.IsPgManagedByCommunicationStack());

                stackSpecificTxParameterGroups.ForEach(pg =>
                {
                    if (pg.IsDM1Message() || pg.IsDM2Message())
                    {
                        reporter?.AddLogMessage(Severity.Warning, -1, string.Format(DbcErrorStrings.DmMessageSkipped, ecu.Name, pg.sName + " (" + pg.sDescription + ")"));
                    }
                    else
                    {
                        reporter?.AddLogMessage(Severity.Warning, -1, string.Format(DbcErrorStrings.StackSpecificPgSkipped, ecu.Name, pg.sName + " (" + pg.sDescription + ")"));
                    }
                    ecu.TxParameterGroups.Remove(pg);
                });

                stackSpecificRxParameterGroups.ForEach(pg =>
                {
                    if (pg.IsDM1Message() || pg.IsDM2Message())
                    {
                        reporter?.AddLogMessage(Severity.Warning, -1, string.Format(DbcErrorStrings.DmMessageSkipped, ecu.Name, pg.sName + " (" + pg.sDescription + ")"));
                    }
                    else
                    {
                        reporter?.AddLogMessage(Severity.Warning, -1, string.Format(DbcErrorStrings.StackSpecificPgSkipped, ecu.Name, pg.sName + " (" + pg.sDescription + ")"));
                    }
                    ecu.RxP2PParameterGroups.Remove(pg);
                });
            }
        }

        /// <summary>
        /// Clears every parser first so a repeated parse starts empty. A missing file leaves
        /// success false. Otherwise lines are consumed to the end, and result turns true once any
        /// line is recognized. Both must hold, so an existing file with no recognized element, or
        /// with any exception, fails.
        /// </summary>
        private bool ParseFile(ErrorReporter reporter)
        {
            var success = false;

            var result = false;

            foreach (var elementParser in _elementParsers)
            {
                elementParser.Clear();
            }

            if (AuthFile.Exists(FilePath))
            {
                success = true;

                using var reader = new PeekLineStreamReader(FilePath, true);

                while (!reader.EndOfStream)
                {
                    result = Parse(reporter, reader, ref success) || result;
                }
            }

            _fileParsed = success & result;

            return _fileParsed;
        }

        /// <summary>
        /// Handles one element starting at the current line. The line is only peeked, so the
        /// matching parser can read it, plus any continuation lines, itself.
        /// </summary>
        private bool Parse(ErrorReporter reporter, PeekLineStreamReader sr, ref bool success)
        {
            var result = false;

            var line = sr.PeekLine();

            var lineCount = sr.CurrentLine;

            if (!string.IsNullOrWhiteSpace(line))
            {
                try
                {
                    IDbcElementParser parser = null;

                    // The first parser that accepts the line wins, so the list order decides which
                    // parser sees an ambiguous line first.
                    foreach (var elementParser in _elementParsers)
                    {
                        if (elementParser.Parse(sr, reporter))
                        {
                            result = true;
                            parser = elementParser;
                            break;
                        }
                    }

                    // Swaps the successful parser to the front so that a run of similar elements
                    // is usually matched on the first try. Example: if the parser at index 3
                    // matches, it trades places with the one at index 0.
                    if ((parser != null) && (_elementParsers[0] != parser))
                    {
                        _elementParsers[_elementParsers.IndexOf(parser)] = _elementParsers[0];

                        _elementParsers[0] = parser;
                    }
                }
                catch (Exception e)
                {
                    // Logs the exception with the line reached and marks the whole parse as
                    // failed, but the outer loop still continues with the following lines.
                    reporter?.AddLogMessage(Severity.Error, sr.CurrentLine, e.Message);

                    success = false;
                }
            }

            // If nothing consumed the line (blank, unrecognized, or failed before reading), it is
            // skipped here. Without this, the outer loop would peek the same line forever.
            if (lineCount == sr.CurrentLine)
            {
                sr.ReadLine();
            }

            return result;
        }

        private readonly List<IDbcElementParser> _elementParsers;

        private readonly AttributeParser _attributeParser = new AttributeParser();

        private readonly CommentParser _commentParser = new CommentParser();

        private readonly EcuParser _ecuParser = new EcuParser();

        private readonly ExtendedValueTypeParser _extendedValueTypeParser = new ExtendedValueTypeParser();

        private readonly MessageParser _messageParser = new MessageParser();

        private readonly SenderParser _senderParser = new SenderParser();

        /// <summary>
        /// ECUs keyed by node name; null until LoadEcus has run.
        /// </summary>
        private Dictionary<string, Ecu> _ecus;

        /// <summary>
        /// Set by ParseFile; it gates the lazy builds of ParameterGroups and Signals.
        /// </summary>
        private bool _fileParsed;

        /// <summary>
        /// Destination address for each P2P group object, taken from the identifier before the
        /// PDU-specific byte was cleared.
        /// </summary>
        private Dictionary<ParameterGroup, ushort> _p2pDestinationAddress;

        private Dictionary<uint, ParameterGroup> _parameterGroups;

        private Dictionary<ushort, List<ParameterGroup>> _parameterGroupsByReceiverAddress;

        private Dictionary<string, List<ParameterGroup>> _parameterGroupsByReceiverName;

        private Dictionary<string, List<ParameterGroup>> _parameterGroupsBySenderName;

        private List<Signal> _signals;

        /// <summary>
        /// The first group named VECTOR__INDEPENDENT_SIG_MSG; the source of UnlinkedSignals.
        /// </summary>
        private ParameterGroup _vectorIndependentSigMessage;
    }
}
