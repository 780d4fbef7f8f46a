/*
 * Holds the small types the allocator passes around: an inclusive IEC address range with a fit
 * test, a record of a changed device, and one channel's I/O mapping.
 * AddressRange.IsMappingContainedInRange decides whether a candidate start address plus a size in
 * bits lies wholly inside a free range. Mapping captures a parameter's current address and size so
 * the allocator can move it and write it back.
 */
using PELTELOR.ElreVia.DeviceObject;
using Evsatro.Utilities.IecVar;

namespace ChannelAddressAllocator
{
	public sealed class AddressRange
	{
		#region Constructors

		public AddressRange(IecVariable startRange, IecVariable endRange)
		{
			StartRange = startRange;
			EndRange = endRange;
		}

		/// <summary>
		/// A null range gives an AddressRange whose two bounds are both null instead of throwing.
		/// </summary>
		public AddressRange(IecVariableRange range) : this(range?.Start, range?.End) { }

		#endregion Constructors

		#region Properties

		public IecVariable StartRange { get; set; }

		public IecVariable EndRange { get; set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Works in bit granularity: a new IecVariable is built from startVariable and resized to
		/// 'X', so the caller's variable keeps its size, and the last bit is start + sizeInBits -
		/// 1. Example: sizeInBits 16 places the end 15 bits after the start, and both StartRange
		/// &lt;= start and end &lt;= EndRange must hold, with both bounds inclusive.
		/// </summary>
		public bool IsMappingContainedInRange(IecVariable startVariable, int sizeInBits)
		{
			var startRangeVariable = new IecVariable(startVariable);
			startRangeVariable.ChangeSize('X');
			var endRangeVariable = startRangeVariable + (sizeInBits - 1);
			var isStartInRange = startRangeVariable >= StartRange;
			var isEndInRange = endRangeVariable <= EndRange;
			return isStartInRange && isEndInRange;
		}

		public override bool Equals(object obj)
		{
			// Equality compares both bounds with the IecVariable == operator; GetHashCode hashes
			// the same pair, so equal ranges also produce equal hash codes.
			if (!(obj is AddressRange otherAddressRange)) return false;

			var equalStartRange = otherAddressRange.StartRange == StartRange;
			var equalEndRange = otherAddressRange.EndRange == EndRange;
			return equalStartRange && equalEndRange;
		}

		public override int GetHashCode()
		{
            return (StartRange, EndRange).GetHashCode();
		}

		#endregion Methods
	}

	/// <summary>
	/// Pairs a stub with the change that touched it; Change can be null, as it is for devices
	/// queued from plug events.
	/// </summary>
	public sealed class AffectedDevice
	{
		#region Constructors

		public AffectedDevice(PELTELOR.ElreVia.Core.Objects.IPSChange change, PELTELOR.ElreVia.Core.Objects.PSChangeAction changeAction, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub stub)
		{
			Change = change;
			ChangeAction = changeAction;
			Stub = stub;
		}

		#endregion Constructors

		#region Properties

		public PELTELOR.ElreVia.Core.Objects.IPSChange Change { get; private set; }
		public PELTELOR.ElreVia.Core.Objects.PSChangeAction ChangeAction { get; set; }
		public PELTELOR.ElreVia.Core.Objects.IMetaObjectStub Stub { get; set; }

		#endregion Properties
	}

	public sealed class Mapping
	{
        #region Constructors

        public Mapping() {}

        /// <summary>
        /// StartIecVar is a new IecVariable parsed from the parameter's current IecAddress, and
        /// SizeInBits is 1 for a bit address, otherwise the parameter's GetBitSize() cast to int.
        /// </summary>
        public Mapping(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub deviceStub, IConnector conn, IParameter param)
		{
            DeviceStub = deviceStub;
            ConectorId = conn.ConnectorId;
            ParameterId = param.Id;
            IsFromExplicitConnector = conn.IsExplicit;
            ChannelType = param.ChannelType;
            StartIecVar = new IecVariable(param.IoMapping.IecAddress);
            SizeInBits = StartIecVar.IsBit ? 1 : (int)param.GetBitSize();
        }

        #endregion Constructors

        #region Properties

        public PELTELOR.ElreVia.Core.Objects.IMetaObjectStub DeviceStub { get; set; }
        public long ConectorId { get; set; }
		public long ParameterId { get; set; }
        public bool IsFromExplicitConnector { get; set; }
		public ChannelType ChannelType { get; set; }
		public IecVariable StartIecVar { get; set; }
        public int SizeInBits { get; set; }

        #endregion Properties
    }
}
