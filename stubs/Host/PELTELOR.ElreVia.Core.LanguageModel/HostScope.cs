// Stands in for the host framework's scope inside a signature of a compiled application: the signatures of the compile context by id
// and name, and the variables that a name means there (the signature's own, then the GVLs').
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostScope : IScope3
	{
		private readonly IList<ISignature> _signatures;

		private readonly int _nSignatureId;

		/// <summary>
		/// The scope inside the signature of the id; -1 for the global scope.
		/// </summary>
		public HostScope(IList<ISignature> signatures, int nSignatureId)
		{
			_signatures = signatures;
			_nSignatureId = nSignatureId;
		}

		public ISignature this[int nSignatureId] => _signatures.FirstOrDefault(s => s.Id == nSignatureId);

		public IScope GlobalScope => _nSignatureId == -1 ? this : new HostScope(_signatures, -1);

		public ISignature[] FindSignature(string stName) => _signatures.Where(s => string.Equals(s.OrgName, stName, StringComparison.OrdinalIgnoreCase)).ToArray();

		public ISignature[] FindSignature(IExpression expression) => FindSignature(expression.ToString());

		/// <summary>
		/// The signatures whose variables a bare name can mean: the scope's own signature first, then the GVLs.
		/// </summary>
		private IEnumerable<ISignature> Declarers => new[] { this[_nSignatureId] }.Where(s => s != null).Concat(_signatures.Where(s => s.POUType == Operator.GVL)).Distinct();

		public IVariable[] FindVariable(string stName) => Declarers.Select(s => s[stName]).Where(v => v != null).ToArray();

		/// <summary>
		/// The signature of the scope that declares the variable.
		/// </summary>
		public ISignature Declarer(IVariable variable) => Declarers.FirstOrDefault(s => s[variable.Name] == variable);
	}
}
