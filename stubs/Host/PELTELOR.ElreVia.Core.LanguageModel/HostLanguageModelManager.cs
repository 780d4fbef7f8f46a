// Stands in for the host framework's language model manager (the compiler is not rebuilt): the system instance of ILanguageModelManager; it holds the language models put to it and the precompile contexts set on it, scans with HostScanner, reads operands with HostParser and compiles nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
	public class HostLanguageModelManager : ILanguageModelManager, ILanguageModelManager6, ILanguageModelManager10, ILanguageModelManager15, ILanguageModelManager16, ILanguageModelManager17, ILanguageModelManager22, ILanguageModelManager25, ILanguageModelManager27, ILanguageModelManager28, ILanguageModelManager30
	{
		public List<ILanguageModelProvider> LanguageModels { get; } = new List<ILanguageModelProvider>();

		public event CompileEventHandler BeforeCompile;

		public event CompileEventHandler TaskConfigChanged;

		/// <summary>
		/// Raised with the library loader's AfterLazyLibraryLoad.
		/// </summary>
		public event EventHandler AfterLazyLibraryLoad;

		internal void RaiseAfterLazyLibraryLoad()
		{
			AfterLazyLibraryLoad?.Invoke(this, EventArgs.Empty);
		}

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

		/// <summary>
		/// The compile contexts of the applications, as the host's compiler leaves them after a build; the stand-in builds nothing itself.
		/// </summary>
		public Dictionary<Guid, ICompileContext> CompileContexts { get; } = new Dictionary<Guid, ICompileContext>();

		/// <summary>
		/// The context set for the application, or null when none is set.
		/// </summary>
		public ICompileContext GetCompileContext(Guid applicationGuid)
		{
			ICompileContext context;
			return CompileContexts.TryGetValue(applicationGuid, out context) ? context : null;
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
			BeforeCompileEventArgs e = new BeforeCompileEventArgs(applicationGuid);
			Raise(BeforeCompile, e);
			foreach (PELTELOR.ElreVia.Core.Messages.IMessage message in e.Messages)
				AddBuildMessage(message);
		}

		/// <summary>
		/// Raised by the host when a task or the task configuration of the application is added, changed or removed.
		/// </summary>
		public void RaiseTaskConfigChanged(Guid applicationGuid)
		{
			Raise(TaskConfigChanged, new CompileEventArgs(applicationGuid));
		}

		/// <summary>
		/// Raised by the host after it built an application.
		/// </summary>
		public void RaiseAfterCompile(Guid applicationGuid)
		{
			Raise(AfterCompile, new CompileEventArgs(applicationGuid));
		}

		/// <summary>
		/// Calls each handler, also when an earlier one throws; the error of a handler is reported as a build message.
		/// </summary>
		private void Raise(CompileEventHandler handlers, CompileEventArgs e)
		{
			foreach (CompileEventHandler handler in handlers?.GetInvocationList() ?? new Delegate[0])
			{
				try
				{
					handler(this, e);
				}
				catch (Exception ex)
				{
					AddBuildMessage(new HostBuildMessage(ex.Message, PELTELOR.ElreVia.Core.Messages.Severity.Error));
				}
			}
		}

		internal static void AddBuildMessage(PELTELOR.ElreVia.Core.Messages.IMessage message)
		{
			PELTELOR.ElreVia.Core.Messages.IMessageStorage storage = ComponentManager.Singleton.TryGetSystemInstance<PELTELOR.ElreVia.Core.Messages.IMessageStorage>();
			storage?.AddMessage(new PELTELOR.ElreVia.Core.Messages.HostCompileMessageCategory(), message);
		}

		/// <summary>
		/// The size in bytes that the build gives each POU's body in the code area.
		/// </summary>
		public const int NominalCodeSize = 0x100;

		/// <summary>
		/// The memory area in which the build lays out the GVLs' variables.
		/// </summary>
		public const ushort DataArea = 1;

		/// <summary>
		/// Builds the application as far as the stand-in can: with the compiler version to use (the options' one when none is set),
		/// the precompile and compile contexts get a signature for each object below the application but the library manager (a GVL's, DUT's or POU's, with its kind and
		/// its declared variables, those of its body's declaration snippet included)
		/// and the list of the devices' diagnostic instances, between BeforeCompile and AfterCompile; the GVLs' variables get their places in the
		/// data area, and BeforeLocation and AfterLocation are raised once the compile context is set.
		/// The build messages of earlier builds are cleared. True when the build gives no error.
		/// </summary>
		public bool Build(int nProjectHandle, Guid applicationGuid)
		{
			HostCompilerVersionManager.UseDefaultWhenNoneIsSet();
			PELTELOR.ElreVia.Core.Messages.IMessageStorage storage = ComponentManager.Singleton.TryGetSystemInstance<PELTELOR.ElreVia.Core.Messages.IMessageStorage>();
			PELTELOR.ElreVia.Core.Messages.IMessageCategory category = new PELTELOR.ElreVia.Core.Messages.HostCompileMessageCategory();
			storage?.ClearMessages(category);

			HostPreCompileContext precompileContext = new HostPreCompileContext(applicationGuid);
			HostCompileContext compileContext = new HostCompileContext(applicationGuid);
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			// The application's own POUs and DUTs are types of its variables too (an instance of a function block of the application).
			_applicationTypes = new HashSet<string>(Below(objectManager, nProjectHandle, applicationGuid).Where(s => typeof(HostTextObject).IsAssignableFrom(s.ObjectType)).Select(s => s.Name), StringComparer.OrdinalIgnoreCase);
			// The libraries that the application references are the loaded ones.
			LibraryContexts = ReferencedLibraryContexts(nProjectHandle, applicationGuid);
			Stack<Guid> objects = new Stack<Guid>(objectManager.GetMetaObjectStub(nProjectHandle, applicationGuid).SubObjectGuids);
			while (objects.Count > 0)
			{
				IMetaObjectStub stub = objectManager.GetMetaObjectStub(nProjectHandle, objects.Pop());
				foreach (Guid subObjectGuid in stub.SubObjectGuids)
					objects.Push(subObjectGuid);
				// The library manager's libraries are loaded as library contexts: it is no signature of its own.
				if (typeof(PELTELOR.ElreVia.LibManObject.ILibManObject).IsAssignableFrom(stub.ObjectType))
					continue;
				bool bGVL = typeof(PELTELOR.ElreVia.GVLObject.IGVLObject).IsAssignableFrom(stub.ObjectType);
				bool bDUT = typeof(PELTELOR.ElreVia.DUTObject.IDUTObject).IsAssignableFrom(stub.ObjectType);
				HostTextObject textObject = typeof(HostTextObject).IsAssignableFrom(stub.ObjectType) ? objectManager.GetObjectToRead(nProjectHandle, stub.ObjectGuid).Object as HostTextObject : null;
				HostSignature signature = new HostSignature(precompileContext.Signatures.Count + 1, stub.Name, bGVL ? Operator.GVL : bDUT ? Operator.DUT : POUKind(textObject?.DeclarationText))
					{ ObjectGuid = stub.ObjectGuid, LibraryPath = string.Empty };
				// A program's signature is its own parent (the POU that its actions and the calls into it are checked against).
				if (signature.POUType == Operator.Program)
					signature.ParentObjectGuid = stub.ObjectGuid;
				// A body declares the hidden variables its own code needs (an FBD body its edge triggers) in its declaration snippet.
				if (textObject != null)
					signature.Variables.AddRange(DeclaredVariables(textObject.DeclarationText + "\n" + (textObject.Implementation as ILanguageModelSnippetProvider)?.GetDeclarationSnippet(), bGVL, bDUT));
				precompileContext.Signatures.Add(signature);
				compileContext.Signatures.Add(signature);
			}
			RecordReferences(nProjectHandle, compileContext);
			HostSignature ioConfig = PELTELOR.ElreVia.DeviceObject.HostDiagnosisInstances.Create(nProjectHandle, applicationGuid, precompileContext.Signatures.Count + 1);
			if (ioConfig != null)
			{
				precompileContext.Signatures.Add(ioConfig);
				compileContext.Signatures.Add(ioConfig);
			}
			// The stand-in makes no machine code: each POU gets a body of a nominal size, laid out one after another in the code area,
			// which the data manager gives as the code segment.
			int nCodeSize = 0;
			foreach (ISignature signature in compileContext.Signatures)
			{
				compileContext.CompiledPOUs.Add(new HostCompiledPOU(signature.OrgName, signature.Id, 0, nCodeSize, NominalCodeSize));
				nCodeSize += NominalCodeSize;
			}
			HostDataManager dataManager = new HostDataManager();
			dataManager.Segments.Add(new HostDataSegment { Flags = DataSegmentFlags.F_CODE, Area = 0, Size = nCodeSize });
			// The GVLs' variables are laid out one after another in the data area, each as large as its type.
			int nDataSize = 0;
			foreach (HostVariable variable in compileContext.Signatures.Where(s => s.POUType == Operator.GVL).SelectMany(s => s.All).OfType<HostVariable>())
			{
				variable.DataLocation = new DataLocation { Area = DataArea, Offset = nDataSize };
				nDataSize += Math.Max(1, variable.Type.Size(null));
			}
			dataManager.Segments.Add(new HostDataSegment { Flags = DataSegmentFlags.F_DATA, Area = DataArea, Size = nDataSize });
			compileContext.DataManager = dataManager;
			// The data segment is as large as the build lays it out; retain variables get no segment of their own.
			compileContext.MemorySettings = new HostMemorySettings { DataSegmentSize = nDataSize };
			// The application's areas on the controller are the code and the data area, as large as the build lays them out.
			compileContext.Areas.Add(new HostArea { Index = 0, Size = nCodeSize, Flags = AreaFlags.AREA_FLAG_READABLE_ONLINE });
			compileContext.Areas.Add(new HostArea { Index = DataArea, Size = nDataSize, Flags = AreaFlags.AREA_FLAG_READABLE_ONLINE });
			PrecompileContexts[applicationGuid] = precompileContext;

			RaiseBeforeCompile(applicationGuid);
			CompileContexts[applicationGuid] = compileContext;
			Raise(BeforeLocation, new CompileEventArgs(applicationGuid));
			Raise(AfterLocation, new CompileEventArgs(applicationGuid));
			RaiseAfterCompile(applicationGuid);
			return storage == null || storage.GetMessages(category, PELTELOR.ElreVia.Core.Messages.Severity.Error | PELTELOR.ElreVia.Core.Messages.Severity.FatalError).Length == 0;
		}

		/// <summary>
		/// The kinds of POU that the first word of a declaration names.
		/// </summary>
		private static readonly Dictionary<string, Operator> POUKinds = new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase)
		{
			{ "PROGRAM", Operator.Program },
			{ "FUNCTION_BLOCK", Operator.FB },
			{ "FUNCTION", Operator.Function },
			{ "METHOD", Operator.Method },
			{ "INTERFACE", Operator.Interface }
		};

		/// <summary>
		/// The kind of POU that the declaration begins with (comments and pragmas aside); none for another declaration.
		/// </summary>
		private Operator POUKind(string stDeclaration)
		{
			IScanner scanner = CreateScanner(stDeclaration ?? string.Empty, false, false, false, false);
			IToken token;
			Operator kind;
			return scanner.GetNext(out token) != TokenType.TOKEN_NONE && POUKinds.TryGetValue(scanner.GetTokenText(token), out kind) ? kind : Operator.NONE;
		}

		/// <summary>
		/// A precompile context for each library that the application references and the repository holds, with a signature for each of the
		/// library's DUTs (its elements as declared), whose library path is the library's display name.
		/// </summary>
		private IPreCompileContext[] ReferencedLibraryContexts(int nProjectHandle, Guid applicationGuid)
		{
			PELTELOR.ElreVia.LibManObject.ILibraryLoader3 loader = ComponentManager.Singleton.TryGetSystemInstance<PELTELOR.ElreVia.LibManObject.ILibraryLoader>() as PELTELOR.ElreVia.LibManObject.ILibraryLoader3;
			PELTELOR.ElreVia.LibManObject.IManagedLibraryManager libraries = ComponentManager.Singleton.TryGetSystemInstance<PELTELOR.ElreVia.LibManObject.IManagedLibraryManager>();
			List<IPreCompileContext> contexts = new List<IPreCompileContext>();
			foreach (string stLibrary in loader?.GetReferencedLibraries(nProjectHandle, applicationGuid, null, null, true) ?? Enumerable.Empty<string>())
			{
				PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository repository;
				PELTELOR.ElreVia.LibManObject.HostManagedLibrary library = libraries?.FindLibrary(stLibrary, out repository) as PELTELOR.ElreVia.LibManObject.HostManagedLibrary;
				if (library == null)
					continue;
				HostPreCompileContext context = new HostPreCompileContext(Guid.Empty) { LibraryPath = library.DisplayName, Namespace = library.DefaultNamespace };
				foreach (HostStoredObject stored in library.Objects.Where(o => o.Object is PELTELOR.ElreVia.DUTObject.IDUTObject))
				{
					HostSignature signature = new HostSignature(context.Signatures.Count + 1, stored.Name, Operator.NONE) { ObjectGuid = stored.ObjectGuid, LibraryPath = library.DisplayName };
					signature.Variables.AddRange(DeclaredVariables(((HostTextObject)stored.Object).DeclarationText, false, true));
					context.Signatures.Add(signature);
				}
				contexts.Add(context);
			}
			return contexts.ToArray();
		}

		/// <summary>
		/// The DUT of the loaded libraries that the type name names, bare or behind the library's namespace; null for none.
		/// </summary>
		public ISignature FindLibraryType(string stType)
		{
			return LibraryContexts.OfType<HostPreCompileContext>().SelectMany(context => context.Signatures.Where(s => string.Equals(s.OrgName, stType, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(context.Namespace + "." + s.OrgName, stType, StringComparison.OrdinalIgnoreCase))).FirstOrDefault();
		}

		/// <summary>
		/// The flags a variable gets from the section that declares it; a global variable gets none.
		/// </summary>
		private static readonly Dictionary<string, VarFlag[]> SectionFlags = new Dictionary<string, VarFlag[]>(StringComparer.OrdinalIgnoreCase)
		{
			{ "VAR_GLOBAL", new VarFlag[0] },
			{ "VAR_INPUT", new[] { VarFlag.Input, VarFlag.IsInput } },
			{ "VAR_OUTPUT", new[] { VarFlag.Output, VarFlag.IsOutput } },
			{ "VAR_IN_OUT", new[] { VarFlag.InOut, VarFlag.IsInOut } },
			{ "VAR", new[] { VarFlag.Local } },
			{ "STRUCT", new VarFlag[0] }
		};

		private HashSet<string> _applicationTypes = new HashSet<string>();

		private static IEnumerable<IMetaObjectStub> Below(IObjectManager objectManager, int nProjectHandle, Guid objectGuid)
		{
			foreach (Guid subObjectGuid in objectManager.GetMetaObjectStub(nProjectHandle, objectGuid).SubObjectGuids)
			{
				yield return objectManager.GetMetaObjectStub(nProjectHandle, subObjectGuid);
				foreach (IMetaObjectStub stub in Below(objectManager, nProjectHandle, subObjectGuid))
					yield return stub;
			}
		}

		/// <summary>
		/// The variables of the VAR_GLOBAL sections of a GVL's declaration, of the STRUCT of a DUT's, or of the VAR_INPUT, VAR_OUTPUT,
		/// VAR_IN_OUT and VAR sections of a POU's, as the IEC parser reads them; a variable whose type is neither an elementary type (or an array of
		/// one) nor a POU or DUT of the application or a DUT of the loaded libraries is left out (the stand-in knows no other types).
		/// </summary>
		private IEnumerable<IVariable> DeclaredVariables(string stDeclaration, bool bGVL, bool bDUT)
		{
			foreach (System.Text.RegularExpressions.Match section in System.Text.RegularExpressions.Regex.Matches(stDeclaration ?? string.Empty,
				(bGVL ? @"\b(VAR_GLOBAL)\b" : bDUT ? @"\b(STRUCT)\b" : @"\b(VAR_INPUT|VAR_OUTPUT|VAR_IN_OUT|VAR)\b") + @"(?:\s+(?:CONSTANT|RETAIN|PERSISTENT)\b)*(.*?)\b" + (bDUT ? "END_STRUCT" : "END_VAR") + @"\b",
				System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase))
			{
				ISequenceStatement list = ((IParser3)CreateParser(CreateScanner(section.Groups[2].Value, false, false, false, false))).ParseVariableDeclarationList() as ISequenceStatement;
				foreach (IVariableDeclarationStatement declaration in list?.Statements.OfType<IVariableDeclarationStatement>() ?? Enumerable.Empty<IVariableDeclarationStatement>())
				{
					string stTypeName = (declaration as HostParser.VariableDeclarationStatement)?.TypeName;
					ICompiledType type = declaration.DeclaredType as ICompiledType ?? (stTypeName != null && (_applicationTypes.Contains(stTypeName) || FindLibraryType(stTypeName) != null) ? new HostCompiledType(stTypeName) : null);
					if (type != null)
					{
						foreach (IVariableExpression name in declaration.VariableNames.OfType<IVariableExpression>())
						{
							HostVariable variable = new HostVariable(name.Name, type) { Initial = declaration.InitializationExpression };
							variable.Flags.UnionWith(SectionFlags[section.Groups[1].Value]);
							yield return variable;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gives each variable of the compile context its id (its place in its signature) and records what the structured text of each
		/// object's implementation (its implementation snippet) names, as the compiler's cross references: a variable that it names (the object's own, a GVL's, or one
		/// written as GVL.x) gets a cross reference to the object's signature and the positions of the names; a signature that it names
		/// gets the object's signature among its callers, and the object's signature gets it among its callees.
		/// </summary>
		private void RecordReferences(int nProjectHandle, HostCompileContext context)
		{
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			foreach (HostSignature signature in context.Signatures.OfType<HostSignature>())
				for (int i = 0; i < signature.Variables.Count; i++)
					if (signature.Variables[i] is HostVariable variable)
						variable.Id = i;
			foreach (HostSignature signature in context.Signatures.OfType<HostSignature>())
			{
				if (!typeof(HostTextObject).IsAssignableFrom(objectManager.GetMetaObjectStub(nProjectHandle, signature.ObjectGuid).ObjectType))
					continue;
				string stCode = ((objectManager.GetObjectToRead(nProjectHandle, signature.ObjectGuid).Object as HostTextObject)?.Implementation as ILanguageModelSnippetProvider)?.GetImplementationSnippet();
				IScanner scanner = CreateScanner(stCode ?? string.Empty, false, false, false, false);
				List<IToken> tokens = new List<IToken>();
				IToken token;
				while (scanner.GetNext(out token) != TokenType.TOKEN_NONE)
					tokens.Add(token);
				IScope scope = context.CreateScope(signature.Id);
				for (int i = 0; i < tokens.Count; i++)
				{
					if (tokens[i].Type != TokenType.Identifier || (i > 0 && scanner.GetTokenText(tokens[i - 1]) == "."))
						continue;
					HostParser.Node name = new HostParser.VariableExpression(scanner.GetIdentifier(tokens[i]));
					if (i + 2 < tokens.Count && scanner.GetTokenText(tokens[i + 1]) == "." && tokens[i + 2].Type == TokenType.Identifier)
					{
						HostParser.Node component = new HostParser.CompoAccessExpression(name, new HostParser.VariableExpression(scanner.GetIdentifier(tokens[i + 2])));
						if (component.GetVariable(scope) != null)
							name = component;
					}
					IVariable referenced = name.GetVariable(scope);
					ISignature named = name.SignatureOf(scope, referenced);
					if (referenced is HostVariable hostVariable && named != null)
					{
						if (!hostVariable.CrossReferences.Any(c => c.CodeId == signature.Id))
							hostVariable.CrossReferences = hostVariable.CrossReferences.Concat(new[] { new HostCrossReference(signature.Id) }).ToArray();
						string stKey = signature.Id + "/" + named.Id + "/" + referenced.Id;
						ICodePosition[] positions;
						context.ReferencePositions.TryGetValue(stKey, out positions);
						context.ReferencePositions[stKey] = (positions ?? new ICodePosition[0]).Concat(new[] { new HostCodePosition(default(AccessFlag), tokens[i].SourceOffset) }).ToArray();
					}
					else if (referenced == null && named is HostSignature callee && callee != signature && callee.POUType != Operator.GVL && !callee.CallerIds.Contains(signature.Id))
					{
						callee.CallerIds = callee.CallerIds.Concat(new[] { signature.Id }).ToArray();
						signature.CalleeIds = signature.CalleeIds.Concat(new[] { callee.Id }).ToArray();
					}
				}
			}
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

		/// <summary>
		/// Builds the application of the primary project, keeps its compile info file when asked to and the project has a file, and raises
		/// AfterGenerateCode; the stand-in makes no code itself.
		/// </summary>
		public bool GenerateCode(Guid applicationGuid, bool bOnlineChange, bool bKeepCompileInfo)
		{
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			if (project == null)
				return false;
			bool bOk = Build(project.Handle, applicationGuid);
			if (bKeepCompileInfo && !string.IsNullOrEmpty(project.Path))
				((HostCompileContext)CompileContexts[applicationGuid]).Save(CompileInfoFile(project, applicationGuid));
			RaiseAfterGenerateCode(applicationGuid);
			return bOk;
		}

		/// <summary>
		/// The compile info file that code generation keeps beside the project: "project.application.compileinfo".
		/// </summary>
		public string CompileInfoFile(IProject project, Guid applicationGuid)
		{
			return System.IO.Path.ChangeExtension(project.Path, null) + "." + ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetMetaObjectStub(project.Handle, applicationGuid).Name + ".compileinfo";
		}

		/// <summary>
		/// The code and data ids of each application's download context: the build that UpdateDownloadContext took as downloaded.
		/// </summary>
		public Dictionary<Guid, Guid[]> DownloadIds { get; } = new Dictionary<Guid, Guid[]>();

		/// <summary>
		/// Takes the application's last build as downloaded: its download context gets new code and data ids; without a build there is none.
		/// </summary>
		public void UpdateDownloadContext(Guid applicationGuid)
		{
			if (CompileContexts.ContainsKey(applicationGuid))
				DownloadIds[applicationGuid] = new[] { Guid.NewGuid(), Guid.NewGuid() };
		}

		/// <summary>
		/// The compiler that reads an uploaded application is not rebuilt: no content is read.
		/// </summary>
		public IApplicationContent BuildApplicationContentFromUpload(byte[] code, bool bMotorolaByteOrder) => null;

		public IParser CreateParser(IScanner scanner)
		{
			return new HostParser(scanner);
		}

		public void OnSaveProjectAs(string stOldPath, string stNewPath)
		{
			SavedAs.Add(new KeyValuePair<string, string>(stOldPath, stNewPath));
		}

		public IConverterFromIEC GetConverterFromIEC() => new HostConverterFromIEC();

		public byte[] ConvertToRaw(object value, IType type, Guid applicationGuid, ByteOrder byteOrder)
		{
			return ConvertToRaw(value, type as ICompiledType ?? (type != null ? new HostCompiledType(type.Class) : null), applicationGuid, byteOrder);
		}

		/// <summary>
		/// The raw data of a value as the type stores it (without a type, as the value's own .NET type); strings end with a zero byte.
		/// </summary>
		public byte[] ConvertToRaw(object value, ICompiledType type, Guid applicationGuid, ByteOrder byteOrder)
		{
			byte[] data;
			switch (type?.Class ?? TypeClass.T_NONE)
			{
				case TypeClass.T_BOOL:
				case TypeClass.T_BIT:
				case TypeClass.T_BYTE:
				case TypeClass.T_SINT:
				case TypeClass.T_USINT:
					data = new[] { unchecked((byte)Convert.ToInt64(value)) };
					break;
				case TypeClass.T_WORD:
				case TypeClass.T_INT:
				case TypeClass.T_UINT:
					data = BitConverter.GetBytes(unchecked((short)Convert.ToInt64(value)));
					break;
				case TypeClass.T_DWORD:
				case TypeClass.T_DINT:
				case TypeClass.T_UDINT:
					data = BitConverter.GetBytes(unchecked((int)Convert.ToInt64(value)));
					break;
				case TypeClass.T_REAL:
					data = BitConverter.GetBytes(Convert.ToSingle(value));
					break;
				case TypeClass.T_LREAL:
					data = BitConverter.GetBytes(Convert.ToDouble(value));
					break;
				case TypeClass.T_STRING:
					data = System.Text.Encoding.ASCII.GetBytes(value + "\0");
					break;
				default:
					data = value is double ? BitConverter.GetBytes((double)value) : value is bool ? new[] { (byte)((bool)value ? 1 : 0) } : BitConverter.GetBytes(Convert.ToInt64(value));
					break;
			}
			if (byteOrder == ByteOrder.HighByteFirst && !(type?.Class == TypeClass.T_STRING))
				Array.Reverse(data);
			return data;
		}

		public IConverterToIEC GetConverterToIEC(bool hexadecimalValues, bool typed, DisplayMode displayMode) => new HostConverterToIEC(hexadecimalValues, typed, displayMode);

		/// <summary>
		/// The stand-in compiles no application: an expression refers to a variable only where its compile context (a HostCompileContext set on the stand-in) says so.
		/// </summary>
		public IVarRef GetVarReference(Guid applicationGuid, string stExpression)
		{
			HostCompileContext context = GetCompileContext(applicationGuid) as HostCompileContext;
			IVarRef varRef = null;
			context?.VarReferences.TryGetValue(stExpression, out varRef);
			return varRef ?? (context != null ? CreateVarReference(applicationGuid, stExpression) : null);
		}

		/// <summary>
		/// The variable that an operand names in a built application, or the literal, typed as the typifier gives it (VariableTypes, else the
		/// last build's declaration, else none). Text that is no expression, or more than one, is refused, as the compiler refuses it.
		/// </summary>
		private IVarRef CreateVarReference(Guid applicationGuid, string stExpression)
		{
			IExpression expression = null;
			try
			{
				expression = new HostLanguageModelBuilder().CreateExpression(stExpression);
			}
			catch (Exception)
			{
			}
			if (expression == null)
				throw new ArgumentException(string.Format("'{0}' is no expression.", stExpression));
			HostParser.Node node = expression as HostParser.Node;
			if (node == null)
				return null;
			node.Type = new HostCompiledType(TypeClass.T_NONE);
			((IExpressionTypifier2)CreateTypifier(applicationGuid, -1, true, false)).TypifyExpression(expression);
			return new HostVarRef(applicationGuid, expression);
		}

		/// <summary>
		/// The types of the variables of each application, by the expression that names them (as "PLC_PRG.x"), as the host's compiler would give them.
		/// </summary>
		public Dictionary<Guid, Dictionary<string, ICompiledType>> VariableTypes { get; } = new Dictionary<Guid, Dictionary<string, ICompiledType>>();

		public IExpressionTypifier CreateTypifier(Guid applicationGuid, int nSignatureId, bool bOnline, bool bIncludeLocals)
		{
			Dictionary<string, ICompiledType> types;
			if (!VariableTypes.TryGetValue(applicationGuid, out types))
				VariableTypes[applicationGuid] = types = new Dictionary<string, ICompiledType>(StringComparer.OrdinalIgnoreCase);
			ICompileContext12 context = GetCompileContext(applicationGuid) as ICompileContext12;
			return new HostExpressionTypifier(types, bIncludeLocals && nSignatureId >= 0 ? context?.CreateIScope(nSignatureId) : context?.CreateGlobalIScope());
		}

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

		/// <summary>
		/// The stand-in compiles nothing, so a signature implements no interfaces that it knows of.
		/// </summary>
		public ISignature2[] GetInterfaceSignatures(ISignature2 signature)
		{
			return new ISignature2[0];
		}
	
		/// <summary>
		/// The signatures of that name in the precompile contexts set on the stand-in (the application's first, then the
		/// libraries'); the name may be qualified by a namespace.
		/// </summary>
		public ISignature[] FindSignaturesByName(int nProjectHandle, Guid objectGuid, string stName)
		{
			return FindSignaturesByName(nProjectHandle, Guid.Empty, objectGuid, stName);
		}

		public ISignature[] FindSignaturesByName(int nProjectHandle, Guid applicationGuid, Guid objectGuid, string stName)
		{
			if (string.IsNullOrEmpty(stName))
				return new ISignature[0];
			string stSimple = stName.Substring(stName.LastIndexOf('.') + 1);
			List<ISignature> found = new List<ISignature>();
			IPreCompileContext application;
			IEnumerable<IPreCompileContext> contexts = applicationGuid != Guid.Empty && PrecompileContexts.TryGetValue(applicationGuid, out application)
				? new[] { application } : (IEnumerable<IPreCompileContext>)PrecompileContexts.Values;
			foreach (IPreCompileContext context in contexts.Concat(LibraryContexts))
				foreach (ISignature signature in context.AllSignatures ?? new ISignature[0])
					if (string.Equals(signature.Name, stSimple, StringComparison.OrdinalIgnoreCase) && !found.Contains(signature))
						found.Add(signature);
			return found.ToArray();
		}

		/// <summary>
		/// The variables of the signature and of the signatures it extends, base first.
		/// </summary>
		public IVariable2[] GetAllVariables(ISignature2 signature)
		{
			List<IVariable2> variables = new List<IVariable2>();
			ISignature2 baseSignature = GetBaseSignature(signature);
			if (baseSignature != null && baseSignature != signature)
				variables.AddRange(GetAllVariables(baseSignature));
			if (signature != null)
				variables.AddRange((signature.All ?? new IVariable[0]).OfType<IVariable2>());
			return variables.ToArray();
		}

		/// <summary>
		/// The signature that the signature's EXTENDS names, looked up like any other by name; null when it extends none.
		/// </summary>
		public ISignature2 GetBaseSignature(ISignature2 signature)
		{
			if (signature == null || string.IsNullOrEmpty(signature.BaseExpression))
				return null;
			return FindSignaturesByName(0, signature.ObjectGuid, signature.BaseExpression).OfType<ISignature2>().FirstOrDefault();
		}

		/// <summary>
		/// An instance path starts with the application's name: the variable is looked up in the compile context of the primary project's
		/// application of that name, else in the first one set on the stand-in.
		/// </summary>
		public IVarRef GetVarReference(string stExpression)
		{
			if (string.IsNullOrEmpty(stExpression))
				return null;
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			int nDot = stExpression.IndexOf('.');
			if (project != null && nDot > 0)
			{
				foreach (Guid applicationGuid in ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetAllObjects(project.Handle, stExpression.Substring(0, nDot)).Where(CompileContexts.ContainsKey))
					return GetVarReference(applicationGuid, stExpression.Substring(nDot + 1));
			}
			foreach (Guid applicationGuid in CompileContexts.Keys)
			{
				IVarRef varRef = GetVarReference(applicationGuid, stExpression);
				if (varRef != null)
					return varRef;
			}
			return null;
		}

		/// <summary>
		/// A name at an instance is the name behind the instance path; an expression of several names (as speed > 0) at an instance in an
		/// application (App.PLC_PRG.m1) is the expression as the online expression interpreter qualifies it there.
		/// </summary>
		public IVarRef GetVarReference(string stExpression, string stInstancePath)
		{
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			int nDot = stInstancePath?.IndexOf('.') ?? -1;
			IExpression expression = new HostLanguageModelBuilder().CreateExpression(stExpression);
			if (project != null && nDot > 0 && (expression is IOperatorExpression || expression is IConversionExpression || expression is HostParser.ParenthesisExpression))
			{
				foreach (Guid applicationGuid in ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetAllObjects(project.Handle, stInstancePath.Substring(0, nDot)).Where(CompileContexts.ContainsKey))
					return GetVarReference(applicationGuid, new OnlineExpressionInterpreter.OnlineExpressionInterpreter(applicationGuid).GetQualifiedExpression(stExpression, stInstancePath.Substring(nDot + 1)));
			}
			return GetVarReference(string.IsNullOrEmpty(stInstancePath) ? stExpression : stInstancePath + "." + stExpression);
		}

		/// <summary>
		/// The stand-in runs no flow control: a flow reference is the plain reference.
		/// </summary>
		public IVarRef GetFlowVarReference(string stExpression, string stInstancePath, long nPosition)
		{
			return GetVarReference(stExpression, stInstancePath);
		}

		public Dictionary<string, IPreCompileContext> LibraryPrecompileContexts { get; } = new Dictionary<string, IPreCompileContext>();

		public IPreCompileContext GetLibraryPrecompileContext(string stProjectId)
		{
			IPreCompileContext context;
			return stProjectId != null && LibraryPrecompileContexts.TryGetValue(stProjectId, out context) ? context : null;
		}

		/// <summary>
		/// The context among those set on the stand-in that holds the signature.
		/// </summary>
		public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature)
		{
			return PrecompileContexts.Values.Concat(LibraryContexts).FirstOrDefault(context => (context.AllSignatures ?? new ISignature[0]).Contains(signature));
		}

		public ILanguageModelBuilder CreateLanguageModelBuilder()
		{
			return new HostLanguageModelBuilder();
		}

		/// <summary>
		/// The stand-in's applications run on this machine: a pointer has the size of this process's pointers.
		/// </summary>
		public int CalculatePointerSize(Guid applicationGuid)
		{
			return IntPtr.Size;
		}

		/// <summary>
		/// "device.application": the name of the application object in the primary project after the name of the
		/// device above it; the application's name alone when no device is above it; null when there is no application.
		/// </summary>
		public string GetApplicationNameByGuid(Guid applicationGuid)
		{
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			if (project == null || !objectManager.ExistsObject(project.Handle, applicationGuid))
				return null;
			IMetaObjectStub application = objectManager.GetMetaObjectStub(project.Handle, applicationGuid);
			for (IMetaObjectStub parent = application; parent.ParentObjectGuid != Guid.Empty && objectManager.ExistsObject(project.Handle, parent.ParentObjectGuid); )
			{
				parent = objectManager.GetMetaObjectStub(project.Handle, parent.ParentObjectGuid);
				if (typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(parent.ObjectType))
					return parent.Name + "." + application.Name;
			}
			return application.Name;
		}

		/// <summary>
		/// The application with a compile context whose name (see GetApplicationNameByGuid) is "first.second", or first alone when second is empty.
		/// </summary>
		public Guid GetCompileContextGuidByName(string stFirstName, string stSecondName)
		{
			string stName = string.IsNullOrEmpty(stSecondName) ? stFirstName : stFirstName + "." + stSecondName;
			return CompileContexts.Keys.FirstOrDefault(applicationGuid => string.Equals(GetApplicationNameByGuid(applicationGuid), stName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The compile contexts of the primary project's applications (those that have a name).
		/// </summary>
		ICompileContext[] ILanguageModelManager28.CompileContexts
		{
			get { return CompileContexts.Where(context => GetApplicationNameByGuid(context.Key) != null).Select(context => context.Value).ToArray(); }
		}

		/// <summary>
		/// The attributes for declarations that are set on the stand-in.
		/// </summary>
		public List<IAttribute> Attributes { get; } = new List<IAttribute>();

		/// <summary>
		/// The attributes of the plug-ins' attribute providers (found by the component manager), then those set on the stand-in.
		/// </summary>
		public IEnumerable<IAttribute> RegisteredAttributes => ComponentManager.Singleton.FindImplementations(typeof(IAttributeProvider))
			.SelectMany(t => ((IAttributeProvider)ComponentManager.Singleton.GetShared(t)).ProvidedAttributes).Concat(Attributes);

		/// <summary>
		/// Checks the application's objects by building it in the primary project.
		/// </summary>
		public void CheckAllApplicationObjects(Guid applicationGuid)
		{
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			if (project != null)
				Build(project.Handle, applicationGuid);
		}

		/// <summary>
		/// Drops the application's download context.
		/// </summary>
		public void ClearDownloadContext(Guid applicationGuid)
		{
			DownloadIds.Remove(applicationGuid);
		}

		/// <summary>
		/// The ids of the application's download context; empty ids when it has none.
		/// </summary>
		public void GetDownloadIds(Guid applicationGuid, out Guid codeId, out Guid dataId)
		{
			Guid[] ids;
			codeId = DownloadIds.TryGetValue(applicationGuid, out ids) ? ids[0] : Guid.Empty;
			dataId = ids != null ? ids[1] : Guid.Empty;
		}

		/// <summary>
		/// The value that raw data holds as the type stores it: the reverse of ConvertToRaw.
		/// </summary>
		public object ConvertRaw(byte[] rawData, IType type, Guid applicationGuid, ByteOrder byteOrder)
		{
			byte[] data = (byte[])rawData.Clone();
			if ((byteOrder == ByteOrder.HighByteFirst || byteOrder == ByteOrder.BigEndian) && type?.Class != TypeClass.T_STRING)
				Array.Reverse(data);
			switch (type?.Class ?? TypeClass.T_NONE)
			{
				case TypeClass.T_STRING:
					return System.Text.Encoding.ASCII.GetString(data).TrimEnd('\0');
				case TypeClass.T_REAL:
					return BitConverter.ToSingle(data, 0);
				case TypeClass.T_LREAL:
					return BitConverter.ToDouble(data, 0);
				default:
					byte[] value = new byte[8];
					Array.Copy(data, value, Math.Min(8, data.Length));
					return BitConverter.ToUInt64(value, 0);
			}
		}

		/// <summary>
		/// Saves the context when it can be archived; the stand-in's own contexts are not archived.
		/// </summary>
		public void SavePreCompileContextToArchive(IPreCompileContext preCompileContext, IArchiveWriter archiveWriter)
		{
			IArchivable archivable = preCompileContext as IArchivable;
			if (archivable != null)
				archiveWriter.Save(archivable);
		}

		public void RaiseSignatureChanged(SignatureChangedEventArgs e)
		{
			SignatureChanged?.Invoke(this, e);
		}
	}
}
