/*
 * Gathers extra files to attach to a crash report. If a path is given, the project file itself is
 * added. A generated text file is also added, listing the active profile, the OS and .NET
 * versions, and the version of each plug-in. Both are appended to a list held by the instance, and
 * the enumeration then yields that list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using Crash;

namespace MasterTool
{
    public class MasterToolExtraFiles : ICrashExtraFiles
    {
        #region ICrashExtraFiles Members

        /// <summary>
        /// As an iterator, this method does its work only when enumeration starts, not when it is
        /// called. The list is kept across calls, so enumerating again adds a second project entry
        /// and a second versions file.
        /// </summary>
        public IEnumerable<CrashExtraFile> GetExtraFiles(string projectPath)
        {
            CreateProjectFile(projectPath);
            CreateVersionsFile();

            foreach (CrashExtraFile file in this.files)
                yield return file;
        }
        #endregion

        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "This is the final exception report. Cann't handle other exception.")]
        public void CreateVersionsFile()
        {
            var compMgr = ComponentManager.Singleton;
            // Declared outside the try so that the finally block can close the writer even when
            // writing fails.
            StreamWriter output = null;

            try
            {

                // GetTempFileName creates an empty file with a unique name, which CreateText then
                // opens for writing.
                string elreviaPath = Path.GetTempFileName();
                output = File.CreateText(elreviaPath);

                output.WriteLine("--------------------------------------------------------------------------------");
                output.WriteLine(" " + compMgr.ActiveProfileName + " Versions File ");
                output.WriteLine(" Created at: {0} ", DateTime.Now.ToLongDateString());
                output.WriteLine("--------------------------------------------------------------------------------");

                output.WriteLine(TabbedOutput("Startup Profile:", compMgr.ActiveProfileName));
                output.WriteLine(TabbedOutput("OS Version:", Environment.OSVersion.ToString()));
                output.WriteLine(TabbedOutput(".NET Version:", Environment.Version.ToString()));

                output.WriteLine("- - - - - - - - - -");
                // An exception for one plug-in is swallowed by the inner catch, so the remaining
                // plug-ins are still listed.
                foreach (Guid plugInGuid in compMgr.PlugInCache.GetPlugInsFast())
                {
                    try
                    {
                        PlugInName plugInName = null;

                        Version version = null;
                        // Get all allowed versions
                        IEnumerable<Version> allowedVersions = compMgr.PlugInCache.GetPlugInVersionsFast(plugInGuid);

                        // With no active profile, the first allowed version is used, or an empty
                        // Version if there is none. With a profile, only plug-ins that have a
                        // constraint and a matching allowed version are written.
                        if (compMgr.ActiveProfile == null)
                        {
                            version = new Version();

                            foreach (var ver in allowedVersions)
                            {
                                version = ver;
                                break;
                            }

                            plugInName = new PlugInName(plugInGuid, version);
                        }
                        else
                        {
                            // Find the version constraint for this plugin
                            VersionConstraint constraint = compMgr.ActiveProfile.GetVersionConstraint(plugInGuid);

                            // If there is no constraint => this plugin is not used in this profile
                            if ((allowedVersions == null) || constraint == null)
                                continue;

                            // Find the matching version which can be for example 1.0.*
                            version = constraint.FindVersionFast(allowedVersions);

                            if (version == null)
                                continue;

                            plugInName = new PlugInName(plugInGuid, version);
                        }

                        var plugInInfo = compMgr.PlugInCache.GetPlugInInformation(plugInName);
                        output.WriteLine(TabbedOutput(plugInInfo.Title, version.ToString()));
                    }
                    catch
                    {
                    }
                }

                // Added only after the whole file is written. If writing throws, the writer is
                // still closed, but the file is not reported and the exception leaves this method.
                files.Add(new CrashExtraFile("Versions.txt", elreviaPath));
            }
            finally
            {
                if (output != null)
                    output.Close();
            }
        }

        public void CreateProjectFile(string projectPath)
        {
            if (!string.IsNullOrEmpty(projectPath))
            {
                // The entry is named after the file-name part of the path, so a path ending in
                // Demo.project is listed as Demo.project.
                files.Add(new CrashExtraFile(Path.GetFileName(projectPath), projectPath));
            }
        }

        /// <summary>
        /// Pads the label with a space and then dots up to 40 characters, then adds a space and the
        /// value. For example, OS Version: is 11 characters, so one space and 28 dots follow it
        /// before the value. A label of 39 or more characters gets no dots.
        /// </summary>
        private static string TabbedOutput(string st1, string st2)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(st1);
            sb.Append(' ');

            while (sb.Length < 40)
                sb.Append('.');

            sb.Append(' ');
            sb.Append(st2);
            return sb.ToString();
        }

        // Files to report
        private List<CrashExtraFile> files = new List<CrashExtraFile>();
    }
}
