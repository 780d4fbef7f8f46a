namespace CodeBase.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using CodeBase.Extensions;
    using CodeBase.Guids;
    using CodeBase.Gvl;
    using NetExtensions;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.VarDeclObject;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>GVL Helper.</summary>
    public class GvlHelper
    {
        /// <summary>Variables.</summary>
        private Dictionary<string, string> _variables;

        /// <summary>Project handle.</summary>
        private int _projectHandle;

        /// <summary>GVL identification.</summary>
        private Guid _gvlId;

        /// <summary>GVL name.</summary>
        private string _gvlName;

        /// <summary>Delete all variables of GVL.</summary>
        private bool _clearGvl;

        /// <summary>Gets a value indicating whether is in transaction.</summary>
        /// <value>Is in transaction.</value>
        public bool InTransaction { get; private set; }

        /// <summary>Gets GVL identification.</summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="gvlName">GVL name.</param>
        /// <returns>GVL identification.</returns>
        [System.Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetGvlFrom().")]
        public static IGVLObject GetGvl(int projectHandle, string gvlName)
        {
            return GetGvl(AP.Deps.ObjectMgr.GetAllObjects<IGVLObject>(projectHandle), gvlName);
        }

        /// <summary>Returns the GVL stub for a given name.</summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="gvlName">GVL name.</param>
        /// <returns>The result of the GVL search.</returns>
        [System.Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetGvlFrom().")]
        public static IMetaObjectStub GetGvlObjectAsStub(int projectHandle, string gvlName)
        {
            StringComparer strcmp = StringComparer.OrdinalIgnoreCase;
            // The name match ignores case, unlike the private GetGvl overload which compares names
            // exactly, so the two lookups can disagree on a name that differs only in case.
            // Returns null when no GVL matches.
            return AP.Deps.ObjectMgr.GetAllObjectsAsStub<IGVLObject>(projectHandle, null).Where(s => strcmp.Equals(s.Name, gvlName)).FirstOrDefault();
        }

        /// <summary>Returns Object Guid of the GVL with the specified name.</summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="gvlName">GVL name.</param>
        /// <returns>The GUID of the GVL with the specified name or Guid.Empty if no GVL exists with the specified name.</returns>
        [System.Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetGvlFrom().")]
        public static Guid GetGvlObjectGuid(int projectHandle, string gvlName)
        {
            // Guid.Empty stands for "not found"; callers must test for it rather than for null.
            return GvlHelper.GetGvlObjectAsStub(projectHandle, gvlName)?.ObjectGuid ?? Guid.Empty;
        }

        /// <summary>Gets GVL identification.</summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="gvlId">GVL identification.</param>
        /// <returns>GVL identification.</returns>
        public static IGVLObject GetGvl(int projectHandle, Guid gvlId)
        {
            // The cast yields null when the object under this id is not a GVL.
            return AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, gvlId).Object as IGVLObject;
        }

        /// <summary>Create GVL.</summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="applicationGuid">Application identification.</param>
        /// <param name="gvlName">GVL name.</param>
        /// <returns>GVL identification.</returns>
        public static IGVLObject CreateGvl(int projectHandle, Guid applicationGuid, string gvlName)
        {
            return GvlHelper.CreateGvl(projectHandle, applicationGuid, Guid.NewGuid(), gvlName);
        }

        /// <summary>Create GVL.</summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="applicationGuid">Application identification.</param>
        /// <param name="newGvlGuid">GVL identification.</param>
        /// <param name="gvlName">GVL name.</param>
        /// <returns>GVL identification.</returns>
        public static IGVLObject CreateGvl(int projectHandle, Guid applicationGuid, Guid newGvlGuid, string gvlName)
        {
            IObject gvlObject = GvlHelper.CreateGvlObject();
            // The GVL is added under the application node; -1 is passed as the insert position.
            AP.Deps.ObjectMgr.AddObject(projectHandle, applicationGuid, newGvlGuid, gvlObject, gvlName, -1);
            // The object is read back by id, so the caller gets the stored object rather than the
            // local instance built above.
            return AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, newGvlGuid).Object as IGVLObject;
        }

        /// <summary>Create GVL.</summary>
        /// <param name="gvlName">GVL name.</param>
        /// <param name="folderNode">Folder node.</param>
        /// <returns>The new node.</returns>
        public static IPSNode CreateGvl(string gvlName, IPSNode folderNode)
        {
            return GvlHelper.CreateGvl(Guid.NewGuid(), gvlName, folderNode);
        }

        /// <summary>
        /// Create GVL.
        /// </summary>
        /// <param name="gvlId">GVL Guid identifier.</param>
        /// <param name="gvlName">GVL name.</param>
        /// <param name="folderNode">Folder node.</param>
        /// <returns>The new node.</returns>
        public static IPSNode CreateGvl(Guid gvlId, string gvlName, IPSNode folderNode)
        {
            IGVLObject o = GvlHelper.CreateGvlObject();
            return folderNode.AddNode(gvlId, o, gvlName, -1);
        }

        /// <summary>Gets GVL identification.</summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="applicationId">Application identification.</param>
        /// <param name="gvlName">GVL name.</param>
        /// <returns>GVL identification.</returns>
        public static IGVLObject GetOrCreateGvl(int projectHandle, Guid applicationId, string gvlName)
        {
            // The lookup is by exact name, so a GVL whose name differs only in case is not found
            // and a second one is created.
            return GvlHelper.GetGvl(projectHandle, gvlName) ?? GvlHelper.CreateGvl(projectHandle, applicationId, gvlName);
        }

        /// <summary>Update content GVL.</summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="gvlId">GVL identification.</param>
        /// <param name="content">Content.</param>
        /// <param name="beforeUpdate">Action that will be called before update object.</param>
        /// <param name="afterUpdate">Update that will be called after update object.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static void UpdateGvlContent(int projectHandle, Guid gvlId, string content, Action beforeUpdate, Action afterUpdate)
        {
            GvlHelper.UpdateGvlContent(EditorHelper.ToGenericEditor(projectHandle, gvlId), content, beforeUpdate, afterUpdate);
        }

        /// <summary>Update content GVL.</summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="gvlId">GVL identification.</param>
        /// <param name="content">Content.</param>
        public static void UpdateGvlContent(int projectHandle, Guid gvlId, string content)
        {
            GvlHelper.UpdateGvlContent(projectHandle, gvlId, content, null, null);
        }

        /// <summary>Update content GVL.</summary>
        /// <param name="gvlEditor">Editor GVL.</param>
        /// <param name="content">Content.</param>
        /// <param name="beforeUpdate">Action that will be called before update object.</param>
        /// <param name="afterUpdate">Update that will be called after update object.</param>
        public static void UpdateGvlContent(IEditor gvlEditor, string content, Action beforeUpdate, Action afterUpdate)
        {
            Contracts.RequireArgNotNull(gvlEditor, "gvlEditor");
            // beforeUpdate and the text update run inside the modify-and-save callback, so they
            // act on the object the editor is about to save.
            gvlEditor.TryModifyAndSaveObject(
                delegate(IEditor editor)
                {
                    try
                    {
                        if (beforeUpdate != null)
                        {
                            beforeUpdate();
                        }

                        EmbeddedInterfaceHelper.UpdateText(editor, content);
                    }
                    finally
                    {
                        // afterUpdate runs even when beforeUpdate or the text update throws, so
                        // paired setup and teardown stay balanced; the exception still propagates.
                        if (afterUpdate != null)
                        {
                            afterUpdate();
                        }
                    }
                });
        }

        /// <summary>Update content GVL.</summary>
        /// <param name="gvlEditor">Editor GVL.</param>
        /// <param name="content">Content.</param>
        public static void UpdateGvlContent(IEditor gvlEditor, string content)
        {
            Contracts.RequireArgNotNull(gvlEditor, "gvlEditor");
            GvlHelper.UpdateGvlContent(gvlEditor, content, null, null);
        }

        /// <summary>Verify existent variable in container.</summary>
        /// <param name="containerId">Container identification.</param>
        /// <param name="preCompileContext">Pre-compile Context.</param>
        /// <param name="variableName">Variable name.</param>
        /// <returns>Result of verify.</returns>
        public static bool ExistsVariable(Guid containerId, IPreCompileContext preCompileContext, string variableName)
        {
            // A variable counts as existing only when its first identifier info has a type; no
            // match, or a null array, gives false.
            return GvlHelper.GetVariableIdentifierInfo(containerId, preCompileContext, variableName)?.Type != null;
        }

        /// <summary>Return structure a identifier.</summary>
        /// <param name="containerId">Container identification.</param>
        /// <param name="preCompileContext">Pre-compile Context.</param>
        /// <param name="variableName">Variable name.</param>
        /// <returns>Returns structure a identifier.</returns>
        public static IIdentifierInfo GetVariableIdentifierInfo(Guid containerId, IPreCompileContext preCompileContext, string variableName)
        {
            if (preCompileContext == null)
            {
                throw new ArgumentNullException("preCompileContext");
            }

            IIdentifierInfo[] identifiers = preCompileContext.GetIdentifierInfo(containerId, variableName);
            if (identifiers == null)
            {
                return null;
            }

            // Only the first match is used when several identifiers share the name.
            return identifiers.FirstOrDefault();
        }

        /// <summary>
        /// Get Pre-compile Context.
        /// </summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <returns>Pre-compile Context. Can be null.</returns>
        [System.Obsolete("MULTI-TARGET.")]
        public static IPreCompileContext GetPrecompileContext(int projectHandle)
        {
            Guid activeAppManaged = AP.Deps.Engine.Projects.GetProjectByHandle(projectHandle).ActiveApplication;
            return AP.Deps.LanguageModelMgr.GetPrecompileContext(activeAppManaged);
        }

        /// <summary>Begins the transaction to change the GVL.</summary>
        /// <param name="projectHandle">Project handle.</param>
        /// <param name="gvlId">GVL identification.</param>
        public void OpenTransaction(int projectHandle, Guid gvlId)
        {
            // Only one transaction per instance at a time; a second open throws instead of
            // discarding pending declarations.
            if (!this.InTransaction)
            {
                IGVLObject gvl = GvlHelper.GetGvl(projectHandle, gvlId);
                this._projectHandle = projectHandle;
                this._gvlId = gvlId;
                // The name is cached here because CreateVariable and CreateArray build their
                // returned paths from it. Throws if the id is not a GVL, and then no state
                // changes.
                this._gvlName = gvl.MetaObject.Name;
                this._variables = new Dictionary<string, string>();
                this._clearGvl = false;
                this.InTransaction = true;
            }
            else
            {
                throw new OpenedTransactionException();
            }
        }

        /// <summary>Commits the transaction of changes in the GVL.</summary>
        public void CloseTransaction()
        {
            if (this.InTransaction)
            {
                // The GVL is read again at commit, so edits made by others since the transaction
                // opened are seen here.
                IGVLObject gvl = GvlHelper.GetGvl(this._projectHandle, this._gvlId);
                IMetaObject metaObject = gvl.MetaObject;
                if (metaObject != null)
                {
                    IGVLObject gvlMutable = metaObject.Object as IGVLObject;
                    string gvlContent = (gvlMutable.Interface as ITextVarDeclObject).TextDocument.Text;
                    bool needSave = false;
                    // When the GVL is cleared, the whole text is replaced by the collected
                    // declarations, and nothing is saved if the text already matches. This keeps
                    // repeated runs from marking the project changed.
                    if (this._clearGvl)
                    {
                        // An empty variable set still yields a VAR_GLOBAL / END_VAR block with no
                        // declarations.
                        string expectedGvlContent = this.GetGvlContent();
                        if (gvlContent != expectedGvlContent)
                        {
                            needSave = true;
                            metaObject = gvl.MetaObject.GetModifyCopy();
                            gvlMutable = metaObject.Object as IGVLObject;
                            (gvlMutable.Interface as ITextVarDeclObject).TextDocument.Text = expectedGvlContent;
                        }
                    }
                    else
                    {
                        // Without clearing, every commit saves, even when no variable was added.
                        needSave = true;
                        metaObject = gvl.MetaObject.GetModifyCopy();
                        gvlMutable = metaObject.Object as IGVLObject;
                        // The interface is read on the modify copy before declaring, so the
                        // declaration object is in place before the loop uses it.
                        _ = gvlMutable.Interface;

                        foreach (KeyValuePair<string, string> variableAs in this._variables)
                        {
                            GvlVarDeclaration newVar = new GvlVarDeclaration(variableAs.Key, variableAs.Value);
                            gvlMutable.Interface.Declare(newVar);
                        }
                    }

                    if (needSave)
                    {
                        gvlMutable.MetaObject.Save(needSave, null);
                    }
                }

                // The transaction ends only after a successful save; if the save throws,
                // InTransaction stays true and the collected variables remain. _clearGvl is reset
                // when the next transaction opens.
                this.InTransaction = false;
            }
            else
            {
                throw new ClosedTransactionException();
            }
        }

        /// <summary>Rollback the transaction of changes in the GVL.</summary>
        public void RollbackTransaction()
        {
            if (this.InTransaction)
            {
                // Rollback resets the state without touching the GVL, because nothing is written
                // before CloseTransaction. _clearGvl keeps its value.
                this._projectHandle = -1;
                this._gvlId = Guid.Empty;
                this._gvlName = string.Empty;
                this._variables = new Dictionary<string, string>();
                this.InTransaction = false;
            }
            else
            {
                throw new ClosedTransactionException();
            }
        }

        /// <summary>Insert array in the GVL.</summary>
        /// <param name="arrayName">Variable name.</param>
        /// <param name="type">Type. Example: INT, BYTE, BOOL.</param>
        /// <param name="arrayDimensions">Dimension array.</param>
        /// <returns>Path to new array.</returns>
        public string CreateArray(string arrayName, string type, ArrayDimensionPair[] arrayDimensions)
        {
            if (this.InTransaction)
            {
                string arrayType = GvlHelper.CreateArrayType(arrayDimensions, type);
                // Dictionary.Add throws on a repeated name, so a name can be declared only once
                // per transaction.
                this._variables.Add(arrayName, arrayType);

                // Example: GVL "Io" and array "buf" give "Io.buf".
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", this._gvlName, arrayName);
            }
            else
            {
                throw new ClosedTransactionException();
            }
        }

        /// <summary>Insert variable in the GVL.</summary>
        /// <param name="variableName">Variable name.</param>
        /// <param name="type">Type. Example: INT, BYTE, BOOL.</param>
        /// <returns>Path to the new variable.</returns>
        public string CreateVariable(string variableName, string type)
        {
            if (this.InTransaction)
            {
                // A duplicate name throws here, before anything is written to the GVL.
                this._variables.Add(variableName, type);
                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", this._gvlName, variableName);
            }
            else
            {
                throw new ClosedTransactionException();
            }
        }

        /// <summary>Delete all variables of GVL.</summary>
        public void ClearGvl()
        {
            if (this.InTransaction)
            {
                this._clearGvl = true;
            }
            else
            {
                throw new ClosedTransactionException();
            }
        }

        /// <summary>Gets GVL identification.</summary>
        /// <param name="gvls">GVL identifications.</param>
        /// <param name="gvlName">GVL name.</param>
        /// <returns>GVL identification.</returns>
        [Obsolete( "MULTI-TARGET. Don't use. Re-evaluate the code.")]
        private static IGVLObject GetGvl(IEnumerable<IGVLObject> gvls, string gvlName)
        {
            return gvls.FirstOrDefault(gvl => gvl.MetaObject.Name == gvlName);
        }

        /// <summary>Create string of access array.</summary>
        /// <param name="arrayDimensions">Dimensions of Array.</param>
        /// <param name="type">Type of array.</param>
        /// <returns>String of access array.</returns>
        private static string CreateArrayType(ArrayDimensionPair[] arrayDimensions, string type)
        {
            string arrayType = "[";
            for (int i = 0; i < arrayDimensions.Length; i++)
            {
                // The text of each dimension comes from ArrayDimensionPair.ToString.
                arrayType += arrayDimensions[i].ToString();
                if (i != arrayDimensions.Length - 1)
                {
                    arrayType += ", ";
                }
            }

            arrayType += "]";

            // Example: two dimensions printed as "0..9" and "1..3" with type INT give "ARRAY[0..9,
            // 1..3] OF INT". An empty array gives "ARRAY[] OF INT".
            return string.Format(CultureInfo.InvariantCulture, "ARRAY{0} OF {1}", arrayType, type);
        }

        /// <summary>
        /// Create GVL object.
        /// </summary>
        /// <returns>GVL object.</returns>
        private static IGVLObject CreateGvlObject()
        {
            IGVLObject gvlObject = (IGVLObject)AP.Deps.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.GVLObjectFactoryGuid).Create();
            (gvlObject.Interface as ITextVarDeclObject).TextDocument.Text = "VAR_GLOBAL" + "\n" + "END_VAR";
            return gvlObject;
        }

        /// <summary>Gets content of GVL with user declarations.</summary>
        /// <returns>Content of GVL with user declarations.</returns>
        private string GetGvlContent()
        {
            List<string> gvlLines = new List<string>();
            gvlLines.Add("VAR_GLOBAL");
            foreach (KeyValuePair<string, string> variable in this._variables)
            {
                // Each line is tab-indented and ends with a semicolon, e.g. "\tx: INT;". Lines
                // follow the dictionary's enumeration order.
                gvlLines.Add(string.Format(CultureInfo.InvariantCulture, "\t{0}: {1};", variable.Key, variable.Value));
            }

            gvlLines.Add("END_VAR");

            return string.Join("\n", gvlLines);
        }
    }
}
