// Stands in for the host framework's IPOUObject2.
using System;

namespace PELTELOR.ElreVia.POUObject
{
	public interface IPOUObject2 : IPOUObject
	{
		bool AddAttributeSubsequent { get; set; }
	}
}
