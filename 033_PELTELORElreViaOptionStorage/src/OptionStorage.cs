/*
 * Keeps the option trees, one OptionKey tree per OptionRoot, each created lazily by GetRootKey.
 * Save writes one root's tree to a stream. Export writes user options and then machine options,
 * and Import reads them back in the same order and merges them into the User and Local roots. Keys
 * are written with BinaryWriter as length-prefixed names, and each value is serialized separately
 * with BinaryFormatter. Live keys keep their values as files under a shared folder run by
 * LiveOptionHandler, which is registered on first use and cleaned up at process exit. Created,
 * changed and deleted notifications go through Raise, which holds them back while a
 * BeginUpdate/EndUpdate bracket is open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.OptionStorage
{
    /// <summary>
    /// The option storage: one tree of OptionKeys for each OptionRoot. Shared (live) keys are kept
    /// as files in the live options folder, so every running instance sees the same values.
    /// </summary>
    [SystemInterface("PELTELOR.ElreVia.Core.Options.IOptionStorage")]
    public class OptionStorage : IOptionStorage4
    {
        const string VALUE_SUFFIX = ".value";
        const string KEY_SUFFIX = ".key";

        /// <summary>
        /// Locked in GetRootKey, so concurrent first calls for one root still end with a single
        /// tree for it.
        /// </summary>
        readonly Dictionary<OptionRoot, OptionKey> _roots = new Dictionary<OptionRoot, OptionKey>();
        readonly LiveOptionHandler _liveOptionHandler = new LiveOptionHandler();
        /// <summary>
        /// Notifications raised while _nUpdateDepth is above zero, in raise order, each paired with
        /// the handler delegate as it was at raise time; EndUpdate replays them.
        /// </summary>
        readonly List<KeyValuePair<OptionEventHandler, OptionEventArgs>> _pendingEvents = new List<KeyValuePair<OptionEventHandler, OptionEventArgs>>();
        /// <summary>
        /// Nesting depth of BeginUpdate calls; only the EndUpdate that brings it back down flushes
        /// the queued events.
        /// </summary>
        int _nUpdateDepth = 0;

        public event OptionEventHandler OptionCreated;
        public event OptionEventHandler OptionChanged;
        public event OptionEventHandler OptionDeleted;

        /// <summary>
        /// Returns the root key of the given root, created empty on first use.
        /// </summary>
        public IOptionKey GetRootKey(OptionRoot root)
        {
            lock (_roots)
            {
                OptionKey key;
                if (!_roots.TryGetValue(root, out key))
                {
                    // A root key has no parent, and its name wraps the root in angle brackets: a
                    // root printing as User is named "<UserRoot>".
                    key = new OptionKey(this, null, "<" + root + "Root>");
                    _roots[root] = key;
                }
                return key;
            }
        }

        /// <summary>
        /// Writes the keys and values of the given root to the stream; the stream stays open.
        /// </summary>
        public void Save(OptionRoot root, Stream stream)
        {
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                WriteKey(writer, GetRootKey(root));
            }
        }

        /// <summary>
        /// Writes the exported options to the stream, in the form that Import reads.
        /// </summary>
        public void Export(ExportedOptions options, Stream stream)
        {
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                // User options come first and machine options second; Import reads the two lists
                // in exactly this order.
                WriteOptions(writer, options.UserOptions);
                WriteOptions(writer, options.MachineOptions);
            }
        }

        /// <summary>
        /// Reads exported options and merges them into the user and the machine (Local) options.
        /// </summary>
        public void Import(Stream stream)
        {
            ExportedOptions options = new ExportedOptions();
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                ReadOptions(reader, options.AddUserOption);
                ReadOptions(reader, options.AddMachineOption);
            }
            // Merging starts only after the whole stream has been parsed, so a truncated stream
            // throws while reading, before any key is changed; machine options go to the Local
            // root.
            MergeOptions(GetRootKey(OptionRoot.User), options.UserOptions);
            MergeOptions(GetRootKey(OptionRoot.Local), options.MachineOptions);
        }

        /// <summary>
        /// Walks or creates each key along the option's path from rootKey, then merges the read key
        /// into a subkey of the same name; the two lambdas given to Merge ignore their arguments.
        /// </summary>
        static void MergeOptions(IOptionKey rootKey, IEnumerable<ExportedOption> options)
        {
            foreach (ExportedOption option in options)
            {
                IOptionKey parentKey = rootKey;
                foreach (string stName in option.Path)
                    parentKey = parentKey.CreateSubKey(stName);
                ((OptionKey)parentKey.CreateSubKey(option.Option.Name)).Merge(option.Option, args => { }, args => { });
            }
        }

        static void WriteOptions(BinaryWriter writer, IEnumerable<ExportedOption> options)
        {
            // Copied into a list because the count must be written before the items.
            List<ExportedOption> list = new List<ExportedOption>(options);
            writer.Write(list.Count);
            foreach (ExportedOption option in list)
            {
                // Record layout: path length, each path name, then the key tree as WriteKey writes
                // it.
                writer.Write(option.Path.Length);
                foreach (string stName in option.Path)
                    writer.Write(stName);
                WriteKey(writer, option.Option);
            }
        }

        static void ReadOptions(BinaryReader reader, Action<IEnumerable<string>, IOptionKey> add)
        {
            int nCount = reader.ReadInt32();
            for (int i = 0; i < nCount; i++)
            {
                // The array is sized from the stored count, so a negative count throws when the
                // array is created.
                string[] path = new string[reader.ReadInt32()];
                for (int j = 0; j < path.Length; j++)
                    path[j] = reader.ReadString();
                // Keys read here have no parent and no storage; the callback receives each one
                // together with its path.
                add(path, ReadKey(reader, null));
            }
        }

        /// <summary>
        /// Writes a key depth-first: name, value count, then each value's name, byte length and
        /// bytes, then subkey count and each subkey in turn. For example, key "A" with one value
        /// "x" of n bytes and no subkeys gives "A", 1, "x", n, the n bytes, 0. ReadKey reads in
        /// exactly this order.
        /// </summary>
        static void WriteKey(BinaryWriter writer, IOptionKey key)
        {
            writer.Write(key.Name);
            string[] valueNames = key.ValueNames;
            writer.Write(valueNames.Length);
            foreach (string stValue in valueNames)
            {
                writer.Write(stValue);
                byte[] data = ToBytes(key[stValue]);
                writer.Write(data.Length);
                writer.Write(data);
            }
            string[] subKeyNames = key.SubKeyNames;
            writer.Write(subKeyNames.Length);
            foreach (string stSubKey in subKeyNames)
                WriteKey(writer, key.OpenSubKey(stSubKey));
        }

        /// <summary>
        /// Reads a key that belongs to no storage; it gets one when it is merged into a root.
        /// </summary>
        static OptionKey ReadKey(BinaryReader reader, OptionKey parentKey)
        {
            string stName = reader.ReadString();
            // Only the top key is built standalone; nested keys are created through CreateSubKey
            // on their parent, so the tree is linked while it is read.
            OptionKey key = parentKey == null ? new OptionKey((OptionKey)null, stName) : (OptionKey)parentKey.CreateSubKey(stName);
            int nValues = reader.ReadInt32();
            for (int i = 0; i < nValues; i++)
            {
                string stValue = reader.ReadString();
                // The inner ReadInt32 runs first, so the length is read before that many bytes are
                // taken.
                key[stValue] = FromBytes(reader.ReadBytes(reader.ReadInt32()));
            }
            int nSubKeys = reader.ReadInt32();
            for (int i = 0; i < nSubKeys; i++)
                ReadKey(reader, key);
            return key;
        }

        static byte[] ToBytes(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The value travels inside a one-element object array; FromBytes casts back to
                // object[] and takes element 0, so both sides must keep this wrapping.
                new BinaryFormatter().Serialize(stream, new object[] { value });
                return stream.ToArray();
            }
        }

        static object FromBytes(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return ((object[])new BinaryFormatter().Deserialize(stream))[0];
            }
        }

        #region Notifications

        internal void BeginUpdate()
        {
            _nUpdateDepth++;
        }

        /// <summary>
        /// Raises the notifications held back since the outermost BeginUpdate.
        /// </summary>
        internal void EndUpdate()
        {
            // Decrements first; only a call that leaves the depth at zero or below flushes.
            if (--_nUpdateDepth > 0)
                return;
            // The queue is copied and cleared before any handler runs, so a handler that raises or
            // queues new events does not change the list being iterated.
            KeyValuePair<OptionEventHandler, OptionEventArgs>[] pending = _pendingEvents.ToArray();
            _pendingEvents.Clear();
            foreach (KeyValuePair<OptionEventHandler, OptionEventArgs> pair in pending)
                pair.Key(this, pair.Value);
        }

        internal void RaiseCreated(OptionKey key, string stValue)
        {
            Raise(OptionCreated, key, stValue);
        }

        internal void RaiseChanged(OptionKey key, string stValue)
        {
            Raise(OptionChanged, key, stValue);
        }

        internal void RaiseDeleted(OptionKey key, string stValue)
        {
            Raise(OptionDeleted, key, stValue);
        }

        void Raise(OptionEventHandler handler, OptionKey key, string stValue)
        {
            // With no subscribers nothing is queued, so a handler subscribed during an update
            // misses events raised before it subscribed.
            if (handler == null)
                return;
            OptionEventArgs args = new OptionEventArgs(key, stValue);
            // Inside an update the event is queued; outside one it fires at once on the calling
            // thread.
            if (_nUpdateDepth > 0)
                _pendingEvents.Add(new KeyValuePair<OptionEventHandler, OptionEventArgs>(handler, args));
            else
                handler(this, args);
        }

        #endregion

        #region Live options

        /// <summary>
        /// The live options folder; the first use registers this instance there. Each live key has
        /// a folder named like the key, holding one file per value and one marker file per subkey.
        /// </summary>
        string LiveFolder
        {
            get
            {
                // The lock lets only one caller initialize and register, and ProcessExit is hooked
                // only together with that registration.
                lock (_liveOptionHandler)
                {
                    if (!_liveOptionHandler.Initialized)
                    {
                        _liveOptionHandler.InitializeAndRegister();
                        AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
                    }
                }
                return _liveOptionHandler.LiveOptionsFolderPath;
            }
        }

        /// <summary>
        /// The last running instance removes the live options, then every instance removes its PID file.
        /// </summary>
        void OnProcessExit(object sender, EventArgs e)
        {
            // Only the key subfolders are deleted, and only when this is the last instance; files
            // lying directly in the live folder stay. UnRegister runs in every case.
            if (_liveOptionHandler.IsLastInstance())
            {
                foreach (string stFolder in Directory.GetDirectories(_liveOptionHandler.LiveOptionsFolderPath))
                    Directory.Delete(stFolder, true);
            }
            _liveOptionHandler.UnRegister();
        }

        string GetKeyFolder(string stKeyName)
        {
            // Key names are percent-escaped to make valid folder names, e.g. "a/b" becomes
            // "a%2Fb". Folders sit flat under the live folder and are named by the key's own name,
            // not its path.
            return Path.Combine(LiveFolder, Uri.EscapeDataString(stKeyName));
        }

        string GetValueFile(OptionKey key, string stValue)
        {
            return Path.Combine(GetKeyFolder(key.Name), Uri.EscapeDataString(stValue) + VALUE_SUFFIX);
        }

        string GetSubKeyFile(OptionKey parentKey, string stSubKey)
        {
            return Path.Combine(GetKeyFolder(parentKey.Name), Uri.EscapeDataString(stSubKey) + KEY_SUFFIX);
        }

        internal string[] GetLiveSubkeyNamesForParent(string stParentName)
        {
            string stFolder = GetKeyFolder(stParentName);
            if (!Directory.Exists(stFolder))
                return new string[0];
            // Subkeys are found through their marker files; each name is unescaped from the file
            // name without ".key", e.g. "x%20y.key" gives "x y".
            string[] files = Directory.GetFiles(stFolder, "*" + KEY_SUFFIX);
            string[] names = new string[files.Length];
            for (int i = 0; i < files.Length; i++)
                names[i] = Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(files[i]));
            return names;
        }

        internal void RegisterLiveSubKey(OptionKey parentKey, IOptionKey subKey, string stSubKey)
        {
            Directory.CreateDirectory(GetKeyFolder(parentKey.Name));
            Directory.CreateDirectory(GetKeyFolder(stSubKey));
            // The marker file is empty; only its presence records the subkey, which HasLiveSubKey
            // and GetLiveSubkeyNamesForParent test.
            File.WriteAllText(GetSubKeyFile(parentKey, stSubKey), string.Empty);
        }

        internal bool HasLiveSubKey(OptionKey parentKey, string stSubKey)
        {
            return stSubKey != null && File.Exists(GetSubKeyFile(parentKey, stSubKey));
        }

        internal IOptionKey OpenLiveSubKey(OptionKey parentKey, string stSubKey)
        {
            return new OptionKey(this, parentKey, stSubKey, true);
        }

        internal void DeleteLiveOptionSubKey(OptionKey parentKey, string stSubKey)
        {
            if (!HasLiveSubKey(parentKey, stSubKey))
                return;
            // The marker is removed first, then the subkey's folder together with all its value
            // files.
            File.Delete(GetSubKeyFile(parentKey, stSubKey));
            string stFolder = GetKeyFolder(stSubKey);
            if (Directory.Exists(stFolder))
                Directory.Delete(stFolder, true);
        }

        internal object ReadLiveOptionValue(OptionKey key, string stValue)
        {
            // A null name or a missing file throws; callers can check HasLiveValue first.
            if (stValue == null || !File.Exists(GetValueFile(key, stValue)))
                throw new ArgumentException("There is no value with the specified name associated with this subkey.");
            return FromBytes(File.ReadAllBytes(GetValueFile(key, stValue)));
        }

        internal void SaveLiveOption(OptionKey key, string stValue, object value)
        {
            // A null value name writes nothing and raises nothing.
            if (stValue == null)
                return;
            string stFile = GetValueFile(key, stValue);
            // Checked before writing, so a first write raises Created before the file exists;
            // every write, new or not, raises Changed afterwards.
            bool bCreated = !File.Exists(stFile);
            Directory.CreateDirectory(Path.GetDirectoryName(stFile));
            if (bCreated)
                RaiseCreated(key, stValue);
            File.WriteAllBytes(stFile, ToBytes(value));
            RaiseChanged(key, stValue);
        }

        internal void DeleteLiveOptionValue(OptionKey key, string stValue)
        {
            if (stValue == null || !File.Exists(GetValueFile(key, stValue)))
                return;
            File.Delete(GetValueFile(key, stValue));
            RaiseDeleted(key, stValue);
        }

        /// <summary>
        /// True when the file exists and either the stored value is null, no type is asked for, or
        /// the value's type is assignable to type; the file is read and deserialized to check.
        /// </summary>
        internal bool HasLiveValue(OptionKey key, string stValue, Type type)
        {
            if (stValue == null || !File.Exists(GetValueFile(key, stValue)))
                return false;
            object result = ReadLiveOptionValue(key, stValue);
            return result == null || type == null || type.IsAssignableFrom(result.GetType());
        }

        #endregion
    }
}
