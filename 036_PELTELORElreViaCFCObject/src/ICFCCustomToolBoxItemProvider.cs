using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Provides custom toolbox items.
	/// </summary>
	[ReleasedInterface]
	public interface ICFCCustomToolBoxItemProvider
	{
		/// <summary>
		/// Gets the custom toolbox items provided.
		/// </summary>
		/// <value>The provided custom toolbox items.</value>
		ICFCCustomToolBoxItem[] CustomToolBoxItems { get; }
	}
}
