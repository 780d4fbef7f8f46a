// Stands in for the host framework's UniqueIdGenerator of a PLCopenXML graphical body: keeps the body's objects by their local ids in
// the list it is given and hands out the next free id.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.PLCopenXMLCommon
{
	public class UniqueIdGenerator
	{
		private readonly List<GraphicalObjectBase> _objects;
		private readonly Dictionary<ulong, GraphicalObjectBase> _table = new Dictionary<ulong, GraphicalObjectBase>();
		private ulong _nNextId = 2;

		public UniqueIdGenerator(ref List<GraphicalObjectBase> objects)
		{
			_objects = objects;
			foreach (GraphicalObjectBase gob in _objects)
				_table[gob.LocalId] = gob;
		}

		public void Add(GraphicalObjectBase gob)
		{
			_objects.Add(gob);
			_table[gob.LocalId] = gob;
		}

		public bool ContainsKey(ulong nLocalId)
		{
			return _table.ContainsKey(nLocalId);
		}

		public GraphicalObjectBase Get(ulong nLocalId)
		{
			GraphicalObjectBase gob;
			_table.TryGetValue(nLocalId, out gob);
			return gob;
		}

		public IEnumerable<GraphicalObjectBase> GetAllObjects()
		{
			return _objects;
		}

		/// <summary>
		/// The lowest id above the ones handed out that no object has; it is taken, so the next call gives another.
		/// </summary>
		public ulong GetNextLocalId()
		{
			while (_table.ContainsKey(_nNextId))
				_nNextId++;
			return _nNextId++;
		}

		/// <summary>
		/// The rung an object is on: each network of the body begins with its comment, so the rung is the number of comments before it.
		/// </summary>
		public int GetBranchId(GraphicalObjectBase gob)
		{
			int nIndex = _objects.IndexOf(gob);
			return nIndex < 0 ? 0 : _objects.Take(nIndex).Count(o => o is Comment);
		}
	}
}
