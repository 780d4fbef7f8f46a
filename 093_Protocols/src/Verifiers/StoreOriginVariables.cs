/*
 * Keeps the registered origin-variable sources, each once by Contains equality, and serves their
 * variables as one sequence in registration order.
 */
namespace Protocols.Verifiers
{
	using PELTELOR.ElreVia.Core.Components;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	[TypeGuid("{E8585288-7EE9-42f7-AE71-B156536BF4DD}")]
	[SystemInterface("Protocols.Verifiers.IStoreOriginVariable")]
	public class StoreOriginVariables : IStoreOriginVariable
	{
		private List<IVerifyOriginVariable> _originVariableList;

		public StoreOriginVariables()
		{
			_originVariableList = new List<IVerifyOriginVariable>();
		}

		public void AddVerifyOriginVariables(IVerifyOriginVariable originVariables)
		{
			if (!_originVariableList.Contains(originVariables))
			{
				_originVariableList.Add(originVariables);
			}
		}

		[Obsolete("MULTI-TARGET.")]
		public IEnumerable<OriginVariable> GetVariables()
		{
			foreach (var originVariableList in _originVariableList)
			{
				foreach (var originVariable in originVariableList.GetOriginVariables())
					yield return originVariable;
			}
		}
	}

}
