using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Flags specifying different information model objects for an SFC/IEC-SFC object
	/// </summary>
	public enum Flags
	{
        /// <summary>Limitation access flag</summary>
		EnableLimit = 0,
        /// <summary>Initialize flag</summary>
		Init = 1,
        /// <summary>Reset flag</summary>
		Reset,
        /// <summary>Quit error flag</summary>
		QuitError,
        /// <summary>Pause flag</summary>
		Pause,
        /// <summary>Error flag</summary>
		Error,
        /// <summary>Transition flag</summary>
		Trans,
        /// <summary>Error step restricted to debugging</summary>
        ErrorStep,
        /// <summary>Error implementation</summary>
		ErrorPOU, 
        /// <summary>Current step restricted to debugging</summary>
        CurrentStep,
        /// <summary>Tool tip for steps and transitions</summary>
        Tip,
        /// <summary>Tip mode</summary>
        TipMode,
		/// <summary>Maximum number of flags</summary>
		MaxFlags, 
        /// <summary>Error analyzation</summary>
        SFCErrorAnalyzation, 
        /// <summary>Error analyzation table</summary>
        SFCErrorAnalyzationTable,
        /// <summary>Multiple active steps restricted to debugging</summary>
        CurrentSteps,
        /// <summary>Indicates, that implicit meta steps are used</summary>
        MetaSteps
	}

    /// <summary>
    /// This class provides the default implementation for the flag issues
    /// </summary>
    public abstract class FlagsProvider
    {
        /// <summary>
        /// Returns whether this <see cref="FlagsProvider"/> is write-enabled
        /// </summary>
        public abstract bool GetWriteCopy();

        /// <summary>
        /// Number of different situations
        /// </summary>
        public abstract int Count
        {
            // Number of rows the flag tree can show, and the upper bound for the indexer.
            get;
        }

        /// <summary>
        /// One of the answers or null if the index is outside of the currently legal ones
        /// </summary>
        public abstract FlagDefinition this[int idx]
        {
            // Callers such as FlagNode dereference the result without a null check, so only
            // indexes below Count may be used.
            get;
        }

        /// <summary>
        /// Instantiates an empty FlagsProvider
        /// </summary>
        protected FlagsProvider()
        { }
    }
}
