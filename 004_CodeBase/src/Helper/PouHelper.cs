using System;
using CodeBase.Extensions;
using CodeBase.Guids;
using CodeObject;
using NetExtensions;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace CodeBase.Helper
{
    /// <summary>
    /// Defines helper methods to manipulate POU objects.
    /// </summary>
    public static class PouHelper
    {
        #region I implementation objects

        /// <summary>
        /// Creates an <see cref="ISTImplementationObject"/> instance.
        /// </summary>
        /// <returns>The created implementation object instance.</returns>
        public static ISTImplementationObject CreateSTImplementationObject()
        {
            // This is a fresh instance not attached to any project; it becomes part of the tree
            // only through CreatePou.
            return ComponentManager.Singleton.CreateInstance<ISTImplementationObject>(ObjectGuids.STImplementationObjectGuid);
        }

        #endregion

        #region I pou objects
        /// <summary>
        /// Creates a POU (<see cref="POUObject"/>) with given GUID and contents.
        /// </summary>
        /// <param name="parentNode">Node in which the POU is created.</param>
        /// <param name="pouGuid"> GUID to use for the POU.</param>
        /// <param name="pouName">Name of the POU.</param>
        /// <param name="pouInterfaceContent">Interface content of the POU (text).</param>
        /// <param name="pouImplementationObject">The POU implementation object.</param>
        /// <param name="initImplementation">Optional. The method in charge of initializing the implementation object.</param>
        /// <returns>The created POU node.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="parentNode" /> is <c>null</c>.
        /// <paramref name="pouInterfaceContent" /> is <c>null</c>.
        /// <paramref name="pouImplementationObject" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="pouGuid" /> is <see cref="Guid.Empty" />. -or-
        /// <paramref name="pouName" /> is <c>null</c> or a string starting with a space. -or-
        /// <paramref name="parentNode"/> has a POU child that has the same name as <paramref name="pouName" />.
        /// </exception>
        public static IPSNode CreatePou(IPSNode parentNode, Guid pouGuid, string pouName, string pouInterfaceContent, IImplementationObject pouImplementationObject, Action initImplementation = null)
        {
            // The checks run before any object is created, so invalid input leaves the project
            // untouched.
            if (parentNode == null)
            {
                throw new ArgumentNullException(nameof(parentNode));
            }

            if (pouGuid == Guid.Empty)
            {
                throw new ArgumentException("The argument cannot be empty.", nameof(pouGuid));
            }

            // Whitespace-only names are also rejected here, as ArgumentNullException even though
            // the docs list ArgumentException.
            if (string.IsNullOrWhiteSpace(pouName))
            {
                throw new ArgumentNullException(nameof(pouName), "The argument cannot be null or empty.");
            }

            // An empty string is accepted as the interface text; only null is refused.
            if (pouInterfaceContent == null)
            {
                throw new ArgumentNullException(nameof(pouInterfaceContent));
            }

            if (pouImplementationObject == null)
            {
                throw new ArgumentNullException(nameof(pouImplementationObject));
            }

            // The interface is cast to ITextVarDeclObject, so a POU type whose interface is not
            // text-based would throw InvalidCastException here.
            IPOUObject pouObject = ComponentManager.Singleton.CreateInstance<IPOUObject>(ObjectGuids.POUObjectGuid);
            ((ITextVarDeclObject)pouObject.Interface).TextDocument.Text = pouInterfaceContent;
            pouObject.Implementation = pouImplementationObject;
            // The callback runs after Implementation is assigned but before AddNode. Text set in
            // it is therefore part of the object when it enters the tree.
            initImplementation?.Invoke();

            // Duplicate names or GUIDs under the parent are left for AddNode to reject.
            return parentNode.AddNode(pouGuid, pouObject, pouName, -1);
        }

        /// <summary>
        /// Creates a POU (<see cref="POUObject"/>) with given GUID and contents.
        /// </summary>
        /// <param name="parentNode">Node in which the POU is created.</param>
        /// <param name="pouGuid">GUID to use for the POU.</param>
        /// <param name="pouName">Name of the POU.</param>
        /// <param name="pouInterfaceContent">Interface content of the POU (text).</param>
        /// <param name="pouImplementationContent">Implementation content of the POU (text).</param>
        /// <returns>The created POU node.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="parentNode" /> is <c>null</c>.
        /// <paramref name="pouInterfaceContent" /> is <c>null</c>.
        /// <paramref name="pouImplementationContent" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="pouGuid" /> is <see cref="Guid.Empty" />. -or-
        /// <paramref name="pouName" /> is <c>null</c> or a string starting with a space. -or-
        /// <paramref name="parentNode"/> has a POU child that has the same name as <paramref name="pouName" />.
        /// </exception>
        public static IPSNode CreatePou(IPSNode parentNode, Guid pouGuid, string pouName, string pouInterfaceContent, string pouImplementationContent)
        {
            // This is checked before the shared overload runs so that a null body fails early,
            // ahead of any object being created.
            if (pouImplementationContent == null)
            {
                throw new ArgumentNullException(nameof(pouImplementationContent));
            }

            var stImplementationObject = CreateSTImplementationObject();

            // The body text is applied through the callback, not set before the call. This keeps
            // the order: assign the implementation, then fill its text, then add.
            return CreatePou(
                parentNode,
                pouGuid,
                pouName,
                pouInterfaceContent,
                stImplementationObject,
                () => { stImplementationObject.TextDocument.Text = pouImplementationContent; });
        }

        /// <summary>
        /// Creates a POU (<see cref="POUObject"/>) with given GUID and contents.
        /// </summary>
        /// <param name="projectHandle">ID of the project structure (<see cref="AP.Projects"/>) in where the POU is created.</param>
        /// <param name="parentObjectGuid"> GUID of the parent object (<see cref="AP.Projects"/>).</param>
        /// <param name="pouGuid">GUID to use for the POU.</param>
        /// <param name="pouName">Name of the POU.</param>
        /// <param name="pouInterfaceContent">Interface content of the POU (text).</param>
        /// <param name="pouImplementationContent">Implementation content of the POU (text).</param>
        /// <returns>The created POU node.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="pouInterfaceContent" /> is <c>null</c>.
        /// <paramref name="pouImplementationContent" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="pouGuid" /> is <see cref="Guid.Empty" />. -or-
        /// <paramref name="pouName" /> is <c>null</c> or a string starting with a space. -or-
        /// <paramref name="parentObjectGuid"/> doesn't exist.
        /// <paramref name="parentObjectGuid"/> has a POU child that has the same name as <paramref name="pouName" />.
        /// </exception>
        public static IPSNode CreatePou(int projectHandle, Guid parentObjectGuid, Guid pouGuid, string pouName, string pouInterfaceContent, string pouImplementationContent)
        {
            // This throws its own ArgumentException for a missing parent instead of the
            // NullReferenceException a null node would cause later.
            IPSNode parentNode = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle).FindNode(parentObjectGuid, true);
            if (parentNode == null)
            {
                throw new ArgumentException($"The '{nameof(parentObjectGuid)}' doesn't exist in the project specified by id '{projectHandle}'.", nameof(parentObjectGuid));
            }

            return CreatePou(parentNode, pouGuid, pouName, pouInterfaceContent, pouImplementationContent);
        }

        /// <summary>
        /// DO NOT USE. Creates a POU (<see cref="POUObject" />) with the given GUID and contents.
        /// </summary>
        /// <param name="pouGuid">GUID to use for the POU.</param>
        /// <param name="pouName">Name of the POU.</param>
        /// <param name="pouInterfaceContent">Interface content of the POU (text).</param>
        /// <param name="pouImplementationContent">Implementation content of the POU (text).</param>
        /// <returns>The created POU node.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="pouInterfaceContent" /> is <c>null</c>.
        /// <paramref name="pouImplementationContent" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="pouGuid" /> is <see cref="Guid.Empty" />. -or-
        /// <paramref name="pouName" /> is <c>null</c> or a string starting with a space. -or-
        /// The active application node has a POU child that has the same name as <paramref name="pouName" />.
        /// This method does not work in multi-target applications.
        /// </exception>
        [Obsolete("MULTI-TARGET. Use PouHelper.CreatePou(IMetaObjectStub,string,string,string).")]
        public static IPSNode CreatePou(Guid pouGuid, string pouName, string pouInterfaceContent, string pouImplementationContent)
        {
            var project = AP.Deps.Engine.Projects.PrimaryProject;
            // Only the primary project's active application is used. FindNode returning null here
            // ends in ArgumentNullException from the node overload.
            var parentNode = AP.Deps.ObjectMgr.GetProjectStructure(project.Handle).FindNode(project.ActiveApplication, true);
            return CreatePou(parentNode, pouGuid, pouName, pouInterfaceContent, pouImplementationContent);
        }

        /// <summary>
        /// Creates a POU (<see cref="POUObject" />) with the given GUID and contents.
        /// </summary>
        /// <param name="appStub">The meta-object stub representing the application where the POU needs to be added.</param>
        /// <param name="pouGuid">GUID to use for the POU.</param>
        /// <param name="pouName">Name of the POU.</param>
        /// <param name="pouInterfaceContent">Interface content of the POU (text).</param>
        /// <param name="pouImplementationContent">Implementation content of the POU (text).</param>
        /// <returns>The created POU node.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="appStub" /> is <c>null</c>. -or-
        /// <paramref name="pouInterfaceContent" /> is <c>null</c>. -or-
        /// <paramref name="pouImplementationContent" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="appStub" /> does not represent an application. -or-
        /// <paramref name="pouGuid" /> is <see cref="Guid.Empty" />. -or-
        /// <paramref name="pouName" /> is <c>null</c> or a string starting with a space. -or-
        /// The application node has a POU child that has the same name as <paramref name="pouName" />.
        /// </exception>
        public static IPSNode CreatePou(IMetaObjectStub appStub, Guid pouGuid, string pouName, string pouInterfaceContent, string pouImplementationContent)
        {
            // This throws for a null stub or a non-application stub before any tree lookup.
            StubContracts.RequireStubNotNullAndOfType<IApplicationObject>(appStub, nameof(appStub));

            return CreatePou(
                appStub.ToPSNode(),
                pouGuid,
                pouName,
                pouInterfaceContent,
                pouImplementationContent);
        }

        /// <summary>
        /// DO NOT USE. Creates a POU (<see cref="POUObject"/>) with a new GUID and the given contents.
        /// </summary>
        /// <param name="pouName">Name of the POU.</param>
        /// <param name="pouInterfaceContent">Interface content of the POU (text).</param>
        /// <param name="pouImplementationContent">Implementation content of the POU (text).</param>
        /// <returns>The created POU node.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="pouInterfaceContent" /> is <c>null</c>.
        /// <paramref name="pouImplementationContent" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="pouName" /> is <c>null</c> or a string starting with a space. -or-
        /// The active application node has a POU child that has the same name as <paramref name="pouName" />.
        /// This method does not work in multi-target applications.
        /// </exception>
        [Obsolete("MULTI-TARGET. Use PouHelper.CreatePou(IMetaObjectStub,Guid,string,string,string).")]
        public static IPSNode CreatePou(string pouName, string pouInterfaceContent, string pouImplementationContent)
        {
            // A new GUID is drawn per call, so repeated calls with an unused name each create a
            // POU.
            return CreatePou(Guid.NewGuid(), pouName, pouInterfaceContent, pouImplementationContent);
        }

        /// <summary>
        /// Returns the POU with the given name, found from a reference stub; creates it with
        /// empty contents in the application of the reference stub when it doesn't exist yet.
        /// </summary>
        /// <param name="referenceStub">A meta-object stub from which the POU is searched.</param>
        /// <param name="pouName">The POU name.</param>
        /// <returns>The stub of the existing or created POU.</returns>
        public static IMetaObjectStub GetOrCreatePou(IMetaObjectStub referenceStub, string pouName)
        {
            // The application is resolved even when the POU already exists; it is used only if
            // creation is needed.
            IMetaObjectStub appStub = Finder.GetApplicationFrom(referenceStub);
            // The search starts from referenceStub, but creation goes into its application. A POU
            // found elsewhere from the reference is returned, not duplicated. New POUs have empty
            // interface and body.
            return Finder.GetPouFrom(referenceStub, pouName)
                ?? Stubber.ToStub(CreatePou(appStub, Guid.NewGuid(), pouName, string.Empty, string.Empty));
        }

        /// <summary>
        /// Does a POU with a name exist in a given named project?
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="pouName">The POU name.</param>
        /// <returns>Returns <c>true</c> if the POU exist.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1612:ElementParameterDocumentationMustMatchElementParameters", Justification = "TODO: Fix and remove this when possible.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("MULTI-TARGET. Use CodeObjet.Finder.ExistsPouFrom().")]
        public static bool PouExists(int projectHandle, string pouName)
        {
            // This matches by name over the whole project regardless of application, so the first
            // hit of any application counts.
            return AP.Deps.ObjectMgr.GetFirstObject<IPOUObject>(projectHandle, pouName) != null;
        }

        /// <summary>
        /// Get the POU object in the primary project with a given name (if exist, otherwise null).
        /// </summary>
        /// <param name="name">The POU name.</param>
        /// <returns>Returns the POU object with the given name.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("MULTI-TARGET. Use CodeObjet.Finder.GetPouFrom().")]
        public static IPOUObject GetPOUObject(string name)
        {
            return GetPOUObject(AP.Deps.Engine.Projects.PrimaryProject.Handle, name);
        }

        /// <summary>
        /// Get the POU object with a given name (if exist, otherwise null).
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="name">The POU name.</param>
        /// <returns>Returns the POU object with the given name.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("MULTI-TARGET. Use CodeObjet.Finder.GetPouFrom().")]
        public static IPOUObject GetPOUObject(int projectHandle, string name)
        {
            // When names repeat across applications, the POU returned depends on GetFirstObject's
            // order.
            return AP.Deps.ObjectMgr.GetFirstObject<IPOUObject>(projectHandle, name);
        }

        /// <summary>
        /// Edit an existing POU (<see cref="POUObject" />) with given contents.
        /// </summary>
        /// <param name="referenceStub">A meta-object stub from which the existing POU will be searched.</param>
        /// <param name="pouContent">The POU content.</param>
        /// <param name="pouPart">The POU part to be edited.</param>
        /// <returns>Returns true if the edition took place successfully.</returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="referenceStub" /> doesn't belong to a project structure.
        /// </exception>
        public static bool EditPouFrom(IMetaObjectStub referenceStub, PouContentStructure pouContent, PouContentStructure.PouPart pouPart = PouContentStructure.PouPart.ImplemDeclar)
        {
            // pouContent must not be null; its name is the only lookup key.
            IMetaObjectStub pouStub = Finder.GetPouFrom(referenceStub, pouContent.PouName);

            if (pouStub == null)
            {
                // False means only "not found"; edit failures inside the helpers are not reported
                // here.
                return false;
            }

            // An undefined PouPart value falls through without editing yet still returns true.
            switch (pouPart)
            {
                case PouContentStructure.PouPart.Implementation:
                    UpdatePouImplementation(pouStub, pouContent.PouImplementation);
                    break;
                case PouContentStructure.PouPart.Declaration:
                    UpdatePouDeclaration(pouStub, pouContent.PouDeclaration);
                    break;
                case PouContentStructure.PouPart.ImplemDeclar:
                    UpdatePouST(
                        pouStub,
                        pouContent.PouDeclaration,
                        pouContent.PouImplementation);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Update the declaration content of a POU.
        /// </summary>
        /// <param name="pouStub">The POU that will be updated.</param>
        /// <param name="pouDeclarationContent"> New declaration content of the POU (text).</param>
        /// <exception cref="ArgumentException">
        /// The meta-object stub <paramref name="pouStub" /> does not represent a POU object.
        /// </exception>
        public static void UpdatePouDeclaration(IMetaObjectStub pouStub, string pouDeclarationContent)
        {
            StubContracts.RequireStubNotNullAndOfType<IPOUObject>(pouStub, nameof(pouStub));

            // Whether a failed modification surfaces is decided by TryModifyAndSaveObject; this
            // method returns nothing.
            EditorExtensions.TryModifyAndSaveObject(
                EditorHelper.ToGenericEditor(pouStub),
                editor =>
                {
                    EmbeddedInterfaceHelper.UpdateText(editor, pouDeclarationContent);
                });
        }

        /// <summary>
        /// Update the implementation content of a POU.
        /// </summary>
        /// <param name="pouStub">The POU that will be updated.</param>
        /// <param name="pouImplementationContent"> New Implementation content of the POU (text).</param>
        /// <exception cref="ArgumentException">
        /// The meta-object stub <paramref name="pouStub" /> does not represent a POU object.
        /// </exception>
        public static void UpdatePouImplementation(IMetaObjectStub pouStub, string pouImplementationContent)
        {
            StubContracts.RequireStubNotNullAndOfType<IPOUObject>(pouStub, nameof(pouStub));

            EditorExtensions.TryModifyAndSaveObject(
                EditorHelper.ToGenericEditor(pouStub),
                editor =>
                {
                    EmbeddedImplemetationHelper.UpdateText(editor, pouImplementationContent);
                });
        }

        /// <summary>
        /// Update the contents of a POU.
        /// </summary>
        /// <param name="pouEditor">The POU editor. Must not be <c>null</c>.</param>
        /// <param name="pouInterfaceContent">New interface content of the POU (text).</param>
        /// <param name="pouImplementationObject">New implementation object of the POU.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="pouEditor" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Editor <paramref name="pouEditor" /> does not contain an object of type <see cref="IPOUObject"/>.
        /// </exception>
        public static void UpdatePou(IEditor pouEditor, string pouInterfaceContent, IImplementationObject pouImplementationObject)
        {
            // Unlike the stub overloads, the object type is checked only inside the edit, by
            // GetObject<IPOUObject>(true).
            Contracts.RequireArgNotNull(pouEditor, nameof(pouEditor));

            EditorExtensions.TryModifyAndSaveObject(pouEditor, editor =>
            {
                // The interface text is changed before the implementation is replaced, both inside
                // a single modify-and-save.
                EmbeddedInterfaceHelper.UpdateText(editor, pouInterfaceContent);
                // This uses the outer pouEditor, not the lambda's editor argument, so both must
                // refer to the same object.
                pouEditor.GetObject<IPOUObject>(true).Implementation = pouImplementationObject;
            });
        }

        /// <summary>
        /// Update the contents of an existing PLC POU.
        /// </summary>
        /// <param name="pouStub">Stub of an existing POU.</param>
        /// <param name="pouInterfaceContent">New interface content of the POU (text).</param>
        /// <param name="pouImplementationContent">New Implementation content of the POU (text).</param>
        /// <exception cref="ArgumentException">
        /// The meta-object stub <paramref name="pouStub" /> does not represent a POU object.
        /// </exception>
        [Obsolete("Use IPouHelper.UpdateST().")]
        public static void UpdatePouST(IMetaObjectStub pouStub, string pouInterfaceContent, string pouImplementationContent)
        {
            StubContracts.RequireStubNotNullAndOfType<IPOUObject>(pouStub, nameof(pouStub));

            // This forwards by handle and GUID, which opens a new generic editor for the POU.
            UpdatePouST(pouStub.ProjectHandle, pouStub.ObjectGuid, pouInterfaceContent, pouImplementationContent);
        }

        /// <summary>
        /// Update the contents of an existing PLC POU.
        /// </summary>
        /// <param name="projectHandle">A project handle.</param>
        /// <param name="pouObjectGuid">Guid of an existing POU.</param>
        /// <param name="pouInterfaceContent">New interface content of the POU (text).</param>
        /// <param name="pouImplementationContent">New Implementation content of the POU (text).</param>
        [Obsolete("Use IPouHelper.UpdateST().")]
        public static void UpdatePouST(int projectHandle, Guid pouObjectGuid, string pouInterfaceContent, string pouImplementationContent)
        {
            UpdatePouST(EditorHelper.ToGenericEditor(projectHandle, pouObjectGuid), pouInterfaceContent, pouImplementationContent);
        }

        /// <summary>
        /// Update the contents of a POU.
        /// </summary>
        /// <param name="pouEditor">The POU editor. Must not be <c>null</c>.</param>
        /// <param name="pouInterfaceContent">New interface content of the POU (text).</param>
        /// <param name="pouImplementationContent">New Implementation content of the POU (text).</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="pouEditor" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Editor <paramref name="pouEditor" /> does not contain an object of type <see cref="IPOUObject"/>.
        /// </exception>
        [Obsolete("Use IPouHelper.UpdateST().")]
        public static void UpdatePouST(IEditor pouEditor, string pouInterfaceContent, string pouImplementationContent)
        {
            Contracts.RequireArgNotNull(pouEditor, nameof(pouEditor));

            EditorExtensions.TryModifyAndSaveObject(pouEditor, editor =>
            {
                EmbeddedInterfaceHelper.UpdateText(editor, pouInterfaceContent);
                // Both parts are written in a single modify-and-save, so they are saved together.
                EmbeddedImplemetationHelper.UpdateText(editor, pouImplementationContent);
            });
        }

        /// <summary>
        /// DO NOT USE. Returns the <see cref="IPOUObject" />.
        /// </summary>
        /// <param name="projectHandle">A project handle.</param>
        /// <param name="pouName">The POU name.</param>
        /// <returns>Returns the POU object with the given name.</returns>
        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetPouFrom().")]
        public static IPOUObject GetPou(int projectHandle, string pouName)
        {
            // Every POU in the project is loaded and then filtered, which costs more than a lookup
            // by GUID.
            return GetPou(AP.Deps.ObjectMgr.GetAllObjects<IPOUObject>(projectHandle), pouName);
        }

        /// <summary>
        /// Returns the <see cref="IPOUObject"/>.
        /// </summary>
        /// <param name="projectHandle">A project handle.</param>
        /// <param name="pouId">The POU id.</param>
        /// <returns>Returns the <see cref="IPOUObject"/> with the given id, or <c>null</c> if the object is not a POU.</returns>
        public static IPOUObject GetPou(int projectHandle, Guid pouId)
        {
            // GetObjectToRead gives a read view. A non-POU object yields null via the cast, but an
            // unknown GUID is left to GetObjectToRead.
            return AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, pouId).Object as IPOUObject;
        }

        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetPouFrom().")]
        private static IPOUObject GetPou(System.Collections.Generic.IEnumerable<IPOUObject> pous, string pouName)
        {
            // The name comparison is case-sensitive, and only the first match in the enumeration
            // order is returned.
            return System.Linq.Enumerable.FirstOrDefault(pous, pou => pou.MetaObject.Name == pouName);
        }
    }
    #endregion

    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "TODO: Fix and remove this when possible.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "TODO: Fix and remove this when possible.")]
    public class PouContentStructure
    {
        private string _pouName;
        private string _pouDeclaration;
        private string _pouImplementation;

        public PouContentStructure(string pouName, string pouDeclaration, string pouImplementation)
        {
            PouName = pouName;
            PouDeclaration = pouDeclaration;
            PouImplementation = pouImplementation;
        }

        public string PouName
        {
            get => _pouName;
            set => _pouName = value;
        }

        public string PouImplementation
        {
            get => _pouImplementation;
            set => _pouImplementation = value;
        }

        public string PouDeclaration
        {
            get => _pouDeclaration;
            set => _pouDeclaration = value;
        }

        /// <summary>
        /// ImplemDeclar is the default in EditPouFrom and writes both parts in one save.
        /// </summary>
        public enum PouPart
        {
            Implementation,
            Declaration,
            ImplemDeclar
        }
    }
}
