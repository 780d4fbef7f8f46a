/*
 * Script-facing view of a single task. ScriptTaskObject reads each property through GetReadable
 * and passes each setter as a lambda to PerformWithWriteableCopy; both come from
 * ScriptCommonBaseGeneric. ScriptWatchdog and ScriptPouObjectList are created lazily and keep only
 * a back reference to the task. They use the same two calls, so they hold no task data themselves.
 * The POU list presents entries as names or as Python (name, comment) tuples, and the extension
 * methods find POUs by id or by name.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngine;
using TaskConfig = PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary>
    /// The type argument ITaskObject4 fixes what GetReadable returns and what
    /// PerformWithWriteableCopy hands to its actions.
    /// </summary>
    internal class ScriptTaskObject : ScriptCommonBaseGeneric<TaskConfig.ITaskObject4>, IScriptTaskObject, IScriptTaskObjectMarker
    {
        internal ScriptTaskObject(IScriptObject baseObject) : base(baseObject)
        {

        }

        /// <summary>
        /// Builds a POU entry from the readable task without adding it to any list; add and insert
        /// add it afterwards through the writable copy.
        /// </summary>
        internal TaskConfig.IPouObject CreatePouObject(string stPouName)
        {
            return GetReadable().CreatePOU(stPouName);
        }

        public bool is_task
        {
            get { return true; }
        }

        /// <summary>
        /// The @ prefix is needed because event is a C# keyword; scripts see the property as event.
        /// </summary>
        public string @event
        {
            get { return GetReadable().Event; }
            set { PerformWithWriteableCopy(t => t.Event = value); }
        }

        /// <summary>
        /// event_pou_guid and name have getters only, so scripts cannot change them through this
        /// wrapper.
        /// </summary>
        public Guid event_pou_guid
        {
            get { return GetReadable().EventPOUGuid; }
        }

        public string external_event
        {
            get { return GetReadable().ExternalEvent; }
            set { PerformWithWriteableCopy(t => t.ExternalEvent = value); }
        }

        public string interval
        {
            get { return GetReadable().Interval; }
            set { PerformWithWriteableCopy(t => t.Interval = value); }
        }

        public string interval_unit
        {
            get { return GetReadable().IntervalUnit; }
            set { PerformWithWriteableCopy(t => t.IntervalUnit = value); }
        }

        public TaskConfig.KindOfTask kind_of_task
        {
            get { return GetReadable().KindOf; }
            set { PerformWithWriteableCopy(t => t.KindOf = value); }
        }

        public string name
        {
            get { return GetReadable().Name; }
        }

        public string priority
        {
            get { return GetReadable().Priority; }
            set { PerformWithWriteableCopy(t => t.Priority = value); }
        }

        /// <summary>
        /// Created on first access and kept for the lifetime of this wrapper; it stores only the
        /// owning task, not watchdog values.
        /// </summary>
        private ScriptWatchdog _watchdog;
        public IScriptWatchdog watchdog
        {
            get
            {
                if (_watchdog == null)
                {
                    _watchdog = new ScriptWatchdog(this);
                }
                return _watchdog;
            }
        }

        /// <summary>
        /// Follows the same lazy pattern as the watchdog, so pous returns the same collection
        /// object on every access.
        /// </summary>
        private ScriptPouObjectList _pouObjectCollection;

        public IScriptPouObjectCollection pous
        {
            get
            {
                if (_pouObjectCollection == null)
                {
                    _pouObjectCollection = new ScriptPouObjectList(this);
                }

                return _pouObjectCollection;
            }
        }

        /// <summary>
        /// The int is passed through as given; no range is checked here.
        /// </summary>
        public int core_binding
        {
            get { return GetReadable().Core; }
            set { PerformWithWriteableCopy(t => t.Core = value); }
        }

        public string parent_synchron_task
        {
            get { return GetReadable().ParentSynchronTask; }
            set { PerformWithWriteableCopy(t => t.ParentSynchronTask = value); }
        }
    }

    /// <summary>
    /// Reads and writes the task's Watchdog sub-object. Every access goes through the owning
    /// ScriptTaskObject instead of storing values.
    /// </summary>
    internal class ScriptWatchdog : IScriptWatchdog
    {
        private readonly ScriptTaskObject _scriptTask;

        internal ScriptWatchdog(ScriptTaskObject scriptTask)
        {
            _scriptTask = scriptTask;
        }
        public bool enabled
        {
            get { return _scriptTask.GetReadable().Watchdog.Enabled; }
            // The mutation is applied to the Watchdog of the writable copy handed to the action,
            // not to the readable task.
            set { _scriptTask.PerformWithWriteableCopy(t => t.Watchdog.Enabled = value); }
        }

        public string sensitivity
        {
            get { return _scriptTask.GetReadable().Watchdog.Sensitivity; }
            set { _scriptTask.PerformWithWriteableCopy(t => t.Watchdog.Sensitivity = value); }
        }

        public string time
        {
            get { return _scriptTask.GetReadable().Watchdog.Time; }
            set { _scriptTask.PerformWithWriteableCopy(t => t.Watchdog.Time = value); }
        }

        public string time_unit
        {
            get { return _scriptTask.GetReadable().Watchdog.TimeUnit; }
            set { _scriptTask.PerformWithWriteableCopy(t => t.Watchdog.TimeUnit = value); }
        }
    }

    /// <summary>
    /// Linear lookups over a POU list that return the first match and throw
    /// InvalidOperationException when nothing matches.
    /// </summary>
    internal static class PouObjectListExtensions
    {
        internal static TaskConfig.IPouObject GetById(this TaskConfig.IPouObjectList pouObjectList, long id)
        {
            foreach (TaskConfig.IPouObject pouObj in pouObjectList)
            {
                if (pouObj.Id == id)
                {
                    return pouObj;
                }    
            }

            throw new InvalidOperationException(Resource1.NoPOUObjectWithTheSpecifiedId);
        }

        internal static TaskConfig.IPouObject GetByName(this TaskConfig.IPouObjectList pouObjectList, string stName)
        {
            foreach (TaskConfig.IPouObject pouObj in pouObjectList)
            {
                // Uses ordinal, case-sensitive string equality, so "Main" does not match "main".
                if (pouObj.Name == stName)
                {
                    return pouObj;
                }
            }

            throw new InvalidOperationException(Resource1.NoPOUObjectWithTheSpecifiedName);
        }
    }

    /// <summary>
    /// Script collection over a task's POUs; reads use the readable task, and changes go through
    /// the task's writable-copy call.
    /// </summary>
    internal class ScriptPouObjectList : IScriptPouObjectCollection
    {
        private readonly ScriptTaskObject _scriptTask;

        internal ScriptPouObjectList(ScriptTaskObject scriptTask)
        {
            _scriptTask = scriptTask;
        }

        internal TaskConfig.IPouObjectList PouObjectList
        {
            // Fetched through GetReadable on every access rather than cached.
            get { return _scriptTask.GetReadable().POUs; }
        }

        internal void PerformWithWriteableCopy(Action<TaskConfig.IPouObjectList> action)
        {
            // Turns a list action into a task action, so list edits share the task's write path.
            _scriptTask.PerformWithWriteableCopy(task => action(task.POUs));
        }

        public IList<object> this[int index]
        {
            get
            {
                TaskConfig.IPouObject POU = PouObjectList[index];
                // For example, index 0 returns the tuple (Name, Comment) of the first POU.
                return APEnvironment.ScriptEngine.CreatePythonTuple(POU.Name, POU.Comment);
            }
        }

        public void add(string pou_name, string comment = null)
        {
            // The comment is set only when one is given, so a null comment keeps whatever
            // CreatePOU assigned.
            var pouObj = _scriptTask.CreatePouObject(pou_name);
            if (comment != null)
                pouObj.Comment = comment;

            PerformWithWriteableCopy(list => list.Add(pouObj));
        }

        public void insert(int index, string pou_name, string comment = null)
        {
            var pouObj = _scriptTask.CreatePouObject(pou_name);
            if (comment != null)
                pouObj.Comment = comment;

            // index is passed straight to Insert, with no range check here.
            PerformWithWriteableCopy(list => list.Insert(index, pouObj));
        }

        public void remove(string pou_name)
        {
            // If no POU has the name, GetByName throws and the empty catch turns the call into a
            // no-op; an exception from the removal itself is discarded the same way.
            try
            {
                var pouObj = PouObjectList.GetByName(pou_name);

                // The object found in the readable list is removed from the list of the writable
                // copy.
                PerformWithWriteableCopy(list => list.Remove(pouObj));
            }
            catch
            {
            }
        }

        public void remove(int index)
        {
            // The index lookup runs on the readable list before PerformWithWriteableCopy is
            // called, so an invalid index fails first.
            var pouObj = PouObjectList[index];

            PerformWithWriteableCopy(list => list.Remove(pouObj));
        }

        public void replace(int index, string pou_name, string comment = null)
        {
            // Unlike add and insert, this always assigns the comment, so passing no comment sets
            // it to null.
            PerformWithWriteableCopy(list =>
            {
                TaskConfig.IPouObject pou = list[index];
                pou.Name = pou_name;
                pou.Comment = comment;
            });
        }

        /// <summary>
        /// Gives scripts len() from the Count of the readable list.
        /// </summary>
        public int __len__()
        {
            return PouObjectList.Count;
        }

        /// <summary>
        /// Iteration yields POU names only; comments can be read through the indexer.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            foreach (TaskConfig.IPouObject POU in PouObjectList)
            {
                yield return POU.Name;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
