// Stands in for the host framework's ISpecificTypeInformation (the type found for an injected interface, or null).
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface ISpecificTypeInformation
	{
		Type Type { get; }
	}
}
