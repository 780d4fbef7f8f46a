// Stands in for the host framework's precompile scope: what an application's precompile context declares, as the stand-in's build gives
// it (the signatures of the application's objects by name, and the variables set on them or read from a GVL's declaration).
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostPrecompileScope : IPrecompileScope6
	{
		private readonly HostPreCompileContext _context;

		public HostPrecompileScope(HostPreCompileContext context, Guid objectGuid)
		{
			_context = context;
			ObjectGuid = objectGuid;
		}

		/// <summary>
		/// The object the scope is made for; Guid.Empty for the global scope.
		/// </summary>
		public Guid ObjectGuid { get; }

		public IScope GlobalScope => ObjectGuid == Guid.Empty ? this : new HostPrecompileScope(_context, Guid.Empty);

		public ISignature this[int nSignatureId] => _context.Signatures.FirstOrDefault(s => s.Id == nSignatureId);

		public ISignature[] FindSignature(string stName) => _context.FindSignature(stName);

		public IVariable[] FindVariable(string stName) =>
			_context.Signatures.SelectMany(s => s.All ?? new IVariable[0]).Where(v => string.Equals(v.Name, stName, StringComparison.OrdinalIgnoreCase)).ToArray();

		/// <summary>
		/// Each signature and each of its variables, by name.
		/// </summary>
		public IIdentifierInfo[] GetAllDeclarations() =>
			_context.Signatures.SelectMany(s => new[] { new HostIdentifierInfo(s.OrgName, s, null) }.Concat((s.All ?? new IVariable[0]).Select(v => new HostIdentifierInfo(v.OrgName, s, v)))).ToArray();

		/// <summary>
		/// The declared variables the expression names, written bare or behind the name of their signature (as GVL.x); else the element
		/// that it names of a variable whose type is a DUT of the loaded libraries (as x.ON), declared in that DUT; else, for a member of
		/// a declared variable whose type holds no such member (as b.ON for a BOOL b; a bit index is not such a member), one info with
		/// no signature and no variable.
		/// </summary>
		public IIdentifierInfo[] GetIdentifierInfo(string stExpression)
		{
			string stPath = stExpression.Trim();
			IIdentifierInfo[] declared = GetAllDeclarations().Where(i => i.Variable != null && (string.Equals(i.Name, stPath, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(i.Signature.OrgName + "." + i.Name, stPath, StringComparison.OrdinalIgnoreCase))).ToArray();
			int nDot = stPath.LastIndexOf('.');
			if (declared.Length > 0 || nDot < 0)
				return declared;
			HostLanguageModelManager manager = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.TryGetSystemInstance<ILanguageModelManager>() as HostLanguageModelManager;
			IIdentifierInfo[] head = GetIdentifierInfo(stPath.Substring(0, nDot));
			IIdentifierInfo[] members = head.Select(i => i.Type?.Class == TypeClass.T_USERDEF ? manager?.FindLibraryType(i.Type.ToString()) : null).Where(s => s != null)
				.SelectMany(s => (s.All ?? new IVariable[0]).Where(v => string.Equals(v.Name, stPath.Substring(nDot + 1), StringComparison.OrdinalIgnoreCase))
				.Select(v => (IIdentifierInfo)new HostIdentifierInfo(v.OrgName, s, v))).ToArray();
			if (members.Length == 0 && head.Any(i => i.Variable != null) && !char.IsDigit(stPath.Substring(nDot + 1).FirstOrDefault()))
				return new IIdentifierInfo[] { new HostIdentifierInfo(stPath, null, null) };
			return members;
		}

		public ISignature FindSignatureGlobal(string stName) => _context.GetSignature(stName);

		public ISignature FindSignatureGlobal(IExpression expression) => expression == null ? null : FindSignatureGlobal(expression.ToString());

		public ISignature FindSignatureGlobal(IExpression expression, ref string stMessage) => FindSignatureGlobal(expression?.ToString() ?? string.Empty, ref stMessage);

		public ISignature FindSignatureGlobal(string stName, ref string stMessage)
		{
			ISignature signature = FindSignatureGlobal(stName);
			if (signature == null)
				stMessage = "Unknown type: '" + stName + "'";
			return signature;
		}
	}
}
