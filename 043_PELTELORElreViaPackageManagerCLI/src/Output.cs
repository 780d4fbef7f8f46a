/*
 * Turns installer messages and progress events into one-line records. Each record is a prefix,
 * usually a letter, followed by text. If a progress file path is set, the record is appended to
 * that file. Otherwise the console text, when there is any, goes to standard output. When a log
 * file is set, every record is also appended there. Component, item and post-install action
 * progress are written only in verbose mode.
 */
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Threading;

namespace PELTELOR.ElreVia.PackageManagerCLI
{
	class Output
	{
		private readonly string _progressFile;
        private readonly string _logFile;

		internal bool Verbose { get; private set; }

		internal Output(string progressFilePath, string logFilePath, bool bVerbose)
		{
			_progressFile = progressFilePath;
            _logFile = logFilePath;
			Verbose = bVerbose;
		}

		internal void WriteInfo()
		{
			WriteInfo(string.Empty);
		}

        internal void WriteInfo(string stInfo)
		{
			// The same text serves as both the file payload and the console line, so "disk full"
			// becomes the record "Idisk full".
			Write("I", stInfo, stInfo);
		}

        internal void WriteProgress(string text)
		{
			Write("P", text, text);
		}

        internal void WriteError(string message)
        {
            Write("E", message, message);
        }

        internal void FlagRestart()
        {
            // The console text is null, so without a progress file this flag reaches only the log
            // file.
            Write("R", string.Empty, null);
        }

        internal void FlagOptionProtection()
        {
            Write("O", string.Empty, null);
        }

		internal void WriteLogItemException(LogItemExceptionEventArgs e)
		{
            string progressFilePrefix;

            var resolvableByUpdatedVersion = "";
            // An ExternalCallFailedException with AbortOnError set adds two more fields: the
            // type's assembly-qualified name and "True".
            if (typeof(ExternalCallFailedException).IsAssignableFrom(e.Exception.GetType()) &&
                ((ExternalCallFailedException)e.Exception).AbortOnError)
            {
                resolvableByUpdatedVersion = typeof(ExternalCallFailedException).AssemblyQualifiedName + ";" + "True";
            }
            
            // The whole record lives in the prefix, with fields separated by ';'. The exception
            // message has CR and LF escaped so the record stays on one line.
            progressFilePrefix = string.Format("X{0};{1};{2}{3}",
                                               e.Item.GetKindText(), e.Item.GetDataText(), EscapeHelper.Escape(e.Exception.Message, new[] { '\r', '\n' }), resolvableByUpdatedVersion==""? "" : ";"+resolvableByUpdatedVersion);

			string label = string.Format("{0}: {1}", e.Item.GetKindText(), e.Item.GetDataText());
			string consoleText = string.Format(Properties.Resources.LogItemException, label, e.Exception.Message);
			Write(progressFilePrefix, string.Empty, consoleText);
		}

		internal void WritePostInstallActionProgress(PostInstallActionProgressEventArgs e)
		{
			if (Verbose)
			{
				string progressFilePrefix = string.Format("A{0};{1};{2};{3};{4};{5}", 
                    e.CurrentComponent, e.FinishedComponents, e.TotalComponents, e.CurrentAction, e.FinishedActions, e.TotalActions);
				string consoleText = "    " + e.CurrentAction;
                Write(progressFilePrefix, string.Empty, consoleText);
			}
		}

		internal void WriteItemProgress(ItemProgressEventArgs e)
		{
			if (Verbose)
			{
				string progressFilePrefix = string.Format("M{0};{1};{2};{3}", e.CurrentComponent, e.CurrentItem, e.FinishedItems, e.TotalItems);
				string consoleText = "    " + e.CurrentItem;
                Write(progressFilePrefix, string.Empty, consoleText);
			}
		}

		internal void WriteComponentProgress(ComponentProgressEventArgs e)
		{
			if (Verbose)
			{
                string progressFilePrefix = string.Format("C{0};{1};{2}", e.CurrentComponent, e.FinishedComponents, e.TotalComponents);
                Write(progressFilePrefix, string.Empty, e.CurrentComponent);
			}
		}

		private void Write(string progressFilePrefix, string progressFileText, string consoleText)
		{
			// Prefix "E" and text "a\nb" produce "Ea b" followed by Environment.NewLine.
			string text = string.Format("{0}{1}{2}", progressFilePrefix, progressFileText.Replace('\r', ' ').Replace('\n', ' '), Environment.NewLine);

			if (_progressFile != null)
			{
				// Each failed append waits 100 ms before retrying, up to 100 attempts (about 10
				// s). After the last failure the record is dropped without an error.
				for (int i = 0; i < 100; i++)
				{
					try
					{
						LongPathFile.AppendAllText(_progressFile, text);
					}
					catch
					{
						Thread.Sleep(100);
						continue;
					}
					break;
				}
            }
            else if (consoleText != null)
            {
				Console.Out.WriteLine(consoleText);
            }
            
            //write everything to logfile
            if(_logFile != null)
            {
                // This append has no retry, so an exception here reaches the caller.
                LongPathFile.AppendAllText(_logFile, text);
            }
        }
	}
}
