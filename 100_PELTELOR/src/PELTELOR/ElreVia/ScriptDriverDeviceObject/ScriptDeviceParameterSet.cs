/*
 * Presents a container's parameter set to scripts as a read-only list of parameter wrappers. Every
 * member reads the container's current ParameterSet, and each enumeration, index or lookup builds
 * new wrappers through ScriptDeviceParameter.Create, so wrappers are not cached or shared. Add,
 * Clear, Insert, Remove, RemoveAt and the index setter are all passed to Common.READONLY, and
 * IsReadOnly reports true. Two sets compare equal when their containers are equal. The mappable
 * subclass adds one flag, which it reads from the live set and writes through the container's
 * writeable copy.
 */
namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Remoting;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.ScriptEngine;
	using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

	public class ScriptDeviceParameterSet : IScriptDeviceParameterSet, IEquatable<ScriptDeviceParameterSet>, IEquatable<IScriptDeviceParameterSet>
	{
		private readonly IParameterSetContainer _parent;

		internal ScriptDeviceParameterSet(IParameterSetContainer parent)
		{
			_parent = parent;
		}

		internal IParameterSet ParameterSet
		{
			get { return _parent.ParameterSet; }
		}

		internal void PerformWithWriteableCopy(Action<IParameterSet> action)
		{
			_parent.PerformWithWriteableCopy(action);
		}

		#region IEnumerable<IScriptDeviceParameter> Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Only elements that are IParameter are wrapped; OfType skips any others.
		/// </summary>
		public IEnumerator<IScriptDeviceParameter> GetEnumerator()
		{
			return ParameterSet.OfType<IParameter>().Select(Create).GetEnumerator();
		}

		private IScriptDeviceParameter Create(IParameter parameter)
		{
			return ScriptDeviceParameter.Create(this, parameter);
		}

		#endregion

		#region IScriptObject Members

		public object parent
		{
			get { return _parent; }
		}

		public IExtendedObject<IScriptObject> get_device_object()
		{
			return _parent.get_device_object();
		}
		#endregion

		#region IScriptList Members

		public IScriptDeviceParameter this[int index]
		{
			get { return Create((IParameter)ParameterSet[index]); }
			// Assignment is handed to Common.READONLY with the index and value unchanged.
			set { Common.READONLY[index] = value; }
		}

		/// <summary>
		/// The search is linear and returns the first parameter whose VisibleName matches, so with
		/// duplicate names later ones are unreachable here. It throws KeyNotFoundException when
		/// nothing matches.
		/// </summary>
		public IScriptDeviceParameter this[string name]
		{
			get
			{
				foreach (IParameter p in ParameterSet)
				{
					if (p.VisibleName == name)
						return Create(p);
				}
				throw new KeyNotFoundException();
			}
		}

		public bool contains(long id)
		{
			return ParameterSet.Contains(id);
		}

		public bool contains(string name)
		{
			foreach (IParameter toBeChecked in ParameterSet)
			{
				if (toBeChecked.VisibleName == name)
					return true;
			}
			return false;
		}

		public bool contains(IScriptDeviceParameter parameter)
		{
			return IndexOf(parameter) >= 0;
		}

		public bool __contains__(long id)
		{
			return contains(id);
		}

		public bool __contains__(string name)
		{
			return contains(name);
		}

		public bool __contains__(IScriptDeviceParameter parameter)
		{
			return contains(parameter);
		}

		/// <summary>
		/// The id is passed straight to GetParameter, and if that yields null, Create returns null.
		/// </summary>
		public IScriptDeviceParameter by_id(long id)
		{
			return Create(ParameterSet.GetParameter(id));
		}

		#endregion

		#region IEquatable<ScriptDeviceParameterSet> Members

		public bool Equals(ScriptDeviceParameterSet other)
		{
			return Equals((IScriptDeviceParameterSet) other);
		}

		#endregion

		#region IEquatable<IScriptDeviceParameterSet> Members

		/// <summary>
		/// Equality rests only on the containers, so two wrapper instances over the same container
		/// are equal. A null or non-set argument gives false.
		/// </summary>
		public bool Equals(IScriptDeviceParameterSet other)
		{
			return other != null && parent.Equals(other.parent);
		}

		#endregion

		public override bool Equals(object obj)
		{
			return Equals(obj as IScriptDeviceParameterSet);
		}

		/// <summary>
		/// Hashing the container keeps this consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return _parent.GetHashCode();
		}

		#region IList<IScriptDeviceParameter> Members

		public void Add(IScriptDeviceParameter item)
		{
			Common.READONLY.Add(item);
		}

		public void Clear()
		{
			Common.READONLY.Clear();
		}

		public bool Contains(IScriptDeviceParameter item)
		{
			return IndexOf(item) >= 0;
		}

		public void CopyTo(IScriptDeviceParameter[] array, int arrayIndex)
		{
			IParameterSet parentSet = ParameterSet;
			// Space is checked before any write, so a short array is left untouched. Example:
			// arrayIndex 2 with Count 5 needs 7 slots, and an array of length 6 throws.
			if ((arrayIndex + parentSet.Count) > array.Length)
			{
				throw new IndexOutOfRangeException
					(string.Format("arrayIndex={0} + Count={1} > array.Length={2}", arrayIndex, parentSet.Count,
					               array.Length));
			}

			foreach (IParameter parameter in parentSet)
			{
				array[arrayIndex] = Create(parameter);
				arrayIndex++;
			}
		}

		public bool Remove(IScriptDeviceParameter item)
		{
			return Common.READONLY.Remove(item);
		}

		#endregion

		#region ICollection<IScriptDeviceParameter> Members

		public int Count
		{
			get { return ParameterSet.Count; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		#endregion

		#region IList<IScriptDeviceParameter> Members

		/// <summary>
		/// Items are matched by Identifier, not by reference. This matters because the wrappers are
		/// rebuilt on every access and never compare equal by reference.
		/// </summary>
		public int IndexOf(IScriptDeviceParameter item)
		{
			if (item == null)
				return -1;
			IParameterSet parameterSet = ParameterSet;
			for (int i = 0; i < parameterSet.Count; i++)
			{
				if (parameterSet[i].Identifier == item.identifier)
					return i;
			}
			return -1;
		}

		public void Insert(int index, IScriptDeviceParameter item)
		{
			Common.READONLY.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			Common.READONLY.RemoveAt(index);
		}

		#endregion
	}

	internal class ScriptMappableDeviceParameterSet : ScriptDeviceParameterSet, IScriptMappableDeviceParameterSet
	{
		internal ScriptMappableDeviceParameterSet(IParameterSetContainer parent)
			: base(parent)
		{
		}

		#region IScriptMappableDeviceParameterSet Members

		public bool io_always_mapping
		{
			get
			{
				// A set that is not IParameterSet4 cannot hold the flag, so it reads as false.
				IParameterSet4 parameterSet= ParameterSet as IParameterSet4;
				if (parameterSet == null)
					return false;
				return parameterSet.AlwaysMapping;
			}
			set
			{
				// An unchanged value returns early, so no writeable copy is made. Otherwise the
				// copy is cast to IParameterSet4, and that cast throws if the copy lacks the
				// interface.
				if (value == io_always_mapping)
					return;

				PerformWithWriteableCopy(p => ((IParameterSet4)p).AlwaysMapping = value);
			}
		}

		#endregion
	}
}
