using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
	/// <summary>
	/// Keeps the networks of an imported body in the order of their first elements' local ids.
	/// </summary>
	internal class NetworkSorter
	{
		private readonly LDictionary<INetwork, ulong> _firstElements = new LDictionary<INetwork, ulong>();

		internal void Add(INetwork network, ulong ulFirstElement)
		{
			_firstElements[network] = ulFirstElement;
		}

		/// <summary>
		/// The position of a network among the others: after every network whose first element comes before its own.
		/// </summary>
		internal int GetInsertionIndex(INetwork network, INetwork[] networks)
		{
			ulong ulFirst;
			if (!_firstElements.TryGetValue(network, out ulFirst))
				return networks.Length;
			ulong ulOther;
			return networks.Count(other => other != network && _firstElements.TryGetValue(other, out ulOther) && ulOther < ulFirst);
		}
	}
}
