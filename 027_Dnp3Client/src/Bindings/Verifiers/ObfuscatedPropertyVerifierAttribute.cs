/*
 * A property attribute that gives OutstationCustomRequestBinding a yes or no answer for each field
 * under the row's current Qualifier. Its Index names the field by the same sub-index used in
 * PositionId: 3 for Start, 4 for Stop and 5 for Count. The rule table answers true for exactly the
 * fields that the qualifier does not use. Those are Count under Range, Start and Stop under Count,
 * and all three under All.
 */
using System;
using CodeBaseUI.Grid;
using DeviceBinding;

namespace Dnp3.Client.Bindings.Verifiers
{
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ObfuscatedPropertyVerifierAttribute : Attribute, IObfuscatedPropertyAttribute
	{
		private class Rule
		{
			public Dnp3Qualifier Qualifier { get; set; }
			public int Index { get; set; }
			public bool IsObfuscated { get; set; }
		}

		private Rule[] _rules = { new Rule() { Qualifier = Dnp3Qualifier.Range, Index = 3, IsObfuscated = false },
								  new Rule() { Qualifier = Dnp3Qualifier.Range, Index = 4, IsObfuscated = false },
								  new Rule() { Qualifier = Dnp3Qualifier.Range, Index = 5, IsObfuscated = true },
								  new Rule() { Qualifier = Dnp3Qualifier.Count, Index = 3, IsObfuscated = true },
								  new Rule() { Qualifier = Dnp3Qualifier.Count, Index = 4, IsObfuscated = true },
								  new Rule() { Qualifier = Dnp3Qualifier.Count, Index = 5, IsObfuscated = false },
								  new Rule() { Qualifier = Dnp3Qualifier.All, Index = 3, IsObfuscated = true },
								  new Rule() { Qualifier = Dnp3Qualifier.All, Index = 4, IsObfuscated = true },
								  new Rule() { Qualifier = Dnp3Qualifier.All, Index = 5, IsObfuscated = true } };
		public ObfuscatedPropertyVerifierAttribute(int index)
		{
			this.Index = index;
		}
		public int Index { get; private set; }

		/// <summary>
		/// Returns the flag of the first matching rule, and an index or qualifier with no rule
		/// gives false.
		/// </summary>
		public bool IsObfuscated(IDeviceBinding deviceBinding)
		{
			var customRequest = deviceBinding as OutstationCustomRequestBinding;
			foreach (var item in _rules)
			{
				if (customRequest.Qualifier == item.Qualifier && this.Index == item.Index)
					return item.IsObfuscated;
			}
			return false;
		}
	}
}
