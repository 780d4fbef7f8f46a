// Stands in for the host framework's ExtendedObject: it wraps the base object that scripts see, with the extensions that the object extenders give it.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine
{
	/// <summary>
	/// A script reads and writes the members of the base object and of its extensions through the wrapper, the base object first;
	/// each member is looked up with the script language's own binder. Two wrappers are equal when their base objects are.
	/// </summary>
	public class ExtendedObject<T> : DynamicObject, IExtendedObject<T> where T : IBaseObject<T>
	{
		private ExtendedObject(T baseObject)
		{
			BaseObject = baseObject;
		}

		public T BaseObject { get; }

		public IEnumerable<object> Extensions
		{
			get
			{
				return ComponentManager.Singleton.FindImplementations(typeof(IObjectExtender))
					.SelectMany(t => ((IObjectExtender)ComponentManager.Singleton.GetShared(t)).GetExtensions(this)).ToList();
			}
		}

		public static IExtendedObject<T> Create(T baseObject)
		{
			return new ExtendedObject<T>(baseObject);
		}

		private IEnumerable<object> Parts()
		{
			yield return BaseObject;
			foreach (object extension in Extensions)
				yield return extension;
		}

		public override bool TryGetMember(GetMemberBinder binder, out object result)
		{
			var site = CallSite<Func<CallSite, object, object>>.Create(binder);
			foreach (object part in Parts())
			{
				try
				{
					result = site.Target(site, part);
					return true;
				}
				catch (MissingMemberException)
				{
				}
			}
			result = null;
			return false;
		}

		public override bool TrySetMember(SetMemberBinder binder, object value)
		{
			var site = CallSite<Func<CallSite, object, object, object>>.Create(binder);
			foreach (object part in Parts())
			{
				try
				{
					site.Target(site, part, value);
					return true;
				}
				catch (MissingMemberException)
				{
				}
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			IExtendedObject<T> other = obj as IExtendedObject<T>;
			return other != null ? BaseObject.Equals(other.BaseObject) : BaseObject.Equals(obj);
		}

		public override int GetHashCode()
		{
			return BaseObject.GetHashCode();
		}
	}
}
