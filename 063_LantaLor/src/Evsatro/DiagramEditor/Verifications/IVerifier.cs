namespace Evsatro.DiagramEditor.Verifications
{
    using System;

    /// <summary>
    /// What a device's verification reports to: errors, and which devices the library offers.
    /// </summary>
    public interface IVerifier
    {
        /// <summary>
        /// Gets the project being verified.
        /// </summary>
        VerifierContext Context { get; }

        /// <summary>
        /// Reports an error of the device (Guid.Empty: of no device in particular).
        /// </summary>
        /// <param name="uniqueId">The device unique id.</param>
        /// <param name="message">The message.</param>
        void NotifyError(Guid uniqueId, string message);

        /// <summary>
        /// Lets the library offer every device again.
        /// </summary>
        void ResetLibraryLayout();

        /// <summary>
        /// Blocks (or frees) the devices with these ids in the library.
        /// </summary>
        /// <param name="deviceIds">The device ids.</param>
        /// <param name="block">True to block, false to free.</param>
        void BlockLibraryDevices(string[] deviceIds, bool block);

        /// <summary>
        /// Blocks (or frees) the devices of these categories (bands) in the library.
        /// </summary>
        /// <param name="bands">The categories.</param>
        /// <param name="block">True to block, false to free.</param>
        void BlockLibraryBands(int[] bands, bool block);
    }
}
