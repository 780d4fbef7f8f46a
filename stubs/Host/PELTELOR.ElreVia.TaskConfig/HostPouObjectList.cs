// Stands in for the host framework's list of the POUs that a task calls, in the order they are called.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
	public class HostPouObjectList : GenericObject2, IPouObjectList
	{
		[DefaultSerialization("Pous")]
		private List<HostTaskPouObject> _pous = new List<HostTaskPouObject>();

		public int Count => _pous.Count;

		public IPouObject this[int nIndex] => _pous[nIndex];

		public void Add(IPouObject pou) => _pous.Add((HostTaskPouObject)pou);

		public void Insert(int nIndex, IPouObject pou) => _pous.Insert(nIndex, (HostTaskPouObject)pou);

		public void Remove(IPouObject pou) => _pous.Remove((HostTaskPouObject)pou);

		public IEnumerator<IPouObject> GetEnumerator() => _pous.Cast<IPouObject>().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		internal long NextId() => _pous.Select(pou => pou.Id).DefaultIfEmpty().Max() + 1;

		/// <summary>
		/// A copy of a task calls copies of the calls.
		/// </summary>
		public override object Clone()
		{
			HostPouObjectList clone = new HostPouObjectList();
			clone._pous = _pous.Select(pou => new HostTaskPouObject { Name = pou.Name, Id = pou.Id, Comment = pou.Comment }).ToList();
			return clone;
		}
	}
}
