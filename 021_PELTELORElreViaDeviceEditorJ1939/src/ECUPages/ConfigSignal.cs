/*
 * Wraps a J1939 signal definition so it can be edited in a property grid, and works out the IEC
 * data type an IO channel for the signal would use. The grid is built lazily from the signal's
 * fields. Grid edits flow through PropertyList_PropertyValueChanged into the overridden setters,
 * and those setters write changes made in code back into the grid once it exists, so both sides
 * stay in step. Edits to bit size, scaling, offset, conversion or data type recompute the
 * read-only IEC type through IoChannelDataType. The class also lists the signal's occupied bit
 * ranges for overlap checks, and can snapshot the variable mapping of its current IO channel from
 * a connector.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    /// <summary>
    /// The grid container and Mapping are marked NonSerialized, so both are null after
    /// deserialization. PropertyList rebuilds the grid on first access.
    /// </summary>
    [Serializable]
    public sealed class ConfigSignal : Signal
    {
        /// <summary>
        /// Created on the first read of PropertyList. Null means no grid yet; every setter checks
        /// for this, so setters can run before the grid exists.
        /// </summary>
        [NonSerialized]
        private PropertyContainer _propertyList;

        /// <summary>
        /// Plain auto-property: assigning it in code updates neither the EnableConv grid entry nor
        /// the read-only state of the conversion entries. Only a grid edit through
        /// PropertyList_PropertyValueChanged does both. InitializeProperties and IoChannelDataType
        /// both read it.
        /// </summary>
        public bool EnableConversion { get; set; }

        public PropertyContainer PropertyList
        {
            get
            {
                if (this._propertyList == null)
                {
                    this.InitializeProperties();
                }
                return this._propertyList;
            }
        }

        /// <summary>
        /// These are the keys of the grid entries. InitializeProperties registers each entry under
        /// its key, the setters index the container with it, and the change handler switches on it,
        /// so each value must stay unique.
        /// </summary>
        public const uint SpnId = 0;
        public const uint NameId = 1;
        public const uint BitsizeId = 2;
        public const uint BitpositionId = 3;
        public const uint BytepositionId = 4;
        public const uint ByteorderId = 5;
        public const uint UnitId = 6;
        public const uint ScalingId = 7;
        public const uint OffsetId = 8;
        public const uint EnableconvId = 9;
        public const uint MinvalId = 10;
        public const uint MaxvalId = 11;
        public const uint DescriptionId = 12;
        public const uint DatatypeId = 13;
        public const uint IectypeId = 14;
        
        public ConfigSignal()
        { }

        /// <summary>
        /// Copies the base signal's editable fields through the overridden setters; while
        /// _propertyList is still null, those setters only store the value. EnableConversion,
        /// Mapping and CurrentIoChannelId are not taken over and keep their defaults.
        /// </summary>
        public ConfigSignal(Signal signal)
        {
            this.uiSPN = signal.uiSPN;
            this.sName = signal.sName;
            this.usBitSize = signal.usBitSize;
            this.Link = signal.Link;
            this.bBigEndian = signal.bBigEndian;
            this.eDatatype = signal.eDatatype;
            this.sDescription = signal.sDescription;
            this.dMax = signal.dMax;
            this.dMin = signal.dMin;
            this.dOffset = signal.dOffset;
            this.dScaling = signal.dScaling;
            this.sUnit = signal.sUnit;
        }

        /// <summary>
        /// MemberwiseClone shares _propertyList with the original, so the copy drops it and builds
        /// its own; Mapping and Link are cloned so edits to the copy do not leak back.
        /// </summary>
        public ConfigSignal DeepCopy()
        {
            // MemberwiseClone also copies _inBeginUpdate, so a copy made between BeginUpdate and
            // EndUpdate starts in update mode.
            var copy = (ConfigSignal)this.MemberwiseClone();
            copy._propertyList = null;
            if (this.Mapping != null)
            {
                copy.Mapping = this.Mapping.DeepCopy();
            }
            if (this.Link != null)
            {
                copy.Link = this.Link.DeepCopy();
            }

            return copy;
        }

        /// <summary>
        /// Builds the grid from the current field values. It reads BytePosition and BitPosition,
        /// which dereference Link, so Link must be set before PropertyList is first read. The
        /// handler is subscribed before any entry is added, so every later edit reaches the signal.
        /// </summary>
        private void InitializeProperties()
        {
            this._propertyList = new PropertyContainer();
            this._propertyList.PropertyValueChanged += this.PropertyList_PropertyValueChanged;
            // The type given to each GenericCustomProperty matches the unboxing cast used for its
            // key in PropertyList_PropertyValueChanged (uint here). Unboxing needs the exact type,
            // so change both together.
            var spnProperty = new GenericCustomProperty(SpnId, Strings.SPN, Strings.SPNDescription, Strings.GeneralCategory, this.uiSPN, typeof(uint));
            spnProperty.SetRange(0, int.MaxValue);
            this._propertyList.Add(spnProperty);
            var nameProperty = new StringCustomProperty(NameId, Strings.Name, Strings.SignalNameDescription, Strings.GeneralCategory, this.sName);
            this._propertyList.Add(nameProperty);
            var descriptionProperty = new StringCustomProperty(DescriptionId, Strings.Description, Strings.DescriptionDescription, Strings.GeneralCategory, this.sDescription);
            descriptionProperty.MultLineEditor = true;
            this._propertyList.Add(descriptionProperty);
            var bitSizeProperty = new GenericCustomProperty(BitsizeId, Strings.LengthBits, Strings.BitSizeDescription, Strings.GeneralCategory, this.usBitSize, typeof(ushort));
            bitSizeProperty.SetRange(1, 14280);
            this._propertyList.Add(bitSizeProperty);
            var bytepositionProperty = new GenericCustomProperty(BytepositionId, Strings.BytePosition, Strings.BytePositionDescription, Strings.GeneralCategory, this.BytePosition, typeof(uint));
            bytepositionProperty.SetRange(0, 1784);
            this._propertyList.Add(bytepositionProperty);
            var bitpositionProperty = new GenericCustomProperty(BitpositionId, Strings.BitPosition, Strings.BitPositionDescription, Strings.GeneralCategory, this.BitPosition, typeof(byte));
            // A bit within a byte runs from 0 to ONE_BYTE - 1, matching BitPosition, which is
            // BitPos modulo ONE_BYTE.
            bitpositionProperty.SetRange(0, J1939Constants.ONE_BYTE - 1);
            this._propertyList.Add(bitpositionProperty);
            var enableConvProperty = new StringCustomProperty(EnableconvId, Strings.EnableConv, Strings.EnableConvDescription, Strings.ConversionCategory,
                this.EnableConversion.ToString());
            enableConvProperty.SetDropDownStyle(new string[] { "True", "False" }, false);
            // IoChannelDataType yields no IEC type for conversion on signals wider than 64 bits,
            // so the switch is locked for them. The BitsizeId case of the handler keeps the same
            // rule when the bit size is edited.
            if (this.usBitSize > 64)
            {
                enableConvProperty.IsReadOnly = true;
            }
            this._propertyList.Add(enableConvProperty);
            var datatypeProperty = new StringCustomProperty(DatatypeId, Strings.DataType, Strings.DataTypeDecription, Strings.ConversionCategory, 
                this.eDatatype.ToFriendlyString());
            datatypeProperty.SetDropDownStyle(new string[] { Strings.Unsigned, Strings.Signed, Strings.Float, Strings.Double }, false);
            // Conversion-category entries are editable only while EnableConversion is true. The
            // EnableconvId case of the handler flips these same flags when the switch changes.
            datatypeProperty.IsReadOnly = !this.EnableConversion;
            this._propertyList.Add(datatypeProperty);
            var byteOrderProperty = new StringCustomProperty(ByteorderId, Strings.ByteOrder, Strings.ByteOrderDescription, Strings.ConversionCategory,
                this.bBigEndian ? Strings.ByteOrderBigEnd : Strings.ByteOrderLittleEnd);
            byteOrderProperty.SetDropDownStyle(new string[] { Strings.ByteOrderLittleEnd, Strings.ByteOrderBigEnd }, false);
            byteOrderProperty.IsReadOnly = !this.EnableConversion;
            this._propertyList.Add(byteOrderProperty);
            var scalingProperty = new GenericCustomProperty(ScalingId, Strings.Scaling, Strings.ScalingDescription, Strings.ConversionCategory, this.dScaling, typeof(double));
            scalingProperty.IsReadOnly = !this.EnableConversion;
            this._propertyList.Add(scalingProperty);
            var offsetProperty = new GenericCustomProperty(OffsetId, Strings.Offset, Strings.OffsetDescription, Strings.ConversionCategory, this.dOffset, typeof(double));
            offsetProperty.IsReadOnly = !this.EnableConversion;
            this._propertyList.Add(offsetProperty);
            var minValueProperty = new GenericCustomProperty(MinvalId, Strings.MinValue, Strings.MinValueDescription, Strings.ConversionCategory, this.dMin, typeof(double));
            minValueProperty.IsReadOnly = !this.EnableConversion;
            this._propertyList.Add(minValueProperty);
            var maxProperty = new GenericCustomProperty(MaxvalId, Strings.MaxValue, Strings.MaxValueDescription, Strings.ConversionCategory, this.dMax, typeof(double));
            maxProperty.IsReadOnly = !this.EnableConversion;
            this._propertyList.Add(maxProperty);
            var unitProperty = new StringCustomProperty(UnitId, Strings.Unit, Strings.UnitDescription, Strings.ConversionCategory, this.sUnit);
            unitProperty.IsReadOnly = !this.EnableConversion;
            this._propertyList.Add(unitProperty);
            // Derived from the other entries and never edited directly; UpdateIecDatatypeProperty
            // refreshes it.
            var iecTypeProperty = new StringCustomProperty(IectypeId, Strings.IECDataType, Strings.IECDataTypeDescription, Strings.ConversionCategory, this.IecDatatypeDisplayString);
            iecTypeProperty.IsReadOnly = true;
            this._propertyList.Add(iecTypeProperty);
        }

        /// <summary>
        /// Returns true when any chunk of this signal's bit ranges shares at least one bit with any
        /// chunk of the other signal's. Ranges are inclusive at both ends.
        /// </summary>
        public bool CheckForOverlapping(ConfigSignal signal)
        {
            //Check if signals overlap each other
            var mySignalRanges = this.SignalBitRanges;
            var otherSignalRanges = signal.SignalBitRanges;
            foreach (var mySignalRange in mySignalRanges)
            {
                var minMyBitPosition = mySignalRange.Item1;
                var maxMyBitPosition = mySignalRange.Item2;
                foreach (var otherSignalRange in otherSignalRanges)
                {
                    var minOtherBitPosition = otherSignalRange.Item1;
                    var maxOtherBitPosition = otherSignalRange.Item2;
                    // Two inclusive ranges overlap when the distance from the lowest start to the
                    // highest end is no more than the sum of both widths minus one each. For
                    // example, (0,7) and (7,10) span 10 against 7 + 3 = 10, so they overlap at bit
                    // 7; (0,7) and (8,15) span 15 against 14, so they do not.
                    if ((Math.Max(maxMyBitPosition, maxOtherBitPosition) - Math.Min(minMyBitPosition, minOtherBitPosition)) <= ((maxMyBitPosition - minMyBitPosition) + (maxOtherBitPosition - minOtherBitPosition)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Lists the inclusive (first, last) absolute bit positions the signal occupies, starting
        /// at Link.BitPos, which must be set. A little-endian signal is one contiguous range; a
        /// big-endian signal is split into one chunk per byte.
        /// </summary>
        public List<Tuple<int, int>> SignalBitRanges
        {
            get 
            {
                var signalRanges = new List<Tuple<int, int>>();
                // Big-endian: fill from the start bit to the end of its byte, then continue at the
                // lowest bit of the preceding byte until every bit is placed. If ONE_BYTE is 8,
                // BitPos 12 with 10 bits gives (12,15) then (0,5).
                if (this.bBigEndian)
                {
                    var lowerLimit = (int)this.Link.BitPos;
                    int bitsLeft = this.usBitSize;
                    while (bitsLeft > 0)
                    {
                        // Last bit of the byte that holds lowerLimit: the integer division rounds
                        // the next byte's start down to a byte boundary, and subtracting 1 gives
                        // this byte's end. With ONE_BYTE 8 and lowerLimit 12: 20 / 8 * 8 - 1 = 15.
                        var upperLimit = ((lowerLimit + J1939Constants.ONE_BYTE) / J1939Constants.ONE_BYTE * J1939Constants.ONE_BYTE) - 1;
                        var maxBitPosition = lowerLimit + bitsLeft - 1;
                        // The test is strictly less than. A chunk ending exactly on upperLimit
                        // therefore takes the else branch, which adds the same range and leaves
                        // bitsLeft at 0, so the loop still ends.
                        if (maxBitPosition < upperLimit)
                        {
                             signalRanges.Add(new Tuple<int, int>(lowerLimit, maxBitPosition));
                             bitsLeft = 0;
                        }
                        else
                        {
                             signalRanges.Add(new Tuple<int, int>(lowerLimit, upperLimit));
                             bitsLeft = bitsLeft - (upperLimit - lowerLimit + 1);

                             // upperLimit minus (2 * ONE_BYTE - 1) is the first bit of the
                             // previous byte. With ONE_BYTE 8, 15 - 15 = 0.
                             lowerLimit = upperLimit - (J1939Constants.ONE_BYTE * 2 - 1);
                        }
                    }
                }
                else
                {
                    // Little-endian: a single range from BitPos over usBitSize bits; BitPos 3 with
                    // 10 bits gives (3,12).
                    signalRanges.Add(new Tuple<int, int>((int)this.Link.BitPos, (this.Link.BitPos + this.usBitSize) - 1));
                }

                return signalRanges;
            }
        }

        /// <summary>
        /// Every overridden field below follows the same pattern: do nothing if the value is
        /// unchanged, store it in the base, then mirror it into its grid entry only if the grid
        /// exists.
        /// </summary>
        public override uint uiSPN
        {
            get
            { 
                return base.uiSPN;
            }
            set
            {
                // The early return stops a repeat assignment of the same value from touching the
                // grid again. One such repeat is the handler writing back the value the grid
                // already holds.
                if (this.uiSPN == value)
                {
                    return;
                }
                base.uiSPN = value;

                if (this._propertyList != null)
                {
                    this._propertyList[SpnId].Value = value;
                }
            }
        }

        public override string sName
        {
            get
            {
                return base.sName;
            }
            set
            {
                if (this.sName == value)
                {
                    return;
                }
                base.sName = value;

                if (this._propertyList != null)
                {
                    this._propertyList[NameId].Value = value;
                }
            }
        }

        public override string sDescription
        {
            get
            {
                return base.sDescription;
            }
            set
            {
                if (this.sDescription == value)
                {
                    return;
                }

                base.sDescription = value;
                if (this._propertyList != null)
                {
                    this._propertyList[DescriptionId].Value = value;
                }
            }
        }

        public override string sUnit
        {
            get
            {
                return base.sUnit;
            }
            set
            {
                if (this.sUnit == value)
                {
                    return;
                }

                base.sUnit = value;
                if (this._propertyList != null)
                {
                    this._propertyList[UnitId].Value = value;
                }
            }
        }

        public override double dMin
        {
            get
            {
                return base.dMin;
            }
            set
            {
                // Math.Abs of the difference is below double.Epsilon, the smallest positive
                // double, only when the two values are equal. Any real difference is therefore
                // stored.
                if (Math.Abs(this.dMin - value) < double.Epsilon)
                {
                    return;
                }
                base.dMin = value;

                if (this._propertyList != null)
                {
                    this._propertyList[MinvalId].Value = value;
                }
            }
        }

        public override double dMax
        {
            get
            {
                return base.dMax;
            }
            set
            {
                if (Math.Abs(this.dMax - value) < double.Epsilon)
                {
                    return;
                }
                base.dMax = value;

                if (this._propertyList != null)
                {
                    this._propertyList[MaxvalId].Value = value;
                }
            }
        }

        /// <summary>
        /// Set between BeginUpdate and EndUpdate. While it is set, changes to usBitSize are stored
        /// but not pushed to the grid; no other setter reads this flag.
        /// </summary>
        private bool _inBeginUpdate;

        public void BeginUpdate()
        {
            this._inBeginUpdate = true;
        }

        /// <summary>
        /// Clears the flag and pushes the final usBitSize into the grid once, skipping the write if
        /// the entry already matches. Without a prior BeginUpdate it does nothing. Calls are not
        /// counted, so the first EndUpdate ends update mode.
        /// </summary>
        public void EndUpdate()
        {
            if (!this._inBeginUpdate)
            {
                return;
            }
            this._inBeginUpdate = false;

            if (this._propertyList != null)
            {
                // The unboxing cast relies on the BitSize entry holding a ushort, as declared in
                // InitializeProperties.
                if ((ushort)this._propertyList[BitsizeId].Value != this.usBitSize)
                {
                    this._propertyList[BitsizeId].Value = this.usBitSize;
                }
            }
        }

        public override ushort usBitSize
        {
            get
            {
                return base.usBitSize;
            }
            set
            {
                if (this.usBitSize == value)
                {
                    return;
                }
                base.usBitSize = value;

                // Skipped during an update; EndUpdate brings the grid in line afterwards.
                if (this._inBeginUpdate)
                {
                    return;
                }

                if (this._propertyList != null)
                {
                    this._propertyList[BitsizeId].Value = value;
                }
            }
        }

        public override double dOffset
        {
            get
            {
                return base.dOffset;
            }
            set
            {
                if (Math.Abs(this.dOffset - value) < double.Epsilon)
                {
                    return;
                }
                base.dOffset = value;

                if (this._propertyList != null)
                {
                    this._propertyList[OffsetId].Value = value;
                }
            }
        }

        public override double dScaling
        {
            get
            {
                return base.dScaling;
            }
            set
            {
                if (Math.Abs(this.dScaling - value) < double.Epsilon)
                {
                    return;
                }
                base.dScaling = value;

                if (this._propertyList != null)
                {
                    this._propertyList[ScalingId].Value = value;
                }
            }
        }

        public override J1939Datatype eDatatype
        {
            get
            {
                return base.eDatatype;
            }
            set
            {
                if (this.eDatatype == value)
                {
                    return;
                }
                base.eDatatype = value;

                if (this._propertyList != null)
                {
                    // The grid entry holds display text, so the enum is converted to the same
                    // label the dropdown offers.
                    this._propertyList[DatatypeId].Value = value.ToFriendlyString();
                }
            }
        }

        public override bool bBigEndian
        {
            get
            {
                return base.bBigEndian;
            }
            set
            {
                if (this.bBigEndian == value)
                {
                    return;
                }
                base.bBigEndian = value;

                if (this._propertyList != null)
                {
                    // The grid stores the byte order as one of the two dropdown labels, not as a
                    // bool.
                    this._propertyList[ByteorderId].Value = value ? Strings.ByteOrderBigEnd : Strings.ByteOrderLittleEnd;
                }
            }
        }

        /// <summary>
        /// Link.BitPos is an absolute bit index equal to BytePosition * ONE_BYTE + BitPosition. If
        /// ONE_BYTE is 8, BitPos 21 reads as byte 2, bit 5.
        /// </summary>
        public byte BitPosition
        {
            get 
            {
                var bitposition = (byte)(this.Link.BitPos % J1939Constants.ONE_BYTE);

                return bitposition;
            }
            set
            {
                if (value == this.BitPosition)
                {
                    return;
                }

                // Keeps the byte part and replaces the bit part. With ONE_BYTE 8 and BitPos 21,
                // setting 3 gives 2 * 8 + 3 = 19.
                var bytePosition = (uint)(this.Link.BitPos / J1939Constants.ONE_BYTE);
                this.Link.BitPos = (ushort)(bytePosition * J1939Constants.ONE_BYTE + value);

                if (this._propertyList != null)
                {
                    this._propertyList[BitpositionId].Value = value;
                }
            }
        }

        public uint BytePosition
        {
            get 
            {
                var position = (uint)(this.Link.BitPos / J1939Constants.ONE_BYTE);

                return position;
            }
            set
            {
                if (value == this.BytePosition)
                {
                    return;
                }
                // Keeps the bit part and replaces the byte part. With ONE_BYTE 8 and BitPos 21,
                // setting 4 gives 5 + 4 * 8 = 37.
                var bitposition = (ushort)(this.Link.BitPos % J1939Constants.ONE_BYTE);
                this.Link.BitPos = (ushort)(bitposition + value * J1939Constants.ONE_BYTE);

                if (this._propertyList != null)
                {
                    this._propertyList[BytepositionId].Value = value;
                }
            }
        }

        /// <summary>
        /// Routes each grid edit into the matching setter, which writes the value back into the
        /// same entry; the setters' equality checks end any repeat. Each cast must match the type
        /// given for that key in InitializeProperties. Cases whose value feeds IoChannelDataType
        /// finish by refreshing the IEC entry.
        /// </summary>
        private void PropertyList_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            var changedProperty = e.ChangedProperty;
            switch (changedProperty.Key)
            {
                case SpnId: // SPN
                    this.uiSPN = (uint)changedProperty.Value;
                    break;
                case NameId: // Name
                    this.sName = (string)changedProperty.Value;
                    break;
                case DescriptionId: // Description
                    this.sDescription = (string)changedProperty.Value;
                    break;
                case BitsizeId: // BitSize
                    this.usBitSize = (ushort)changedProperty.Value;
                    // Signals wider than 64 bits cannot use conversion, so the switch entry is
                    // locked and set to "False". Narrowing the signal again unlocks the entry but
                    // leaves its value as it is.
                    if (this.usBitSize > 64)
                    {                        
                        this._propertyList[EnableconvId].IsReadOnly = true;
                        this._propertyList[EnableconvId].Value = "False";
                    }
                    else
                    {
                        this._propertyList[EnableconvId].IsReadOnly = false;
                    }
                    // The bit size sets the raw range and the unconverted type, so the IEC entry
                    // is recomputed.
                    this.UpdateIecDatatypeProperty();
                    break;
                case BitpositionId: // Bitposition
                    // The cast is byte here and uint for the byte position, matching the types
                    // those entries were created with.
                    this.BitPosition = (byte)changedProperty.Value;
                    break;
                case BytepositionId: // Byteposition
                    this.BytePosition = (uint)changedProperty.Value;
                    break;
                case ByteorderId: // Byteorder
                    // Any text other than the big-endian label, including the little-endian one,
                    // means little-endian.
                    this.bBigEndian = ((string)changedProperty.Value).Equals(Strings.ByteOrderBigEnd);
                    break;
                case UnitId: // Unit
                    this.sUnit = (string)changedProperty.Value;
                    break;
                case ScalingId: // Scaling
                    this.dScaling = (double)changedProperty.Value;
                    this.UpdateIecDatatypeProperty();
                    break;
                case OffsetId: // Offset
                    this.dOffset = (double)changedProperty.Value;
                    this.UpdateIecDatatypeProperty();
                    break;
                case EnableconvId: // EnableConv
                    // Parses the dropdown text "True" or "False". The entries below are then
                    // locked or unlocked by the same rule InitializeProperties applies when it
                    // creates them.
                    this.EnableConversion = bool.Parse((string)changedProperty.Value);
                    this._propertyList[UnitId].IsReadOnly = !this.EnableConversion;
                    this._propertyList[ScalingId].IsReadOnly = !this.EnableConversion;
                    this._propertyList[OffsetId].IsReadOnly = !this.EnableConversion;
                    this._propertyList[MinvalId].IsReadOnly = !this.EnableConversion;
                    this._propertyList[MaxvalId].IsReadOnly = !this.EnableConversion;
                    this._propertyList[DatatypeId].IsReadOnly = !this.EnableConversion;
                    this._propertyList[ByteorderId].IsReadOnly = !this.EnableConversion;
                    this.UpdateIecDatatypeProperty();
                    break;
                // Min and max, like unit and byte order, do not feed IoChannelDataType, so these
                // cases leave the IEC entry alone.
                case MinvalId: // Minval
                    this.dMin = (double)changedProperty.Value;
                    break;
                case MaxvalId: // Maxval
                    this.dMax = (double)changedProperty.Value;
                    break;
                case DatatypeId: // Datatype
                    // Text matching none of the four labels leaves eDatatype unchanged, but the
                    // IEC entry is still refreshed.
                    var changedType = (string)changedProperty.Value;
                    if (changedType.Equals(Strings.Unsigned))
                    {
                        this.eDatatype = J1939Datatype.UNSIGNED;
                    }
                    else if (changedType.Equals(Strings.Signed))
                    {
                        this.eDatatype = J1939Datatype.SIGNED;
                    }
                    else if (changedType.Equals(Strings.Float))
                    {
                        this.eDatatype = J1939Datatype.FLOAT;
                    }
                    else if (changedType.Equals(Strings.Double))
                    {
                        this.eDatatype = J1939Datatype.DOUBLE;
                    }
                    this.UpdateIecDatatypeProperty();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes the derived display string into the read-only IEC entry. It is called only from
        /// the handler, where _propertyList exists.
        /// </summary>
        private void UpdateIecDatatypeProperty()
        {
            this._propertyList[IectypeId].Value = this.IecDatatypeDisplayString;
        }

        /// <summary>
        /// The type name after the first colon, so "std:REAL" becomes "REAL". It is empty when
        /// conversion is off or IoChannelDataType yields nothing.
        /// </summary>
        private string IecDatatypeDisplayString
        {
            get
            {
                if (this.EnableConversion)
                {
                    var currentDatatype = this.IoChannelDataType;
                    if (!string.IsNullOrEmpty(currentDatatype))
                    {
                        return currentDatatype.Split(':')[1];
                    }

                    return string.Empty;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Parses the display name case-insensitively into a TypeClass member. An empty name gives
        /// TypeClass.ERROR; this happens with conversion off, bit size 0, or more than 64 bits.
        /// Enum.Parse throws if the name matches no member.
        /// </summary>
        public TypeClass IoChannelTypeClass
        {
            get
            {
                var dataType = this.IecDatatypeDisplayString;
                if (string.IsNullOrEmpty(dataType))
                {
                    return TypeClass.ERROR;
                }

                return (TypeClass)Enum.Parse(typeof(TypeClass), dataType, true);
            }
        }

        /// <summary>
        /// Writes d out with up to 339 fractional digits and counts the digits after the separator;
        /// at most 7 counts as compatible. 0.5 has 1 digit and passes; 0.123456789 has 9 and fails.
        /// Splitting on ',' or '.' covers either culture separator. It is called only for
        /// non-integer values, which always have a fractional part to index.
        /// </summary>
        private static bool IsCompatibleToFloat(double d)
        {
            var digitsAfterComma = d.ToString("0." + new string('#', 339)).Split(new[] { ',', '.' })[1].Length;
            return digitsAfterComma <= 7;
        }

        /// <summary>
        /// The full IEC type name in "namespace:type" form. Bit size 0, or conversion on a signal
        /// wider than 64 bits, gives an empty string. With conversion on, the type follows from
        /// scaling, offset and raw range; with it off, the type follows from the raw width.
        /// </summary>
        public string IoChannelDataType
        {
            get
            {
                if (this.usBitSize == 0 || (this.EnableConversion && this.usBitSize > 64))
                {
                    return string.Empty;
                }

                if (this.EnableConversion)
                {
                    return this.GetConvertedDatatype();
                }

                if (this.usBitSize == 1)
                {
                    return "std:BIT";
                }
                // 2 to 8 bits map to the bitfield type named by the bit count.
                if (this.usBitSize > 1 && this.usBitSize <= 8)
                {
                    return J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.BITFIELD_TYPE_PREFIX + this.usBitSize;
                }

                // 9 to 64 bits map to the byte-array type named by the byte count, rounded up: 12
                // bits give (12 + 7) / 8 = 2.
                if (this.usBitSize > 8 && this.usBitSize <= 64)
                {
                    return J1939Constants.TYPE_NAMESPACE + ":" + J1939Constants.BYTEARRAY_TYPE_PREFIX + (ushort)((this.usBitSize + 7) / 8);
                }
                // Wider signals get an explicit byte array: 100 bits give 13 bytes, so "std:ARRAY
                // [0..12] OF BYTE".
                return "std:ARRAY [0.." + (((ushort)((this.usBitSize + 7) / 8)) - 1) + "] OF BYTE";
            }
        }

        /// <summary>
        /// Chooses the IEC type of the physical value raw * dScaling + dOffset. A 1-bit signal with
        /// scaling 1 and offset 0 is BOOL whatever its eDatatype. FLOAT and DOUBLE map straight to
        /// REAL and LREAL. Integer raw types first get their raw range; then integer scaling and
        /// offset choose an integer type, and anything else chooses REAL or LREAL.
        /// </summary>
        private string GetConvertedDatatype()
        {
            if (Math.Abs(this.dScaling - 1.0) < J1939Constants.EPSILON &&
                Math.Abs(this.dOffset) < J1939Constants.EPSILON &&
                this.usBitSize == 1)
            {
                return "std:BOOL";
            }

            decimal rawMinValue = 0;
            decimal rawMaxValue = 0;
            switch (this.eDatatype)
            {
                // Unsigned raw range is 0 to 2^n - 1, so 8 bits give 0..255.
                case J1939Datatype.UNSIGNED:
                    rawMinValue = 0;
                    rawMaxValue = (decimal)Math.Pow(2, this.usBitSize) - 1;
                    break;
                case J1939Datatype.SIGNED:
                    // Signed raw range is -2^(n-1) to 2^(n-1) - 1: 8 bits give 256 / 2 = 128, so
                    // -128..127.
                    var smallestValue = (decimal)Math.Pow(2, this.usBitSize) / 2;
                    rawMinValue = -1 * smallestValue;
                    rawMaxValue = smallestValue - 1;
                    break;
                case J1939Datatype.FLOAT: // float
                    return "std:REAL";
                case J1939Datatype.DOUBLE: // double
                    return "std:LREAL";
                // Any other datatype leaves the raw range at 0..0.
                default:
                    break;
            }

            // Scaling counts as integer only when it equals its rounded value. Offset also counts
            // as integer when it lies within J1939Constants.EPSILON of its value truncated toward
            // zero, through ulong for positive offsets and long for zero or negative ones.
            var bScalingIsInteger = Math.Abs(this.dScaling - Math.Round(this.dScaling)) < double.Epsilon;
            var bOffsetIsInteger = Math.Abs(this.dOffset - Math.Round(this.dOffset)) < double.Epsilon;

            if (this.dOffset > 0)
            {
                var asInt = (ulong)this.dOffset;
                if (Math.Abs(this.dOffset - asInt) < J1939Constants.EPSILON)
                {
                    bOffsetIsInteger = true;
                }
            }
            else
            {
                var asInt = (long)this.dOffset;
                if (Math.Abs(this.dOffset - asInt) < J1939Constants.EPSILON)
                {
                    bOffsetIsInteger = true;
                }
            }

            // For example, scaling 2 with offset -100 takes the integer path, while scaling 0.5
            // takes the float path.
            if (bScalingIsInteger && bOffsetIsInteger)
            {
                return this.GetConvertedIntegerDatatype(rawMinValue, rawMaxValue);
            }

            return this.GetConvertedFloatDatatype(rawMinValue, rawMaxValue, bScalingIsInteger, bOffsetIsInteger);
        }

        /// <summary>
        /// Computes the physical limits and orders them, so a negative scaling that reverses them
        /// still gives min ≤ max. It returns LREAL if either limit is outside float's range, or if
        /// a non-integer scaling or offset has more than 7 fractional digits; otherwise REAL. Any
        /// exception, including from IsCompatibleToFloat, also gives LREAL. Unsigned 8 bits with
        /// scaling 0.5 gives 0..127.5 and one fractional digit, so REAL.
        /// </summary>
        private string GetConvertedFloatDatatype(decimal minRawValue, decimal maxRawValue, bool bScalingIsInteger, bool bOffsetIsInteger)
        {
            try
            {
                double minValue = 0;
                double maxValue = 0;
                switch (this.eDatatype)
                {
                    case J1939Datatype.SIGNED:
                        minValue = (long)minRawValue * this.dScaling + this.dOffset;
                        maxValue = (long)maxRawValue * this.dScaling + this.dOffset;
                        break;
                    case J1939Datatype.UNSIGNED:
                        minValue = (ulong)minRawValue * this.dScaling + this.dOffset;
                        maxValue = (ulong)maxRawValue * this.dScaling + this.dOffset;
                        break;

                    default:
                        break;
                }

                // temp keeps the old maximum so the swap can finish after maxValue is overwritten.
                var temp = maxValue;
                if (minValue > maxValue)
                {
                    maxValue = minValue;
                    minValue = temp;
                }

                if (minValue < float.MinValue || maxValue > float.MaxValue ||
                    (!bScalingIsInteger && !IsCompatibleToFloat(this.dScaling)) ||
                    (!bOffsetIsInteger && !IsCompatibleToFloat(this.dOffset)))
                {
                    return "std:LREAL";
                }

            }
            catch
            {
                return "std:LREAL";
            }

            return "std:REAL";
        }

        /// <summary>
        /// Computes both physical limits in decimal and orders them. A minimum of 0 or more chooses
        /// an unsigned type by the maximum; otherwise a signed type must cover both limits.
        /// Unsigned 8 bits with scaling 2 and offset -100 gives -100..410, which leads to INT.
        /// </summary>
        private string GetConvertedIntegerDatatype(decimal minRawValue, decimal maxRawValue)
        {
            var intMinValue = decimal.Add(decimal.Multiply(minRawValue, (decimal)this.dScaling), (decimal)this.dOffset);
            var intMaxValue = decimal.Add(decimal.Multiply(maxRawValue, (decimal)this.dScaling), (decimal)this.dOffset);

            var temp = intMaxValue;
            if (intMinValue > intMaxValue)
            {
                intMaxValue = intMinValue;
                intMinValue = temp;
            }

            if (intMinValue >= 0)
            {
                return GetConvertedUnsignedIntegerDatatype(intMaxValue);
            }

            return GetConvertedSignedIntegerDatatype(intMinValue, intMaxValue);
        }

        /// <summary>
        /// Picks the smallest unsigned type holding maxValue: up to 255 is USINT, up to 65535 is
        /// UINT, up to uint.MaxValue is UDINT, and anything larger is ULINT. 16 bits with scaling 1
        /// and offset 0 give 65535, so UINT. A value beyond ulong makes ToUInt64 throw, which also
        /// gives ULINT.
        /// </summary>
        private static string GetConvertedUnsignedIntegerDatatype(decimal maxValue)
        {
            try
            {
                var checkValue = decimal.ToUInt64(maxValue);

                if (checkValue <= byte.MaxValue)
                {
                    return "std:USINT";
                }
                if (checkValue <= ushort.MaxValue)
                {
                    return "std:UINT";
                }

                if (checkValue <= uint.MaxValue)
                {
                    return "std:UDINT";
                }

                return "std:ULINT";
            }
            catch
            {
                return "std:ULINT";
            }
        }

        /// <summary>
        /// Picks the smallest signed type holding both limits. -100..410 fails sbyte because 410
        /// &gt; 127, and fits short, so INT. Limits beyond long make ToInt64 throw, which gives
        /// LINT.
        /// </summary>
        private static string GetConvertedSignedIntegerDatatype(decimal minValue, decimal maxValue)
        {
            try
            {
                var checkMinValue = decimal.ToInt64(minValue);
                var checkMaxValue = decimal.ToInt64(maxValue);

                if (checkMinValue >= sbyte.MinValue && checkMaxValue <= sbyte.MaxValue)
                {
                    return "std:SINT";
                }

                if (checkMinValue >= short.MinValue && checkMaxValue <= short.MaxValue)
                {
                    return "std:INT";
                }

                if (checkMinValue >= int.MinValue && checkMaxValue <= int.MaxValue)
                {
                    return "std:DINT";
                }

                return "std:LINT";
            }
            catch
            {
                return "std:LINT";
            }
        }

        /// <summary>
        /// Snapshots the IO mapping of parameter CurrentIoChannelId on the connector into Mapping
        /// and returns true. It returns false and leaves Mapping untouched when the id is 0, the
        /// connector or its HostParameterSet is null, the id is absent, or the lookup yields null.
        /// </summary>
        public bool ReadCurrentMapping(IConnector con)
        {
            if (this.CurrentIoChannelId != 0 && con?.HostParameterSet != null && con.HostParameterSet.Contains(this.CurrentIoChannelId))
            {
                var ioParam = con.HostParameterSet.GetParameter(this.CurrentIoChannelId);
                if (ioParam != null)
                {
                    this.Mapping = VariableMappingInfo.CreateFromIoChannel(ioParam);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The field: target puts NonSerialized on the property's backing field, so Mapping is left
        /// out of serialization while CurrentIoChannelId is kept.
        /// </summary>
        [field: NonSerialized]
        public VariableMappingInfo Mapping { get; set; }
        /// <summary>
        /// 0 means no channel, and ReadCurrentMapping then returns false at once.
        /// </summary>
        public long CurrentIoChannelId { get; set; }
    }
}
