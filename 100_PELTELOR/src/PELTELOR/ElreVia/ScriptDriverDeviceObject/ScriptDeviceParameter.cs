/*
 * Exposes a device's parameters to scripts as wrapper objects that hold only the owning parameter
 * set and the parameter's id. Every read looks the parameter up again by that id in the set's
 * current ParameterSet, so a wrapper always reflects the live data. Writes go through the set's
 * PerformWithWriteableCopy, which finds the same id in the writeable copy. The static Create
 * factory picks the wrapper subclass from the parameter's shape, and the subclasses differ only in
 * which script data-element interfaces they declare.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
	public abstract class ScriptDeviceParameter : ScriptBaseDataElement, IScriptDeviceParameter2
	{
		/// <summary>
		/// Only the id is kept, not the IParameter, so each access resolves against whatever
		/// parameter set the parent currently holds.
		/// </summary>
		private readonly long _ownId;
		private readonly ScriptDeviceParameterSet _parentSet;

		protected ScriptDeviceParameter(ScriptDeviceParameterSet parentSet, IParameter parameter)
			: base(parameter)
		{
			_parentSet = parentSet;
			_ownId = parameter.Id;
		}

		/// <summary>
		/// A device parameter is the top of its data element tree, so it has no parent element and
		/// reports itself as its own DeviceParameter.
		/// </summary>
		internal override ScriptBaseDataElement ParentElement
		{
			get { return null; }
		}

		internal override ScriptDeviceParameter DeviceParameter
		{
			get { return this; }
		}

		/// <summary>
		/// Checks run in a fixed order: sub-elements win over everything, then enumeration (split
		/// by range type), then range, else a plain value. For example, a parameter that is both an
		/// enumeration and a range type becomes a ScriptRangeEnumDeviceParameter. A null parameter
		/// gives null rather than a wrapper.
		/// </summary>
		internal static ScriptDeviceParameter Create(ScriptDeviceParameterSet parentSet, IParameter parameter)
		{
			if (parameter == null)
				return null;
			if (parameter.HasSubElements)
				return new ScriptCompoundDeviceParameter(parentSet, parameter);

			if (parameter.IsEnumeration)
			{
				if (parameter.IsRangeType)
					return new ScriptRangeEnumDeviceParameter(parentSet, parameter);
				return new ScriptEnumDeviceParameter(parentSet, parameter);
			}
			if (parameter.IsRangeType)
				return new ScriptRangeDeviceParameter(parentSet, parameter);

			return new ScriptValueDeviceParameter(parentSet, parameter);
		}

		/// <summary>
		/// Resolved on every call, so a property that reads it several times performs several
		/// lookups by id.
		/// </summary>
		private IParameter Parameter
		{
			get { return _parentSet.ParameterSet.GetParameter(_ownId); }
		}

		protected internal override IDataElement DataElement
		{
			get { return Parameter; }
		}

		/// <summary>
		/// The action receives the parameter with the same id taken from the parent's writeable
		/// copy, not the live parameter that DataElement returns.
		/// </summary>
		protected internal override void PerformWithWriteableCopy(Action<IDataElement> action)
		{
			_parentSet.PerformWithWriteableCopy(parameterSet => action(parameterSet.GetParameter(_ownId)));
		}

		public override object parent
		{
			get { return _parentSet; }
		}

		public override IScriptDeviceParameter parameter
		{
			get { return this; }
		}

		#region IScriptDeviceParameter Members

		public long id
		{
			get { return _ownId; }
		}

		public string name
		{
			get { return Parameter.VisibleName; }
		}

		public AccessRight offline_access_rights
		{
			get { return Parameter.GetAccessRight(false); }
		}

		public AccessRight online_access_rights
		{
			get { return Parameter.GetAccessRight(true); }
		}

		public bool downloaded_with_ioconfig
		{
			get { return Parameter.Download; }
		}

		public ChannelType channel_type
		{
			get { return Parameter.ChannelType; }
		}

		/// <summary>
		/// This and the later casts to IParameter6, IParameter10 and IParameter20 throw
		/// InvalidCastException when the parameter does not implement that interface.
		/// </summary>
		public DiagType diagnostic_type
		{
			get { return ((IParameter2) Parameter).DiagType; }
		}

		public string type_string
		{
			get { return Parameter.GetTypeString(); }
		}

		public string section
		{
			get { return Common.MakeSectionString(Parameter.Section); }
		}

		public string iec_type
		{
			get { return ((IParameter6) Parameter).IecType; }
		}

		public string param_type
		{
			get { return ((IParameter10)Parameter).ParamType; }
		}

		public bool disable_mapping
		{
			get { return ((IParameter20)Parameter).DisableMapping; }
		}

		#endregion

		public IExtendedObject<IScriptObject> get_device_object()
		{
			return _parentSet.get_device_object();
		}
	}

	public class ScriptCompoundDeviceParameter : ScriptDeviceParameter, IScriptCompoundDataElement
	{
		internal ScriptCompoundDeviceParameter(ScriptDeviceParameterSet parentSet, IParameter parameter)
			: base(parentSet, parameter)
		{
		}

		/// <summary>
		/// The non-generic enumeration forwards to the GetEnumerator the class inherits.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ScriptValueDeviceParameter : ScriptDeviceParameter, IScriptValueDataElement
	{
		internal ScriptValueDeviceParameter(ScriptDeviceParameterSet parentSet, IParameter parameter)
			: base(parentSet, parameter)
		{
		}
	}

	public class ScriptEnumDeviceParameter : ScriptDeviceParameter, IScriptEnumerationDataElement
	{
		internal ScriptEnumDeviceParameter(ScriptDeviceParameterSet parentSet, IParameter parameter)
			: base(parentSet, parameter)
		{
		}
	}

	public class ScriptRangeDeviceParameter : ScriptDeviceParameter, IScriptRangeDataElement
	{
		internal ScriptRangeDeviceParameter(ScriptDeviceParameterSet parentSet, IParameter parameter)
			: base(parentSet, parameter)
		{
		}
	}

	public class ScriptRangeEnumDeviceParameter : ScriptDeviceParameter, IScriptRangeDataElement, IScriptEnumerationDataElement
	{
		internal ScriptRangeEnumDeviceParameter(ScriptDeviceParameterSet parentSet, IParameter parameter)
			: base(parentSet, parameter)
		{
		}
	}
}
