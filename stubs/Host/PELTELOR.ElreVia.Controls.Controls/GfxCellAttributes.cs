// Stands in for the host framework's GfxCellAttributes: named paint attributes of a cell, falling back to a parent set.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class GfxCellAttributes
	{
		private readonly GfxCellAttributes _parent;

		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public GfxCellAttributes()
		{
		}

		public GfxCellAttributes(GfxCellAttributes parent)
		{
			_parent = parent;
		}

		public void Define(string name, object value)
		{
			_values[name] = value;
		}

		public object this[string name]
		{
			get
			{
				object value;
				if (_values.TryGetValue(name, out value))
					return value;
				return _parent != null ? _parent[name] : null;
			}
		}
	}
}
