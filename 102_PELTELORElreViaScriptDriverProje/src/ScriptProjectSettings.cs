/*
 * Exposes one project's source download, define and compiler version settings to scripts. An
 * instance holds only the project handle, and option values live in the static
 * ProjectOptionsHelper. set_sourcedownload writes several of the helper's fields and then calls
 * SaveOptions for this handle, while project_defines reads and writes the helper without saving.
 * Compiler version calls go to APEnvironment.CompilerVersionMgr and do not use ProjectHandle.
 * available_download_content builds fresh category wrappers on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	internal class ScriptProjectSettings : IScriptProjectSettings2
	{
        /// <summary>
        /// Handle of the project whose archive items are counted and whose options SaveOptions
        /// writes; it is fixed at construction.
        /// </summary>
        internal readonly int ProjectHandle;
	    private static readonly Guid GUID_PAC_OPTIONS = new Guid("{9A035D59-E636-4a81-AF5D-B193334740A9}");
        private static readonly Guid GUID_COMPILE_INFO_ARCHIVE = new Guid("{B0B53F83-AF78-49aa-8133-0063F476BD7C}");

        private ScriptProjectSettings(int projectHandle)
		{
            ProjectHandle = projectHandle;
        }

        /// <summary>
        /// This is the only way to build an instance; the handle comes from casting the project to
        /// IScriptTreeObject, so a project without that interface throws InvalidCastException.
        /// </summary>
        internal static ScriptProjectSettings Get(IScriptProject project)
		{
            return new ScriptProjectSettings(((IScriptTreeObject)project).handle);
		}

        public IEnumerable<IScriptProjectArchiveCategory> available_download_content
        {
			get
			{
                // Wraps every archive category with its TypeGuid and drops the GUID_PAC_OPTIONS
                // category. A remaining category is kept only if it is GUID_COMPILE_INFO_ARCHIVE
                // or has at least one archive item in this project.
                return APEnvironment.CreateProjectArchiveCategories()
                    .Select(p => new ScriptProjectArchiveCategory(p, TypeGuidAttribute.FromObject(p).Guid))
                    .Where(spac => spac.guid != GUID_PAC_OPTIONS)
                    .Where(spac => spac.guid == GUID_COMPILE_INFO_ARCHIVE || spac.RawCategory.GetArchiveItemIds(ProjectHandle).Any());
            }
        }

        public void set_sourcedownload(int timing, IEnumerable<IScriptProjectArchiveCategory> content, bool compact, IExtendedObject<IScriptObject> device)
        {
            // timing must be 1 to 5; for example, 0 or 6 throws before any option is changed.
            if (timing <= 0 || timing > 5) throw new ArgumentOutOfRangeException("timing", Resource1.SetSourcedownloadTimingError);
            ProjectOptionsHelper.SourceDownloadTiming2 = timing;

            // A null content leaves the stored content list unchanged. Otherwise, entries whose
            // guid is not among the available categories are dropped, and
            // available_download_content is evaluated again for each entry.
            if (content != null)
                ProjectOptionsHelper.SourceDownloadContent2 = 
                    content
                        .Where(c => available_download_content.Any(ac => ac.guid == c.guid))
                        .Select(p => p.guid)
                        .ToArray();

            ProjectOptionsHelper.SourceDownloadCompact = compact;
            // Without a device, the stored device guid is reset to Guid.Empty.
            ProjectOptionsHelper.SourceDownloadDevice = device != null ? device.BaseObject.guid : Guid.Empty;

            // Persists all of the values assigned above for this project in one call.
            ProjectOptionsHelper.SaveOptions(ProjectHandle);
        }

        public string project_defines
        {
            get
            {
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 20, 0) && 
                    ProjectOptionsHelper.ProjectDefines != string.Empty)
                {
                    ProjectOptionsHelper.ProjectDefines = string.Empty;
                }
                return ProjectOptionsHelper.ProjectDefines;
            }
            set
            {
                // Stores the value with no version check and no SaveOptions call.
                ProjectOptionsHelper.ProjectDefines = value;
            }
        }

        public void set_compilerversion_to_newest()
        {
          var compilerVersion = APEnvironment.CompilerVersionMgr.AvailableCompilerVersions.Aggregate((Version)null, (curMax, curEntry) => curMax == null || curEntry > curMax ? curEntry : curMax);
          APEnvironment.CompilerVersionMgr.SetCompilerVersion(compilerVersion);
        }

        public string get_compilerversion()
        {
          // Returns the string form of the version the manager reports as in use, which need not
          // be the newest available one.
          return APEnvironment.CompilerVersionMgr.CompilerVersionToUse().ToString();
        }

    }
}
