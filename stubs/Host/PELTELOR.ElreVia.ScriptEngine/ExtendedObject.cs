// Stands in for the host framework's ExtendedObject: it wraps the base object that scripts see, with the extensions that the object extenders give it.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public class ExtendedObject<T> : IExtendedObject<T> where T : IBaseObject<T>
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
	}
}
