// Stands in for the host framework's language model services: views of the language model manager stand-in (its precompile and
// compile contexts, its events, its scanner and parser). The contexts that are language-model pou sets are given as such; the
// stand-in downloads no code, so it has no downloaded applications; it has no caches or storage size estimates.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider")]
	public class HostLMServiceProvider : ILMServiceProvider2
	{
		private readonly Services _services = new Services();

		public ILMCreatorService CreatorService => _services;

		public ILMCompileService CompileService => _services;

		public ILMPreCompileService PreCompileService => _services;

		public ILanguageModelProviderService LanguageModelProviderService => _services;

		public ILMDownloadedApplicationService DownloadedApplicationService => _services;

		public ILMPouSetPersistenceService LMPouSetPersistenceService => _services;

		public ILMPreCompileStorageSizeEstimatorService PreCompileStorageSizeEstimatorService => null;

		public ILMCachingService CachingService => null;

		private class Services : ILMCreatorService, ILMCompileService, ILMPreCompileService, ILanguageModelProviderService, ILMDownloadedApplicationService, ILMPouSetPersistenceService
		{
			/// <summary>
			/// Reads a compile info file that the language model manager stand-in wrote.
			/// </summary>
			public ILMCompiledApplicationSet LoadFromFile(string stFileName) => HostCompileContext.Load(stFileName);

			/// <summary>
			/// The pool: the POUs outside any application; the stand-in compiles none of them, so it is empty.
			/// </summary>
			private readonly HostPreCompileContext _pool = new HostPreCompileContext(Guid.Empty);

			private static HostLanguageModelManager Manager => (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();

			public IScanner CreateScanner(string stText, bool bAllowDirectAddresses, bool bAllowPragmas, bool bAllowComments, bool bAllowMultiline) => Manager.CreateScanner(stText, bAllowComments, bAllowPragmas, false, false);

			public IParser CreateParser(IScanner scanner) => Manager.CreateParser(scanner);

			public event CompileEventHandler AfterCompile
			{
				add { Manager.AfterCompile += value; }
				remove { Manager.AfterCompile -= value; }
			}

			/// <summary>
			/// Raised with the code generation of an application.
			/// </summary>
			public event CompileEventHandler CodeChanged
			{
				add { Manager.AfterGenerateCode += value; }
				remove { Manager.AfterGenerateCode -= value; }
			}

			/// <summary>
			/// The compiled applications of the primary project.
			/// </summary>
			public IEnumerable<ILMCompiledApplicationSet> CompiledApplicationSets => Manager.CompileContexts.Values.OfType<ILMCompiledApplicationSet>().Where(set => Manager.GetApplicationNameByGuid(set.ApplicationGuid) != null);

			public ILMCompiledApplicationSet GetCompiledApplicationSet(Guid applicationGuid) => Manager.GetCompileContext(applicationGuid) as ILMCompiledApplicationSet;

			public ILMCompiledApplicationQuery QueryCompiledApplicationSet(Guid applicationGuid) => Manager.GetCompileContext(applicationGuid) as ILMCompiledApplicationQuery;

			public ILMCompiledApplicationTypification GetTypificator(Guid applicationGuid) => Manager.GetCompileContext(applicationGuid) as ILMCompiledApplicationTypification;

			public ILMCompiledApplicationContentDumper GetCompiledApplicationContentDumper(Guid applicationGuid) => Manager.GetCompileContext(applicationGuid) as ILMCompiledApplicationContentDumper;

			public void GetCompiledIds(Guid applicationGuid, out Guid codeId, out Guid dataId) => Manager.GetDownloadIds(applicationGuid, out codeId, out dataId);

			public event SignatureChangedEventHandler SignatureChanged
			{
				add { Manager.SignatureChanged += value; }
				remove { Manager.SignatureChanged -= value; }
			}

			public event SignatureChangedEventHandler SignatureDeleted
			{
				add { Manager.SignatureDeleted += value; }
				remove { Manager.SignatureDeleted -= value; }
			}

			public event SignatureChangedEventHandler SignatureInserted
			{
				add { Manager.SignatureInserted += value; }
				remove { Manager.SignatureInserted -= value; }
			}

			/// <summary>
			/// The stand-in compiles no POUs, so this is never raised.
			/// </summary>
			public event EventHandler<CompiledPOUChangedEventArgs> CompiledPOUChanged;

			/// <summary>
			/// The precompiled applications of the primary project.
			/// </summary>
			public IEnumerable<ILMPreCompileSet> PrecompileSets => Manager.PrecompileContexts.Values.OfType<ILMPreCompileSet>().Where(set => Manager.GetApplicationNameByGuid(set.ApplicationGuid) != null);

			public IEnumerable<ILMPreCompileSet> LibrarySets => Manager.LibraryContexts.OfType<ILMPreCompileSet>();

			public IEnumerable<ILMPreCompileSet> AllPreCompileSets(bool bWithApplications, bool bWithLibraries) => (bWithApplications ? PrecompileSets : Enumerable.Empty<ILMPreCompileSet>()).Concat(bWithLibraries ? LibrarySets : Enumerable.Empty<ILMPreCompileSet>());

			public ILMPreCompileSet GetPreCompileSet(Guid applicationGuid) => Manager.GetPrecompileContext(applicationGuid) as ILMPreCompileSet ?? (applicationGuid == Guid.Empty ? _pool : null);

			IEnumerable<ILMCompiledApplicationSet> ILMDownloadedApplicationService.CompiledApplicationSets => new ILMCompiledApplicationSet[0];

			public void GetDownloadIds(Guid applicationGuid, out Guid codeId, out Guid dataId) => Manager.GetDownloadIds(applicationGuid, out codeId, out dataId);

			public IEnumerable<ISignature> FindSignaturesByName(int nProjectHandle, Guid objectGuid, string stName) => Manager.FindSignaturesByName(nProjectHandle, objectGuid, stName);

			public event EventHandler AfterLazyLibraryLoad
			{
				add { Manager.AfterLazyLibraryLoad += value; }
				remove { Manager.AfterLazyLibraryLoad -= value; }
			}

			public string GetApplicationNameByGuid(Guid applicationGuid) => Manager.GetApplicationNameByGuid(applicationGuid);

			/// <summary>
			/// The stand-in relates no objects to other language models.
			/// </summary>
			public Guid[] GetRelatedLanguageModel(Guid objectGuid) => new Guid[0];
		}
	}
}
