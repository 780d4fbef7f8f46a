// Stands in for the host framework's LQueue<T>, a queue over System.Collections.Generic.Queue<T>.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
	public class LQueue<T> : Queue<T>
	{
	}
}
