/*
 * Saves and restores one project's compiled language model as a zipped cache file next to the
 * project, so the model can be loaded instead of rebuilt. Writing puts a header before the model
 * data produced by the caching service: a CRC slot, a checksum over the timestamps of all
 * non-transient objects, the compiler version string and a reserved long. Loading checks the CRC,
 * the checksum and the version, then hands the service the stream positioned after the header. Any
 * failed load deletes the file, and caching is off when forced or when the compiler is older than
 * 3.5.17.0.
 */
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.IO;
using System.IO.Compression;

namespace ELREVIA.ProjectLanguageModelProvider
{
    internal class PreCompileContextCache
    {
        const string CACHEFILE_EXTENSION = "precompilecache";

        public PreCompileContextCache(IProject project, bool forceDisableLanguageModelCache)
        {
            if (project == null)
                throw new ArgumentNullException("project");

            //  bundled compiler projects need to be calculated separately, filename extensions are added to base filename to make this happen
            Project = project;
            ForceDisableLanguageModelCache = forceDisableLanguageModelCache;
            // Example: a project at dir/Plant.project gives the extension ".project", which
            // becomes "_project", so the cache is dir/Plant_project.precompilecache; projects that
            // differ only by extension get separate cache files.
            string compilerProjectExtension = Path.GetExtension(Project.Path);
            compilerProjectExtension = compilerProjectExtension.Replace('.', '_');
            string preCompileContextBase = Path.GetFileNameWithoutExtension(Project.Path) + compilerProjectExtension;
            CacheFileName = Path.ChangeExtension(Path.GetDirectoryName(Project.Path) + Path.DirectorySeparatorChar + preCompileContextBase, CACHEFILE_EXTENSION);
        }
        private string CacheFileName { get; set; } = string.Empty;
        private IProject Project { get; set; }
        private bool ForceDisableLanguageModelCache { get; }

        private bool DisableLanguageModelCache => ForceDisableLanguageModelCache || !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0);

        private bool ExistsCacheFile()
        {
            return AuthFile.Exists(CacheFileName);
        }

        public void RemoveCacheFile()
        {
            if (ExistsCacheFile())
                AuthFile.Delete(CacheFileName);
        }

        private ChunkedMemoryStream LoadCache()
        {
            // Returns null when there is no file or the project does not provide a language model;
            // the caller treats null as a failure and deletes the file.
            if (!ExistsCacheFile() || !Project.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
                return null;
            long projectChecksum = CalculateProjectChecksum(Project.Handle);
            ChunkedMemoryStream stream = ReadCacheFile();
            stream.Position = 0L;
            BinaryReader reader = new BinaryReader(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            // Reads the header in the order WritePreCompileContextCache wrote it: CRC, project
            // checksum, compiler version string, reserved long. Any mismatch throws
            // InvalidDataException.
            long storedCrc32 = reader.ReadInt64();
            if(reader.ReadInt64() != projectChecksum)
                throw new InvalidDataException("Invalid project checksum");
            if (reader.ReadString() != this.CompilerVersion.ToString())
                throw new InvalidDataException("Invalid compilerversion");
            reader.ReadInt64();
            long secondaryPosition = stream.Position;
            stream.Position = 0L;
            // The CRC was computed while its slot was still zero, so the slot is zeroed in memory
            // before recomputing; ToArray covers the whole stream whatever its position.
            writer.Write(0L);
            stream.Position = 0L;
            if (CalculateChecksum(stream) != storedCrc32)
                throw new InvalidDataException("Invalid cache auxiliary");
            stream.Flush();
            // Leaves the stream at the first byte after the header, where the caching service
            // reads the model.
            stream.Position = secondaryPosition;
            return stream;
        }

        public bool LoadPreCompileContextCache()
        {
            if (DisableLanguageModelCache)
                return false;

            if (ExistsCacheFile() == false)
                return false;

            ChunkedMemoryStream stream = null;
            try
            {
                stream = this.LoadCache();
                if (stream != null && this.CachingService.LoadCachedLanguageModel(stream))
                {
                    stream.Flush();
                    stream.Close();
                    return true;
                }
                // A null stream or a model the service refuses ends up in the catch like any
                // exception, so the file is removed and false is returned.
                throw new InvalidDataException();
            }
            catch (Exception)
            {
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
                RemoveCacheFile();
                return false;
            }
        }

        public void WritePreCompileContextCache()
        {
            if (Project == null || !Project.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
                return;
            if (DisableLanguageModelCache == true)
            {
                RemoveCacheFile();
                return;
            }

            APEnvironment.ObjectMgr.FinishLoadProject(Project.Handle);

            try
            {
                using (ChunkedMemoryStream stream = new ChunkedMemoryStream())
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    // Placeholder for the CRC, overwritten below once the whole stream exists; the
                    // second 0L is the reserved long that LoadCache skips.
                    writer.Write(0L);
                    writer.Write(CalculateProjectChecksum(Project.Handle));
                    writer.Write(CompilerVersion.ToString());
                    writer.Write(0L);
                    CachingService.StoreCachedLanguageModel(stream);
                    // CRC over the entire stream with the slot still zero, matching the check in
                    // LoadCache.
                    long crc32 = CalculateChecksum(stream);
                    stream.Position = 0L;
                    writer.Write(crc32);
                    writer.Flush();
                    stream.Flush();
                    stream.Position = 0L;
                    WriteCacheFile(stream);
                }
            }
            catch (Exception)
            {
                // On failure any cache file, old or partly written, is deleted, so a later
                // LoadPreCompileContextCache returns false.
                RemoveCacheFile();
            }
        }

        void WriteCacheFile(ChunkedMemoryStream streamCache)
        {
            // FileMode.Create replaces an existing file, and the archive holds a single entry
            // named after the extension constant.
            using (AuthFileStream zipFileStream = new AuthFileStream(CacheFileName, FileMode.Create))
            {
                using (ZipArchive archive = new ZipArchive(zipFileStream, ZipArchiveMode.Update))
                {
                    ZipArchiveEntry entry = archive.CreateEntry(CACHEFILE_EXTENSION);
                    using (Stream s = entry.Open())
                    {
                        streamCache.CopyTo(s);
                    }
                }
            }

        }


        ChunkedMemoryStream ReadCacheFile()
        {
            using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(CacheFileName))
            {
                // Copies the single entry into memory, so the archive is closed before the header
                // is parsed.
                using (Stream stream = archive.GetEntry(CACHEFILE_EXTENSION).Open())
                {
                    ChunkedMemoryStream cms = new ChunkedMemoryStream();
                    stream.CopyTo(cms);
                    return cms;
                }
            }
        }


        private ILMCachingService CachingService
        {
            get
            {
                return APEnvironment.LMServiceProvider.CachingService;
            }
        }

        private Version CompilerVersion
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionToUse(Project.Handle);
            }
        }

        static long CalculateChecksum(ChunkedMemoryStream cms)
        {
            Crc32 checksumCalculator = new Crc32();
            checksumCalculator.Update(cms.ToArray());
            return checksumCalculator.Value;
        }

        /// <summary>
        /// Calculates a crc32 over all used objects in the application which could change the content
        /// of the language model. Therefore timestamps and guids are used for the crc.
        /// </summary>
        static long CalculateProjectChecksum(int nProjectHandle)
        {
            // Returns 0 when the structure does not implement IProjectStructure8.
            IProjectStructure8 projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle) as IProjectStructure8;

            if (projectStructure == null)
                return 0;

            // Build a flat list of PSNodes
            LStack<IPSNode> workStack = new LStack<IPSNode>(projectStructure.GetNodes());
            LList<IPSNode> listNodes = new LList<IPSNode>();

            while (workStack.Count > 0)
            {
                IPSNode node = workStack.Pop();

                // A transient object is skipped along with its whole subtree, because its children
                // are pushed only after this test.
                if (typeof(ITransientObject).IsAssignableFrom(node.ObjectType))
                    continue;

                listNodes.Add(node);

                foreach (IPSNode child in node.GetNodes())
                {
                    workStack.Push(child);
                }
            }

            // Create 32 Bit Checksum for flat list of PSNodes
            Crc32 checksumCalculator = new Crc32();
            Int64Union work = Int64Union.Empty();

            // sort by guid so that the checksum is independent from adding order in the tree
            listNodes.Sort((n1, n2) => n2.ObjectGuid.CompareTo(n1.ObjectGuid));

            // The sort above orders nodes by GUID in descending order, and writing and loading
            // share this method, so both use the same order. Each node's 64-bit stub timestamp is
            // fed in through the union as two 32-bit halves.
            foreach (IPSNode node in listNodes)
            {
                IMetaObjectStub2 metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, node.ObjectGuid) as IMetaObjectStub2;

                work.m_long = metaObject.TimeStamp;
                checksumCalculator.Update(work.m_int0);
                checksumCalculator.Update(work.m_int1);
            }

            return checksumCalculator.Value;
        }
    }
}
