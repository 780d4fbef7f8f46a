/*
 * Holds the device-binding types whose devices are checked for listening-port conflicts, each type
 * once, in insertion order.
 */
namespace Protocols
{
	using PELTELOR.ElreVia.Core.Components;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	[TypeGuid("{a0d9b735-4d1b-47b5-825d-0724fcad3e25}")]
	[SystemInterface("Protocols.IStoreListenDeviceBinding")]
	public class StoreListenDeviceBinding : IStoreListenDeviceBinding
	{
		private List<Type> _deviceBindingTypeList;

		public StoreListenDeviceBinding()
		{
			_deviceBindingTypeList = new List<Type>();
		}

		public void Add(Type deviceBindingType)
		{
			if (!_deviceBindingTypeList.Contains(deviceBindingType))
			{
				_deviceBindingTypeList.Add(deviceBindingType);
			}
		}

		/// <summary>
		/// Yields lazily from the live list, so adding a type while a caller still enumerates makes
		/// the List enumerator throw.
		/// </summary>
		public IEnumerable<Type> GetTypes()
		{
			foreach (var bindingType in _deviceBindingTypeList)
			{
				yield return bindingType;
			}
		}
	}
}
