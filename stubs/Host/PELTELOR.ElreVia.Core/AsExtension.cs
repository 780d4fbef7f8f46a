// Stands in for the host framework's cast helper: obj.As<T>() gives obj as T (null when it is not a T).
namespace PELTELOR.ElreVia.Core
{
	public static class AsExtension
	{
		public static T As<T>(this object obj) where T : class
		{
			return obj as T;
		}
	}
}
