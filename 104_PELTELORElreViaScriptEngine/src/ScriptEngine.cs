/*
 * Implements the application's script engine on IronPython. At startup it reads the command line,
 * sets the default tracing state, and, if a script is given to run, executes it once the UI or
 * console is ready. Executors are built from a CreationArguments object that each OEM
 * customization may change before its Factory is called. The engine also offers helpers that
 * create Python dictionaries, lists, tuples and slices. It also works out a script's text encoding
 * from a byte order mark or a coding declaration in the first two lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELTELOR.ElreVia.ScriptEngine.OEMCustomization;
using IronPython;
using IronPython.Runtime;
using IronPython.Runtime.Exceptions;
using IronPython.Runtime.Types;
using Microsoft.Scripting.Runtime;
using Microsoft.Scripting.Utils;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.ScriptEngine
{
    [TypeGuidAttribute("{372346D1-0A33-4cba-9C90-8C9733BD2DE0}")]
    [SystemInterfaceAttribute("PELTELOR.ElreVia.ScriptEngine.IScriptEngine")]
    public sealed class ScriptEngine : IScriptEngine5, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Settings for building one executor. Each customization receives the instance and may
        /// replace flags, factory, search path, prefix or version before CreateScriptExecutor calls
        /// Factory.
        /// </summary>
        private sealed class CreationArguments : IScriptExecutorCreationArguments<IScriptExecutor4>
        {
            public IList<string> SearchPath { get; } = new List<string>();
            internal CreationArguments(ScriptExecutorFlags executorFlags,
                IDictionary<string, object> options)
            {
                ExecutorFlags = executorFlags;
                Factory = (arguments) => new ScriptExecutor(arguments);
                // A null options argument becomes an empty dictionary, so customizations can add
                // entries without a null check.
                PythonInterpreterOptions = options ?? new Dictionary<string, object>();
                
                // Copies the standard library entries into this instance's own list, so search
                // path changes by a customization do not alter the shared static list.
                SearchPath.AddRange(ScriptLibSearchPath);
                Prefix = STANDARD_LIBRARY_PATH;

                ExecName = Path.GetFileName(Application.ExecutablePath);
                // Produces "<executable file name> <profile name>, <assembly name> <assembly
                // version>", taken from the executable and from the assembly that defines
                // ScriptExecutor.
                Version = string.Format("{0} {1}, {2} {3}",
                    ExecName, APEnvironment.ProfileName,
                    typeof(ScriptExecutor).Assembly.GetName().Name,
                    typeof(ScriptExecutor).Assembly.GetName().Version);
            }

            public ScriptExecutorFlags ExecutorFlags { get; set; }
            public ScriptExecutorFactory<IScriptExecutor4> Factory { get; set; }

            public IDictionary<string, object> PythonInterpreterOptions { get; }
            public string Prefix { get; set; }
            public string ExecName { get; set; }
            public string Version { get; set; }
        }

        /// <summary>
        /// The first argument makes GetPreamble return the UTF-8 BOM; the second makes decoding
        /// throw on invalid bytes.
        /// </summary>
        private static readonly System.Text.Encoding UTF8WithBom = new UTF8Encoding(true, true);

        private static readonly string SCRIPT_LIB_FOLDER =
            Path.Combine("ScriptLib", "4.1.0.0");

        /// <summary>
        /// Absolute path of the ScriptLib folder for this library version under the component
        /// manager's root folder; also used as the Prefix of new executors.
        /// </summary>
        internal static readonly string STANDARD_LIBRARY_PATH = System.IO.Path.GetFullPath(
            System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, SCRIPT_LIB_FOLDER));

        private static readonly IList<string> ScriptLibSearchPath = new List<string>() { STANDARD_LIBRARY_PATH };

        /// <summary>
        /// Matches "coding:" or "coding=" followed by optional whitespace and captures the name.
        /// For example, "# -*- coding: utf-8 -*-" captures "utf-8".
        /// </summary>
        private static readonly Regex ENCODING_MATCHER = new Regex("coding[:=]\\s*([-\\w.]+)");
        
        /// <summary>
        /// Normalized encoding name to .NET encoding, built on the first FindEncoding call and
        /// reused afterwards.
        /// </summary>
        private static Dictionary<string, EncodingInfo> CODECS;

        /// <summary>
        /// Static, so it is shared by all engine instances and by EnableScriptTracing. It is copied
        /// into TraceActive when Execute or the startup script run starts an executor.
        /// </summary>
        internal static bool s_bTracingEnabledByDefault = false;

        /// <summary>
        /// Records the thread that constructed the engine.
        /// </summary>
        internal readonly System.Threading.Thread PrimaryThread = System.Threading.Thread.CurrentThread;

        public ScriptEngine() { }

        /// <summary>
        /// Called once all system instances exist. A runscript option subscribes to both UIReady
        /// and ConsoleReady; the handler removes both subscriptions, so the script runs on the
        /// first event only.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            if (APEnvironment.Engine.CommandLineManager.HasSwitch("enablescripttracing"))
            {
                s_bTracingEnabledByDefault = true;
            }
            if (!string.IsNullOrEmpty(APEnvironment.Engine.CommandLineManager.GetOption("runscript")))
            {
                APEnvironment.Engine.UIReady += OnApplicationReady;
                APEnvironment.Engine.ConsoleReady += OnApplicationReady;
            }
        }

        /// <summary>
        /// Uses the default executor flags and no options. Drivers are loaded before TraceActive is
        /// set and the code runs.
        /// </summary>
        public void Execute(string stScript)
        {
            IScriptExecutor executor = CreateScriptExecutor();
            executor.LoadDrivers();
            executor.TraceActive = s_bTracingEnabledByDefault;
            executor.Execute(stScript);
        }

        public IScriptExecutor CreateScriptExecutor()
        {
            return ((IScriptEngine2)this).CreateScriptExecutor(null);
        }

        /// <summary>
        /// Customizations are asked in order until one returns non-null; because of ??, later ones
        /// are not called after that. If none answers, IronPython's default type conversion is
        /// used, and the same converter is also handed to each customization.
        /// </summary>
        public object PrepareType(Type classOrEnum)
        {
            object objResult = null;
            foreach (var customizedEngine in APEnvironment.ScriptEngineOEMCustomization)
            {
                objResult = objResult ??
                            customizedEngine.CustomizePrepareType(this, classOrEnum,
                                DynamicHelpers.GetPythonTypeFromType);
            }
            return objResult ?? DynamicHelpers.GetPythonTypeFromType(classOrEnum);
        }

        /// <summary>
        /// Same first-non-null pattern as PrepareType, falling back to
        /// ExtendedObject&lt;T&gt;.Create.
        /// </summary>
        public IExtendedObject<T> CreateExtendedObject<T>(T baseObject) where T : IBaseObject<T>
        {
            IExtendedObject<T> objResult = null;
            foreach (var customizedEngine in APEnvironment.ScriptEngineOEMCustomization)
            {
                objResult = objResult ??
                            customizedEngine.CustomizeCreateExtendedObject(this, baseObject,
                                ExtendedObject<T>.Create);
            }
            return objResult ?? ExtendedObject<T>.Create(baseObject);
        }

        public IDictionary<object, object> CreatePythonDictionary()
        {
            var pythonDictionary = new PythonDictionary();
            // __init__ runs the Python-level initializer, as a Python dict() call would, before
            // the object is handed out.
            pythonDictionary.__init__();
            return pythonDictionary;
        }

        public IList<object> CreatePythonList()
        {
            var list = new PythonList();
            list.__init__();
            return list;
        }

        public IList<object> CreatePythonTuple(params object[] contents) =>
            new PythonTuple(contents);

        public IList<object> CreatePythonTuple(IEnumerable<object> contents) =>
            new PythonTuple(contents);

        public bool TracingEnabledByDefault
        {
            get { return s_bTracingEnabledByDefault; } 
            set { s_bTracingEnabledByDefault = value; }
        }

        /// <summary>
        /// Runs the runscript script once. With no Frame, CheckExitCode turns a sys.exit into the
        /// process exit code. A failure is reported, preferring the formatted text stored in the
        /// exception's Data. With no Frame, it then shuts down and exits with code 1.
        /// </summary>
        private void OnApplicationReady()
        {
            APEnvironment.Engine.UIReady -= OnApplicationReady;
            APEnvironment.Engine.ConsoleReady -= OnApplicationReady;

            string stScript = APEnvironment.Engine.CommandLineManager.GetOption("runscript");
            string stScriptArgs = APEnvironment.Engine.CommandLineManager.GetOption("scriptargs");
            try
            {
                IScriptExecutor4 executor = (IScriptExecutor4)CreateScriptExecutor();
                if (APEnvironment.Engine.Frame == null)
                {
                    executor.Executed += CheckExitCode;
                }

                // Arguments are set before ExecuteFile, so the script sees them in its argument
                // list from the start.
                TrySetCommandLineArguments(executor, stScriptArgs, stScript);

                executor.LoadDrivers();
                executor.TraceActive = s_bTracingEnabledByDefault;
                executor.ExecuteFile(stScript);
            }
            catch (System.Exception _exc)
            {
                string stMessage = "";
                if (_exc.Data.Contains("PELTELOR.ElreVia.ScriptEngine.Formatted"))
                    stMessage += _exc.Data["PELTELOR.ElreVia.ScriptEngine.Formatted"];
                else
                    stMessage += _exc.Message;
                APEnvironment.MessageService.Error(
                    string.Format(Resources.ScriptRunCausedException, stScript, _exc.GetType().FullName, stMessage),
                    "ScriptRunCausedException", new object[] { stScript, _exc });

                if (APEnvironment.Engine.Frame == null)
                {
                    APEnvironment.Engine.Shutdown();
                    System.Environment.Exit(1);
                }
            }
        }

        /// <summary>
        /// Only a SystemExitException ends the process, using the code it carries; any other
        /// outcome leaves the process running.
        /// </summary>
        private static void CheckExitCode(object s, ScriptExecutionEventArgs args)
        {
            if (args.Exception is SystemExitException)
            {
                object arg;
                int exitCode = ((SystemExitException)args.Exception).GetExitCode(out arg);
                APEnvironment.Engine.Shutdown();
                System.Environment.Exit(exitCode);
            }
        }

        /// <summary>
        /// Slot 0 is overwritten with the script path, so the argument list must already hold one
        /// entry. Parsed parameters are appended after it.
        /// </summary>
        private void TrySetCommandLineArguments(IScriptExecutor executor, string stParameters, string stScript)
        {
            IList<object> args = ((IScriptExecutor3)executor).ScriptArguments;
            args[0] = stScript;
            if (string.IsNullOrEmpty(stParameters))
                return;

            CommandLinetoArgs(args, stParameters);
        }

        /// <summary>
        /// Splits a command line string using Windows rules for quotes and backslashes. For
        /// example, a "b c" d\"e yields the arguments a, "b c" without quotes, and d"e.
        /// </summary>
        private void CommandLinetoArgs(IList<object> args, string parameters)
        {
            // see 
            // http://blogs.msdn.com/b/twistylittlepassagesallalike/archive/2011/04/23/everyone-quotes-command-line-arguments-the-wrong-way.aspx
            // http://msdn.microsoft.com/en-us/library/windows/desktop/17w5ykft.aspx
            int nSlashes = 0;
            StringBuilder arg = new StringBuilder(parameters.Length);
            bool isInQuote = false;
            foreach (var c in parameters)
            {
                switch (c)
                {
                    // Pending backslashes before a space are literal. Outside quotes the space
                    // ends the current argument.
                    case ' ':
                        AddSlashes(arg, ref nSlashes);
                        if (isInQuote)
                            arg.Append(' ');
                        else
                        {
                            // commit current argument
                            args.Add(arg.ToString());
                            arg.Clear();
                        }
                        break;
                    case '\"':
                        // 2n backslashes before a quote give n backslashes and the quote toggles
                        // quoting; 2n+1 give n backslashes and a literal quote. For example, three
                        // backslashes and a quote append one backslash and a quote.
                        bool fOdd = nSlashes % 2 == 1;
                        nSlashes /= 2;
                        AddSlashes(arg, ref nSlashes);
                        if (fOdd)
                            arg.Append('\"');
                        else
                            isInQuote = !isInQuote;
                        break;
                    case '\\':
                        // Backslashes are only counted here, because their meaning depends on
                        // whether a quote follows.
                        ++nSlashes;
                        break;
                    default:
                        AddSlashes(arg, ref nSlashes);
                        arg.Append(c);
                        break;
                }                
            }
            // Backslashes at the end are literal; for example, a trailing x\\ keeps both
            // backslashes.
            AddSlashes(arg, ref nSlashes); // needed to handle trailing escapes correct
            // take off last argument
            if (arg.Length > 0)
                args.Add(arg.ToString());
        }

        /// <summary>
        /// Appends slashCount backslashes and leaves the caller's counter at zero.
        /// </summary>
        private void AddSlashes(StringBuilder sb, ref int slashCount)
        {
            while (slashCount > 0)
            {
                sb.Append('\\');
                --slashCount;
            }
        }

        /// <summary>
        /// Uses DefaultExecutorFlags, so the main code runs in a task.
        /// </summary>
        public IScriptExecutor2 CreateScriptExecutor(IDictionary<string, object> options) =>
            ((IScriptEngine5)this).CreateScriptExecutor(DefaultExecutorFlags, options);

        /// <summary>
        /// Only the first two lines are searched, as Python does for coding declarations. A missing
        /// line reads as null, and EncodingFromLine turns that into null. An unknown encoding name
        /// counts as no declaration.
        /// </summary>
        public System.Text.Encoding ParseEncodingMarkers(string stSource, System.Text.Encoding defaultEncoding = null)
        {
            using (StringReader sourceReader = new StringReader(stSource))
            {
                for (int i = 0; i < 2; i++)
                {
                    System.Text.Encoding enc = EncodingFromLine(sourceReader.ReadLine());
                    if (enc != null)
                        return enc;
                }
            }
            return defaultEncoding;
        }

        /// <summary>
        /// The stream must be readable and seekable. Its position is restored in every outcome,
        /// including exceptions, so callers can read from where they started.
        /// </summary>
        public System.Text.Encoding ParseEncodingMarkers(Stream stream, System.Text.Encoding defaultEncoding = null)
        {
            if (stream == null)
                throw new System.ArgumentNullException("stream");

            if (!stream.CanRead || !stream.CanSeek)
                throw new System.ArgumentException("Stream is not seekable!");

            var origPos = stream.Position;
            try
            {
                // Checks for the UTF-8 BOM bytes EF BB BF. On a mismatch the stream is rewound to
                // the start position, so the first line is read in full.
                var hasBOM = stream.ReadByte() == 0xef && stream.ReadByte() == 0xbb && stream.ReadByte() == 0xbf;
                if (!hasBOM)
                {
                    stream.Position = origPos;
                }
                for (int i = 0; i < 2; i++)
                {
                    System.Text.Encoding enc = EncodingFromLine(ReadLineFrom(stream));
                    if (enc != null)
                    {
                        // A BOM together with a declaration of any encoding other than UTF-8 is
                        // rejected as a conflict instead of letting one of them win.
                        if (hasBOM && enc.EncodingName != System.Text.Encoding.UTF8.EncodingName)
                            throw new IOException(string.Format(Resources.EncodingConflictBOMandPEP, enc.EncodingName));
                        else
                            return enc;
                    }
                }
                return defaultEncoding;
            }
            finally
            {
                // restore stream position
                stream.Position = origPos;
            }
        }

        public object CreateSlice(object start, object stop, object step)
        {
            return new Slice(start, stop, step);
        }

        /// <summary>
        /// Returns false, with all three out values null, when the candidate is not an ISlice.
        /// </summary>
        public bool ParseSlice(object candidate, out object start, out object stop, out object step)
        {
            var slice = candidate as ISlice;
            if (slice != null)
            {
                start = slice.Start;
                stop = slice.Stop;
                step = slice.Step;
                return true;
            }

            start = stop = step = null;
            return false;
        }

        /// <summary>
        /// Every customization is called in turn, with no early stop. The Factory left by the last
        /// one that set it builds the executor.
        /// </summary>
        public IScriptExecutor4 CreateScriptExecutor(ScriptExecutorFlags executorFlags, 
            IDictionary<string, object> options = null)
        {
            var arguments = new CreationArguments(executorFlags, options);
            foreach (var customizedEngine in APEnvironment.ScriptEngineOEMCustomization)
                customizedEngine.CustomizeScriptExecutorCreation<IScriptExecutor4>(this, arguments);
            return arguments.Factory(arguments);
        }

        public ScriptExecutorFlags DefaultExecutorFlags => ScriptExecutorFlags.AlwaysRunMainInTask;

        /// <summary>
        /// A declaration wins. Otherwise any character above 127 selects UTF-8 with a BOM, and pure
        /// ASCII text gets ASCII. For example, x = 'é' with no declaration yields UTF8WithBom.
        /// </summary>
        public System.Text.Encoding GuessEncodingMarkers(string stSource)
        {
            Encoding enc = ParseEncodingMarkers(stSource, null);
            if (enc == null)
            {
                if (stSource.Any(c => c > 127))
                {
                    enc = UTF8WithBom;
                }
            }
            if (enc == null)
            {
                enc = Encoding.ASCII;
            }
            return enc;
        }

        public string DebuggingMode
        {
            get
            {
                throw new NotSupportedException("IScriptEngine.DebuggingMode is no longer supported.");
            }
            set
            {
                throw new NotSupportedException("IScriptEngine.DebuggingMode is no longer supported.");
            }
        }

        public void DumpScriptingApi(TextWriter outputWriter, LogCallback logCallback = null, DriverFilter allowedDrivers = null,
            Predicate<object> allowedObjects = null, IEnumerable<KeyValuePair<string, object>> additionalEntryPoints = null,
            IEnumerable<Assembly> additionalAssemblies = null, IScriptExecutor4 speciallyPreparedExecutor = null)
        {
            throw new NotImplementedException("DumpScriptingApi is no longer supported.");
        }

        /// <summary>
        /// Reads single bytes until LF, CRLF, a lone CR or the end, and casts each byte to a char.
        /// A lone CR is followed by a one-byte rewind so the next read starts after it. The
        /// terminator is never part of the result.
        /// </summary>
        private string ReadLineFrom(Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                int readResult = stream.ReadByte();
                if (readResult < 0)  // reached end of stream
                {
                    break;
                }
                if (readResult == (int)'\r')
                {
                    long pos = stream.Position;
                    if (stream.ReadByte() == (int)'\n')  // just a regular carriage return line ending
                    {
                        break;
                    }
                    stream.Position = pos;  // rewind one byte
                    break;
                }
                if (readResult == (int)'\n')
                {
                    break;
                }
                sb.Append((char)readResult);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Null or whitespace lines yield null. Only the first match on the line is used.
        /// </summary>
        private static Encoding EncodingFromLine(string line)
        {
            if (string.IsNullOrWhiteSpace(line))
                return null;
            Match match = ENCODING_MATCHER.Match(line);
            if (!match.Success)
                return null;
            return FindEncoding(match.Groups[1].Captures[0].Value);
        }

        private static Encoding FindEncoding(string stName)
        {
            if (string.IsNullOrWhiteSpace(stName))
                return null;
            stName = NormalizeEncodingName(stName);
            if (CODECS == null)
            {
                CODECS = MakeCodecsDict();
            }
            // A name not in the dictionary is no declaration: null is returned.
            return CODECS.TryGetValue(stName, out EncodingInfo codec) ? codec.GetEncoding() : null;
        }

        /// <summary>
        /// Trims, lowercases with the invariant culture and turns hyphens and spaces into
        /// underscores, so "UTF-8" becomes "utf_8".
        /// </summary>
        private static string NormalizeEncodingName(string stName)
        {
            return stName.Trim().ToLower(System.Globalization.CultureInfo.InvariantCulture).Replace('-', '_').Replace(' ', '_');
        }

        /// <summary>
        /// For every installed .NET encoding it adds the normalized name, "windows-" plus its
        /// Windows code page, "cp" plus its code page and the bare code page. A later encoding
        /// overwrites an earlier one under the same key. Some encodings also get extra alias names.
        /// </summary>
        private static Dictionary<string, EncodingInfo> MakeCodecsDict()
        {
            var d = new Dictionary<string, EncodingInfo>();
            foreach (var codec in Encoding.GetEncodings())
            {
                string stName = NormalizeEncodingName(codec.Name);
                d[stName] = codec;
                d["windows-" + codec.GetEncoding().WindowsCodePage] = codec;
                string cp = codec.CodePage.ToString();
                d["cp" + cp] = d[cp] = codec;
                switch (stName)
                {
                    case "utf_16":
                        break;
                    case "unicodefffe":
                        break;
                    case "utf_32":
                        break;
                    case "us_ascii":
                        EncodingInfo enc;
                        d["us"] = d["646"] = d["us_ascii"] = d["ascii"] = enc = codec;
                        d[stName] = d["us"] = enc;
                        break;
                    case "iso_8859_1":
                        d["8859"] = d["latin_1"] = d["latin1"] = d["iso8859_1"] = d["cp819"] = d["819"] = d["latin"] = d["l1"] = codec;
                        break;
                    case "utf_7":
                        d["u7"] = d["unicode_1_1_utf_7"] = codec;
                        break;
                    case "utf_8":
                        // The signature variant maps to the same UTF-8 codec; the BOM itself is
                        // handled by the stream overload.
                        d["utf_8_sig"] = codec;
                        d["utf_8"] = d["utf8"] = d["u8"] = codec;
                        break;
                    default:
                        break;
                }
            }
            return d;
        }

        /// <summary>
        /// Returns the shared static list itself, so changes through it affect executors created
        /// later.
        /// </summary>
        public IList<string> DefaultSearchPath => ScriptLibSearchPath; 

        public System.Exception CreateAttributeErrorException(string stMessage = null, System.Exception innerException = null)
        {
            return new AttributeErrorException(stMessage, innerException);
        }
    }
}
