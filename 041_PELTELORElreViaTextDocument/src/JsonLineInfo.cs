/*
 * Stores per-line data (end offsets, line ids, line count, gap line and width) as JSON, together
 * with a SHA-256 hash of the text the data was built from. Reading fetches the JSON from an
 * auxiliary file entry of the primary project and accepts it only when its stored hash equals the
 * hash of the supplied text.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;


namespace PELTELOR.ElreVia.TextDocument
{
    public class JsonLineInfo
    {
        public int[] EndOffsets { get; set; }
        public long[] LineIds { get; set; }

        public int LineCount { get; set; }
        public int GapLine { get; set; }
        public int GapWidth { get; set; }

        public string Hash { get; set; }

        /// <summary>
        /// Returns the Base64 form of the SHA-256 digest of the payload's UTF-8 bytes; a null
        /// payload yields an empty string.
        /// </summary>
        internal static string ComputeHash(string payload)
        {
            string hash = string.Empty;
            if (payload != null)
            {
                using (SHA256CryptoServiceProvider sha = new SHA256CryptoServiceProvider())
                {
                    hash = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(payload)));
                }
            }
            return hash;
        }

        internal static bool TryReadingLineInfoFromStorage(string lineInfoStorage, string textBlob, out JsonLineInfo jsonLineinfo)
        {
            jsonLineinfo = null;
            // Without a primary project or a storage name nothing can be looked up, so false is
            // returned with the out value null.
            if (APEnvironment.Engine.Projects.PrimaryProject == null || string.IsNullOrEmpty(lineInfoStorage))
            {
                return false;
            }

            try
            {
                if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(APEnvironment.Engine.Projects.PrimaryProject.Handle, lineInfoStorage))
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(APEnvironment.Engine.Projects.PrimaryProject.Handle, lineInfoStorage, stream);
                        stream.Flush();
                        // The entry is written into the stream first, so the position is reset to
                        // zero before reading.
                        stream.Position = 0;

                        using (StreamReader reader = new StreamReader(stream))
                        {
                            jsonLineinfo = JsonConvert.DeserializeObject<JsonLineInfo>(reader.ReadToEnd());
                            // If the hashes differ, false is returned but jsonLineinfo still holds
                            // the deserialized object, so callers must check the result rather
                            // than the out value.
                            if (jsonLineinfo != null && JsonLineInfo.ComputeHash(textBlob) == jsonLineinfo.Hash)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Exceptions from the lookup, the read or the parse are swallowed and also end here as
            // false.
            return false;
        }
    }
}
