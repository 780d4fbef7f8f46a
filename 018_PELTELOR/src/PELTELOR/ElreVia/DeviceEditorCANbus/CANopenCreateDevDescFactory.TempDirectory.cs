/*
 * Works out the FdtTemporaryFiles folder under the system temp path and the OEM product path
 * component, creating it if needed.
 */
using System.IO;
using PELTELOR.ElreVia.CanEdsFile;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.FdtCommunicationManager;
using File = System.IO.File;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3
    {
        private string GetTempDirectory()
        {
            string result = null;

            try
            {
                result = Path.GetTempPath();
                // Makes the path <temp>\<product component>\FdtTemporaryFiles.
                result = Path.Combine(result, APEnvironment.Engine.OEMCustomization.ProductPathComponent);
                result = Path.Combine(result, "FdtTemporaryFiles");
                
                if (!Directory.Exists(result))
                {
                    // CreateDirectory also creates a missing product component folder.
                    Directory.CreateDirectory(result);
                }
            }
            catch { }

            // Any exception is swallowed, so the result may be null or a folder never created.
            return result;
        }
    }
}
