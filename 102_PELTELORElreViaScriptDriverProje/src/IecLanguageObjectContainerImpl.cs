/*
 * Builds IEC declaration text for data types, interfaces, POUs, methods and properties, and turns
 * each into a new project object through one shared creation routine. A generic base class holds
 * the wrapped project or object and finds the effective parent by skipping folder nodes.
 * CreateObject checks that the factory and the new object accept that parent, or top level when
 * there is none, and checks the name. It then adds the object inside one undo compound action and
 * returns it wrapped as a script object. Three concrete containers use it: one for the project
 * root, one for ordinary object nodes, and one that adds actions, methods, properties and
 * transitions to an existing object.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.VarDeclObject;

using static PELTELOR.ElreVia.ScriptDriverProjects.ScriptDriverProjects;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary>
    /// Shared base for script-facing containers that create child objects under a project or a tree
    /// object; subclasses choose where new objects go by overriding PSNode.
    /// </summary>
    internal abstract class AbstractIecLanguageContainer<TObjectType, TInterface>
            where TObjectType : TreeObject<TInterface>
            where TInterface : ScriptEngine.BasicFunctionality.IScriptTreeObject, ScriptEngine.IBaseObject<TInterface>
    {
        /// <summary>
        /// The wrapped project or object; its handle and project are reused by every creation call.
        /// </summary>
        protected readonly TObjectType _baseObject;


        /// <summary>
        /// Node that new children are added under; null means the container is the project root and
        /// objects are added at top level.
        /// </summary>
        internal abstract IPSNode PSNode { get; }

        internal AbstractIecLanguageContainer(TObjectType baseObject)
        {
            _baseObject = baseObject;
        }




        internal int ProjectHandle => _baseObject.handle;

        /// <summary>
        /// The first parent node of our PSNode that is not a folder.
        /// If there is no PSNode (i.e. we are a root), this property's value is <c>null</c>.
        /// </summary>
        internal IPSNode EffectiveParentNode
        {
            get
            {
                IPSNode tmp = PSNode;
                // Folders are skipped so that acceptance checks run against the real owning
                // object; e.g. a node inside two nested folders under a POU yields the POU node.
                while (tmp != null && tmp.IsFolder)
                {
                    tmp = tmp.ParentNode;
                }
                return tmp;
            }
        }

        /// <summary>
        /// The GUID of the <see cref="EffectiveParentNode"/>, or <see cref="Guid.Empty"/> if the latter is <c>null</c>.
        /// </summary>
        internal Guid EffectiveParentGuid
        {
            get
            {
                IPSNode parentNode = EffectiveParentNode;
                return parentNode == null ? Guid.Empty : parentNode.ObjectGuid;
            }
        }


        internal bool IsRoot => _baseObject.is_root;



        /// <summary>
        /// All checks run before anything is added, so a rejected parent, a failed creation or an
        /// invalid name leaves the project unchanged; arguments go unchanged to the factory and,
        /// when it supports them, to ObjectCreated.
        /// </summary>
        internal IExtendedObject<IScriptObject> CreateObject(IObjectFactory factory, string name, params string[] arguments)
        {
            if (factory == null)
            {
                throw new InvalidOperationException("The object factory is not available!");
            }

            int projectHandle = _baseObject.handle;
            IPSNode parentNode = EffectiveParentNode;

            // Optional richer factory interface; when present, it also receives the creation
            // arguments after the object has been added.
            var factory2 = factory as IObjectFactory2;

            // The factory is asked whether it accepts the parent before it creates anything.
            if (parentNode != null && !factory.AcceptsParentObject(parentNode.GetObject(false)))
            {
                throw new InvalidOperationException(string.Format(Resource1.ObjectInvalidOrNotAcceptedByParent, factory.Name));
            }

            IObject obj = factory.Create(arguments);
            // A null result from the factory stops the call before any undo action is opened.
            if (obj == null)
            {
                throw new ArgumentOutOfRangeException("Object creation failed!");
            }

            // Top-level placement: objects with the newer interface decide per project handle, and
            // older ones are asked whether they accept a null parent.
            if (parentNode == null)
            {
                var obj2 = obj as IObject2;
                if (obj2 == null && !obj.AcceptsParentObject(null))
                {
                    throw new InvalidOperationException(string.Format(Resource1.ObjectInvalidOrNotAcceptedByParent, factory.Name));
                }
                else if (obj2 != null && !obj2.AcceptsTopLevel(projectHandle))
                {
                    throw new InvalidOperationException(string.Format(Resource1.ObjectInvalidOrNotAcceptedByParent, factory.Name));
                }
            }
            else if (!obj.AcceptsParentObject(parentNode.GetObject(false)))
            {
                throw new InvalidOperationException(string.Format(Resource1.ObjectInvalidOrNotAcceptedByParent, factory.Name));
            }

            // The name is checked before the undo action starts; an invalid name is reported with
            // the effective parent's GUID, or Guid.Empty at the root.
            if (!obj.CheckName(name))
            {
                throw new ObjectNameInvalidException(projectHandle, EffectiveParentGuid, name);
            }

            // Adding the node and notifying the factory are grouped into one compound undo action,
            // which is closed in finally even if either step throws, so one undo step reverts the
            // whole creation.
            IUndoManager undo = APEnvironment.ObjectMgr.GetUndoManager(projectHandle);
            try
            {
                undo.BeginCompoundAction(factory.Name);
                IPSNode node = PSNode;
                IPSNode newPSNode;
                // PSNode is used here rather than EffectiveParentNode: under a folder the object
                // is added inside that folder, while acceptance was checked against the folder's
                // non-folder ancestor.
                if (node == null)
                {
                    // At the root, the object manager adds the object with an empty parent GUID, a
                    // fresh object GUID and index -1; the new node is then looked up in the
                    // project structure by the returned GUID.
                    var objGuid = APEnvironment.ObjectMgr.AddObject(projectHandle, Guid.Empty, Guid.NewGuid(), obj, name, -1);
                    newPSNode = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle).FindNode(objGuid, true);
                }
                else
                {
                    var objectGuid = Guid.NewGuid();
                    newPSNode = node.AddNode(objectGuid, obj, name, -1);
                }


                // The notification runs after the node exists, so the factory receives the new
                // object's GUID.
                if (factory2 != null)
                {
                    factory2.ObjectCreated(projectHandle, newPSNode.ObjectGuid, arguments);
                }
                else
                {
                    factory.ObjectCreated(projectHandle, newPSNode.ObjectGuid);
                }

                // The result is a new script wrapper, resolved by GUID within the wrapped project.
                return ScriptDriverProjects.Instance.CreateScriptObject(_baseObject.project, newPSNode.ObjectGuid);
            }
            finally
            {
                undo.EndCompoundAction();
            }
        }

        /// <summary>
        /// Null maps to the ST language GUID, so ST is the default implementation language; a given
        /// GUID is returned in its string form.
        /// </summary>
        internal static string LanguageString(Guid? guid)
        {
            if (!guid.HasValue)
            {
                return ScriptImplementationLanguages.GUID_ST.ToString();
            }
            else
            {
                return guid.ToString();
            }
        }

        /// <summary>
        /// Builds the declaration text for a new DUT; the base type is required for an alias,
        /// optional for an enum or text list (placed after the closing parenthesis) and for a
        /// struct (as EXTENDS), and forbidden for a union.
        /// </summary>
        internal static string DutString(string name, DutType dutType, string baseType)
        {
            switch (dutType)
            {
                case DutType.Alias:
                    // Whitespace-only also counts as missing, so "  " throws just as null does.
                    if (string.IsNullOrWhiteSpace(baseType))
                    {
                        throw new ArgumentNullException(nameof(baseType));
                    }
                    return $"TYPE {name} : {baseType}; END_TYPE\n";

                case DutType.Enum:
                case DutType.TextList:
                    {
                        // The enum gets one placeholder member with value 0; e.g. name E with
                        // baseType INT ends in ") INT;", while a null baseType leaves ") ;".
                        string st = $"TYPE {name} :\n(\n\tenum_member := 0\n) {baseType ?? ""};\nEND_TYPE\n";

                        // Attributes are prepended according to the compiler version;
                        // qualified_only is prepended second, so when both versions are met the
                        // text starts with qualified_only, then strict, then TYPE.
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                        {
                            st = "{attribute 'strict'}\n" + st;
                        }

                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                        {
                            st = "{attribute 'qualified_only'}\n" + st;
                        }

                        return st;
                    }

                case DutType.Struct:
                    // Null or empty gives a plain struct and a non-blank value gives EXTENDS; a
                    // whitespace-only value such as " " matches neither and reaches the throw.
                    if (string.IsNullOrEmpty(baseType))
                    {
                        return $"TYPE {name} :\nSTRUCT\nEND_STRUCT\nEND_TYPE\n";
                    }
                    else if (!string.IsNullOrWhiteSpace(baseType))
                    {
                        return $"TYPE {name} EXTENDS {baseType} :\nSTRUCT\nEND_STRUCT\nEND_TYPE\n";
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(nameof(baseType));
                    }

                case DutType.Union:
                    // Unions take no base type; any non-empty value, even whitespace, is rejected.
                    if (!string.IsNullOrEmpty(baseType))
                    {
                        throw new ArgumentOutOfRangeException(nameof(baseType));
                    }
                    return $"TYPE {name} :\nUNION\nEND_UNION\nEND_TYPE\n";

                default:
                    throw new ArgumentOutOfRangeException(nameof(dutType));
            }
        }

        /// <summary>
        /// Creates a DUT with given <paramref name="name"/> and <paramref name="type"/>.
        /// </summary>
        /// <param name="name">The name of the <see cref="IScriptDutObject"/> object to create.</param>
        /// <param name="type">the type of the <see cref="IScriptDutObject"/> object to create.</param>
        /// <param name="baseType">the <c>base_type</c> of the <see cref="IScriptDutObject"/> object to create.</param>
        protected IExtendedObject<IScriptObject> CreateDut(string name, ScriptEngine.BasicFunctionality.DutType type, string baseType)
        {
            // The declaration is built first, so an invalid combination of type and baseType
            // throws before the factory is consulted.
            var dutString = DutString(name, type, baseType);

            // Text lists use the same enum declaration but pass an extra third argument to the DUT
            // factory; other kinds pass only the empty GUID string and the declaration.
            if (type == ScriptEngine.BasicFunctionality.DutType.TextList)
            {
                return this.CreateObject(APEnvironment.DutObjectFactoryOrNull, name, new string[] {
                        "",                 // guid
                        dutString,          // declaration
                        "TextListSupport=True", // dialog genenerator arguments
                        });
            }

            return this.CreateObject(APEnvironment.DutObjectFactoryOrNull, name, new string[] {
                    "",                 // guid
                    dutString,          // declaration
                    });
        }

        /// <summary>
        /// Null or empty gives an interface with no base and whitespace-only is rejected; any other
        /// value is placed verbatim after EXTENDS.
        /// </summary>
        protected string InterfaceString(string name, string baseInterfaces)
        {
            if (string.IsNullOrEmpty(baseInterfaces))
            {
                return $"INTERFACE {name}\n";
            }
            else if (string.IsNullOrWhiteSpace(baseInterfaces))
            {
                throw new ArgumentOutOfRangeException(nameof(baseInterfaces));
            }
            else
            {
                return $"INTERFACE {name} EXTENDS {baseInterfaces}\n";
            }
        }

        /// <summary>
        /// Maps each special check kind to an object name and the single factory argument; for the
        /// bounds, pointer and range checks both strings are the same, while the division checks
        /// use a different name and argument, e.g. Div is named CheckDivReal with argument
        /// CheckDivReal32.
        /// </summary>
        protected IExtendedObject<IScriptObject> CreatePouImplicitChecks(SpecialPouType type)
        {
            string name = string.Empty;
            string sptargetType = string.Empty;

            // A value not listed here leaves both strings empty, and they are passed on as they
            // are.
            switch (type)
            {
                case SpecialPouType.Indices:
                    name = sptargetType = "CheckBounds";
                    break;
                case SpecialPouType.Ptr:
                    name = sptargetType = "CheckPointer";
                    break;
                case SpecialPouType.Range:
                    name = sptargetType = "CheckRangeUnsigned";
                    break;
                case SpecialPouType.RangeSigned:
                    name = sptargetType = "CheckRangeSigned";
                    break;
                case SpecialPouType.Lrange:
                    name = sptargetType = "CheckLRangeUnsigned";
                    break;
                case SpecialPouType.LrangeSigned:
                    name = sptargetType = "CheckLRangeSigned";
                    break;
                case SpecialPouType.Ldiv:
                    name = "CheckDivLReal";
                    sptargetType = "CheckDivReal64";
                    break;
                case SpecialPouType.Div:
                    name = "CheckDivReal";
                    sptargetType = "CheckDivReal32";
                    break;
                case SpecialPouType.Dli_v:
                    name = "CheckDivLInt";
                    sptargetType = "CheckDivInt64";
                    break;
                case SpecialPouType.Idiv:
                    name = "CheckDivDInt";
                    sptargetType = "CheckDivInt32";
                    break;
            }

            IObjectFactory factory = APEnvironment.SpecialPouObjectFactoryOrNull;
            return CreateObject(
                factory,
                name,
                new string[]
                {
                    sptargetType
                });

        }

        /// <summary>
        /// Validates the parameters for each POU kind, builds the ST declaration header, and passes
        /// five strings to the POU factory: an empty GUID, the implementation language, a second
        /// language string, the declaration, and the number 4 as text.
        /// </summary>
        protected IExtendedObject<IScriptObject> CreatePou(
                string name,
                PouType type,
                Guid? language,
                string return_type,
                string base_type,
                string interfaces)
        {
            // A null language becomes the ST GUID here.
            string languageString = LanguageString(language);

            string stLanguage;

            Guid guid = Guid.Empty;
            guid = Guid.Empty;
            // The second language string stays the empty GUID for functions and programs; only
            // function blocks replace it with the chosen language.
            stLanguage = guid.ToString();

            var stPouDeclBuilder = new StringBuilder();

            switch (type)
            {
                case PouType.Function:
                    // Functions need a return type and accept neither a base type nor interfaces.
                    if (string.IsNullOrWhiteSpace(return_type))
                    {
                        throw new ArgumentOutOfRangeException(nameof(return_type));
                    }

                    if (!string.IsNullOrEmpty(base_type))
                    {
                        throw new ArgumentOutOfRangeException(nameof(base_type));
                    }
                    if (!string.IsNullOrEmpty(interfaces))
                    {
                        throw new ArgumentOutOfRangeException(nameof(interfaces));
                    }

                    // A function may not use a language whose implementation factory requires
                    // state.
                    EnsureLanguageDoesNotRequireState(language);

                    // E.g. name F with return type INT gives "FUNCTION F : INT" followed by empty
                    // VAR_INPUT and VAR sections.
                    stPouDeclBuilder.AppendFormat("FUNCTION {0} : {1}\nVAR_INPUT\nEND_VAR\nVAR\nEND_VAR\n",
                         name,
                         return_type
                         );

                    break;

                case PouType.FunctionBlock:
                    stPouDeclBuilder.AppendFormat("FUNCTION_BLOCK {0}", name);
                    if (!string.IsNullOrWhiteSpace(base_type))
                    {
                        stPouDeclBuilder.AppendFormat(" EXTENDS {0}", base_type);
                    }
                    if (!string.IsNullOrWhiteSpace(interfaces))
                    {
                        stPouDeclBuilder.AppendFormat(" IMPLEMENTS {0}", interfaces);
                    }
                    stPouDeclBuilder.Append("\nVAR_INPUT\nEND_VAR\nVAR_OUTPUT\nEND_VAR\nVAR\nEND_VAR\n");
                    stLanguage = languageString;
                    break;

                case PouType.Program:
                    // Programs take no return type, base type or interfaces, and get only an empty
                    // VAR section.
                    if (!string.IsNullOrEmpty(return_type))
                    {
                        throw new ArgumentOutOfRangeException(nameof(return_type));
                    }
                    if (!string.IsNullOrEmpty(base_type))
                    {
                        throw new ArgumentOutOfRangeException(nameof(base_type));
                    }
                    if (!string.IsNullOrEmpty(interfaces))
                    {
                        throw new ArgumentOutOfRangeException(nameof(interfaces));
                    }

                    stPouDeclBuilder.AppendFormat("PROGRAM {0}\nVAR\nEND_VAR\n",
                            name
                            );

                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
            IObjectFactory factory = APEnvironment.PouObjectFactoryOrNull;
            return CreateObject(
                factory,
                name,
                new string[]
                {
                        Guid.Empty.ToString(),
                        languageString,
                        stLanguage,
                        stPouDeclBuilder.ToString(),
                        4.ToString()
                });
        }

        /// <summary>
        /// Resolves the factory for the language (ST when null) through the cache and rejects the
        /// language if that factory implements IRequiresState; for an unknown GUID the cache lookup
        /// throws instead.
        /// </summary>
        internal static void EnsureLanguageDoesNotRequireState(Guid? language)
        {
            Guid lang = language ?? ScriptImplementationLanguages.GUID_ST;
            IImplementationObjectFactory implFactory2 = ScriptImplementationLanguages.GetImplementationObjectFactoryCached(lang);
            if (implFactory2 is IRequiresState)
            {
                throw new ArgumentOutOfRangeException(nameof(language));
            }
        }
    }

    /// <summary>
    /// Container for the project root, adding objects at the top level of the project.
    /// </summary>
    internal class ScriptIecLanguageObjectContainerRoot
    : AbstractIecLanguageContainer<ScriptProject, IScriptProject>
    , IScriptIecLanguageObjectContainer4
    {
        internal ScriptIecLanguageObjectContainerRoot(ScriptProject project)
                : base(project)
        {
        }

        /// <summary>
        /// A null PSNode makes EffectiveParentNode null as well, so CreateObject applies the
        /// top-level checks and adds the object with an empty parent GUID.
        /// </summary>
        internal override IPSNode PSNode => null;

        public IExtendedObject<IScriptObject> create_dut(string name, ScriptEngine.BasicFunctionality.DutType type = ScriptEngine.BasicFunctionality.DutType.Struct, string baseType = null)
        {
            return CreateDut(name, type, baseType);
        }

        public IExtendedObject<IScriptObject> create_gvl(string name)
        {
            // The GVL factory gets no arguments, so params yields an empty array.
            return this.CreateObject(APEnvironment.GvlObjectFactoryOrNull, name);
        }

        /// <summary>
        /// Defaults to extending __System.IQueryInterface; passing null or empty gives an interface
        /// with no base.
        /// </summary>
        public IExtendedObject<IScriptObject> create_interface(string name, string baseInterfaces = "__System.IQueryInterface")
        {
            string stInterface = InterfaceString(name, baseInterfaces);

            return this.CreateObject(
                APEnvironment.InterfaceObjectFactoryOrNull,
                name,
                new string[] {
                        "",                 // guid
                        stInterface         // ST code
                });
        }

        public IExtendedObject<IScriptObject> create_pou(SpecialPouType type)
        {
            return CreatePouImplicitChecks(type);
        }

        public IExtendedObject<IScriptObject> create_pou(string name, PouType type = PouType.FunctionBlock, Guid? language = default(Guid?), string return_type = null, string base_type = null, string interfaces = null)
        {
            return CreatePou(name, type, language, return_type, base_type, interfaces);
        }

        public IExtendedObject<IScriptObject> create_persistentvars(string name)
        {
            // Persistent variable objects can only be created below an object, not at the root.
            throw new NotSupportedException("Creating a persistent variable object is not supported at root level of the project.");
        }

        public IExtendedObject<IScriptObject> create_function(string name, string return_type, Guid? language = default(Guid?))
        {
            // Empty strings for base type and interfaces pass the function checks in CreatePou; a
            // missing return type still throws.
            return CreatePou(name, PouType.Function, language, return_type, string.Empty, string.Empty);
        }

        public IExtendedObject<IScriptObject> create_function_block(string name, Guid? language = default(Guid?), string base_type = null, string interfaces = null)
        {
            // An empty return type is passed, and the function block branch does not use it.
            return CreatePou(name, PouType.FunctionBlock, language, string.Empty, base_type, interfaces);
        }

        public IExtendedObject<IScriptObject> create_program(string name, Guid? language = default(Guid?))
        {
            return CreatePou(name, PouType.Program, language, string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Base for containers backed by a tree object, whose project structure node receives the new
    /// children.
    /// </summary>
    internal abstract class AbstractIecLanguageContainerObject
    : AbstractIecLanguageContainer<ScriptObject, IScriptObject>
    {

        internal AbstractIecLanguageContainerObject(ScriptObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// This may be a folder node; acceptance checks still use EffectiveParentNode, which skips
        /// folders.
        /// </summary>
        internal override IPSNode PSNode => _baseObject.PSNode;
    }

    /// <summary>
    /// Offers the same creation methods as the root container, but also allows persistent variable
    /// objects.
    /// </summary>
    internal class ScriptIecLanguageObjectContainerObject
        : AbstractIecLanguageContainerObject
        , IScriptIecLanguageObjectContainer4
    {
        internal ScriptIecLanguageObjectContainerObject(ScriptObject baseObject) : base(baseObject) { }

        public IExtendedObject<IScriptObject> create_dut(string name, ScriptEngine.BasicFunctionality.DutType type = ScriptEngine.BasicFunctionality.DutType.Struct, string baseType = null)
        {
            return CreateDut(name, type, baseType);
        }

        public IExtendedObject<IScriptObject> create_gvl(string name)
        {
            return this.CreateObject(APEnvironment.GvlObjectFactoryOrNull, name);
        }

        public IExtendedObject<IScriptObject> create_interface(string name, string baseInterfaces = "__System.IQueryInterface")
        {
            string stInterface = InterfaceString(name, baseInterfaces);

            return this.CreateObject(APEnvironment.InterfaceObjectFactoryOrNull, name,
                new string[] {
                        "",                 // guid
                        stInterface         // ST code
                });
        }

        public IExtendedObject<IScriptObject> create_pou(SpecialPouType type)
        {
            return CreatePouImplicitChecks(type);
        }

        public IExtendedObject<IScriptObject> create_pou(string name, PouType type = PouType.FunctionBlock, Guid? language = default(Guid?), string return_type = null, string base_type = null, string interfaces = null)
        {
            return CreatePou(name, type, language, return_type, base_type, interfaces);
        }

        public IExtendedObject<IScriptObject> create_persistentvars(string name)
        {
            // The persistent-variable factory receives no creation arguments.
            IObjectFactory factory = APEnvironment.VarPersistentObjectFactoryOrNull;

            return this.CreateObject(
                factory,
                name
            );
        }

        public IExtendedObject<IScriptObject> create_function(string name, string return_type, Guid? language = default(Guid?))
        {
            return CreatePou(name, PouType.Function, language, return_type, string.Empty, string.Empty);
        }

        public IExtendedObject<IScriptObject> create_function_block(string name, Guid? language = default(Guid?), string base_type = null, string interfaces = null)
        {
            return CreatePou(name, PouType.FunctionBlock, language, string.Empty, base_type, interfaces);
        }

        public IExtendedObject<IScriptObject> create_program(string name, Guid? language = default(Guid?))
        {
            return CreatePou(name, PouType.Program, language, string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Adds members to an existing object; methods and properties switch to interface-specific
    /// factories when the effective parent is an interface.
    /// </summary>
    internal class ScriptIecLanguageMemberContainer
        : AbstractIecLanguageContainerObject
        , IScriptIecLanguageMemberContainer
    {
        internal ScriptIecLanguageMemberContainer(ScriptObject baseObject) : base(baseObject) { }

        public IExtendedObject<IScriptObject> create_action(string name, Guid? language = default(Guid?))
        {
            // The action factory receives only the language string, which is ST when none is
            // given.
            string stLanguage = LanguageString(language);

            return CreateObject(APEnvironment.ActionObjectFactoryOrNull,
                name,
                new string[]
                {
                    stLanguage
                });
        }

        public IExtendedObject<IScriptObject> create_method(string name, string return_type = null, Guid? language = default(Guid?))
        {
            // The language is checked first, even when the parent turns out to be an interface.
            EnsureLanguageDoesNotRequireState(language);

            // For an interface parent the interface method factory is used; an explicit language
            // is rejected, and only the empty GUID string and the declaration are passed.
            if (typeof(IInterfaceObject).IsAssignableFrom(EffectiveParentNode.ObjectType))
            {
                if (language.HasValue)
                {
                    throw new ArgumentOutOfRangeException(nameof(language));
                }

                return CreateObject(
                    APEnvironment.InterfaceMethodObjectFactoryOrNull,
                    name,
                    new string[]
                    {
                            "",                 // guid
                            MethodDecl(name, return_type)
                    }
                );
            }

            // Ordinary methods get the language, ST by default, as a third argument.
            string stLanguage = LanguageString(language);

            return CreateObject(
                APEnvironment.MethodObjectFactoryOrNull,
                name,
                new string[]
                {
                        "",                 // guid
                        MethodDecl(name, return_type),
                        stLanguage
                }
            );
        }

        /// <summary>
        /// Uses the same interface split as create_method; the return type defaults to int and is
        /// written into the declaration as given.
        /// </summary>
        public IExtendedObject<IScriptObject> create_property(string name, string return_type = "int", Guid? language = default(Guid?))
        {
            EnsureLanguageDoesNotRequireState(language);

            if (typeof(IInterfaceObject).IsAssignableFrom(EffectiveParentNode.ObjectType))
            {
                if (language.HasValue)
                {
                    throw new ArgumentOutOfRangeException(nameof(language));
                }

                return CreateObject(
                    APEnvironment.InterfacePropertyObjectFactoryOrNull,
                    name,
                    new string[]
                    {
                        "",             // guid
                        PropertyDecl(name, return_type),
                    }
                );
            }

            string stLanguage = LanguageString(language);

            return CreateObject(
                APEnvironment.PropertyObjectFactoryOrNull,
                name,
                new string[]
                {
                        "",             // guid
                        PropertyDecl(name, return_type),
                        stLanguage
                }
            );
        }

        public IExtendedObject<IScriptObject> create_transition(string name, Guid? language = default(Guid?))
        {
            // Transitions are checked against languages that require state, then receive only the
            // language string.
            EnsureLanguageDoesNotRequireState(language);

            string stLanguage = LanguageString(language);

            return this.CreateObject(APEnvironment.TransitionObjectFactoryOrNull,
                name,
                new string[]
                {
                stLanguage
                });
        }

        /// <summary>
        /// A blank return type gives a method with no result, e.g. "METHOD M", and otherwise e.g.
        /// "METHOD M : INT"; both are followed by an empty VAR_INPUT section.
        /// </summary>
        internal static string MethodDecl(string name, string stReturnType)
        {
            if (string.IsNullOrWhiteSpace(stReturnType))
            {
                return $"METHOD {name}\nVAR_INPUT\nEND_VAR\n";
            }
            else
            {
                return $"METHOD {name} : {stReturnType}\nVAR_INPUT\nEND_VAR\n";
            }
        }

        internal static string PropertyDecl(string name, string stReturnType)
        {
            // The return type is inserted as given, e.g. P with int gives "PROPERTY P : int";
            // unlike MethodDecl, there is no form without a type.
            return $"PROPERTY {name} : {stReturnType}";
        }
    }
}
