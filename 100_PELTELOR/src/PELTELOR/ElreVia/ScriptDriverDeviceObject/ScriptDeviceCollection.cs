using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
	/// <summary>
	/// Script view of a device collection; each element is wrapped as a script device description.
	/// </summary>
	internal class ScriptDeviceCollection : IScriptDeviceCollection
	{
		private readonly IScriptExecutor _executor;
		private readonly IDeviceCollection _collection;

		/// <summary>Initializes a new instance of ScriptDeviceCollection</summary>
		public ScriptDeviceCollection(IScriptExecutor executor, IDeviceCollection original)
		{
			_executor = executor;
			_collection = original;
		}

		/// <summary>gets a list of all device vendors</summary>
		public IList<object> vendors
		{
			get
			{
				// Vendors are handed to scripts as a Python tuple.
				return _executor.Engine.CreatePythonTuple(_collection.Vendors.Cast<Object>());
			}
		}
		/// <summary>gets a device collection that contains only devices from the specified vendor</summary>
		public IScriptDeviceCollection get_devices_of_vendor(string vendor)
		{
			return new ScriptDeviceCollection(_executor, _collection.GetDevicesOfVendor(vendor));
		}

		/// <summary>returns the number of registered devices</summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "len")]
		public int __len__()
		{
			return _collection.Count;
		}

		public IEnumerator<IScriptDeviceDescription> GetEnumerator()
		{
			// Each enumeration creates new wrappers; elements are not cached between passes.
			foreach (IDeviceDescription item in _collection)
				yield return new ScriptDeviceDescription(_executor, item);
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
