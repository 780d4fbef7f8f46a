/*
 * Persistent description of a redundant area: an id, a start given as a string, a size, and
 * whether it came from a device description. All four values are serialized through the attributes
 * on the fields.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;


namespace PELTELOR.ElreVia.Redundancy
{
	[TypeGuid("{CE248A42-DDAC-47ff-8A51-7D68BE26250C}")]
	[StorageVersion("3.4.0.0")]
	public class RedundantArea : GenericObject2, IRedundantArea
	{
		public RedundantArea()
		{
		}


		public RedundantArea( long nId, string stStart, long nSize, bool bFromDevDesc )
		{
			_nId = nId;
			_stStart = stStart;
			_nSize = nSize;
			_bFromDevDesc = bFromDevDesc;
		}


		/// <summary>
		/// Id has no setter. The four-argument constructor fixes it, and it stays 0 with the
		/// parameterless one.
		/// </summary>
		public long Id
		{
			get
			{
				return _nId;
			}
		}


		public string Start
		{
			get
			{
				return _stStart;
			}
			set
			{
				_stStart = value;
			}
		}


		public long Size
		{
			get
			{
				return _nSize;
			}
			set
			{
				_nSize = value;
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
		[DefaultSerialization("Start"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private string _stStart;
		[DefaultSerialization("Size"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private long _nSize;
		/// <summary>
		/// The only field in this class that declares a StorageDefaultValue, which is false.
		/// </summary>
		[DefaultSerialization("FromDevDesc"), DefaultDuplication(), StorageVersion("3.4.4.22"), StorageDefaultValue( false )]
		private bool _bFromDevDesc;
	}
}
