/*
 * Builds a device adapter for parameter updates from the binding types reported by every
 * UpdateParameterAddressType provider, concatenated in provider order without removing duplicates.
 */
namespace Protocols.UpdateParameters
{
	using DeviceBinding;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	static class DeviceAdapterFactory
	{
		public static IDeviceAdapter CreateAdapter()
		{
			var updateParameterAddressTypes = new List<Type>();
			foreach (var provider in Protocols.AP.Deps.UpdateParameterAddressType)
			{
				var types = provider.GetBindingsForUpdate();
				updateParameterAddressTypes.AddRange(types);
			}

			return CreateAdapter(updateParameterAddressTypes?.ToArray());
		}

		private static IDeviceAdapter CreateAdapter(Type[] types)
		{
			return Protocols.AP.Deps.DeviceAdapterFactory.Create(types);
		}
	}
}
