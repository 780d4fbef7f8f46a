// Stands in for the host framework's precompile context: the signatures of an application's objects as the stand-in's build gives them (names and object guids, and a GVL's declared variables; the compiler is not rebuilt).
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostPreCompileContext : IPreCompileContext12, IPreCompileContext9, ILMPreCompileSet
	{
		public HostPreCompileContext(Guid applicationGuid)
		{
			ApplicationGuid = applicationGuid;
		}

		public Guid ApplicationGuid { get; }

		public List<ISignature> Signatures { get; } = new List<ISignature>();

		public ISignature[] AllSignatures => Signatures.ToArray();

		/// <summary>
		/// The stand-in's contexts let their names be used without the namespace.
		/// </summary>
		public bool QualifiedAccessOnly => false;

		public IEnumerable<ISignature> SignatureSet => Signatures;

		public ISignature[] AllSignaturesFlat => Signatures.Concat(Signatures.SelectMany(s => s.SubSignatures)).ToArray();

		public ISignature[] GetSubSignatureSet(Guid objectGuid) => GetSignature(objectGuid)?.SubSignatures ?? new ISignature[0];

		public ISignature GetSignatureById(int nSignatureId) => Signatures.FirstOrDefault(s => s.Id == nSignatureId);

		/// <summary>
		/// Precompiling locates no addresses and makes no code, so there is no code generator, scope or compiled POU.
		/// </summary>
		public IDataLocation LocateAddress(out bool bUnresolved, IDirectVariable address)
		{
			bUnresolved = true;
			return null;
		}

		public ICodegenerator Codegenerator => null;

		public IScope CreateIScope(int nSignatureId) => null;

		public ICompiledPOU GetCompiledPOUById(int nSignatureId) => null;

		public string DumpCode(ICompiledPOU cpou) => string.Empty;

		public string[] SubElements(string stSignature, string stElement, out bool bEnteredUserDefined)
		{
			bEnteredUserDefined = false;
			return new string[0];
		}

		public int NumSubElements(string stSignature, string stElement, out bool bEnteredUserDefined) => SubElements(stSignature, stElement, out bEnteredUserDefined).Length;

		public string LibraryPath { get; set; }

		public ISignature GetSignature(string stName) => Signatures.FirstOrDefault(s => string.Equals(s.OrgName, stName, StringComparison.OrdinalIgnoreCase));

		public ISignature GetSignature(Guid objectGuid) => Signatures.FirstOrDefault(s => s.ObjectGuid == objectGuid);

		public ISignature[] FindSignature(string stName) => Signatures.Where(s => string.Equals(s.OrgName, stName, StringComparison.OrdinalIgnoreCase)).ToArray();

		public ISignature4[] GetAllSignaturesFlat() => Signatures.OfType<ISignature4>().ToArray();

		/// <summary>
		/// Checks the application's POUs as they are now, as the language model manager checks its objects; the manager then holds
		/// the checked context of the application.
		/// </summary>
		public void CheckAllPOUs()
		{
			((ILanguageModelManager28)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).CheckAllApplicationObjects(ApplicationGuid);
		}

		/// <summary>
		/// A scope over the signatures of the context and their variables.
		/// </summary>
		public IPrecompileScope CreatePrecompileScope(Guid objectGuid) => new HostPrecompileScope(this, objectGuid);

		public IScope CreateGlobalIScope() => null;

		/// <summary>
		/// The stand-in compiles nothing, so no POU of the precompile context has compiled code.
		/// </summary>
		public ICompiledPOU GetCompiledPOU(Guid objectGuid) => null;

		/// <summary>
		/// The declared variables the expression names (as GVL.x or x), as the scope over the context's signatures finds them; any other
		/// expression gives none.
		/// </summary>
		public IIdentifierInfo[] GetIdentifierInfo(Guid applicationGuid, string stExpression) => new HostPrecompileScope(this, Guid.Empty).GetIdentifierInfo(stExpression ?? string.Empty);

		public IExpressionInfo GetExpressionInfo(Guid applicationGuid, string stExpression) => null;

		public IIdentifierInfo[] FindSubelements(Guid objectGuid, string stExpression, FindSubelementsFlags flags, out bool bLastEntryIsComplete)
		{
			bLastEntryIsComplete = true;
			return new IIdentifierInfo[0];
		}

		/// <summary>
		/// The namespace of a library's context, as it is set on the stand-in; null for an application.
		/// </summary>
		public string Namespace { get; set; }

		/// <summary>
		/// The stand-in's minimal parser declares nothing, so no identifier is found unknown.
		/// </summary>
		public IDeclarationInfo[] ParseForUnknownIdentifiers(string stText, string stPOUName, string stSubName)
		{
			return new IDeclarationInfo[0];
		}
	}
}
