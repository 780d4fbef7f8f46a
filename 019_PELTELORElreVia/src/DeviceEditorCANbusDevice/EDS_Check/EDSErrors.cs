/*
 * Runs an external EDS checking tool on a device description file, turns each classified line of
 * its standard output into a message, and publishes those messages in their own message category.
 * CheckEDS must run first: it resets and fills the checker's message list and records the device
 * GUID, which ShowErrors later uses for its "No errors!" entry. Each message takes an object index
 * and an optional subindex from a bracketed hex tag in its text and packs them into a long
 * Position so the host can locate the object. DecodePosition reverses that packing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.EDS_Check
{
    /// <summary>
    /// One shared category for all EDS check messages. ShowErrors clears and refills exactly this
    /// category, so each check replaces the earlier results instead of adding to them.
    /// </summary>
    [TypeGuid("{6D231BB7-5DEE-4273-BA07-9F0F320F81FC}")]
    class EDSErrorCategory : IMessageCategory
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that, so every caller gets the
        /// same category object.
        /// </summary>
        private static EDSErrorCategory s_instance;
        public static EDSErrorCategory Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new EDSErrorCategory();
                }
                return s_instance;
            }
        }

        public string Text
        {
            get
            {
                return "EDS Check";
            }
        }

        public Icon Icon
        {
            get
            {
                return null;
            }
        }
    }

    class EDSCheckMessage : IMessage
    {
        /// <summary>
        /// Both stay -1 unless the text carries a bracketed position tag. An index of -1 makes
        /// Position return -1.
        /// </summary>
        readonly int _iIndex = -1;
        readonly int _iSubIndex = -1;

        public EDSCheckMessage(Severity severity, int nProjectHandle, Guid DeviceGuid, string stText)
        {
            Severity = severity;
            Text = stText;
            ObjectGuid = DeviceGuid;
            ProjectHandle = nProjectHandle;

            // Matches tags such as "[1A00sub01]" or "[6000]": one to four hex digits, then
            // optionally "sub" and one or two more hex digits, ignoring case. Only the first tag
            // in the text is used.
            Regex regex = new Regex(@"\[[0-9A-F]{1,4}(sub[0-9A-F]{1,2})?\]", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            Match m = regex.Match(Text);
            if (m != null && m.Success)
            {
                // Strips the brackets and splits on "sub". "[1A00sub01]" gives "1A00" and "01", so
                // the index is 0x1A00 and the subindex is 1. "[6000]" gives a single part, so the
                // subindex stays -1.
                string[] stSplitted = m.Value.Substring(1, m.Value.Length - 2).Split(new string[] { "sub" }, StringSplitOptions.RemoveEmptyEntries);
                _iIndex = int.Parse(stSplitted[0], NumberStyles.AllowHexSpecifier);
                _iSubIndex = -1;
                if (stSplitted.Length == 2)
                {
                    _iSubIndex = int.Parse(stSplitted[1], NumberStyles.AllowHexSpecifier);
                }
            }
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// The index goes in the bits above the low 12 and the subindex in the low 12. For example,
        /// index 0x1018 with subindex 2 gives 0x1018002. A subindex of -1 is masked to 0xFFF, which
        /// DecodePosition maps back to -1.
        /// </summary>
        public static long EncodePosition(int iIndex, int iSubIndex)
        {
            return ((iIndex & 0xfffff) << 12) + (iSubIndex & 0xfff);
        }

        public static bool DecodePosition(long lPosition, out int iIndex, out int iSubIndex)
        {
            iSubIndex = -1;
            iIndex = (int)(lPosition >> 12) & 0xfffff;

            // An index field of all ones means there is no position. The -1 returned by Position
            // shifts and masks to 0xFFFFF, so decoding it returns false with both outputs set to
            // -1.
            if (iIndex == 0xfffff)
            {
                return false;
            }

            iSubIndex = (int)lPosition & 0xfff;
            if (iSubIndex == 0xfff)
            {
                iSubIndex = -1;
            }
            return true;
        }

        /// <summary>
        /// Returns -1 when the text had no tag, and otherwise the packed index and subindex.
        /// </summary>
        public long Position
        {
            get
            {
                if (_iIndex != -1)
                {
                    return EncodePosition(_iIndex, _iSubIndex);
                }
                return -1;
            }
        }

        /// <summary>
        /// Messages never mark a range inside the object, so the offset and length are always zero.
        /// </summary>
        public short PositionOffset
        {
            get
            {
                return 0;
            }
        }

        public short Length
        {
            get
            {
                return 0;
            }
        }

        public string Text { get; set; }

        public Severity Severity { get; set; }
    }

    /// <summary>
    /// Keeps the results of the last CheckEDS call until ShowErrors publishes them.
    /// </summary>
    class EDSChecker
    {
        List<EDSCheckMessage> _lEDSMessages = new List<EDSCheckMessage>();
        Guid _DeviceGuid = Guid.Empty;

        /// <summary>
        /// Returns true when the tool's exit code is nonzero, and also when the tool could not run
        /// at all, because exitCode keeps its starting value of -1 if an exception comes before the
        /// exit code is read. Any exception is caught and recorded as an error message rather than
        /// thrown.
        /// </summary>
        public bool CheckEDS(string EDSPath, Guid DeviceGuid, IProgressCallback2 cb)
        {
            _DeviceGuid = DeviceGuid;
 
            if (cb != null)
            {
                cb.NextTask("Preparing...");
            }

            int exitCode = -1;
            try
            {
                string toolsPath = Path.Combine(ComponentManager.Singleton.RootFolder, "CANopenEDSTools");
                string apPath = Path.Combine(toolsPath, "CANchkEDS.exe");
                // Each path is wrapped in quotes so that a folder name with spaces stays a single
                // argument.
                string arguments = "-a \"" + toolsPath + "\" -e \"" + EDSPath + "\"";

                // Replaced on every call, so messages from an earlier check never carry over.
                _lEDSMessages = new List<EDSCheckMessage>();

                ProcessStartInfo psi = new ProcessStartInfo();
                psi.Arguments = arguments;
                psi.FileName = apPath;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                psi.CreateNoWindow = true;
                psi.RedirectStandardOutput = true;
                psi.UseShellExecute = false;
                psi.RedirectStandardError = true;
                psi.ErrorDialog = true;
                // Needs an active view in the host frame. If reading it throws, the catch records
                // a "could not be run" message.
                psi.ErrorDialogParentHandle = APEnvironment.Engine.Frame.ActiveView.Control.Handle;

                using (Process p = new Process())
                {
                    int iErrors = 0;
                    int iWarnings = 0;
                    bool bStarted = false;

                    p.StartInfo = psi;
                    p.Start();

                    // Standard error is drained on its own thread and thrown away. With both
                    // streams redirected, an unread error pipe could fill up and stall the tool
                    // while this thread waits on standard output.
                    Thread errorReader = new Thread(() => p.StandardError.ReadToEnd());
                    errorReader.IsBackground = true;
                    errorReader.Start();

                    using (StreamReader output = p.StandardOutput)
                    {
                        while (!output.EndOfStream)
                        {
                            EDSCheckMessage msg = ParseStandardOutput(output.ReadLine(), DeviceGuid);
                            // The progress task changes once, on the first output line, whether or
                            // not that line parses into a message.
                            if (!bStarted)
                            {
                                if (cb != null)
                                {
                                    cb.NextTask("Checking Object Dictionary... ");
                                }
                                bStarted = true;
                            }

                            if (msg != null)
                            {
                                _lEDSMessages.Add(msg);

                                if (msg.Severity == Severity.Warning)
                                {
                                    ++iWarnings;
                                }
                                else if (msg.Severity == Severity.Error)
                                {
                                    ++iErrors;
                                }
                            }

                            // The counts are reported after every line, including lines that
                            // produced no message.
                            if (cb != null)
                            {
                                cb.TaskProgress(iWarnings.ToString() + " Warnings, " + iErrors.ToString() + " Errors");
                            }

                            // Abort is checked once per output line. On abort the tool is killed,
                            // and a warning with no project or device marks the list as
                            // incomplete.
                            if (cb != null && cb.Aborting)
                            {
                                p.Kill();
                                _lEDSMessages.Add(new EDSCheckMessage(Severity.Warning, -1, Guid.Empty, "Check aborted by user. List incomplete."));

                                break;
                            }
                        }

                    }
                    using (StreamReader input = p.StandardError)
                    {
                        // Waits for the error-reading thread so the stream is fully read before it
                        // is disposed and before waiting for the process to exit.
                        errorReader.Join();
                    }

                    p.WaitForExit();
                    exitCode = p.ExitCode;
                }
            }
            catch (Exception ex)
            {
                _lEDSMessages.Add(new EDSCheckMessage(Severity.Error, -1, Guid.Empty, "EDS check could not be run: " + ex.Message));
            }

            return exitCode != 0;
        }

        /// <summary>
        /// When no messages were collected, an information entry is shown instead, tied to the
        /// primary project and to the device from the last check.
        /// </summary>
        public void ShowErrors()
        {
            APEnvironment.MessageStorage.ClearMessages(EDSErrorCategory.Instance);
            if (_lEDSMessages.Count > 0)
            {
                foreach (EDSCheckMessage msg in _lEDSMessages)
                {
                    APEnvironment.MessageStorage.AddMessage(EDSErrorCategory.Instance, msg);
                }
            }
            else
            {
                APEnvironment.MessageStorage.AddMessage(EDSErrorCategory.Instance, new EDSCheckMessage(Severity.Information, APEnvironment.Engine.Projects.PrimaryProject.Handle, _DeviceGuid, "No errors!"));
            }
        }

        /// <summary>
        /// Returns null for lines that are null, two characters or shorter, lack three
        /// colon-separated fields, or have a third field containing neither "error" nor "warning".
        /// For example, "A:B: error: bad value" skips "A" and "B", classifies the line by "error",
        /// and keeps "bad value" as the message text. The test is case-sensitive, and "error" is
        /// checked first.
        /// </summary>
        EDSCheckMessage ParseStandardOutput(string stLine, Guid DeviceGuid)
        {
            EDSCheckMessage msg = null;
            if (stLine == null || stLine.Length <= 2)
            {
                return msg;
            }

            int idx = stLine.IndexOf(':');
            if (idx > 0)
            {
                string stFiltered = stLine.Substring(idx + 1).Trim();
                idx = stFiltered.IndexOf(':');
                if (idx > 0)
                {
                    stFiltered = stFiltered.Substring(idx + 1).Trim();
                    idx = stFiltered.IndexOf(':');
                    if (idx > 0)
                    {
                        string stESIorError = stFiltered.Substring(0, idx).Trim();
                        string stMessage = stFiltered.Substring(idx + 1).Trim();
                        if (stESIorError.Contains("error"))
                        {
                            msg = new EDSCheckMessage(Severity.Error, APEnvironment.Engine.Projects.PrimaryProject.Handle, DeviceGuid, stMessage);
                        }
                        else if (stESIorError.Contains("warning"))
                        {
                            msg = new EDSCheckMessage(Severity.Warning, APEnvironment.Engine.Projects.PrimaryProject.Handle, DeviceGuid, stMessage);
                        }
                    }
                }
            }

            return msg;
        }
    }
}
