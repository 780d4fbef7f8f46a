/*
 * Imports device descriptions from five kinds of files into the device repository of a started
 * Elrevia profile. Execute collects the file lists, then runs ImportDevicesFromFiles once per
 * format, each call with its own converter factory id. A success flag passed by ref records
 * whether any file failed. For each file, a fresh converter reads the input, each description it
 * yields is copied into a memory stream and imported, and the converter's messages are printed.
 * The command returns 30 if any file was not imported, otherwise 0.
 */
using IpmCli2.Elrevia;
using static IpmCli2.Elrevia.Guids;
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Commands;
using IpmCli2.Commands.Helpers;

namespace IpmCli2.Commands
{
    [CommandNames("importdevices")]
    public class ImportDevices : ICommand
    {
        class ImportDevicesInfo
        {
            public string ProfileName { get; set; }
            public string[] DevDescFiles { get; set; }
            public string[] EdsFiles { get; set; }
            public string[] EthercatFiles { get; set; }
            public string[] ProfibusFiles { get; set; }
            public string[] ProfinetFiles { get; set; }
        }

        public int Execute(CommandLine commandLine)
        {
            var options = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);
            // Starts true and is only ever cleared, so one failed file in any format makes the
            // whole run return 30.
            bool success = true;

            // All five calls run even after a failure, and each one calls ElreviaHelper.Start
            // again.
            ImportDevicesFromFiles(options, options.DevDescFiles, DevDescConvertFactories.NativeDeviceDescriptionConverterFactory, ref success);
            ImportDevicesFromFiles(options, options.EdsFiles, DevDescConvertFactories.EdsDeviceDescriptionConverterFactory, ref success);
            ImportDevicesFromFiles(options, options.EthercatFiles, DevDescConvertFactories.EthercatDeviceDescriptionConverterFactory, ref success);
            ImportDevicesFromFiles(options, options.ProfibusFiles, DevDescConvertFactories.GsdDeviceDescriptionConverterFactory, ref success);
            ImportDevicesFromFiles(options, options.ProfinetFiles, DevDescConvertFactories.GsdmlDeviceDescriptionConverterFactory, ref success);

            if (!success)
                return 30;
            return 0;
        }

        static ImportDevicesInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            ImportDevicesInfo result = new ImportDevicesInfo();
            // The profile is optional, and a null name is passed on to ElreviaHelper.Start.
            result.ProfileName = commandOptions.TryRetrieveOption("profile", "p");
            result.DevDescFiles = FilesListHelper.GetFiles(commandOptions, "devdescfile", "devdesc", "dd");
            result.EdsFiles = FilesListHelper.GetFiles(commandOptions, "edsfile", "eds");
            result.EthercatFiles = FilesListHelper.GetFiles(commandOptions, "ethercatfile", "ethercat", "ecat");
            result.ProfibusFiles = FilesListHelper.GetFiles(commandOptions, "profibusfile", "profibus", "gsd");
            result.ProfinetFiles = FilesListHelper.GetFiles(commandOptions, "profinetfile", "profinet", "gsdml");

            return result;
        }

        /// <summary>
        /// An empty file list still starts the profile and creates the factory; the loop then does
        /// nothing.
        /// </summary>
        static void ImportDevicesFromFiles(ImportDevicesInfo options, IEnumerable<string> filePaths, Guid converterFactoryGuid, ref bool success)
        {
            // Start the elrevia profile
            ElreviaHelper.Start(options.ProfileName);

            // Import devices
            var factory = ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverterFactory>(converterFactoryGuid);
            foreach (var filePath in filePaths)
            {
                Console.WriteLine("Importing {0}", filePath);

                var converter = factory.Create();
                var converterMessages = (converter as IDeviceDescriptionConverterMessages);
                bool imported = false;
                using (var inputStream = File.OpenRead(filePath))
                    if (converter.Import(inputStream, filePath))
                    {
                        int devicesCount = converter.DeviceDescriptionCount;
                        for (int i = 0; i < devicesCount; i++)
                        {
                            using (var stream = new MemoryStream())
                            {
                                converter.GetDeviceDescription(i, stream);
                                // Empty converter output is skipped and leaves imported as it was.
                                if (stream.Length > 0)
                                {
                                    // Rewinds so ImportDevice reads what the converter just wrote
                                    // from its start.
                                    stream.Seek(0L, SeekOrigin.Begin);
                                    // The flag is overwritten for each description, so it ends up
                                    // holding the result of the last non-empty one.
                                    imported = (Elrevia.AP.DeviceRepository as IDeviceRepository4).ImportDevice(stream, null, filePath, false) != null;
                                }
                            }
                        }
                    }

                // Messages are printed whether or not the import worked, but only when the
                // converter implements the messages interface.
                if (converterMessages != null)
                    foreach (var item in converterMessages.Messages)
                        Console.WriteLine(string.Format("    Message: [{0}] {1}", item.Severity, item.Message));

                // This covers both a failed Import call and a file whose descriptions were all
                // empty or not imported.
                if (!imported)
                {
                    Console.WriteLine("ERROR: Device not imported");
                    success = false;
                }
            }
        }
    }
}
