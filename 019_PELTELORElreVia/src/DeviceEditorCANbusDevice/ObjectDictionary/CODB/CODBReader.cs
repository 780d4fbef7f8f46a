/*
 * Reads CODB profile files, which are CSV files with one object or sub object per row, into
 * CODBEntries keyed by object index. Rows with at least 23 fields become CODBEntry values; shorter
 * rows are "$destination=source" assignments that make the destination index a copy of the source
 * object. Assignments wait in ObjectAssignment until a sub entry for the destination appears or
 * ResolveObjectAssignments applies them in bulk. ReadCODBFile runs ResolveObjectAssignments first,
 * so assignments left from an earlier file are applied before new rows are read. Clear drops
 * everything.
 */
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB.CSVReader;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB
{
    public class CODBReader
    {
        public LDictionary<uint, CODBEntry> CODBEntries { get; private set; }
        /// <summary>
        /// Pending assignments, mapping destination index to source index; an assignment is removed
        /// once applied.
        /// </summary>
        public LDictionary<uint, uint> ObjectAssignment { get; private set; }

        public CODBReader()
        {
            this.Clear();
        }

        public void Clear()
        {
            this.CODBEntries = new LDictionary<uint, CODBEntry>();
            this.ObjectAssignment = new LDictionary<uint, uint>();
        }

        /// <summary>
        /// Returns true when at least one row could not be parsed or stored. Such rows are skipped,
        /// and reading goes on with the next one.
        /// </summary>
        public bool ReadCODBFile(string stFilePath)
        {
            bool bError = false;
            this.ResolveObjectAssignments();

            using (var reader = new CsvReader(stFilePath))
            {
                reader.TrimColumns = true;

                while (reader.ReadNextRecord())
                {
                    try
                    {
                        // A row with fewer than 23 fields is taken as an assignment line.
                        if (reader.FieldCount >= 23)
                        {
                            var uiEntry = this.ReadLine(reader);
                            CODBEntry uiEntrydb = null;

                            if (this.CODBEntries.TryGetValue(uiEntry.uiIndex, out uiEntrydb))
                            {
                                // A main object row replaces the stored entry, and with it any sub
                                // entries already attached to that entry.
                                if (uiEntry.iSubIndex == -1)
                                {
                                    this.CODBEntries[uiEntry.uiIndex] = uiEntry;
                                }
                                else
                                {
                                    CODBEntry entry = null;
                                    // A later row for the same sub index replaces the earlier one.
                                    if (uiEntrydb.lChilds.TryGetValue((uint)uiEntry.iSubIndex, out entry))
                                    {
                                        uiEntrydb.lChilds[(uint)uiEntry.iSubIndex] = uiEntry;
                                    }
                                    else
                                    {
                                        uiEntrydb.lChilds.Add((uint)uiEntry.iSubIndex, uiEntry);
                                    }
                                }
                            }
                            else
                            {
                                // When no main object is stored, a main row is added. A sub row is
                                // kept only when a pending assignment names an existing source
                                // object.
                                if (uiEntry.iSubIndex == -1)
                                {
                                    this.CODBEntries.Add(uiEntry.uiIndex, uiEntry);
                                }
                                else if (this.ObjectAssignment.ContainsKey(uiEntry.uiIndex) && CODBEntries.TryGetValue(this.ObjectAssignment[uiEntry.uiIndex], out uiEntrydb))
                                {
                                    // The source object is copied and moved to the new index,
                                    // which also retargets its sub entries. The row's sub entry is
                                    // then set over the copied one, and the assignment is removed
                                    // so that ResolveObjectAssignments does not add the index
                                    // again. A sub row with neither a main object nor an
                                    // assignment is dropped.
                                    var cb = (CODBEntry)uiEntrydb.Clone();
                                    cb.uiIndex = uiEntry.uiIndex;

                                    if (cb.lChilds.ContainsKey((uint)uiEntry.iSubIndex))
                                    {
                                        cb.lChilds[(uint)uiEntry.iSubIndex] = uiEntry;
                                    }
                                    else
                                    {
                                        cb.lChilds.Add((uint)uiEntry.iSubIndex, uiEntry);
                                    }

                                    CODBEntries.Add(uiEntry.uiIndex, cb);
                                    this.ObjectAssignment.Remove(uiEntry.uiIndex);
                                }
                            }

                        }
                        else
                        {
                            // ReadObjectAssignment throws for a row that does not start with '$',
                            // and the catch turns that into the error flag.
                            var entry = this.ReadObjectAssignment(reader);

                            // The first assignment for a destination wins; later ones are ignored.
                            if (!this.ObjectAssignment.ContainsKey(entry.uiDestinationIndex))
                            {
                                this.ObjectAssignment.Add(entry.uiDestinationIndex, entry.uiSourceIndex);
                            }
                        }
                    }
                    catch
                    {
                        bError = true;
                    }
                }
            }

            return bError;
        }

        /// <summary>
        /// Copies each pending assignment's source object to its destination index. If the source
        /// is missing or the destination already exists, the lookup or Add throws and that
        /// assignment is skipped. All pending assignments are cleared afterwards either way.
        /// </summary>
        public void ResolveObjectAssignments()
        {
            foreach (var item in this.ObjectAssignment)
            {
                try
                {
                    var e = (CODBEntry)this.CODBEntries[item.Value].Clone();
                    e.uiIndex = item.Key;
                    this.CODBEntries.Add(e.uiIndex, e);
                }
                catch { }
            }
            this.ObjectAssignment.Clear();
        }

        /// <summary>
        /// Maps the first 23 fields to an entry in fixed column order; any parse failure throws up
        /// to ReadCODBFile.
        /// </summary>
        private CODBEntry ReadLine(CsvReader reader)
        {
            var entry = new CODBEntry();

            for (int i = 0; i < 23; i++)
            {
                string value = reader.Fields[i];

                switch (i)
                {
                    case 0:
                        // The index is hexadecimal and must fit in 16 bits; for example, "1018"
                        // becomes 0x1018, and larger values throw.
                        entry.uiIndex = Convert.ToUInt16(value, 16);
                        break;
                    case 1:
                        // An empty sub index leaves the value at -1, marking a main object;
                        // otherwise the field is read as a hex byte from 00 to FF.
                        if (!string.IsNullOrWhiteSpace(value))
                            entry.iSubIndex = Convert.ToByte(value, 16);
                        break;
                    case 2:
                        entry.stParameterName = value;
                        break;
                    case 3:
                        // The object kind is matched case-sensitively, and any other text throws.
                        if (value.Equals("mandatory"))
                            entry.eObjectKind = ObjectKind.MANDATORY;
                        else if (value.Equals("optional"))
                            entry.eObjectKind = ObjectKind.OPTIONAL;
                        else if (value.Equals("conditional"))
                            entry.eObjectKind = ObjectKind.CONDITIONAL;
                        else
                            throw new InvalidOperationException("Invalid Object kind!");
                        break;
                    case 4:
                        entry.stUnit = value;
                        break;
                    case 5:
                        entry.stObjectType = value;
                        break;
                    case 6:
                        entry.eObjectTypeAttribute = ValueAttributeExtension.ParseString(value);
                        break;
                    case 7:
                        entry.stDataType = value;
                        break;
                    case 8:
                        entry.eDataTypeAttribute = ValueAttributeExtension.ParseString(value);
                        break;
                    case 9:
                        entry.stAccessType = value;
                        break;
                    case 10:
                        entry.eAccessTypeAttribute = ValueAttributeExtension.ParseString(value);
                        break;
                    case 11:
                        entry.stMinElements = value;
                        break;
                    case 12:
                        entry.eMinElementsAttribute = ValueAttributeExtension.ParseString(value);
                        break;
                    case 13:
                        entry.stMaxElements = value;
                        break;
                    case 14:
                        entry.eMaxElementsAttribute = ValueAttributeExtension.ParseString(value);
                        break;
                    case 15:
                        entry.stLowLimit = value;
                        break;
                    case 16:
                        entry.eLowLimitAttribute = ValueAttributeExtension.ParseString(value);
                        break;
                    case 17:
                        entry.stHighLimit = value;
                        break;
                    case 18:
                        entry.eHighLimitAttribute = ValueAttributeExtension.ParseString(value);
                        break;
                    case 19:
                        entry.stDefaultValue = value;
                        break;
                    case 20:
                        entry.eDefaultValueAttribute = ValueAttributeExtension.ParseString(value);

                        // For a limited default attribute such as "d[1,2,3]", the text between the
                        // brackets becomes the list of allowed default values.
                        if (entry.eDefaultValueAttribute == ValueAttribute.LIMITED)
                        {
                            var iStar = value.IndexOf('[');
                            var iEnd = value.IndexOf(']') - 1;

                            if (iStar >= 0 && iEnd >= 0 && iEnd > iStar)
                            {
                                // With "d[1,2,3]", iStar is 1 and iEnd is 6, so Substring(2, 5)
                                // yields "1,2,3", which splits into "1", "2" and "3".
                                value = value.Substring(iStar + 1, iEnd - iStar);
                                entry.lDefaultValues = value.Split(',').ToLList();
                            }
                        }
                        break;
                    case 21:
                        // Only a lowercase y counts as PDO-mappable.
                        entry.bPDOMappable = value.Equals("y");
                        break;
                    case 22:
                        entry.ePDOMappableAttribute = ValueAttributeExtension.ParseString(value);
                        break;
                }
            }

            // An optional 24th column holds the condition.
            if (reader.FieldCount >= 24)
            {
                entry.stCondition = reader.Fields[23];
            }

            return entry;
        }

        private ObjectAssignment ReadObjectAssignment(CsvReader reader)
        {
            var entry = new ObjectAssignment();


            if (!reader.Fields[0].StartsWith("$"))
            {
                throw new InvalidOperationException("No valid assignment!");
            }

            // For example, "$6001=6000" splits into "$6001" and "6000", giving destination 0x6001
            // and source 0x6000. A field without '=' throws on strElm[1].
            var strElm = reader.Fields[0].Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

            entry.uiDestinationIndex = Convert.ToUInt16(strElm[0].Substring(1), 16);
            entry.uiSourceIndex = Convert.ToUInt16(strElm[1], 16);

            return entry;
        }
    }
}
