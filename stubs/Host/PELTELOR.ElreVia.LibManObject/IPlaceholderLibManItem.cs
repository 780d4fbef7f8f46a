// Stands in for the host framework's IPlaceholderLibManItem.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface IPlaceholderLibManItem : ILibManItem
	{
		string PlaceholderName { get; }
		IManagedLibrary EffectiveResolution { get; }
	}
}
