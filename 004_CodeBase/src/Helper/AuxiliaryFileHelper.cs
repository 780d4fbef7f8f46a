using System.IO;
using System.Xml.Linq;
using PELTELOR.ElreVia;

namespace CodeBase.Helper
{
    public static class AuxiliaryFileHelper
    {
        /// <summary>
        /// Gets the XML content from the project auxiliary file with the name fileName.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <returns> The XDocument associated to the project auxiliary file.</returns>
        public static XDocument ReadXDocument(int projectHandle, string fileName)
        {
            using (var xmlStream = ReadStream(projectHandle, fileName))
            {
                // The stream is disposed after loading, so the document holds no reference to it.
                return XDocument.Load(xmlStream);
            }
        }

        /// <summary>
        /// Gets a stream with the data from the project auxiliary file with the name <paramref name="fileName"/>.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <returns> Stream with the data from the project auxiliary file with the name <paramref name="fileName"/>. Seek position is at the beginning.</returns>
        public static Stream ReadStream(int projectHandle, string fileName)
        {
            var xmlStream = new MemoryStream();
            // The entry is written into the memory stream, leaving its position at the end, hence
            // the rewind.
            AP.Deps.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, fileName, xmlStream);
            xmlStream.Seek(0, SeekOrigin.Begin);
            return xmlStream;
        }

        /// <summary>
        /// Saved / adds the XDocument as an auxiliary file to the project configuration with a certain fileName.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="xmlDoc">XDocument to be added.</param>
        public static void WriteXDocument(int projectHandle, string fileName, XDocument xmlDoc)
        {
            // XDocument.Save writes into the temporary stream, which is rewound before being
            // stored.
            WriteStream(projectHandle, fileName, xmlDoc.Save);
        }

        public static void WriteStream(int projectHandle, string fileName, Stream stream)
        {
            AP.Deps.ObjectMgr.PutAuxiliaryFileEntry(projectHandle, fileName, stream);
            // Marks the project dirty so the changed auxiliary file is included on the next save.
            AP.Deps.Engine.Projects.GetProjectByHandle(projectHandle).SetDirty();
        }

        public static void WriteStream(int projectHandle, string fileName, System.Action<Stream> writeToStream)
        {
            using var stream = new MemoryStream();
            writeToStream(stream);
            // Without rewinding to 0 the entry would be read from the end of the stream and be
            // empty.
            WriteStream(projectHandle, fileName, stream, 0);
        }

        private static void WriteStream(int projectHandle, string fileName, Stream stream, long startPosition)
        {
            stream.Seek(startPosition, SeekOrigin.Begin);
            WriteStream(projectHandle, fileName, stream);
        }
    }
}
