/*
 * Registers two YAML OEM settings files with the builder, in a fixed order, through one shared
 * YAML file loader; a failure while adding either file is swallowed, so the other file is still
 * attempted.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace Hadron.OemSettings
{
	[TypeGuid("{973e84eb-965e-4d45-83aa-477cecb68a9f}")]
    class OEMSettingsLoader : OEMSettings.IOEMSettingsLoader
    {
        #region IOEMSettingsLoader Members
        public void Load(OEMSettings.IOEMSettingsBuilder builder)
        {
            var yamlFileLoader = builder.CreateFileLoader(OEMSettings.FileLoaderType.Yaml);
            Read("./OemSettings/OEM_CommonFeatures-NextoHX.yaml", builder, yamlFileLoader);
            Read("./OemSettings/OEM_WizardFeatures-NextoHX.yaml", builder, yamlFileLoader);
        }

        void Read(string path, OEMSettings.IOEMSettingsBuilder builder, OEMSettings.IFileLoader loader)
        {
            // Any exception AddConfig throws is discarded, so one file that fails does not stop
            // Load from reading the next one.
            try
            {
                builder.AddConfig(path, loader);
            }
            catch (Exception)
            {
                //Nothing;
            }
        }
        #endregion
    }
}
