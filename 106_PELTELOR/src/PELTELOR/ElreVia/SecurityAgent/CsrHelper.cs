using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.SecurityAgent.UI;
using System.Linq;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// Class for basic operation
    /// creating a Certificate Signing Request (CSR) file, uploading it from target to host.
    /// This class can be reused somewhere.
    /// </summary>
    internal class CsrHelper
    {
        /// <summary>
        /// Set from outside; upload counts as prepared only when this is set and CSR settings have
        /// been chosen.
        /// </summary>
        internal bool UploadButtonEnabled { get; set; }
        internal bool UploadPrepared
        {
            get
            {
                return UploadButtonEnabled && _latestSettings != null;
            }
        }

        /// <summary>
        /// Token for SharedConnect/SharedDisconnect, so CleanUp releases only this helper's share
        /// of the connection.
        /// </summary>
        readonly object _connectionObject = new object();
        readonly IOnlineDevice9 _onlineDevice = null;
        IProgressCallback _progressCallback = null;
        /// <summary>
        /// Null until TryCreateCsrSettings succeeds; the device steps fail and clean up while it is
        /// null.
        /// </summary>
        CsrCreationSettings _latestSettings = null;

        /// <summary>
        /// Basic constructor
        /// </summary>
        /// <param name="onlineDevice">The online device on which all operations are executed.</param>
        internal CsrHelper(IOnlineDevice9 onlineDevice)
        {
            _onlineDevice = onlineDevice;
        }

        /// <summary>
        /// Try connection to target and initializing of service.
        /// All operations are executed in transaction(connection) stage.
        /// </summary>
        /// <returns>true if connection report you about successful connection, otherwise false.</returns>
        internal bool TryInit()
        {
            try
            {
                if (!_onlineDevice.IsConnected)
                {
                    _onlineDevice.SharedConnect(_connectionObject);
                }
                // Reuses an existing progress operation, so repeated calls do not open a second
                // one.
                if (null == _progressCallback)
                {
                    _progressCallback = APEnvironment.Engine.StartLengthyOperation();
                    _progressCallback.Abortable = true;
                }
            }
            catch
            {
                CleanUp();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Initialize the settings that will be used to create the csr files on the plc (using TryCreateCsrOnDevice).
        /// </summary>
        /// <param name="applist">The list of available apps (component ID + component name in plc devicetree).</param>
        /// <returns>True if operation was successful (but the settings might still be empty, if the user does not start one). Otherwise false.</returns>
        internal bool TryCreateCsrSettings(SortedDictionary<string, string> applist)
        {
            var dialog = new CreateCsrForm(applist);
            var dialogresult = dialog.ShowDialog(APEnvironment.FrameForm);
            if (DialogResult.Cancel == dialogresult)
            {
                CleanUp();
                return false;
            }

            var componentIdsForCreateCsr = new List<string>();    // by default
            // An empty component id from the dialog means all listed apps, so every key of applist
            // is expected as a CSR.
            if(string.IsNullOrEmpty(dialog.CsrComponentId))
            {
                componentIdsForCreateCsr.AddRange(applist.Keys);
            }
            else
            {
                componentIdsForCreateCsr.Add(dialog.CsrComponentId);
            }

            _latestSettings = new CsrCreationSettings(dialog.CsrComponentId, dialog.CsrEncoding, componentIdsForCreateCsr);
            return true;
        }

        /// <summary>
        /// Read all expected(csr) filenames on device in folder "cert/export". An added component
        /// is an expected csr file, if the file has ".csr" extension,
        /// has the number (= csr id ) at the start and  the id is contained in the given csr settings as part of the list
        /// with the csr ids to create.
        /// The crc check sums are read for all expected files and stored in the the current csr settings.
        /// </summary>
        /// <returns>true if the operation is successful, otherwise false.</returns>
        internal bool TryGetInfoOfExistingCsrFiles()
        {
            if(_latestSettings == null)
            {
                CleanUp();
                return false;
            }

            // Progress is used here without a null check, so TryInit must have run first.
            _progressCallback.NextTask(Resources.Csr_TaskGetExistingCrcs, 1, null);

            IDirInfo[] dirInfo;
            if(!TryGetRtsExportFolderInfo(out dirInfo))
            {
                CleanUp();
                return false;
            }

            // Only the CRC map is cleared; timestamps are overwritten per id.
            _latestSettings.ComponentIdToExistingCrcs.Clear();
            try
            {
                foreach(var file in dirInfo)
                {
                    var filename = file.Name;
                    if (IsExpectedCsrFile(filename, out string id))
                    {
                        if (!TryGetCrc(Path.Combine("cert/export/", filename), out uint crcValue))
                        {
                            CleanUp();
                            return false;
                        }
                        _latestSettings.ComponentIdToExistingCrcs[id] = crcValue;
                        _latestSettings.ComponentIdToExistingTimestamps[id] = file.LastModification;
                    }
                }
            }
            catch
            {
                CleanUp();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get the foldermeta information of folder "cert/export/" in device file system.
        /// </summary>
        /// <param name="dirInfo">[out] Array of IDirInfo objects</param>
        bool TryGetRtsExportFolderInfo(out IDirInfo[] dirInfo)
        {
            dirInfo = new IDirInfo[] { };
            bool succeeded = false;
            try
            {
                if (!(_onlineDevice.CreateDirFunctionService() is IDirectoryFunctionService4 dirService))
                {
                    return false;
                }

                var result = dirService.BeginGetDirectoryInfos(null, null, "cert/export/", true);
                while (!result.AsyncWaitHandle.WaitOne(10))
                {
                    if (_progressCallback.Aborting)
                    {
                        dirService.CancelGetDirectoryInfo(result);
                        return false;
                    }
                    Application.DoEvents();
                }
                dirInfo = dirService.EndGetDirectoryInfo(result);
                succeeded = true;
                return true;
            }
            catch
            {
            }
            finally
            {
                // A failed listing ends the connection. A successful call on an empty folder
                // returns true and keeps the connection.
                if (!succeeded) // avoid NPEs with restricted access to certificate config files. (Hint: Only causes extra error messages for users)
                {
                    CleanUp();
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if the filename has the desired form, and extracts the component id as a string, if contained in the filename.
        /// </summary>
        /// <param name="filename">filename to check</param>
        /// <param name="componentIdString"> [out] string with the component id embedded in the file name</param>
        /// <returns>true if filename has the desired form and componentId is listed in the currently set csr settings, otherwise false.</returns>
        bool IsExpectedCsrFile(string filename, out string componentIdString)
        {
            componentIdString = string.Empty;

            if (!filename.EndsWith(".csr"))
            {
                return false;
            }

            // use component id as file name prefix
            componentIdString = new string(filename.TakeWhile(char.IsDigit).ToArray()).Trim();

            if (string.IsNullOrEmpty(componentIdString) || !_latestSettings.ComponentIdsOfCreatedCsrs.Contains(componentIdString))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Try to get the crc check sum of the file filename on the device.
        /// </summary>
        /// <param name="filename">Name of the file to read. Name has to contain full path (relative to root folder of device file system).</param>
        /// <param name="crc">The crc check sum of file.</param>
        /// <returns>true if operation is successful and crc check sum is available, otherwise false.</returns>
        bool TryGetCrc(string filename, out uint crc)
        {
            crc = 0;
            try
            {

                if (!(_onlineDevice.CreateDirFunctionService() is IDirectoryFunctionService4 dirService))
                {
                    CleanUp();
                    return false;
                }
                IAsyncResult result;
                result = dirService.BeginGetFileContentInfo(null, null, filename);
                while (!result.AsyncWaitHandle.WaitOne(10))
                {
                    if (_progressCallback.Aborting)
                    {
                        crc = 0;
                        return false;
                    }
                    Application.DoEvents();
                }
                IFileContentResult fileResult = dirService.EndGetFileContentInfo(result);

                crc = fileResult.CRCCheckSum;
                return true;
            }
            catch
            {
            }
            CleanUp();
            return false;

        }

        /// <summary>
        /// Get a sorted list of all available apps on device whose certificates can be extended.
        /// </summary>
        /// <returns>Sorted dictionary with the apps available on device as entries:
        ///  - key = component id (as string)
        ///  - value = component name (encoded in json like in device tree)
        /// Attention: An empty list may be result of an error or may be the result when there are no apps available for which a certificate can be created.
        /// </returns>
        internal SortedDictionary<string, string> GetAppList()
        {
            var answer = new SortedDictionary<string, string>();
            _progressCallback.NextTask(Resources.Csr_TaskGetApplist, 1, string.Empty);

            if (!TryExecuteShellCommand("cert-getapplist", out string cmdAnswer))
            {
                CleanUp();
            }
            else
            {
                answer = ParseCertAppListAnswer(cmdAnswer);
            }
            return answer;
        }

        SortedDictionary<string, string> ParseCertAppListAnswer(string answer)
        {
            var dict = new SortedDictionary<string, string>();
            if (string.IsNullOrEmpty(answer))
            {
                return dict;
            }

            // sample answer
            //  0   V3S.Elrevia.Visualization
            //  5   Application
            //  @OK

            const string rn = "\r\n";
            var lines = answer.Split(new[] { rn }, System.StringSplitOptions.RemoveEmptyEntries);    // first line is command, last line is error code, lines in between component id + component name
            foreach (var line in lines)
            {
                const char sep = '\t';
                var lineparts = line.Split(sep);
                // lineparts[0] is never empty here, because empty lines were removed and a line
                // starting with a tab yields an empty first part only; that case would throw.
                if (2 <= lineparts.Length && char.IsDigit(lineparts[0][0]))
                {
                    var id = lineparts[0];
                    var name = lineparts[1];
                    dict[id] = name;
                }
            }
            return dict;
        }

        /// <summary>
        /// Create one csr file for each requested component id (as given in the current csr settings) in device subfolder cert/export.
        /// A csr file is created only if device has no file with same name in folder cert/export.
        /// </summary>
        /// <returns>True if command is executed on target (no matter whether any csr file is created), otherwise false.</returns>
        internal bool TryCreateCsrOnDevice()
        {
            if(_latestSettings == null)
            {
                CleanUp();
                return false;
            }

            _progressCallback.NextTask(Resources.Csr_TaskCreateCsr, 1, string.Empty);

            // Example: id "5" and encoding "pem" give "cert-createcsr 5 encoding=pem".
            string rtsCommand = "cert-createcsr" + " " +
                _latestSettings.ComponentIdsAsArguments + " " +
                "encoding=" +
                _latestSettings.CsrEncoding;

            if (!TryExecuteShellCommand(rtsCommand, out string message))
            {
                CleanUp();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create a list with file paths ('/' as separator) for csr rts files to upload from target.
        /// Version 1.3.1.0: Filters only the file relevant for current operations.
        /// </summary>
        /// <returns>List with file paths ('/' as separator) for csr rts files to upload from target.</returns>
        internal List<string> CollectCsrRtsFilePaths()
        {
            var uploadFilenames = new List<string>();
            if (_latestSettings == null)
            {
                CleanUp();
                return uploadFilenames;
            }

            _progressCallback.NextTask(Resources.Csr_TaskUploadCollectFilenames, 1, null);

            try
            {
                IDirInfo[] rtsFileInfo;

                if (!TryGetRtsExportFolderInfo(out rtsFileInfo))
                {
                    return uploadFilenames;
                }

                var csrFiles = from file in rtsFileInfo where IsCsrFileOkayForUpload(file) select file;
                foreach (var csrfile in csrFiles)
                {
                    // Path.Combine keeps the '/' prefix and adds only the file name, giving for
                    // example "cert/export/5_app.csr".
                    uploadFilenames.Add(Path.Combine("cert/export/", csrfile.Name)); // build absolute path
                }
            }
            catch
            {
            }
            finally
            {
                if(uploadFilenames.Count != _latestSettings.ComponentIdsOfCreatedCsrs.Count)
                {
                    uploadFilenames.Clear();
                    CleanUp();
                }
            }
            return uploadFilenames;
        }

        /// <summary>
        /// Check if the given csr file was created successfully. Doesn't check all possible causes for failure.
        /// But it's a relevant check.
        /// </summary>
        /// <param name="file">File as IDirInfo object to check.</param>
        /// <returns>True if file is a new csr file for current operation. Otherwise false.</returns>
        bool IsCsrFileOkayForUpload(IDirInfo file)
        {
            string filename = file.Name;

            if (!IsExpectedCsrFile(filename, out string componentIdString))
            {
                return false;
            }

            if (!TryGetCrc(Path.Combine("cert/export/", file.Name), out uint crc))
            {
                return false;
            }

            // check if file exist and crc are equal. Then this file is not related for this current operation.
            bool isInCurrentSettings = _latestSettings.ComponentIdToExistingCrcs.ContainsKey(componentIdString) && _latestSettings.ComponentIdToExistingCrcs[componentIdString] == crc;

            // additional check for crc -> alternative check: Check date time
            bool older = !(_latestSettings.ComponentIdToExistingTimestamps.ContainsKey(componentIdString) && file.LastModification <= _latestSettings.ComponentIdToExistingTimestamps[componentIdString]);

            // if file differs from the old file or is newer than the old file (or there is no old file) then this is a valid new csr file.
            return !isInCurrentSettings || older;
        }

        /// <summary>
        /// Download the given list of csr file paths.
        /// </summary>
        /// <param name="csrRtsFilepaths">List of csr file paths (#/#) to download.</param>
        /// <param name="hostpath">Destination (host) folder path for all downloaded csr files.</param>
        /// <param name="successFiles">List of all files which are uploaded successfully from target. [out]</param>
        internal bool TryUploadCsr(List<string> csrRtsFilepaths, string hostpath, out List<string> successFiles)
        {
            successFiles = new List<string>();
            IFileUpload3 fileUpload = null;
            AuthFileStream targetStream = null;

            _progressCallback.NextTask(Resources.Csr_TaskUpload, csrRtsFilepaths.Count, "");

            foreach (var csrRtsFilepath in csrRtsFilepaths)
            {
                try
                {
                    _progressCallback.TaskProgress(csrRtsFilepath, 1);
                    targetStream = new AuthFileStream(Path.Combine(hostpath, Path.GetFileName(csrRtsFilepath)), FileMode.Create);
                    fileUpload = _onlineDevice.CreateFileUpload(targetStream, csrRtsFilepath) as IFileUpload3;

                    IAsyncResult asyncResult;
                    asyncResult = fileUpload.BeginUpload(true, null, null);
                    UploadProgress progress;
                    long max, pos, lastPos = 0;

                    while (!asyncResult.AsyncWaitHandle.WaitOne(10, false))
                    {
                        fileUpload.GetProgress(asyncResult, out progress, out pos, out max);
                        if (progress == UploadProgress.Downloading)
                        {
                            // Reports the bytes received since the last poll, not the running
                            // total.
                            _progressCallback.TaskProgress(string.Format(Resources.Csr_TaskUploadProgressMessage, (int)(pos - lastPos)), 0);
                            lastPos = pos;
                        }

                        if (_progressCallback.Aborting)
                        {
                            fileUpload.CancelUpload(asyncResult);
                            CleanUp();
                            return false;
                        }
                        Application.DoEvents();
                    }
                    fileUpload.EndUpload(asyncResult);
                    successFiles.Add(Path.GetFileName(csrRtsFilepath));
                }
                catch
                {
                    CleanUp();
                    return false;
                }
                finally
                {
                    // The stream is closed on success, failure and abort alike, so a partly
                    // written host file is not left open.
                    if (null != targetStream)
                    {
                        targetStream.Close();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Execute a command in the device shell
        /// </summary>
        /// <param name="command">Shell command to execute on device. The command doesn't need for switching to shell mode before.</param>
        /// <param name="message">Error messages when executing the command. Could be empty if the operation is successful.</param>
        /// <returns>True if the operation is executed. You need to parse the result in parameter message. Otherwise false.</returns>
        bool TryExecuteShellCommand(string command, out string message)
        {
            message = string.Empty;
            if (string.IsNullOrEmpty(command))
            {
                return false;
            }
            IAsyncResult asynResult = null;

            try
            {
                var shellService = _onlineDevice.CreatePLCShellServiceHandler();
                asynResult = shellService.BeginExecuteShellCommand(null, shellService, command);
                while (!asynResult.AsyncWaitHandle.WaitOne(10))
                {
                    if (_progressCallback.Aborting)
                    {
                        shellService.CancelCommand(asynResult);
                        return false;
                    }
                    Application.DoEvents();
                }
                message = shellService.EndExecuteShellCommand(asynResult);
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Finish current connection (transaction). Close monitor with progress bar if necessary.
        /// </summary>
        internal void CleanUp()
        {
            try
            {
                if (_onlineDevice.IsConnected)
                {
                    _onlineDevice.SharedDisconnect(_connectionObject);
                }
            }
            catch { }
            finally
            {
                if (null != _progressCallback)
                {
                    _progressCallback.Finish();
                    _progressCallback = null;
                }
            }
        }
    } // CsrHelper
}
