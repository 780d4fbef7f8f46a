/*
 * Persistent pair of a 16-bit service group and a service id, the element type of the
 * synchronisation list in RedundancySettings. That class adds, removes and compares entries by
 * both values together.
 */
using PELTELOR.ElreVia.Core.Objects; // generic object
using PELTELOR.ElreVia.Core.Components; // ID
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Commands;


namespace PELTELOR.ElreVia.Redundancy
{
	[TypeGuid("{035F0544-FB89-41eb-ABAB-9C2FACA791B5}")]
	[StorageVersion("3.4.0.0")]
	public class RedundancySynchService : GenericObject2, IRedundancySynchService
	{
		/// <summary>
		/// Leaves group and id at 0; RedundancySettings creates its entries with the two-argument
		/// constructor.
		/// </summary>
		public RedundancySynchService()
		{
		}


		public RedundancySynchService( ushort usServiceGroup, ushort usServiceId )
		{
			_usServiceGroup = usServiceGroup;
			_usServiceId = usServiceId;
		}


		public ushort ServiceGroup
		{
			get
			{
				return _usServiceGroup;
			}
			set
			{
				_usServiceGroup = value;
			}
		}


		public ushort ServiceId
		{
			get
			{
				return _usServiceId;
			}
			set
			{
				_usServiceId = value;
			}
		}

		
		[DefaultSerialization("ServiceGroup"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private ushort _usServiceGroup;
		[DefaultSerialization("ServiceId"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private ushort _usServiceId;
	}
}
