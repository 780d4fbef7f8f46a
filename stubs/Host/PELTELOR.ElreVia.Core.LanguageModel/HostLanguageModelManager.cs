// Stands in for the host framework's language model manager (the compiler is not rebuilt): the system instance of ILanguageModelManager; it holds the language models put to it and the precompile contexts set on it, scans with HostScanner, reads operands with HostParser and compiles nothing.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
	public class HostLanguageModelManager : ILanguageModelManager, ILanguageModelManager6, ILanguageModelManager15, ILanguageModelManager16, ILanguageModelManager17, ILanguageModelManager22, ILanguageModelManager30
	{
		public List<ILanguageModelProvider> LanguageModels { get; } = new List<ILanguageModelProvider>();

		public event CompileEventHandler BeforeCompile;

		public event CompileEventHandler AfterCompile;

		public event CompileEventHandler BeforeLocation;

		public event CompileEventHandler AfterLocation;

		public event CompileEventHandler AfterGenerateCode;

		public event AddLanguageModelEventHandler AddLateLanguageModel;

		public event SignatureChangedEventHandler SignatureInserted;

		public event SignatureChangedEventHandler SignatureChanged;

		public event SignatureChangedEventHandler SignatureDeleted;

		public ITypeInfo TypeInfo { get; } = new HostTypeInfo();

		/// <summary>
		/// The paths of the projects saved under another name, old path first.
		/// </summary>
		public List<KeyValuePair<string, string>> SavedAs { get; } = new List<KeyValuePair<string, string>>();

		public IScanner CreateScanner(string stText, bool bIncludeComments, bool bIncludePragmas, bool bIncludeWhitespaces, bool bVerbose)
		{
			return new HostScanner(stText) { IncludeWhitespaces = bIncludeWhitespaces, IncludeComments = bIncludeComments, IncludePragmas = bIncludePragmas };
		}

		/// <summary>
		/// The precompile contexts that are set for applications; the stand-in compiles nothing itself.
		/// </summary>
		public Dictionary<Guid, IPreCompileContext> PrecompileContexts { get; } = new Dictionary<Guid, IPreCompileContext>();

		/// <summary>
		/// The context set for the application, or null when none is set.
		/// </summary>
		public IPreCompileContext GetPrecompileContext(Guid applicationGuid)
		{
			IPreCompileContext context;
			return PrecompileContexts.TryGetValue(applicationGuid, out context) ? context : null;
		}

		IPreCompileContext[] ILanguageModelManager22.PrecompileContexts
		{
			get { return new List<IPreCompileContext>(PrecompileContexts.Values).ToArray(); }
		}

		public ICompileContext GetCompileContext(Guid applicationGuid)
		{
			return null;
		}

		public void PutLanguageModel(ILanguageModelProvider provider, bool bCompile)
		{
			if (provider != null)
				LanguageModels.Add(provider);
		}

		public void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid)
		{
		}

		/// <summary>
		/// Raised by the host before it builds an application.
		/// </summary>
		public void RaiseBeforeCompile(Guid applicationGuid)
		{
			BeforeCompile?.Invoke(this, new CompileEventArgs(applicationGuid));
		}

		/// <summary>
		/// Raised by the host after it built an application.
		/// </summary>
		public void RaiseAfterCompile(Guid applicationGuid)
		{
			AfterCompile?.Invoke(this, new CompileEventArgs(applicationGuid));
		}

		/// <summary>
		/// Raised by the host after it generated the code of an application.
		/// </summary>
		public void RaiseAfterGenerateCode(Guid applicationGuid)
		{
			AfterGenerateCode?.Invoke(this, new CompileEventArgs(applicationGuid));
		}

		/// <summary>
		/// Raised by the host while it builds an application, for the language models that are added late.
		/// </summary>
		public void RaiseAddLateLanguageModel(Guid applicationGuid)
		{
			AddLateLanguageModel?.Invoke(this, new AddLanguageModelEventArgs(applicationGuid));
		}

		public IParser CreateParser(IScanner scanner)
		{
			return new HostParser(scanner);
		}

		public void OnSaveProjectAs(string stOldPath, string stNewPath)
		{
			SavedAs.Add(new KeyValuePair<string, string>(stOldPath, stNewPath));
		}

		public IConverterFromIEC GetConverterFromIEC() => new HostConverterFromIEC();

		public IConverterToIEC GetConverterToIEC(bool bUpperCase, bool bTypedLiterals, DisplayMode displayMode) => new HostConverterToIEC();

		/// <summary>
		/// The stand-in compiles no application, so no expression refers to a variable.
		/// </summary>
		public IVarRef GetVarReference(Guid applicationGuid, string stExpression) => null;

		public IExpressionTypifier CreateTypifier(Guid applicationGuid, int nSignatureId, bool bOnline, bool bIncludeLocals) => new HostExpressionTypifier();

		/// <summary>
		/// The stand-in takes libraries in at once, so none waits in the load queue.
		/// </summary>
		public int PendingLibrariesInLoadQueue => 0;

		public void ProcessQueuedLibraryPreCompileContexts(bool bWait)
		{
		}

		/// <summary>
		/// The precompile contexts of the loaded libraries, as they are set on the stand-in.
		/// </summary>
		public IPreCompileContext[] LibraryContexts { get; set; } = new IPreCompileContext[0];

		/// <summary>
		/// The compile context of the application's last build; the stand-in builds nothing, so it is the one GetCompileContext gives.
		/// </summary>
		public ICompileContext GetReferenceContextIfAvailable(Guid applicationGuid)
		{
			return GetCompileContext(applicationGuid);
		}

		/// <summary>
		/// The signature of the object in the precompile contexts set on the stand-in, and the context that holds it.
		/// </summary>
		public ISignature FindSignature(Guid objectGuid, out IPreCompileContext pcc)
		{
			foreach (IPreCompileContext context in PrecompileContexts.Values)
			{
				foreach (ISignature signature in context.AllSignatures ?? new ISignature[0])
				{
					if (signature.ObjectGuid == objectGuid)
					{
						pcc = context;
						return signature;
					}
				}
			}
			pcc = null;
			return null;
		}
	

		/// <summary>The host holds no parse trees of its own: no expression is found.</summary>
		public IExprement FindExpressionAtSourcePosition(ISourcePosition pos, WhatToFind whatToFind, out IPreCompileContext pcc)
		{
			pcc = null;
			return null;
		}

		/// <summary>
		/// The stand-in builds no objects, so it excludes none of them from a build.
		/// </summary>
		public bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid)
		{
			return false;
		}

		public bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid, out bool bInherited)
		{
			bInherited = false;
			return false;
		}
	}
}
