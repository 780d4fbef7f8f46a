using System;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary>
    /// Wraps a tree object that may receive new external file objects beneath it.
    /// </summary>
    public class ScriptExternalFileObjectContainer :
        ScriptExternalFileObjectMarker<IScriptTreeObject>,
        IScriptExternalFileObjectContainer
    {
        internal ScriptExternalFileObjectContainer(IScriptTreeObject baseObject)
            : base(baseObject)
        {
        }

        /// <summary>
        /// States if this object can contain an embedded external file object.
        /// </summary>
        public override bool may_contain_external_file_objects => true;

        public IExtendedObject<IScriptObject> create_external_file_object(string file_path,
            string name = null,
            ReferenceMode reference_mode = ReferenceMode.EmbFixed,
            AutoUpdateMode auto_update_mode = AutoUpdateMode.None)
        {
            // Needed both to check the parent and to create the object, so nothing can proceed
            // without it.
            var factory = LazyFactory.Value;
            if (factory == null)
                throw new InvalidOperationException("The object factory is not available!");

            var handle = _baseObject.handle;

            // identify the insertion point in the projects struct
            IPSNode insertionPoint;
            // Stays null when the base object is no script object or when every ancestor is a
            // folder; both cases count as top level.
            IPSNode actualPath = null;

            if (_baseObject is ScriptObject asScriptObject)
            {
                // If the script object is a folder, find its nearest parent that is no folder.
                // Because we want to insert the file to a "real" object and not the project. ;)

                insertionPoint = actualPath = asScriptObject.PSNode;

                // Folders are skipped only to find the accepting parent; insertionPoint keeps the
                // folder so the object still lands in it.
                while (actualPath != null && actualPath.IsFolder)
                    actualPath = actualPath.ParentNode;
            }
            else
            {
                insertionPoint = null;
            }

            // Since the folders are skipped, a nearest parent of non-null indicates, that
            // the caller desired to add the file to a folder.
            if (actualPath == null) // may be root folder or project
            {
                // We need to test if the object satisfies an insertion at the top level directly
                // under the project (typically scalar DUTs, global variable lists etc.)

                if (factory.AcceptsParentObject(null))
                {
                    // we are cool - it may be inserted directly under the project.
                }
                else
                {
                    throw new InvalidOperationException(string.Format(Resource1.ObjectInvalidOrNotAcceptedByParent,
                        factory.Name));
                }
            }
            else // an actual leaf
            {
                // Checked before creation so an unacceptable parent fails without building an
                // object.
                if (!factory.AcceptsParentObject(actualPath.GetObject(false)))
                {
                    throw new InvalidOperationException(string.Format(Resource1.ObjectInvalidOrNotAcceptedByParent,
                        factory.Name));
                }
            }

            // If the name is empty, take it from the file
            if (string.IsNullOrEmpty(name))
                name = LongPath.GetFileName(file_path);

            // create the labels
            var args = new[] {file_path, reference_mode.ToString(), auto_update_mode.ToString()};
            // The factory receives path and modes as strings, for example a path, "EmbFixed" and
            // "None".
            var @object = factory.Create(args);

            if (@object == null)
                throw new ArgumentOutOfRangeException("Object creation failed!");

            if (actualPath == null)
            {
                // The created object is checked again, since it may reject a parent the factory
                // accepted; IObject2 can judge top level per project.
                if (!((@object as IObject2)?.AcceptsTopLevel(handle) ?? @object.AcceptsParentObject(null)))
                {
                    throw new InvalidOperationException(string.Format(Resource1.ObjectInvalidOrNotAcceptedByParent,
                        factory.Name));
                }
            }
            else
            {
                if (!@object.AcceptsParentObject(actualPath.GetObject(false)))
                {
                    throw new InvalidOperationException(string.Format(Resource1.ObjectInvalidOrNotAcceptedByParent,
                        factory.Name));
                }
            }

            // Checked before the undo scope opens so an invalid name leaves no empty undo step.
            if (!@object.CheckName(name))
                throw new ObjectNameInvalidException(handle, actualPath?.ObjectGuid ?? Guid.Empty, name);

            IUndoManager undoManager = null;
            undoManager = APEnvironment.ObjectMgr.GetUndoManager(handle);

            try
            {
                // Groups insertion and initialisation into one undo step; EndCompoundAction runs
                // in finally so the scope is closed even on failure.
                undoManager.BeginCompoundAction(factory.Name);

                // here we do it, invoke the factory and set the object to the tree !
                IPSNode assignedObject;
                // Without an insertion point the object goes directly under the project; an empty
                // parent guid requests that placement.
                if (insertionPoint == null)
                {
                    // insert the child under the project
                    var insertedHere =
                        APEnvironment.ObjectMgr.AddObject(
                            handle,
                            Guid.Empty, // this value tells the transaction manager to insert directly under project
                            Guid.NewGuid(),
                            @object, name);

                    var projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(handle);
                    assignedObject = projectStructure.FindNode(insertedHere);
                }
                else
                {
                    // insert the child where the path goes
                    var insertGuid = Guid.NewGuid();
                    assignedObject = insertionPoint.AddNode(insertGuid, @object, name);
                }

                // this one factory method all other APIs call in order to allow late initialization of objects
                // since we are not manageable (at least not by intention) the user will have to initialize the object
                // in the context of an undo scope
                var asFactory2 = factory as IObjectFactory2;
                // The extended factory also receives the creation arguments; the plain one gets
                // only the handle and guid.
                if (asFactory2 != null)
                    asFactory2.ObjectCreated(handle, assignedObject.ObjectGuid, args);
                else
                    factory.ObjectCreated(handle, assignedObject.ObjectGuid);
                return ScriptDriverProjects.Instance.CreateScriptObject(_baseObject.project, assignedObject.ObjectGuid);
            }
            finally
            {
                undoManager.EndCompoundAction();
            }
        }
    }
}
