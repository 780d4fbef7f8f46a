/*
 * Gathers plugin update checks into counts and a list: PluginsCheckUpdateAccumulative collects the
 * outcome of each PluginCheckUpdateStatus, and CreateResult exposes them as a
 * PluginsCheckUpdateResult.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IpmCli2.Elrevia;
using System;

namespace IpmCli2.Commands.Shared
{
    /// <summary>
    /// Each mutator returns this, so the object can serve directly as both the seed and the result
    /// of Aggregate.
    /// </summary>
    class PluginsCheckUpdateAccumulative
    {
        private readonly List<PluginInformation> pluginsToUpdate = new List<PluginInformation>();
        private int skippedCount, failureCount;

        public PluginsCheckUpdateAccumulative IncSkippedCounter()
        {
            ++skippedCount;
            return this;
        }

        public PluginsCheckUpdateAccumulative IncFailureCounter()
        {
            ++failureCount;
            return this;
        }

        public PluginsCheckUpdateAccumulative AddPluginToUpdate(PluginInformation pluginInfo)
        {
            pluginsToUpdate.Add(pluginInfo);
            return this;
        }

        public PluginsCheckUpdateResult CreateResult()
        {
            return new PluginsCheckUpdateResult(pluginsToUpdate, skippedCount, failureCount);
        }
    }

    class PluginsCheckUpdateResult
    {
        private readonly ReadOnlyCollection<PluginInformation> pluginsToUpdate;

        public PluginsCheckUpdateResult(IList<PluginInformation> pluginsToUpdate, int skippedCount, int failureCount)
        {
            // ReadOnlyCollection wraps the accumulator's list rather than copying it, so plugins
            // added to the accumulator later also appear here.
            this.pluginsToUpdate = new ReadOnlyCollection<PluginInformation>(pluginsToUpdate);
            SkippedCount = skippedCount;
            FailureCount = failureCount;
        }

        public int SkippedCount { get; private set; }

        public int FailureCount { get; private set; }

        public IList<PluginInformation> PluginsToUpdate
        {
            get { return pluginsToUpdate; }
        }
    }

    class PluginCheckUpdateStatus
    {
        public PluginCheckUpdateStatus(string sourcePath, PluginInformation info, string skipReason)
        {
            // Empty paths are rejected with ArgumentNullException, as null ones are.
            if (string.IsNullOrEmpty(sourcePath))
                throw new ArgumentNullException("sourcePath");

            SourcePath = sourcePath;
            SkipReason = skipReason;
            Info = info;
        }

        public string SourcePath { get; }

        public PluginInformation Info { get; }

        public string SkipReason { get; }

        /// <summary>
        /// A null Info marks failure even when a skip reason is set, and callers test IsFail first.
        /// </summary>
        public bool IsFail => Info == null;

        /// <summary>
        /// Null and empty reasons both mean no skip.
        /// </summary>
        public bool IsSkip => !string.IsNullOrEmpty(SkipReason);

        public bool NeedUpdate => !IsFail && !IsSkip;
    }
}
