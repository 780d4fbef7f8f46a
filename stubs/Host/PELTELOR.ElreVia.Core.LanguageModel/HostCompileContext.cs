// Stands in for the host framework's compile context: the compiler is not rebuilt, so it holds what the host's compiler would give for an application (areas, compiled POUs, signatures, instance paths) as it is set on it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostCompileContext : ICompileContext12, ICompileContextCommon
	{
		public HostCompileContext(Guid applicationGuid)
		{
			ApplicationGuid = applicationGuid;
		}

		public Guid ApplicationGuid { get; }

		public int PointerSize { get; set; } = 4;

		public List<IArea2> Areas { get; } = new List<IArea2>();

		public List<ICompiledPOU4> CompiledPOUs { get; } = new List<ICompiledPOU4>();

		public List<ISignature> Signatures { get; } = new List<ISignature>();

		/// <summary>
		/// The instance paths of each signature, by signature id.
		/// </summary>
		public Dictionary<int, string[]> Instances { get; } = new Dictionary<int, string[]>();

		/// <summary>
		/// Where the values that expressions name lie, by the expression (as "PLC_PRG.fb.x").
		/// </summary>
		public Dictionary<string, IVarRef> VarReferences { get; } = new Dictionary<string, IVarRef>(StringComparer.OrdinalIgnoreCase);

		public ISignature[] AllSignatures => Signatures.ToArray();

		public ICompiledPOU4[] GetAllCompiledPOUsEx() => CompiledPOUs.ToArray();

		public ISignature GetSignatureById(int nSignatureId) => Signatures.FirstOrDefault(s => s.Id == nSignatureId);

		public ISignature GetSignature(Guid objectGuid) => Signatures.FirstOrDefault(s => s.ObjectGuid == objectGuid);

		public string[] InstancePaths(ISignature signature, out IVariable[] constValues, out ISignature[] signatures, bool bIncludeGlobals, bool bIncludeHidden, bool bIncludeLibraries)
		{
			string[] paths;
			if (!Instances.TryGetValue(signature.Id, out paths))
				paths = new string[0];
			constValues = new IVariable[paths.Length];
			signatures = paths.Select(p => signature).ToArray();
			return paths;
		}

		/// <summary>
		/// The stand-in locates no direct addresses.
		/// </summary>
		public IDataLocation LocateAddress(out bool bUnresolved, IDirectVariable address)
		{
			bUnresolved = true;
			return null;
		}

		public IScope CreateGlobalIScope() => null;

		public IScope CreateIScope(int nSignatureId) => null;

		public ICodegenerator Codegenerator { get; set; }

		public ISignature GetSignature(string stName) => Signatures.FirstOrDefault(s => string.Equals(s.OrgName, stName, StringComparison.OrdinalIgnoreCase));

		public ICompiledPOU GetCompiledPOUById(int nSignatureId) => CompiledPOUs.FirstOrDefault(p => p.SignatureId == nSignatureId);

		public ICompiledPOU GetCompiledPOU(Guid objectGuid)
		{
			ISignature signature = GetSignature(objectGuid);
			return signature == null ? null : GetCompiledPOUById(signature.Id);
		}

		/// <summary>
		/// The positions where a POU references a variable, as the host's compiler recorded them, by "code id/signature id/variable id".
		/// </summary>
		public Dictionary<string, ICodePosition[]> ReferencePositions { get; } = new Dictionary<string, ICodePosition[]>();

		public ICodePosition[] GetReferencePositionsOfPOUEx(int nCodeId, int nSignatureId, int nVariableId)
		{
			ICodePosition[] positions;
			return ReferencePositions.TryGetValue(nCodeId + "/" + nSignatureId + "/" + nVariableId, out positions) ? positions : new ICodePosition[0];
		}

		public int NumSubElements(string stSignature, string stElement, out bool bEnteredUserDefined) => SubElements(stSignature, stElement, out bEnteredUserDefined).Length;

		/// <summary>
		/// The stand-in keeps no code list, so the dump names the POU and its code size only.
		/// </summary>
		public string DumpCode(ICompiledPOU cpou) => cpou == null || cpou.CompiledCode == null ? string.Empty : cpou.Name + ": " + cpou.CompiledCode.CodeSize + " bytes\r\n";

		public string[] SubElements(string stSignature, string stElement, out bool bEnteredUserDefined)
		{
			bEnteredUserDefined = false;
			return new string[0];
		}

		/// <summary>
		/// The namespaces of the referenced libraries, by library path, as they are set on the stand-in.
		/// </summary>
		public Dictionary<string, string> LibraryNamespaces { get; } = new Dictionary<string, string>();

		public string GetLibraryNamespace(string stLibraryPath)
		{
			string stNamespace;
			return stLibraryPath != null && LibraryNamespaces.TryGetValue(stLibraryPath, out stNamespace) ? stNamespace : null;
		}
	}
}
