/*
 * Runs a project comparison through the project diff service and flattens the resulting tree into
 * one record per node. The constructor does all the work eagerly: it maps the flags to diff
 * options, builds the tree and walks it recursively. Each record goes into an ordered list and
 * also into a left-side or right-side map for every side whose object exists. After construction,
 * lookup by object, filtering by difference flags, enumeration and positional indexing all read
 * these collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;
using ComparisonFlags = PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.ComparisonFlags;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary>
    /// The result of a comparison between two projects.
    /// </summary>
    public sealed class ScriptComparisonResult :
        IScriptComparisonResult
    {
        public IExtendedObject<IScriptProject> left_project { get; }
        public IExtendedObject<IScriptProject> right_project { get; }

        /// <summary>
        /// Maps each left-side object named by a diff node to that node's record; nodes without a
        /// left object have no entry here.
        /// </summary>
        private readonly LDictionary<IScriptObject, ScriptComparedObject> _leftObjects =
            new LDictionary<IScriptObject, ScriptComparedObject>();

        private readonly LDictionary<IScriptObject, ScriptComparedObject> _rightObjects =
            new LDictionary<IScriptObject, ScriptComparedObject>();

        /// <summary>
        /// Every node's record in depth-first pre-order, unchanged nodes included; enumeration,
        /// Count and the int indexer all read this list.
        /// </summary>
        private readonly LList<ScriptComparedObject> _allChanges =
            new LList<ScriptComparedObject>();

        internal ScriptComparisonResult(
            IExtendedObject<IScriptProject> leftProject,
            IExtendedObject<IScriptProject> rightProject,
            ComparisonFlags flags)
        {
            if (leftProject == null)
                throw new ArgumentNullException("leftProject");
            if (rightProject == null)
                throw new ArgumentNullException("rightProject");

            left_project = leftProject;
            right_project = rightProject;

            // Without the diff service the constructor throws before any tree is built.
            var diffService = APEnvironment.ProjectDiffServiceOrNull;
            if (diffService == null)
                throw new NotImplementedException(Resource1.ProjectDiffServiceNotPresent);

            var options = diffService.CreateDiffOptions();
            options.IgnoreWhitespace = flags.HasFlag(ComparisonFlags.IgnoreWhiteSpace);
            options.IgnoreComments = flags.HasFlag(ComparisonFlags.IgnoreCommentsInDeclaration);
            options.IgnoreProperties = flags.HasFlag(ComparisonFlags.IgnoreProperties);
            // The flag is inverted: setting DetectRenames turns CollapseRenames off.
            options.CollapseRenames = !flags.HasFlag(ComparisonFlags.DetectRenames);
            options.CompareHidden = flags.HasFlag(ComparisonFlags.IncludeHiddenObjects);
            options.CompareTransient = flags.HasFlag(ComparisonFlags.IncludeTransientObjects);
            options.ShowProjectsAreEqualMessage = false;

            // The diff tree is built from the handles of the two base projects.
            var root = diffService.CreateDiffTree(leftProject.BaseObject.handle, rightProject.BaseObject.handle,
                options);

            BuildTree(root);
        }

        private void BuildTree(IProjectDiffTreeElement parent)
        {
            foreach (var node in parent.ChildNodes)
            {
                // Each record is added before recursing, so a parent always precedes its children
                // in _allChanges.
                var propertiesChecked = new ScriptComparedObject
                {
                    differences = ToTheirType(node.DiffState)
                };
                _allChanges.Add(propertiesChecked);

                // An empty GUID means the node has no object on that side; that side then stays
                // null and gets no map entry.
                if (node.LeftObjectGuid != Guid.Empty)
                {
                    var left = new ScriptObject(left_project, node.LeftObjectGuid);
                    propertiesChecked.left_object = left.Extender;
                    _leftObjects.Add(left, propertiesChecked);
                }

                if (node.RightObjectGuid != Guid.Empty)
                {
                    var right = new ScriptObject(right_project, node.RightObjectGuid);
                    propertiesChecked.right_object = right.Extender;
                    _rightObjects.Add(right, propertiesChecked);
                }

                BuildTree(node);
            }
        }

        private static ObjectDifferences ToTheirType(DiffState nodeDiffState)
        {
            // The cast keeps the numeric value, so it relies on both enums sharing the same
            // values.
            return (ObjectDifferences) nodeDiffState;
        }

        public IScriptComparedObject get_diff_state(IExtendedObject<IScriptObject> script_object)
        {
            if (script_object == null)
                throw new ArgumentNullException("script_object");

            ScriptComparedObject changes;
            // The left map is searched first; only on a miss is the right map consulted, using its
            // indexer rather than TryGetValue.
            if (_leftObjects.TryGetValue(script_object.BaseObject, out changes))
                return changes;
            changes = _rightObjects[script_object.BaseObject];

            // the object differences do not offer a way to get the diff state for one object only - so
            // the compared object for the requested key is returned, this allows the user to get the
            // links to both sides and also identify the current side
            return changes;
        }

        public IScriptComparedObject this[IExtendedObject<IScriptObject> script_object]
        {
            get { return get_diff_state(script_object); }
        }

        public IEnumerable<IScriptComparedObject> get_changed_objects(
            ObjectDifferences state = ObjectDifferences.Any)
        {
            // With None, the masking test below would only keep records sharing a bit with None;
            // this branch instead returns records whose differences equal None exactly.
            if (state == ObjectDifferences.None)
                return _allChanges.Where(c => c.differences == ObjectDifferences.None);

            // A record is kept if it shares any flag with state; for example, asking for A|B
            // returns a record flagged only A.
            return _allChanges.Where(kvp => (kvp.differences & state) != ObjectDifferences.None);
        }

        public IEnumerable<IScriptComparedObject> this[ObjectDifferences state]
        {
            get { return get_changed_objects(state); }
        }

        /// <summary>
        /// Yields records in the order BuildTree added them.
        /// </summary>
        public IEnumerator<IScriptComparedObject> GetEnumerator()
        {
            return _allChanges.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get { return _allChanges.Count; }
        }

        /// <summary>
        /// Positions follow the depth-first build order of _allChanges.
        /// </summary>
        public IScriptComparedObject this[int index]
        {
            get { return _allChanges[index]; }
        }
    }
}
