using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.OptionStorage
{
    /// <summary>
    /// Represents a OptionKeys stored with ELREVIA OptionStorage serialization.
    /// </summary>
    [TypeGuid("{741E6CF1-7455-40C3-A42F-188435048D90}")]
    [StorageVersion("3.5.11.0")]
    public class ExportedOptions : GenericObject2
    {
        /// <summary>
        /// Deep duplication copies the exported keys, so a copy does not share option trees with
        /// this object.
        /// </summary>
        [DefaultSerialization("UserOptions")]
        [StorageVersion("3.5.11.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        List<ExportedOption> _userOptions = new List<ExportedOption>();

        [DefaultSerialization("MachineOptions")]
        [StorageVersion("3.5.11.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        List<ExportedOption> _machineOptions = new List<ExportedOption>();

        /// <summary>
        /// Creates new instance of ExportedOptions.
        /// </summary>
        public ExportedOptions() { }

        /// <summary>
        /// Adds a <see cref="OptionKey"/> to the exported options.
        /// </summary>
        /// <param name="path">Path of the <see cref="OptionKey"/>.</param>
        /// <param name="option">Option key to be exported.</param>
        public void AddUserOption(IEnumerable<string> path, IOptionKey option)
        {
            // The path is copied into an array at once, so later changes to the caller's sequence
            // do not affect the export.
            _userOptions.Add(new ExportedOption(path, option));
        }

        /// <summary>
        /// Adds a <see cref="OptionKey"/> to the exported options.
        /// </summary>
        /// <param name="path">Path of the <see cref="OptionKey"/>.</param>
        /// <param name="option">Option key to be exported.</param>
        public void AddMachineOption(IEnumerable<string> path, IOptionKey option)
        {
            _machineOptions.Add(new ExportedOption(path, option));
        }

        /// <summary>
        /// Returns a list of the exported folders and OptionKeys.
        /// </summary>
        public IEnumerable<ExportedOption> UserOptions
        {
            get { return _userOptions; }
        }

        /// <summary>
        /// Returns a list of the exported folders and OptionKeys.
        /// </summary>
        public IEnumerable<ExportedOption> MachineOptions
        {
            get { return _machineOptions; }
        }
    }

    /// <summary>
    /// Represents a exported option in the path with the folder names.
    /// </summary>
    [TypeGuid("{250C2C82-916A-438C-89C6-5EBADDBA11A8}")]
    [StorageVersion("3.5.11.0")]
    public class ExportedOption : GenericObject2
    {
        /// <summary>
        /// Creates new instance of ExportedOption.
        /// </summary>
        public ExportedOption()
        {
            // Parameterless constructor used when reading back; Path and Option are set afterwards
            // through the internal setters.
            _path = null;
            _option = null;
        }

        /// <summary>
        ///Creates new instance of ExportedOption with the specified path and option.
        /// </summary>
        /// <param name="path">Path of the <see cref="OptionKey"/>.</param>
        /// <param name="option">Option key to be exported.</param>
        public ExportedOption(IEnumerable<string> path, IOptionKey option)
        {
            // Throws if path is null; an empty path gives an empty array.
            _path = path.ToArray();
            _option = option;
        }

        string[] _path;

        IOptionKey _option;

        /// <summary>
        /// Returns path of the <see cref="OptionKey"/>.
        /// </summary>
        [DefaultSerialization("Path")]
        [StorageVersion("3.5.11.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string[] Path
        {
            get { return _path; }
            internal set { _path = value; }
        }

        /// <summary>
        /// Returns the option key.
        /// </summary>
        [DefaultSerialization("Option")]
        [StorageVersion("3.5.11.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public IOptionKey Option
        {
            get { return _option; }
            internal set { _option = value; }
        }
    }
}
