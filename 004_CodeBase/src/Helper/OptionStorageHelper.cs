namespace CodeBase.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core.Options;
    using CodeBase.Guids;

    /// <summary>
    /// Helper option storage for application.
    /// </summary>
    public class OptionStorageHelper
    {
        /// <summary>Source Download timing key.</summary>
        private const string SourceDownloadTiming = "SourceDownloadTiming";

        /// <summary>Source Download timing key 2.</summary>
        private const string SourceDownloadTiming2 = "SourceDownloadTiming2";

        /// <summary>Source Download content key 2.</summary>
        private const string SourceDownloadContent2 = "SourceDownloadContent2";

        /// <summary>Display values in structured manner key.</summary>
        private const string StructuredDisplay = "StructuredDisplay";

        /// <summary>Ignore outdated dev descs key.</summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Rule not apply.")]
        private const string IGNORE_OUTDATED_DEVDESCS = "IgnoreOutdatedDevdescsInTheFuture";

        /// <summary>Projec handle.</summary>
        private readonly int _projectHandle;

        /// <summary>Device identification.</summary>
        private readonly Guid _deviceId;

        /// <summary>Option keys holder.</summary>
        private readonly OptionsKeysHelper _optionsKeys = new OptionsKeysHelper();

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionStorageHelper"/> class.
        /// </summary>
        /// <param name="projectHandle">Projec handle.</param>
        /// <param name="deviceId">Device identification.</param>
        public OptionStorageHelper(int projectHandle, Guid deviceId)
        {
            this._projectHandle = projectHandle;
            this._deviceId = deviceId;
        }

        /// <summary>
        /// Gets or sets a value indicating whether ignore outdated devdescs in the future.
        /// </summary>
        /// <value>A value indicating whether ignore outdated devdescs in the future.</value>
        public bool IgnoreOutdatedDevdescsInTheFuture
        {
            get
            {
                // A missing value, or one that is not a bool, reads as false, so the cast only
                // runs on a stored bool.
                return this._optionsKeys.SourceDownload.HasValue(IGNORE_OUTDATED_DEVDESCS, typeof(bool)) && (bool)this._optionsKeys.SourceDownload[IGNORE_OUTDATED_DEVDESCS];
            }

            set
            {
                // The value is stored under the project-level source download key, not per device.
                this._optionsKeys.SourceDownload[IGNORE_OUTDATED_DEVDESCS] = value;
            }
        }

        /// <summary>Write default source download values in OptionStorage.</summary>
        public void SetSourceDownloadDefaultValues()
        {
            // Both timing keys are written with the same value, so the two stay in step.
            this._optionsKeys.SourceDownload[SourceDownloadTiming] = 2;
            this._optionsKeys.SourceDownload[SourceDownloadTiming2] = 2;
            // This replaces the whole content list with these four object ids.
            this._optionsKeys.SourceDownload[SourceDownloadContent2] = new Guid[]
            {
                ObjectGuids.LibraryProfilesGuid,
                ObjectGuids.ReferencedLibrariesGuid,
                ObjectGuids.ReferencedDevicesGuid,
                ObjectGuids.DownloadInformationFiles
            };
        }

        /// <summary>Write default monitoring values in OptionStorage.</summary>
        public void SetMonitoringDefaultValues()
        {
            // The monitoring key lives under the user root, so this default affects every project
            // for the current user.
            this._optionsKeys.Monitoring[StructuredDisplay] = false;
        }

        /// <summary>Write values in OptionStorage for source download on demand.</summary>
        public void SetSourceDownloadOnlyDemandValues()
        {
            this._optionsKeys.SourceDownload[SourceDownloadTiming] = 4;
            this._optionsKeys.SourceDownload[SourceDownloadTiming2] = 4;
        }

        /// <summary>Loads the device addresses from the option storage.</summary>
        /// <param name="addresses">The addresses as list.</param>
        /// <param name="selectedIndex">The selected index.</param>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public void LoadAddresses(out string[] addresses, out int selectedIndex)
        {
            // Addresses are stored under the device id's text form, and the selected index under
            // that text followed by "selectedIndex".
            if (this._optionsKeys.ProjectRoot.HasValue(this._deviceId.ToString(), typeof(string[])))
            {
                addresses = this._optionsKeys.ProjectRoot[this._deviceId.ToString()] as string[];
                // The index is read only after the address array is found; a missing or non-int
                // index value throws here.
                selectedIndex = (int)this._optionsKeys.ProjectRoot[this._deviceId.ToString() + "selectedIndex"];
            }
            else
            {
                addresses = new string[] { "0.0.0.0" };
                selectedIndex = 0;
            }
        }

        /// <summary>Helper for handling option keys.</summary>
        private class OptionsKeysHelper
        {
            /// <summary>
            /// The option key for the option: SourceAddresses.
            /// </summary>
            private const string SourceAddressOptionKey = "SourceAddresses";

            /// <summary>
            /// The option key for the option: SourceDownload.
            /// </summary>
            private const string SourceDownloadOptionKey = "{FE9F63D4-9E34-43ce-9322-D46747A00F33}";

            /// <summary>
            /// The option key for the option: Monitoring.
            /// </summary>
            private const string MonitoringOptionKey = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";

            /// <summary>The project option key.</summary>
            private readonly IOptionKey projectRoot = AP.Deps.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SourceAddressOptionKey);

            /// <summary>The source download option key.</summary>
            private readonly IOptionKey sourceDownload = AP.Deps.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SourceDownloadOptionKey);

            /// <summary>The monitoring option key.</summary>
            private readonly IOptionKey monitoring = AP.Deps.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(MonitoringOptionKey);

            /// <summary>Gets the project OPtionKey.</summary>
            public IOptionKey ProjectRoot
            {
                get { return this.projectRoot; }
            }

            /// <summary>Gets the source download OptionKey.</summary>
            public IOptionKey SourceDownload
            {
                get { return this.sourceDownload; }
            }

            /// <summary>Gets the Monitoring OptionKey.</summary>
            public IOptionKey Monitoring
            {
                get { return this.monitoring; }
            }
        }

        /// <summary>
        /// Implements the exportable option interface for importing and exporting settings from and to a file.
        /// </summary>
        private class ExportableOption : IExportableOption
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ExportableOption"/> class.
            /// </summary>
            /// <param name="name">The name of the option.</param>
            /// <param name="root">The root of the option.</param>
            /// <param name="path">The path of the option.</param>
            public ExportableOption(string name, OptionRoot root, IEnumerable<string> path)
            {
                this.Name = name;
                this.Root = root;
                this.Path = path;
            }

            /// <summary>
            /// Gets the name of the option.
            /// </summary>
            /// <value>The name of the option.</value>
            public string Name { get; }

            /// <summary>
            /// Gets the root of the option.
            /// </summary>
            /// <value>The root of the option.</value>
            public OptionRoot Root { get; }

            /// <summary>
            /// Gets the path of the option.
            /// </summary>
            /// <value>The path of the option.</value>
            public IEnumerable<string> Path { get; }
        }
    }
}
