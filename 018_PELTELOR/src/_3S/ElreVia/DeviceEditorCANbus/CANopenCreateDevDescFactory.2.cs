using System.IO;
using _3S.ElreVia.CanEdsFile;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceIdentification;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.LibraryManagement;
using _3S.ElreVia.FdtCommunicationManager;
using File = System.IO.File;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceEditorCANbus
{
    public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3
    {
        /// <summary>
        /// Returns the per-product temp folder for FDT files. Any failure is swallowed, so callers
        /// may get null or a partially combined path, and the folder may not exist.
        /// </summary>
        private string GetTempDirectory()
        {
            string result = null;

            try
            {
                result = Path.GetTempPath();
                // Keeps this product's temporary files apart from other products that share the
                // system temp path.
                result = Path.Combine(result, APEnvironment.Engine.OEMCustomization.ProductPathComponent);
                result = Path.Combine(result, "FdtTemporaryFiles");
                
                // CreateDirectory also builds any missing parent folders.
                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                }
            }
            catch { }

            return result;
        }
    }
}
