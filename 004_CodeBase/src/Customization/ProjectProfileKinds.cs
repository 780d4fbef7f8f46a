using System;

namespace CodeBase.Customization
{
    /// <summary>
    /// Specifies the profiles that can be used in a Project.
    /// </summary>
    [Flags]
    public enum ProjectProfileKinds
    {
        /// <summary>
        /// No Profile.
        /// </summary>
        None = 0,

        /// <summary>
        /// Profile with a small set of functionalities and objects, used for simple OEM applications.
        /// </summary>
        FastProfile = 0x1,

        /// <summary>
        /// FastProfile without stuffs on <see cref="OemWizardHelper"/> to support MMP
        /// </summary>
        FastXtormProfile = 0x2,

        /// <summary>
        /// Profile with several functionalities and objects.
        /// </summary>
        ProcessProfile = 0x4,

        /// <summary>
        /// Any profile for an application: Fast, FastXtorm or Process.
        /// </summary>
        Application = FastProfile | FastXtormProfile | ProcessProfile,
    }
}
