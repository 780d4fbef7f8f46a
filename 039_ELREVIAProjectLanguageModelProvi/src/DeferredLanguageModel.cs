/*
 * Defers language-model updates for objects of the primary project while its undo manager is
 * inside a compound action, an undo or a redo, and replays them when one of these ends.
 * HandlePrimaryProjectSwitched must run on each change of primary project to move the event
 * subscriptions to the new project's undo manager; until then DeferUpdateLanguageModel returns
 * false. Deferred object GUIDs are stored as dictionary keys, so repeats collapse.
 * ProcessDeferredUpdateLanguageModel runs from the undo events, drains the queue and calls
 * UpdateLanguageModel for each object that still exists.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;

namespace ELREVIA.ProjectLanguageModelProvider
{
    internal class DeferredLanguageModel
    {
        internal static DeferredLanguageModel Singleton { get; } = new DeferredLanguageModel();

        public bool DuringDeferredLanguageModelProvision { get; private set; }

        private IUndoManager UndoManager { get; set; }
        /// <summary>
        /// Public set of GUIDs already handled in the current pass; it is cleared at the start and
        /// at the end of each pass.
        /// </summary>
        public LHashSet<Guid> DeferredLanguageModelProvisionDone { get; } = new LHashSet<Guid>();
        /// <summary>
        /// Only the keys matter; every value stored is null.
        /// </summary>
        private LDictionary<Guid, Object> DeferredLanguageModelProvision { get; } = new LDictionary<Guid, Object>();

        private DeferredLanguageModel()
        {
        }

        public void HandlePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (UndoManager != null)
            {
                UndoManager.ActionUndone -= OnUndoMgrActionUndone;
                UndoManager.ActionRedone -= OnUndoMgrActionRedone;
                // On IUndoManager4 the end-of-compound-action event replaces ActionPerformed.
                // Attaching and detaching choose the event by the same type test, so each
                // subscription is removed from the same event it was added to.
                if (UndoManager is IUndoManager4 undoManager4)
                    undoManager4.AfterEndCompoundAction2 -= OnUndoMgrAfterEndCompoundAction2;
                else
                    UndoManager.ActionPerformed -= OnUndoMgrActionPerformed;
                UndoManager = null;
            }
            if (newProject != null)
            {
                UndoManager = APEnvironment.ObjectMgr.GetUndoManager(newProject.Handle);
                UndoManager.ActionUndone += OnUndoMgrActionUndone;
                UndoManager.ActionRedone += OnUndoMgrActionRedone;
                if (UndoManager is IUndoManager4 undoManager4)
                    undoManager4.AfterEndCompoundAction2 += OnUndoMgrAfterEndCompoundAction2;
                else
                    UndoManager.ActionPerformed += OnUndoMgrActionPerformed;
            }
        }

        private void OnUndoMgrActionRedone(object sender, UndoEventArgs e)
        {
            ProcessDeferredUpdateLanguageModel();
        }

        private void OnUndoMgrActionUndone(object sender, UndoEventArgs e)
        {
            ProcessDeferredUpdateLanguageModel();
        }

        private void OnUndoMgrActionPerformed(object sender, UndoEventArgs e)
        {
            ProcessDeferredUpdateLanguageModel();
        }

        private void OnUndoMgrAfterEndCompoundAction2(object sender, EventArgs e)
        {
            ProcessDeferredUpdateLanguageModel();
        }

        /// <summary>
        /// Returns true when the update was queued for later. It returns false, and queues nothing,
        /// outside compound actions, undo and redo, for objects of other projects, and for objects
        /// that no longer exist.
        /// </summary>
        public bool DeferUpdateLanguageModel(IMetaObject metaObject)
        {
            if (UndoManager != null && metaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                if (UndoManager.InCompoundAction || UndoManager.InUndo || UndoManager.InRedo)
                {
                    if (APEnvironment.ObjectMgr.ExistsObject(metaObject.ProjectHandle, metaObject.ObjectGuid))
                    {
                        DeferredLanguageModelProvision[metaObject.ObjectGuid] = null;
                        return true;
                    }
                }
            }
            return false;
        }

        private void ProcessDeferredUpdateLanguageModel()
        {
            // The keys are copied and the dictionary cleared before any update runs, so updates
            // that defer again during the loop go into a fresh queue without disturbing this
            // iteration.
            LList<Guid> objectsToProcess = new LList<Guid>(DeferredLanguageModelProvision.Keys);
            DeferredLanguageModelProvision.Clear();
            DeferredLanguageModelProvisionDone.Clear();

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                IProgressCallback progressCallback = null;
                // A non-abortable progress display is shown only for more than 10 objects: 11
                // queued GUIDs show it, 10 do not.
                if (objectsToProcess.Count > 10)
                {
                    progressCallback = StartLengthyOperation();
                    progressCallback.Abortable = false;
                    progressCallback.NextTask(Strings.UpdatingLanguageModelsTask, objectsToProcess.Count, Strings.UpdatingLanguageModelsUnit);
                }
                bool isDeferredLmProvision = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 22);
                if (isDeferredLmProvision)
                    DuringDeferredLanguageModelProvision = true;
                try
                {
                    foreach (Guid guidObject in objectsToProcess)
                    {
                        // The Done set is consulted only with the newer compiler; a GUID already
                        // in it is skipped, otherwise it is recorded before its update.
                        if (isDeferredLmProvision)
                        {
                            if (DeferredLanguageModelProvisionDone.Contains(guidObject))
                                continue; //already processed
                            DeferredLanguageModelProvisionDone.Add(guidObject);
                        }
                        try
                        {
                            // Existence is checked again because the object may have been deleted
                            // after it was deferred. The catches below skip just the failing
                            // object, so the rest still update.
                            if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidObject))
                            {
                                if (progressCallback != null)
                                    progressCallback.TaskProgress(APEnvironment.ObjectMgr.GetFullName(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidObject));
                                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidObject);
                                APEnvironment.ProjectLanguageModel.UpdateLanguageModel(metaObject, false);
                            }
                        }
                        catch (InvalidObjectGuidException)
                        {
                            // object was removed in the mean time
                        }
                        catch (InvalidProjectHandleException)
                        {
                            // object was deleted in the mean time
                        }
                    }
                }
                finally
                {
                    // Runs even when an update throws, so neither the flag, the Done set nor the
                    // progress display stays active after the pass.
                    DuringDeferredLanguageModelProvision = false;
                    DeferredLanguageModelProvisionDone.Clear();
                    if (progressCallback != null)
                        progressCallback.Finish();
                }
            }
        }

        IProgressCallback StartLengthyOperation()
        {
            return APEnvironment.Engine.StartLengthyOperation();
        }
    }
}
