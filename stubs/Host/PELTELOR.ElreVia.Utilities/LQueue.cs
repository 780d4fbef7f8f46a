// Stands in for the host framework's LQueue<T>.
using System;

namespace PELTELOR.ElreVia.Utilities
{
	public class LQueue<T>
	{
	}
}
