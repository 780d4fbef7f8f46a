/*
 * Records one entry kept outside redundant memory, stored and duplicated through the attributes on
 * its fields. The GUID constructor leaves Name null and ObjectType Undefined, while the
 * name-and-type constructor leaves ObjectGuid empty. The parameterless constructor leaves every
 * field at its default, so which kind an entry is can only be told from those defaults. After
 * construction, only FromDevDesc can change.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.Redundancy
{
	/// <summary>
	/// A stored object kept out of the redundant memory: either one object by its GUID, or a
	/// default entry given by name and object type.
	/// </summary>
	[TypeGuid("{B6DD0F22-2327-4158-9204-2EDD90EBA760}")]
	[StorageVersion("3.4.0.0")]
	public class NonRedundantArea : GenericObject2, INonRedundantArea
	{
		public NonRedundantArea()
		{
		}


		public NonRedundantArea( long nId, Guid objGuid )
		{
			_nId = nId;
			_objGuid = objGuid;
		}


		public NonRedundantArea( long nId, string stName, ObjectType eType, bool bFromDevDesc )
		{
			_nId = nId;
			_stName = stName;
			_eType = eType;
			_bFromDevDesc = bFromDevDesc;
		}


		public long Id
		{
			get
			{
				return _nId;
			}
		}


		public Guid ObjectGuid
		{
			get
			{
				return _objGuid;
			}
		}


		public string Name
		{
			get
			{
				return _stName;
			}
		}


		public ObjectType ObjectType
		{
			get
			{
				return _eType;
			}
		}


		public bool FromDevDesc
		{
			get
			{
				return _bFromDevDesc;
			}
			set
			{
				_bFromDevDesc = value;
			}
		}


		[DefaultSerialization("Id"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private long _nId;
		[DefaultSerialization("ObjectGuid"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private Guid _objGuid = Guid.Empty;
		[DefaultSerialization("Name"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private string _stName;
		[DefaultSerialization("ObjectType"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private ObjectType _eType = ObjectType.Undefined;
		/// <summary>
		/// Carries a later storage version than the other fields and a declared storage default of
		/// false.
		/// </summary>
		[DefaultSerialization("FromDevDesc"), DefaultDuplication(), StorageVersion("3.4.4.22"), StorageDefaultValue( false )]
		private bool _bFromDevDesc;
	}
}
