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

		public string[] SubElements(string stSignature, string stElement, out bool bEnteredUserDefined)
		{
			bEnteredUserDefined = false;
			return new string[0];
		}
	}
}
