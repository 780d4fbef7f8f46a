/*
 * Embeds an SCD file into the active application as a zipped external file. It zips the file into
 * a new temp directory under a new Guid name, then records the zip's MD5 hash and that Guid as the
 * SCD name parameter. It adds an external file object that points at the zip. A thread-pool thread
 * deletes the temp directory afterwards, and SCL information is refreshed last.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using CodeObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ExternalFileObject;
using MMS.Client.SCD;

namespace MMS.Client.SCD
{
    [TypeGuid("{CA088413-5F17-4D7E-9813-ACDC768B761B}")]
    public class SCDExternalFileFactory : ISCDExternalFileFactory
    {
        public void Create(IMetaObjectStub mmsClientStub, string scdFilePath)
        {
            string scdTempPath = CreateTempDirectory();
            // The same Guid names the zip and is stored as the SCD name parameter, which ties the
            // embedded file to the client.
            string name = Guid.NewGuid().ToString();
            string scdTempFilePath = Path.Combine(scdTempPath, name + ".zip");

            try { 
                CreateZipFile(scdFilePath, scdTempFilePath);
                AP.Deps.MMSClientService.SaveMD5Hash(mmsClientStub, scdTempFilePath);
                AP.Deps.MMSClientService.SaveScdNameParameter(mmsClientStub, name);
                CreateAddExternalFile(scdFilePath, scdTempFilePath);
            }
            finally
            {
                // Deletion is queued even when a step above throws, runs in the background, and
                // ignores IO and access errors. A locked directory is left behind instead of
                // making the call fail.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { Directory.Delete(scdTempPath, true); }
                    catch (IOException) { }
                    catch (UnauthorizedAccessException) { }
                });
            }

            AP.Deps.SCLProvider.UpdateSclInformationFrom(mmsClientStub);
        }

        private string CreateTempDirectory()
        {
            string scdTempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString().Trim(new char[] { '{', '}' }));
            Directory.CreateDirectory(scdTempPath);
            return scdTempPath;
        }

        private void CreateZipFile(string scdFilePath, string scdTempFilePath)
        {
            using (FileStream fileStream = new FileStream(scdTempFilePath, FileMode.Create))
            using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Create))
            {
                // The entry keeps the source file's name, so unzipping gives back, for example,
                // Substation.scd.
                ZipArchiveEntry zip = archive.CreateEntry(Path.GetFileName(scdFilePath));
                using (FileStream scdStream = File.OpenRead(scdFilePath))
                using (Stream zipStream = zip.Open())
                    scdStream.CopyTo(zipStream);
            }
        }

        private void CreateAddExternalFile(string currentScdFilePath, string scdTempFilePath)
        {
            IPSNode nodeToAdd = Finder.GetActiveApplication(AP.Deps.Engine.Projects.PrimaryProject).ToPSNode();
            IExternalFileObject3 externalFileObject = AP.Deps.TryCreateExternalFileObject();

            externalFileObject.Initialize(scdTempFilePath, ReferenceMode.Embedded, AutoUpdateMode.Manual);
            nodeToAdd.AddNode(Guid.NewGuid(), (IObject)externalFileObject, Path.GetFileName(currentScdFilePath), -1);
        }
    }
}
