// Stands in for the host framework's LStack.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
	public class LStack<T> : Stack<T>
	{
		public LStack()
		{
		}

		public LStack(IEnumerable<T> collection) : base(collection)
		{
		}
	}
}
