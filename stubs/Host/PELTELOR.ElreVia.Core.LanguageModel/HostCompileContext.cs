// Stands in for the host framework's compile context: the compiler is not rebuilt, so it holds what the host's compiler would give for an application (areas, compiled POUs, signatures, instance paths) as it is set on it; it is stored in and read from a compile info file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostCompileContext : ICompileContext18, ICompileContext11, ICompileContext3, ICompileContextCommon, ILMCompiledApplicationSet, ILMCompiledApplicationQuery, ILMCompiledApplicationTypification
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

		public IEnumerable<ISignature> SignatureSet => Signatures;

		public ISignature[] AllSignaturesFlat => Signatures.Concat(Signatures.SelectMany(s => s.SubSignatures)).ToArray();

		public ISignature[] GetAllSignaturesFlatEx() => AllSignaturesFlat;

		public ISignature[] GetSubSignatureSet(Guid objectGuid) => GetSignature(objectGuid)?.SubSignatures ?? new ISignature[0];

		/// <summary>
		/// An application's compile context belongs to no library.
		/// </summary>
		public string LibraryPath => null;

		public ICompiledPOU4[] AllPOUs => CompiledPOUs.ToArray();

		public uint CheckSumCode { get; set; }

		public uint CheckSumData { get; set; }

		public ITaskInfo[] TaskSet { get; set; } = new ITaskInfo[0];

		/// <summary>
		/// The stand-in compiles no task calls, so no task references a signature.
		/// </summary>
		public ITaskInfo[] GetTasksReferencingSignature(ISignature signature) => new ITaskInfo[0];

		/// <summary>
		/// The data manager and the memory managers of the areas, as they are set on the stand-in.
		/// </summary>
		public IDataManager DataManager { get; set; }

		public Dictionary<int, IMemoryManager> MemoryManagers { get; } = new Dictionary<int, IMemoryManager>();

		public IMemoryManager GetMemoryManager(int nArea)
		{
			IMemoryManager manager;
			return MemoryManagers.TryGetValue(nArea, out manager) ? manager : null;
		}

		public IDirectVariableCrossRefTable DirectVariableTable { get; set; }

		/// <summary>
		/// The stand-in's build gives no auxiliary compile information.
		/// </summary>
		public IAuxiliaryCompileInformationList AuxiliaryCompileInformationList => null;

		public IMemorySettings MemorySettings { get; set; }

		/// <summary>
		/// When the context was built, in ticks.
		/// </summary>
		public long TimeStamp { get; set; } = DateTime.Now.Ticks;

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

		/// <summary>
		/// A scope over the context's signatures and their variables.
		/// </summary>
		public IScope CreateGlobalIScope()
		{
			HostPreCompileContext context = new HostPreCompileContext(ApplicationGuid);
			context.Signatures.AddRange(Signatures);
			return new HostPrecompileScope(context, Guid.Empty);
		}

		public IScope CreateIScope(int nSignatureId) => CreateScope(nSignatureId);

		/// <summary>
		/// A scope inside the signature: its own variables, then the GVLs'.
		/// </summary>
		public IScope CreateScope(int nSignatureId) => new HostScope(Signatures, nSignatureId);

		public IScope CreateGlobalScope() => CreateGlobalIScope();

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

		/// <summary>
		/// Writes the compile info: the context's signatures and where their compiled POUs lie, as XML.
		/// </summary>
		public void Save(string stFileName)
		{
			new XElement("CompileInfo", new XAttribute("Application", ApplicationGuid), new XAttribute("TimeStamp", TimeStamp),
				Signatures.Select(s => new XElement("Signature", new XAttribute("Id", s.Id), new XAttribute("Name", s.OrgName), new XAttribute("POUType", s.POUType),
					new XAttribute("ObjectGuid", s.ObjectGuid), s.LibraryPath == null ? null : new XAttribute("LibraryPath", s.LibraryPath), new XAttribute("ParentSignatureId", s.ParentSignatureId))),
				CompiledPOUs.Select(p => new XElement("POU", new XAttribute("Name", p.Name), new XAttribute("SignatureId", p.SignatureId),
					new XAttribute("Area", p.CompiledCode.Location.Area), new XAttribute("Offset", p.CompiledCode.Location.Offset), new XAttribute("CodeSize", p.CompiledCode.CodeSize)))).Save(stFileName);
		}

		/// <summary>
		/// Reads a compile info that Save wrote.
		/// </summary>
		public static HostCompileContext Load(string stFileName)
		{
			XElement root = XElement.Load(stFileName);
			HostCompileContext context = new HostCompileContext((Guid)root.Attribute("Application")) { TimeStamp = (long)root.Attribute("TimeStamp") };
			foreach (XElement signature in root.Elements("Signature"))
				context.Signatures.Add(new HostSignature((int)signature.Attribute("Id"), (string)signature.Attribute("Name"), (Operator)Enum.Parse(typeof(Operator), (string)signature.Attribute("POUType")))
				{
					ObjectGuid = (Guid)signature.Attribute("ObjectGuid"),
					LibraryPath = (string)signature.Attribute("LibraryPath"),
					ParentSignatureId = (int)signature.Attribute("ParentSignatureId")
				});
			foreach (XElement pou in root.Elements("POU"))
				context.CompiledPOUs.Add(new HostCompiledPOU((string)pou.Attribute("Name"), (int)pou.Attribute("SignatureId"), (ushort)(int)pou.Attribute("Area"), (int)pou.Attribute("Offset"), (int)pou.Attribute("CodeSize")));
			return context;
		}

		public string GetLibraryNamespace(string stLibraryPath)
		{
			string stNamespace;
			return stLibraryPath != null && LibraryNamespaces.TryGetValue(stLibraryPath, out stNamespace) ? stNamespace : null;
		}
	}
}
