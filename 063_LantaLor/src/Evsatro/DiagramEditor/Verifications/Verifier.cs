namespace Evsatro.DiagramEditor.Verifications
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The diagram editor's verifier: it keeps the errors reported and the devices and bands the
    /// library no longer offers.
    /// </summary>
    public class Verifier : IVerifier
    {
        /// <summary>
        /// Gets the errors reported, with the device each is of.
        /// </summary>
        public IList<KeyValuePair<Guid, string>> Errors { get; } = new List<KeyValuePair<Guid, string>>();

        /// <summary>
        /// Gets or sets the project being verified.
        /// </summary>
        public VerifierContext Context { get; set; }

        /// <summary>
        /// Gets the ids of the devices blocked in the library.
        /// </summary>
        public ISet<string> BlockedDevices { get; } = new HashSet<string>();

        /// <summary>
        /// Gets the categories blocked in the library.
        /// </summary>
        public ISet<int> BlockedBands { get; } = new HashSet<int>();

        /// <summary>
        /// Reports an error.
        /// </summary>
        /// <param name="uniqueId">The device unique id.</param>
        /// <param name="message">The message.</param>
        public void NotifyError(Guid uniqueId, string message)
        {
            this.Errors.Add(new KeyValuePair<Guid, string>(uniqueId, message));
        }

        /// <summary>
        /// Frees every device and band.
        /// </summary>
        public void ResetLibraryLayout()
        {
            this.BlockedDevices.Clear();
            this.BlockedBands.Clear();
        }

        /// <summary>
        /// Blocks or frees devices.
        /// </summary>
        /// <param name="deviceIds">The device ids.</param>
        /// <param name="block">True to block.</param>
        public void BlockLibraryDevices(string[] deviceIds, bool block)
        {
            foreach (string deviceId in deviceIds)
            {
                if (block)
                {
                    this.BlockedDevices.Add(deviceId);
                }
                else
                {
                    this.BlockedDevices.Remove(deviceId);
                }
            }
        }

        /// <summary>
        /// Blocks or frees bands.
        /// </summary>
        /// <param name="bands">The categories.</param>
        /// <param name="block">True to block.</param>
        public void BlockLibraryBands(int[] bands, bool block)
        {
            foreach (int band in bands)
            {
                if (block)
                {
                    this.BlockedBands.Add(band);
                }
                else
                {
                    this.BlockedBands.Remove(band);
                }
            }
        }
    }
}
