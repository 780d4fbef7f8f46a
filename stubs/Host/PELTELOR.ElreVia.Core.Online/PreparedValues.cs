// Stands in for the host framework's PreparedValues.

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// The prepared values that release a forced variable, apart from any value of its type.
	/// </summary>
	public static class PreparedValues
	{
		public static readonly object Unforce = new object();

		public static readonly object UnforceAndRestore = new object();
	}
}
