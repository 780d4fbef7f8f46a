/*
 * Reassigns IEC I/O addresses of device parameters after project changes. Plug events are queued
 * in pluggedDevices. When a transaction completes on a device under a target, either that queue or
 * the devices derived from the change set are scanned, and each parameter mapping is split into
 * fixed ones and ones to move. Fixed mappings are recorded per PLC in MappingRegistries. Each
 * remaining mapping then takes the first free range it fits, aligned to its size, is written back
 * through an editor and is recorded so the next search sees it.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CdsObjectsHelper.Editors;
using CodeBase.CommonInterfaces;
using System.Collections.Generic;
using System.Linq;
using Evsatro.Utilities.IecVar;
using CodeBase.Helper;
using PELTELOR.ElreVia.Core.Extensions;
using CodeObject;
using CdsObjectsHelper.Objects;

namespace ChannelAddressAllocator
{
	[TypeGuid("{EF7DC6D4-F672-4F5F-9E7A-F8B16DC62B1F}")]
	[SystemInterface("AddressAllocator")]
	public sealed class AddressAllocator: ISystemInstanceRequiresInitialization
	{
		#region Fields

		private readonly IChannelMappingsHelper channelMappingsHelper;
		/// <summary>
		/// Filled by OnDevicePlugged and drained at the next TransactionCompleted that passes the
		/// guards; while this list is non-empty, that transaction's own changes are not examined.
		/// </summary>
		private readonly List<AffectedDevice> pluggedDevices = new List<AffectedDevice>();
		/// <summary>
		/// Set for the whole of UpdateIoMappings, so TransactionCompleted events that arrive
		/// meanwhile return at once instead of starting a nested allocation.
		/// </summary>
		private bool isAllocating = false;

		#endregion Fields

		#region Constructors
        /// <summary>
        /// The parameterless constructor resolves the helper through AP; the other overload lets
        /// the helper be supplied directly.
        /// </summary>
        public AddressAllocator() : this(AP.Deps.ChannelMappingsHelper)
        {
        }

        public AddressAllocator(IChannelMappingsHelper channelMappingsHelper)
		{
			this.channelMappingsHelper = channelMappingsHelper;
		}

		#endregion Constructors

		#region Methods

		#region OnEvents

		/// <summary>
		/// Subscribes only once all system instances exist, because EventMgr and DeviceMgr are
		/// fetched through AP.Deps at this point.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			AP.Deps.EventMgr.TransactionCompleted += OnTransactionCompleted;
			AP.Deps.DeviceMgr.DevicePlugged += OnDevicePlugged;
		}

		public void OnTransactionCompleted(object sender, PSChangedEventArgs e)
		{
			if (isAllocating || IsNotValidTarget())
				return;

			if (pluggedDevices.Count > 0)
			{
				CheckForIoMappingUpdate(pluggedDevices);
				pluggedDevices.Clear();
			}
			else
			{
				var affectedDevices = AP.Deps.AffectedDeviceHelper.GetAffectedDevices(e.Changes);
				if (affectedDevices.Count > 0)
					CheckForIoMappingUpdate(affectedDevices);
			}

            // Only the first change is inspected: its node is turned into a stub, and the
            // transaction counts as valid only if a target device is found from it; an empty
            // change list counts as invalid.
            bool IsNotValidTarget()
            {
                var firstChange = e.Changes.FirstOrDefault();
                if (firstChange is null)
                    return true;
                var changeStub = AP.Deps.Stubber.ToStub(firstChange.AffectedNode);
                return AP.NextoSystem.GetTargetDeviceFrom(changeStub) is null;
            }
		}

		public void OnDevicePlugged(object sender, DeviceEventArgs e)
		{
            if (!(e.DeviceIdentification is null))
            {
                var plugStub = AP.Deps.Stubber.ToStub(e.ProjectHandle, e.ObjectGuid);
                // Queued with PSChangeAction.Delete and no change, which makes
                // ProcessDeviceMappings send every mapping of the plugged device to remapping.
                var deviceWithAction = new AffectedDevice(null, PSChangeAction.Delete, plugStub);
                pluggedDevices.Add(deviceWithAction);
            }
		}

		#endregion OnEvents

		/// <summary>
		/// Collects fixed and to-be-moved mappings across all devices first, so the fixed addresses
		/// of every affected device are registered before any allocation starts.
		/// </summary>
		public void CheckForIoMappingUpdate(List<AffectedDevice> affectedDevices)
		{
			var mappedAddresses = new List<Mapping>();
			var remapAddresses = new List<Mapping>();
			foreach (var device in affectedDevices)
				ProcessDeviceMappings(device, mappedAddresses, remapAddresses);
			if (remapAddresses.Count > 0)
				UpdateIoMappings(affectedDevices, mappedAddresses, remapAddresses);
		}

		/// <summary>
		/// A mapping is moved when the device change is a Delete or the parameter still has
		/// AutomaticIecAddress set; otherwise its current address is kept and treated as occupied.
		/// </summary>
		public void ProcessDeviceMappings(AffectedDevice device, List<Mapping> mappedAddresses, List<Mapping> remapAddresses)
		{
			var addresseParameterPair = channelMappingsHelper.GetIoMappingsConnectorParameterPair(device.Stub);
			var changeDeleted = device.ChangeAction == PSChangeAction.Delete;
			foreach (var (conn, param) in addresseParameterPair)
			{
                var mapper = new Mapping(device.Stub, conn, param);		
				if (changeDeleted || param.IoMapping.AutomaticIecAddress)
					remapAddresses.Add(mapper);
				else
					mappedAddresses.Add(mapper);
			}
		}

		public void UpdateIoMappings(List<AffectedDevice> affectedDevices, List<Mapping> mappedAddresses, List<Mapping> remapAddresses)
		{
			try
			{
				isAllocating = true;
				// Registries start from the affected devices, then the fixed mappings are added so
				// that their addresses count as used before the first free-range search.
				var mappingRegistries = AP.Deps.MappingRegistriesHelper.CreateRegistries(affectedDevices);
				mappingRegistries.AddNewRegistries(mappedAddresses);
				// Mappings are allocated one at a time in list order, so an earlier one can take
				// space that a later one would also have fitted.
				foreach (var mapping in remapAddresses)
					AllocateAndUpdateMapping(mapping, mappingRegistries);
			}
			finally
			{
				// Reset in finally so that an exception during allocation does not leave later
				// transactions ignored.
				isAllocating = false;
			}
		}

		public void AllocateAndUpdateMapping(Mapping mapping, MappingRegistries mappingRegistries)
		{
			var rangeFilter = AP.Deps.RangeFilterHelper.CreateRangeFilter(mapping);
			var freeRanges = AP.Deps.FreeRangesHelper.FindFreeRanges(mappingRegistries, mapping, rangeFilter);
			var allocatedMapping = AllocateMappingInFreeRanges(mapping, freeRanges);
			// When no free range fits, nothing is written or registered, and the parameter keeps
			// its previous address.
			if (allocatedMapping is null) return;
			if (allocatedMapping.IsFromExplicitConnector)
				UpdateExplicitConnectorMapping(allocatedMapping);
			else
				UpdateDeviceMapping(allocatedMapping);
			// mapping and allocatedMapping are the same object, so the registry records the newly
			// assigned StartIecVar.
			mappingRegistries.AddNewRegistry(mapping);
		}

		public Mapping AllocateMappingInFreeRanges(Mapping mapping, IEnumerable<AddressRange> freeRanges)
		{
			// First fit: ranges are tried in the order FindFreeRanges returns them, and the
			// mapping itself is updated and returned rather than a copy.
			foreach (var freeRange in freeRanges)
			{
				var mappingStartVariableInRange = GenerateIecVariableForRange(mapping, freeRange);
                var resolvedStartVariable = ResolveAddressGranularity(mappingStartVariableInRange);
                if (freeRange.IsMappingContainedInRange(resolvedStartVariable, mapping.SizeInBits))
				{
                    mapping.StartIecVar = resolvedStartVariable;
                    return mapping;
				}
			}
			return null;
		}

		public IecVariable GenerateIecVariableForRange(Mapping mapping, AddressRange range)
		{
			var parameterLocation = mapping.StartIecVar.Location;
			var parameterSize = mapping.StartIecVar.Size;
			// Bit variables take the range's start address and bit unchanged; other sizes start on
			// a whole address and move to the next one when the range starts mid-address. Example:
			// a range starting at address 10, bit 3 gives a non-bit start at address 11, while
			// address 10, bit 0 stays at 10.
			if (mapping.StartIecVar.IsBit)
			{
				var rangeAddress = range.StartRange.Address;
				var rangeBit = range.StartRange.Bit;
				return new IecVariable(parameterLocation, parameterSize, rangeAddress, rangeBit);
			}
			else
			{
				var rangeAddressWithOffset = range.StartRange.Address + (range.StartRange.Bit != 0 ? 1 : 0);
				return new IecVariable(parameterLocation, parameterSize, rangeAddressWithOffset);
			}
		}

        /// <summary>
        /// Rounds a multi-byte variable's address up to a multiple of its byte size by stepping in
        /// byte units. Example: sizeInBytes 4 and Address 6 give mod 2, so 2 is added while the
        /// size is 'B', and then the original size is restored; an address that is already a
        /// multiple is returned unchanged.
        /// </summary>
        public IecVariable ResolveAddressGranularity(IecVariable variable)
        {
            var size = variable.Size;
            if (size == 'B' || size == 'X')
                return variable;
            // i.e. works for 'W' 'D' 'L' sized variables

            var sizeInBytes = variable.SizeInBytes();
            var mod = variable.Address % sizeInBytes;
            if (mod != 0)
            {
                var originalSize = variable.Size;
                variable.ChangeSize('B');
                variable += sizeInBytes - mod;
                variable.ChangeSize(originalSize);
            }
            return variable;
        }

        public void UpdateExplicitConnectorMapping(Mapping mapping)
		{
			// Finds the explicit connector whose ConnectorId equals the mapping's ConectorId,
			// skipping stubs that are not IExplicitConnector.
			var explicitConnStub = Devicer.GetExplicitConnectors(mapping.DeviceStub).FirstOrDefault(connStub =>
			{
				if (connStub.IsType<IExplicitConnector>())
				{
					var conn = connStub.To<IExplicitConnector>(false);
					return mapping.ConectorId == conn.ConnectorId;
				}
				return false;
			});
			var editor = AP.Deps.EditorHelper.CreateEditor<IExplicitConnector>(explicitConnStub);
			var conn2 = editor.GetObject(true);
			var param = ParameterHelper.GetConnectorParameter(mapping.ParameterId, conn2);
            // Clearing AutomaticIecAddress pins the new address, so later passes put this
            // parameter among the fixed mappings unless its device is deleted or plugged.
            param.IoMapping.AutomaticIecAddress = false;
            param.IoMapping.IecAddress = mapping.StartIecVar.ToString();
            editor.Save(true);
		}

		public void UpdateDeviceMapping(Mapping mapping)
		{
            // Makes the same change as the explicit-connector path, but on the device's own
            // connector, inside TryModifyAndSaveDevice instead of through a separate editor Save
            // call.
            AP.Deps.EditorHelper.TryModifyAndSaveDevice(mapping.DeviceStub, (editor) =>
			{
                var devChan = editor.CreateEditorConnector((int)mapping.ConectorId);
                var param = devChan.GetParameter(mapping.ParameterId, true);
                param.IoMapping.AutomaticIecAddress = false;
                param.IoMapping.IecAddress = mapping.StartIecVar.ToString();
			});
        }

		#endregion Methods
	}

	/// <summary>
	/// Keeps one MappingRegistry per PLC, matched by the PLC stub's ObjectGuid.
	/// EnsurePlcRegistryExists resolves any device stub to its PLC through the finder factory, so
	/// mappings from different devices under one PLC share a registry.
	/// </summary>
	public sealed class MappingRegistries
	{
		#region Fields

		private readonly List<MappingRegistry> registries = new List<MappingRegistry>();
		private readonly IFinderFactory finderFactory;

		#endregion Fields

		#region Constructors

		public MappingRegistries(IFinderFactory finderFactory)
		{
			this.finderFactory = finderFactory;
		}

		#endregion Constructors

		#region Properties

		public IReadOnlyCollection<MappingRegistry> Registries => registries.AsReadOnly();

		#endregion Properties

		#region Methods

		public void AddNewPlcRegistry(IMetaObjectStub plcStub, IEnumerable<Mapping> mappings)
		{
			registries.Add(new MappingRegistry(plcStub, mappings));
		}

		public void AddNewRegistries(IEnumerable<Mapping> mappings)
		{
			// Grouping by DeviceStub means the PLC lookup runs once per device rather than once
			// per mapping.
			var deviceGroups = mappings.GroupBy(m => m.DeviceStub);
			foreach (var deviceGroup in deviceGroups)
			{
				var registry = EnsurePlcRegistryExists(deviceGroup.Key);
				foreach (var mapping in deviceGroup)
					registry.AddMapping(mapping);
			}
		}

		public void AddNewRegistry(Mapping mapping)
		{
            var registry = EnsurePlcRegistryExists(mapping.DeviceStub);
			registry.AddMapping(mapping);
        }

		public MappingRegistry EnsurePlcRegistryExists(IMetaObjectStub referenceStub)
		{
			var plcFinder = finderFactory.CreateFrom(referenceStub);
			var currentPlcStub = plcFinder.PlcDeviceStub;
			var registry = registries.FirstOrDefault(r => r.PlcStub.ObjectGuid == currentPlcStub.ObjectGuid);
			if (registry is null)
			{
				registry = new MappingRegistry(currentPlcStub, new List<Mapping>());
				registries.Add(registry);
			}
			return registry;
		}

		#endregion Methods
	}
}
