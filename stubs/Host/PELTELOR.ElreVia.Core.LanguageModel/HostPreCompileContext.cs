// Stands in for the host framework's precompile context: the signatures of an application's objects as the stand-in's build gives them (names and object guids; the compiler is not rebuilt, so no declarations are read).
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostPreCompileContext : IPreCompileContext10
	{
		public HostPreCompileContext(Guid applicationGuid)
		{
			ApplicationGuid = applicationGuid;
		}

		public Guid ApplicationGuid { get; }

		public List<ISignature> Signatures { get; } = new List<ISignature>();

		public ISignature[] AllSignatures => Signatures.ToArray();

		public string LibraryPath { get; set; }

		public ISignature GetSignature(string stName) => Signatures.FirstOrDefault(s => string.Equals(s.OrgName, stName, StringComparison.OrdinalIgnoreCase));

		public ISignature GetSignature(Guid objectGuid) => Signatures.FirstOrDefault(s => s.ObjectGuid == objectGuid);

		public ISignature[] FindSignature(string stName) => Signatures.Where(s => string.Equals(s.OrgName, stName, StringComparison.OrdinalIgnoreCase)).ToArray();

		public ISignature4[] GetAllSignaturesFlat() => Signatures.OfType<ISignature4>().ToArray();

		/// <summary>
		/// The stand-in reads no declarations, so no scope, identifier or expression is known.
		/// </summary>
		public IPrecompileScope CreatePrecompileScope(Guid objectGuid) => null;

		public IScope CreateGlobalIScope() => null;

		public IIdentifierInfo[] GetIdentifierInfo(Guid applicationGuid, string stExpression) => new IIdentifierInfo[0];

		public IExpressionInfo GetExpressionInfo(Guid applicationGuid, string stExpression) => null;

		public IIdentifierInfo[] FindSubelements(Guid objectGuid, string stExpression, FindSubelementsFlags flags, out bool bLastEntryIsComplete)
		{
			bLastEntryIsComplete = true;
			return new IIdentifierInfo[0];
		}
	}
}
