/*
 * Moves the temporary SCD file to the given path. Any existing file there is overwritten, and then
 * the temporary copy is deleted.
 */
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using MMS.Client.SCD;

namespace MMS.Client.SCD
{
    [TypeGuid("{DC647991-1F43-4500-ADC5-F81B5495314B}")]
    public class SCDFactory : ISCDFactory
    {
        public void Create(string newScdFilePath)
        {
            var temporarySCDFile = AP.Deps.SCDProvider.GetTemporaryScdFile();

            File.Copy(temporarySCDFile, newScdFilePath, true);
            File.Delete(temporarySCDFile);
        }
    }
}
