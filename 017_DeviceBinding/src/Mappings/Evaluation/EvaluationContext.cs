/*
 * Gives mapping evaluation one entry point to the language model of a project's active
 * application. It resolves identifiers, parses and analyses expressions, opens precompile scopes,
 * and looks up POUs and global variables. The nested Context holds the POU table, the
 * global-variable table and the application name in static fields that every instance shares. One
 * load pass fills these lazily, and project, object and signature events mark them stale.
 * GlobalVariables indexes the variables of every GVL signature that the load pass keeps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.CommonInterfaces;
using Operator = PELTELOR.ElreVia.Core.LanguageModel.Operator;

namespace DeviceBinding.Mappings.Evaluation
{
    /// <summary>
    /// Each member delegates to the nested Context, so the caching and reload rules there apply to
    /// every lookup made through this class.
    /// </summary>
    internal class EvaluationContext
    {
        /// <summary>
        /// Wraps the precompile context of one project handle; the caches it fills are static, so a
        /// reload through any instance replaces what all instances see.
        /// </summary>
        private class Context
        {
            /// <summary>
            /// Dirty flag raised by the event handlers; the GlobalVariables and Pous getters run
            /// the load pass while it is true and clear it afterwards.
            /// </summary>
            private static bool _needUpdateVariables;
            private static GlobalVariables _globalVariables;
            /// <summary>
            /// Keys are upper-cased object names from the load pass, except the
            /// IOCONFIG_GLOBALS_MAPPING entry, which keeps its signature's own casing; the
            /// dictionary uses the default case-sensitive comparer.
            /// </summary>
            private static Dictionary<string, ISignature> _pous;

            private static string _applicationName;

            private int _projectHandle;

            private IPreCompileContext _preCompileContext;

            /// <summary>
            /// Runs once, on first use of Context, and keeps the handlers hooked from then on;
            /// inserting, changing or deleting any signature only raises the dirty flag, so the
            /// cost of reloading is paid on the next read.
            /// </summary>
            static Context()
            {
                DeviceBinding.AP.Deps.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
                DeviceBinding.AP.Deps.ObjectMgr.ObjectModified += OnObjectModified;

                void OnSignatureEventSetNeedUpdateVariablesFlag(object sender, SignatureChangedEventArgs e)
                {
                    _needUpdateVariables = true;
                }

                var languageModelMgr = DeviceBinding.AP.Deps.LanguageModelMgr;
                languageModelMgr.SignatureInserted += OnSignatureEventSetNeedUpdateVariablesFlag;
                languageModelMgr.SignatureChanged += OnSignatureEventSetNeedUpdateVariablesFlag;
                languageModelMgr.SignatureDeleted += OnSignatureEventSetNeedUpdateVariablesFlag;
            }

            [Obsolete("MULTI-TARGET.")]
            public Context(int projectHandle)
            {
                _projectHandle = projectHandle;
                // ActiveApplication and the precompile context are fixed here for the lifetime of
                // this instance.
                ActiveApplication = DeviceBinding.AP.Deps.Engine.Projects.GetProjectByHandle(_projectHandle).ActiveApplication;
                var languageModelMgr = DeviceBinding.AP.Deps.LanguageModelMgr;
                TypeInfo = languageModelMgr.TypeInfo;
                _preCompileContext = languageModelMgr.GetPrecompileContext(ActiveApplication);
            }

            public Guid ActiveApplication
            {
                get;
                private set;
            }

            public string ApplicationName
            {
                get
                {
                    // Reloads only while no name is known, at start and after a primary project
                    // switch; the load pass also rebuilds both tables, so the dirty flag is
                    // cleared as well.
                    if (string.IsNullOrEmpty(_applicationName))
                    {
                        LoadApplicationNameAndSignatures();
                        _needUpdateVariables = false;
                    }

                    return _applicationName;
                }
            }

            public IPreCompileContext PreCompileContext
            {
                get
                {
                    return _preCompileContext;
                }
            }

            public GlobalVariables GlobalVariables
            {
                get
                {
                    // Both tables are rebuilt together by one pass, so refreshing one on read
                    // refreshes the other too.
                    if (_needUpdateVariables || _globalVariables == null)
                    {
                        LoadApplicationNameAndSignatures();
                        _needUpdateVariables = false;
                    }

                    return _globalVariables;
                }
            }

            public Dictionary<string, ISignature> Pous
            {
                get
                {
                    if (_needUpdateVariables || _pous == null)
                    {
                        LoadApplicationNameAndSignatures();
                        _needUpdateVariables = false;
                    }

                    return _pous;
                }
            }

            public ITypeInfo TypeInfo
            {
                get;
                private set;
            }

            private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
            {
                // Clearing the name forces the next ApplicationName read to run the load pass,
                // whereas the other events only mark the tables stale.
                _applicationName = null;
                _needUpdateVariables = true;
            }

            private static void OnObjectModified(object sender, ObjectModifiedEventArgs e)
            {
                _needUpdateVariables = true;
            }

            /// <summary>
            /// Rebuilds all three cached values in three passes. First it indexes the error-free
            /// signatures by object GUID. Then it walks the project's objects to choose which
            /// signatures become POU entries and to find the application name. Last it feeds every
            /// GVL entry into a fresh GlobalVariables.
            /// </summary>
            private void LoadApplicationNameAndSignatures()
            {
                var guidSignatureDict = new Dictionary<Guid, ISignature>();
                // New instances replace the old ones, so a dictionary obtained from Pous before a
                // reload keeps its old contents.
                _pous = new Dictionary<string, ISignature>();
                _globalVariables = new GlobalVariables();

                foreach (var signature in _preCompileContext.AllSignatures)
                {
                    // Signatures carrying an Error or FatalError message are left out entirely, so
                    // their objects cannot be found by name afterwards.
                    if (signature.Messages.Where(m => m.Severity == Severity.Error || m.Severity == Severity.FatalError).Any())
                    {
                        continue;
                    }

                    // Dictionary.Add throws ArgumentException if two kept signatures share an
                    // ObjectGuid.
                    guidSignatureDict.Add(signature.ObjectGuid, signature);

                    // This GVL is taken by name straight from the signatures rather than through
                    // the object walk below.
                    if (signature.POUType == Operator.GVL
                        && signature.Name.Equals("IOCONFIG_GLOBALS_MAPPING", StringComparison.OrdinalIgnoreCase)
                        && !_pous.ContainsKey(signature.Name))
                    {
                        _pous.Add(signature.Name, signature);
                    }
                }

                var gvlObjectType = typeof(PELTELOR.ElreVia.GVLObject.IGVLObject);
                var dvlObjectType = typeof(PELTELOR.ElreVia.DeviceObject.ILogicalGVLObject);
                var pouObjectType = typeof(PELTELOR.ElreVia.POUObject.IPOUObject);
                var applicationObjectType = typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject);

                foreach (Guid id in DeviceBinding.AP.Deps.ObjectMgr.GetAllObjects(_projectHandle))
                {
                    var metaObject = DeviceBinding.AP.Deps.ObjectMgr.GetMetaObjectStub(_projectHandle, id);
                    // Objects of either GVL kind map to their signature whatever its POU type; an
                    // existing key is overwritten, so the last object with a given upper-cased
                    // name wins.
                    if (gvlObjectType.IsAssignableFrom(metaObject.ObjectType)
                        || dvlObjectType.IsAssignableFrom(metaObject.ObjectType))
                    {
                        if (guidSignatureDict.ContainsKey(metaObject.ObjectGuid))
                        {
                            _pous[metaObject.Name.ToUpperInvariant()] = guidSignatureDict[metaObject.ObjectGuid];
                        }
                    }
                    else if (pouObjectType.IsAssignableFrom(metaObject.ObjectType))
                    {
                        if (guidSignatureDict.ContainsKey(metaObject.ObjectGuid))
                        {
                            var functionSignature = guidSignatureDict[metaObject.ObjectGuid];

                            // Among POU objects only functions are kept; a program or function
                            // block with a valid signature gets no entry.
                            if (functionSignature.POUType == Operator.Function)
                            {
                                _pous[metaObject.Name.ToUpperInvariant()] = guidSignatureDict[metaObject.ObjectGuid];
                            }
                        }
                    }
                    else if (applicationObjectType.IsAssignableFrom(metaObject.ObjectType))
                    {
                        // If several application objects exist, the last one visited sets the
                        // name.
                        _applicationName = metaObject.Name;
                    }
                }

                foreach (var pou in _pous)
                {
                    ISignature pouSignature = pou.Value;
                    // Only GVL-typed entries contribute variables; function entries are reachable
                    // through Pous alone.
                    if (pouSignature.POUType == Operator.GVL)
                    {
                        _globalVariables.Add(pouSignature);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a variable name to its first declaring GVL, comparing names case-sensitively with
        /// the default dictionary comparer.
        /// </summary>
        private class GlobalVariables
        {
            private Dictionary<string, PouInfo> _variables = new Dictionary<string, PouInfo>();

            /// <summary>
            /// Add variable dictionary in a signature, and tells if a variable name is repeated.
            /// </summary>
            /// <param name="pouSignature">POU signature.</param>
            public void Add(ISignature pouSignature)
            {
                foreach (IVariable var in pouSignature.All)
                {
                    string name = var.Name;

                    if (!this.ContainsVariable(name))
                    {
                        _variables.Add(name, new PouInfo { Variable = var, Signature = pouSignature });
                    }
                    else
                    {
                        // A repeated name keeps the first PouInfo but flags it: x declared in
                        // GVL_A and then GVL_B stays bound to GVL_A with IsAmbiguous set.
                        _variables[name].IsAmbiguous = true;
                    }
                }
            }

            public bool ContainsVariable(string variableName)
            {
                return _variables.ContainsKey(variableName);
            }

            public PouInfo GetPouInfo(string variableName)
            {
                if (!this.ContainsVariable(variableName))
                {
                    // Unknown names give null rather than an exception, which
                    // EvaluationContext.GetPouInfo uses to fall back to a POU lookup.
                    return null;
                }

                return _variables[variableName];
            }
        }

        private CodeBase.CommonInterfaces.IPerformanceBuffer _performanceBuffer;
        private Context _context;

        [Obsolete("MULTI-TARGET.")]
        public EvaluationContext(int projectHandle)
        {
            // Obtained from the component manager; GetIdentifierInfo uses it as its identifier
            // cache.
            _performanceBuffer = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPerformanceBuffer>();
            _context = new Context(projectHandle);
        }

        #region Public properties

        public Guid ActiveApplication
        {
            get
            {
                return _context.ActiveApplication;
            }
        }

        public string ApplicationName
        {
            get
            {
                return _context.ApplicationName;
            }
        }

        public ITypeInfo TypeInfo
        {
            get
            {
                return _context.TypeInfo;
            }
        }
        #endregion

        #region Public methods
        public IVariable GetVariable(string pouName, string variableName)
        {
            // The Pous indexer throws KeyNotFoundException for an unknown key, and keys are
            // upper-cased, so a mixed-case POU name misses; variable names inside the POU match
            // ignoring case, giving null when none does.
            return _context.Pous[pouName].All.FirstOrDefault(var => string.Equals(var.Name, variableName, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsApplication(string name)
        {
            // Reading ApplicationName can trigger the full load pass.
            return ApplicationName.Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        public PouInfo GetPouInfo(string pouName)
        {
            // The name is tried as a global variable first and only then as a POU key; a POU hit
            // returns a PouInfo holding just the signature, with no Variable.
            var pouInfo = _context.GlobalVariables.GetPouInfo(pouName);
            if (pouInfo == null && _context.Pous.ContainsKey(pouName))
            {
                var func = _context.Pous[pouName];
                return new PouInfo { Signature = func };
            }

            return pouInfo;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method will be kept non-static.")]
        public IExpression GetExpression(string expressionText)
        {
            var expressionParser = DeviceBinding.AP.Deps.LanguageModelMgr;

            // The text is scanned as one line, outside any assign attribute or IO configuration
            // and without IEC keyword checking, then parsed on its own, so the result carries
            // syntax only.
            IScanner scanner = expressionParser.CreateScanner(expressionText, oneLine: true, isInAssignAttribute: false, isInIoConfig: false, isCheckIecKeyword: false);

            // The cast throws InvalidCastException if the created parser does not implement
            // IParser2.
            IParser2 parser = (IParser2)expressionParser.CreateParser(scanner);
           
            return parser.ParseExpression();
        }

        public IExpressionInfo GetExpressionInfo(string expressionText)
        {
            // Unlike GetExpression, this analyses the text within the active application through
            // the precompile context.
            return _context.PreCompileContext.GetExpressionInfo(ActiveApplication, expressionText);
        }

        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1616:ElementReturnValueDocumentationMustHaveText", Justification = "TODO: Fix and remove this when possible.")]
        public IPrecompileScope5 GetPreCompileScope(Guid signatureGuid)
        {
            return (IPrecompileScope5)_context.PreCompileContext.CreatePrecompileScope(signatureGuid);
        }

        public IIdentifierInfo GetIdentifierInfo(string accessPath)
        {
            // Strips a leading application name only when it is the whole path or is followed by a
            // dot: with ApplicationName App, App.GVL.x becomes GVL.x and App becomes empty, while
            // Apple.x stays as it is because the character after App is l.
            string pathToResolve = accessPath.StartsWith(ApplicationName, StringComparison.OrdinalIgnoreCase)
                            && (accessPath.Length == ApplicationName.Length || accessPath[ApplicationName.Length] == '.') ?
                            accessPath.Substring(ApplicationName.Length).TrimStart('.') : accessPath;

            // The buffer is consulted with the path as given, before any precompile query.
            IIdentifierInfo result = _performanceBuffer.GetStoredIdentifierInfo(accessPath);

            if (result == null)
            {
                var identifierInfos = _context.PreCompileContext.GetIdentifierInfo(ActiveApplication, pathToResolve);
                // Only the first of possibly several matches is kept; a null list gives null.
                result = identifierInfos != null ? identifierInfos.FirstOrDefault() : null;

                // The result is stored even when it is null.
                _performanceBuffer.StoreIdentifierInfo(pathToResolve, result);
            }

            return result;
        }
        #endregion
    }
}
