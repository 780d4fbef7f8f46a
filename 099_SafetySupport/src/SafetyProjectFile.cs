namespace SafetySupport
{
    using System;
    using System.IO;

    /// <summary>
    /// Represents a safety project file.
    /// </summary>
    /// <remarks>
    /// LastWriteTime is saved to allow dealing with client/server scenarios.
    /// </remarks>
    public class SafetyProjectFile
    {
        #region C'Tors

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyProjectFile"/> class.
        /// </summary>
        /// <param name="safetyProjectFile">The full path and filename of a safety project file.</param>
        public SafetyProjectFile(FileInfo safetyProjectFile)
            : this(safetyProjectFile.FullName, safetyProjectFile.LastWriteTimeUtc)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyProjectFile"/> class.
        /// </summary>
        /// <param name="fullName">Fully qualified name of the file.</param>
        /// <param name="lastWriteTimeUtc">Timestamp when file was last written, in UTC ('universal time coordinated').</param>
        public SafetyProjectFile(String fullName, DateTime lastWriteTimeUtc)
        {
            // No check is made here, so a null or relative name is stored as given; callers
            // compare files by this value.
            this.FullName = fullName;
            // Stored as UTC so the timestamp compares equally regardless of the local time zone of
            // client or server.
            this.LastWriteTimeUtc = lastWriteTimeUtc;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the full path and filename of a safety project file.
        /// </summary>
        public String FullName { get; private set; }

        /// <summary>
        /// Gets the date and time that the current file was last written to.
        /// </summary>
        public DateTime LastWriteTimeUtc { get; private set; }

        #endregion
    }
}
