/*
 * Keeps a marker file for each running process in a shared live-options folder under common
 * application data, so that running instances can count each other. InitializeAndRegister must run
 * first. It creates the folder, stores its path and writes this process's marker, and UnRegister
 * later deletes the marker at that stored location. IsLastInstance scans every marker and removes
 * those whose process is gone or whose recorded name no longer matches. It then reports whether
 * exactly one live marker remains.
 */
using System;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using Environment = System.Environment;

namespace PELTELOR.ElreVia.OptionStorage
{
    internal class LiveOptionHandler
    {
        #region Variables
        private string _stLiveFolder = null;
        private String _stProcessName = null;
        private string _stProcessID = String.Empty;
        internal bool Initialized { get; private set; }

        const string PID_FILE_VERSION = "V1.0";
        const string PID_FILE_PREFIX = "PID_";
        const string PID_FILE_SUFFIX = ".pid";
        /// <summary>
        /// Number of lines in a marker written by RegisterInstance: version, process name and
        /// process ID. IsLastInstance counts only markers with exactly this many lines.
        /// </summary>
        const int PID_FILE_LENGTH_V1 = 3;
        #endregion

        #region Constructor & Destructor

        public LiveOptionHandler()
        {

        }

        #endregion

        #region Functionality

        /// <summary>
        /// Initialize Folders and registering files
        /// </summary>
        internal void InitializeAndRegister()
        {
            _stLiveFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), this.CustomizedELREVIAPath, @"Options\LiveOptions");

            if (!Directory.Exists(_stLiveFolder))
            {
                Directory.CreateDirectory(_stLiveFolder);
                RegisterInstance();
            }
            else
            {
                RegisterInstance();
            }

            // Set only after registration succeeds; if creating the folder or writing the marker
            // throws, it stays false.
            this.Initialized = true;
        }

        internal string LiveOptionsFolderPath
        {
            get { return _stLiveFolder; }
        }

        /// <summary>
        /// This method unregister running ELREVIA instances
        /// </summary>
        internal void UnRegister()
        {
            if (AuthFile.Exists(this.FileLocationPID))
            {
                AuthFile.Delete(this.FileLocationPID);
            }
        }

        #endregion

        #region Properties for adding PID Files
        private string CustomizedELREVIAPath
        {
            get { return APEnvironment.Engine.OEMCustomization.ProductPathComponent; }
        }

        private string FileLocationPID { get; set; }
        #endregion

        /// <summary>
        /// Creation of PID file.
        /// </summary>
        private void RegisterInstance()
        {
            // The cached name also acts as a once-only guard, so calling InitializeAndRegister
            // again does not write a second marker.
            if (_stProcessName == null)
            {
                using (Process process = Process.GetCurrentProcess())
                {
                    _stProcessName = process.ProcessName;
                    _stProcessID = process.Id.ToString();
                }

                // With name App and ID 1234 this gives PID__App_1234.pid. The ID sits after the
                // last underscore, which is where IsLastInstance reads it back.
                String stFileName = PID_FILE_PREFIX + "_" + _stProcessName + "_" + _stProcessID + PID_FILE_SUFFIX;
                FileLocationPID = System.IO.Path.Combine(_stLiveFolder, stFileName);
                AuthFile.WriteAllLines(FileLocationPID, new String[] {PID_FILE_VERSION, _stProcessName, _stProcessID});
            }
        }

        /// <summary>
        /// Checks if this instance is the last instance.
        /// </summary>
        internal bool IsLastInstance()
        {
            Int32 nPID = -1;

            Int32 nProcessesRunning = 0;
            if (Directory.Exists(_stLiveFolder))
            {
                string[] lstFiles = Directory.GetFiles(_stLiveFolder, "*" + PID_FILE_SUFFIX);
                int nIndex;
                for (int i = 0; i < lstFiles.Length; i++)
                {
                    // Searched in the full path, but the file name always contains underscores, so
                    // the last one found comes just before the ID.
                    nIndex = lstFiles[i].LastIndexOf("_");
                    string stPIDFileName = lstFiles[i].Substring(0, lstFiles[i].Length - PID_FILE_SUFFIX.Length);
                    // Files whose part after the last underscore is not a number are skipped and
                    // left in place.
                    if (nIndex > 0 && Int32.TryParse(stPIDFileName.Substring(nIndex + 1), out nPID))
                    {
                        try
                        {
                            using (Process liveProcess = Process.GetProcessById(nPID))
                            {
                                string[] lstLines = AuthFile.ReadAllLines(lstFiles[i]);
                                // Checking the name guards against a reused PID that another
                                // program now holds. This process counts its own marker, so a
                                // count of one means it is alone.
                                if (lstLines.Length == PID_FILE_LENGTH_V1 && lstLines[1] == liveProcess.ProcessName)
                                    nProcessesRunning++;
                                else
                                    AuthFile.Delete(lstFiles[i]);//the pid file doesn't belong to ELREVIA and has to be deleted
                            }
                        }
                        catch
                        {
                            //ELREVIA project is not running anymore and pid file has to be deleted.
                            AuthFile.Delete(lstFiles[i]);
                        }
                    }

                }

            }

            //it's only an instance left
            if (nProcessesRunning == 1)
                return true;
            else
                return false;
        }


    }
}
