/*
 * Answers whether an object is excluded from build, either by its own build property or by one on
 * an ancestor in the project structure, and caches each answer per object and project handle. The
 * whole cache is dropped on any project-structure change and on every primary-project switch; the
 * switch also subscribes to the new project's structure. Init subscribes to project closing, so
 * the structure handler is removed when the primary project closes. Callers use
 * IsExcludedFromBuild, which reads the cache and computes the answer on a miss.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// Prevent from heavy recalculation, caches excludeFromBuildResult
    /// </summary>
    public static class ExcludeFromBuildProjectStructure
    {
        private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");
        /// <summary>
        /// Maps object and project to (excluded, inherited), the two results of
        /// IsExcludedFromBuild_Internal.
        /// </summary>
        private static readonly LDictionary<ObjectIdentification, Tuple<bool, bool>> s_ExcludedFromBuild = new LDictionary<ObjectIdentification, Tuple<bool, bool>>();

        static internal void Init()
        {
            APEnvironment.ObjectMgr.ProjectClosing += OnProjectClosing;
        }

        public static void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
                APEnvironment.ObjectMgr.GetProjectStructure(e.ProjectHandle).Changed -= OnProjectStructureChanged;
        }

        public static void OnPrimaryProjectSwitched(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
        {
            s_ExcludedFromBuild.Clear();
            if (newProject != null)
                APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle).Changed += OnProjectStructureChanged;
        }

        private static void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            s_ExcludedFromBuild.Clear();
        }

        /// <summary>
        /// On a cache hit, returns true with both outputs taken from the stored tuple; on a miss,
        /// returns false with both outputs false.
        /// </summary>
        private static bool GetExcludeFromBuildInfoCachedResult(out bool check, out bool inherited, Guid guidObject, int ProjectHandle)
        {
            var obj = new ObjectIdentification(guidObject, ProjectHandle);
            check = false;
            inherited = false;
            bool result = false;

            if (s_ExcludedFromBuild.ContainsKey(obj) == true)
            {
                check = s_ExcludedFromBuild[obj].Item1;
                inherited = s_ExcludedFromBuild[obj].Item2;
                result = true;
            }

            return result;
        }

        private static void CacheExcludeFromBuildInfo(bool check, bool inherited, Guid guidObject, int ProjectHandle)
        {
            var obj = new ObjectIdentification(guidObject, ProjectHandle);
            // Add throws on a key that is already present, so this runs only after a miss.
            s_ExcludedFromBuild.Add(obj, new Tuple<bool, bool>(check, inherited));
        }

        public static bool IsExcludedFromBuild(int projectHandle,  Guid objectGuid, out bool inherited)
        {
            bool check = false;
            inherited = false;

            if (GetExcludeFromBuildInfoCachedResult(out check, out inherited, objectGuid, projectHandle) == false)
            {
                // Negative answers are cached too, including those for objects that do not exist.
                check = IsExcludedFromBuild_Internal(projectHandle, objectGuid, out inherited);
                CacheExcludeFromBuildInfo(check, inherited, objectGuid, projectHandle);
            }

            return check;
        }

        private static bool IsExcludedFromBuild_Internal(int projectHandle, Guid objectGuid, out bool inherited)
        {
            inherited = false;

            if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
                return false;

            IProjectStructure projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);
            if (projectStructure != null)
            {
                // Walks from the object up through its parents, and inherited becomes true after
                // the first step, so a hit on any ancestor reports it as inherited. Example: the
                // object itself is not excluded but its parent folder is, so the second iteration
                // returns true with inherited true.
                IPSNode node = projectStructure.FindNode(objectGuid, true);
                while (node != null)
                {
                    IBuildProperty buildProperty = APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid).GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
                    // With IBuildProperty3 only the node's local flag counts, since the loop
                    // visits the ancestors itself; other IBuildProperty versions use
                    // ExcludeFromBuild.
                    if (buildProperty is IBuildProperty3)
                    {
                        if (((IBuildProperty3)buildProperty).ExcludeFromBuildLocal)
                            return true;
                    }
                    else if (buildProperty != null && buildProperty.ExcludeFromBuild)
                    {
                        return true;
                    }
                    node = node.ParentNode;
                    inherited = true;
                }
            }
            else
            {
                // Without a project structure only the object's own property is checked, so
                // inherited stays false.
                IBuildProperty buildProperty = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid).GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
                if (buildProperty is IBuildProperty3)
                {
                    if (((IBuildProperty3)buildProperty).ExcludeFromBuildLocal)
                        return true;
                }
                else if (buildProperty != null && buildProperty.ExcludeFromBuild)
                {
                    return true;
                }
            }
            // Reached when no node was excluded; inherited is reset because the loop may have set
            // it.
            inherited = false;
            return false;
        }
    }
}
