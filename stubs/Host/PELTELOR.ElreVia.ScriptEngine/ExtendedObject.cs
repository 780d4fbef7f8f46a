// Stands in for the host framework's ExtendedObject: it wraps the base object that scripts see.

namespace PELTELOR.ElreVia.ScriptEngine
{
	public class ExtendedObject<T> : IExtendedObject<T> where T : IBaseObject<T>
	{
		private ExtendedObject(T baseObject)
		{
			BaseObject = baseObject;
		}

		public T BaseObject { get; }

		public static IExtendedObject<T> Create(T baseObject)
		{
			return new ExtendedObject<T>(baseObject);
		}
	}
}
