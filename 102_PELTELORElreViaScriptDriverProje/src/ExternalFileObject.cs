using System;
using System.IO;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary>
    /// Base for script objects that may be or hold an external file object; the defaults report
    /// neither.
    /// </summary>
    public class ScriptExternalFileObjectMarker<TBaseObject> :
        IScriptExternalFileObjectMarker
        where TBaseObject : IScriptTreeObject
    {
        /// <summary>
        /// Shared instance with no base object, for project-level queries that need no object.
        /// </summary>
        internal static readonly ScriptExternalFileObjectMarker<IScriptProject> Instance =
            new ScriptExternalFileObjectMarker<IScriptProject>(null);

        /// <summary>
        /// The factory is looked up once on first use; a null result is cached as well, so every
        /// later check sees it as absent.
        /// </summary>
        internal static readonly Lazy<IObjectFactory> LazyFactory =
            new Lazy<IObjectFactory>(() => APEnvironment.ExternalFileObjectFactoryOrNull);

        internal readonly TBaseObject _baseObject;

        internal ScriptExternalFileObjectMarker(TBaseObject baseObject)
        {
            _baseObject = baseObject;
        }

        /// <summary>
        /// States if this object is a file object, or a derived type (i.e. provides the API to let the user know
        /// about the reference to the file).
        /// </summary>
        public virtual bool is_external_file_object => false;

        /// <summary>
        /// States if this object can contain an embedded external file object.
        /// </summary>
        public virtual bool may_contain_external_file_objects => false;

        /// <summary>
        /// States if this potential container could accept an external file object.
        /// </summary>
        internal static bool CanContainFileObject(IPSNode potentialContainer)
        {
            // Without the factory no container can accept a file object, so the answer is false
            // rather than an error.
            var factory = LazyFactory.Value;
            if (factory == null)
                return false;

            // A null container passes null to the factory, which asks whether insertion at the top
            // level is accepted.
            if (factory.AcceptsParentObject(potentialContainer?.GetObject(false)))
                return true;

            return false;
        }

        /// <summary>
        /// States if the candidate is a file object.
        /// </summary>
        internal static bool IsFileObject(IScriptObject candidate)
        {
            // Only the meta stub is read, so the object itself is not loaded to check its type.
            var metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(candidate.handle, candidate.guid);

            if (typeof (IExternalFileObject).IsAssignableFrom(metaStub.ObjectType))
                return true;

            return false;
        }
    }

    public class ScriptExternalFileObject :
        ScriptExternalFileObjectMarker<IScriptObject>,
        IScriptExternalFileObject
    {
        internal ScriptExternalFileObject(IScriptObject baseObject)
            : base(baseObject)
        {
        }

        private int Handle => _baseObject.handle;
        private Guid Guid => _baseObject.guid;

        /// <summary>
        /// Loads the object for reading on each access, so consecutive property reads may see
        /// different states.
        /// </summary>
        private IExternalFileObject3 EFO
        {
            get
            {
                var mo = APEnvironment.ObjectMgr.GetObjectToRead(Handle, Guid);
                return (IExternalFileObject3) mo.Object;
            }
        }

        /// <summary>
        /// Commits only after the action succeeds; if it throws, the finally block releases the
        /// object without saving.
        /// </summary>
        private void Modify(Action<IExternalFileObject3> action)
        {
            var mo = APEnvironment.ObjectMgr.GetObjectToModify(Handle, Guid);
            try
            {
                var obj = (IExternalFileObject3) mo.Object;
                action.Invoke(obj);
                APEnvironment.ObjectMgr.SetObject(mo, true, this);
                // Clearing the reference marks the commit as done so the finally block does not
                // set the object a second time.
                mo = null; // we rely on the finally statement to either abort or set the object
            }
            finally
            {
                if (mo != null)
                    APEnvironment.ObjectMgr.SetObject(mo, false, this);
            }
        }

        /// <summary>
        /// States if this object is a file object, or a derived type (i.e. provides the API to let the user know
        /// about the reference to the file).
        /// </summary>
        public override bool is_external_file_object => true;

        /// <summary>
        /// The path to the file on the server.
        /// </summary>
        public string file_path => EFO.Path;

        /// <summary>
        /// The mode of reference.
        /// </summary>
        public ReferenceMode reference_mode => EFO.ReferenceMode;

        public AutoUpdateMode auto_update_mode => EFO.AutoUpdateMode;

        /// <summary>
        /// Taken from the file reference rather than from the object itself.
        /// </summary>
        public DateTime last_modification => EFO.FileReference.LastModification;

        /// <summary>
        /// Gets the length of the file pointed to.
        /// </summary>
        public long length
        {
            get
            {
                // This is terribly inefficient, but I know of no better way of getting the data streams length.
                var bytes = EFO.FileReference.GetPhysicalData();
                // Loads the whole file to measure it; missing data counts as length 0.
                return bytes?.Length ?? 0;
            }
        }


        /// <summary>
        /// The auto-update mode is used only for EmbManual; the other modes always force None.
        /// </summary>
        public void change_modes(ReferenceMode reference_mode, AutoUpdateMode auto_update_mode = AutoUpdateMode.None)
        {
            Modify(efo => ChangeModes(efo, reference_mode, auto_update_mode));
        }

        private static void ChangeModes(IExternalFileObject3 efo, ReferenceMode reference_mode,
            AutoUpdateMode auto_update_mode)
        {
            switch (reference_mode)
            {
                case ReferenceMode.Ref:
                    efo.FileReference.Embedded = false;
                    efo.FileReference.AutoUpdateMode = AutoUpdateMode.None;
                    break;
                case ReferenceMode.EmbManual:
                    efo.FileReference.Embedded = true;
                    efo.FileReference.AutoUpdateMode = auto_update_mode;
                    break;
                case ReferenceMode.EmbFixed:
                    efo.FileReference.Embedded = true;
                    // Freezing the reference keeps the embedded data from being updated later,
                    // which is why update fails for this mode.
                    efo.FileReference.Freeze();
                    efo.FileReference.AutoUpdateMode = AutoUpdateMode.None;
                    break;
                default:
                    // Thrown inside Modify, so the object is released unchanged.
                    throw new ArgumentOutOfRangeException(nameof(reference_mode), reference_mode,
                        "Unknown reference mode");
            }
        }

        /// <summary>
        /// Re-reads the file data from disk. This can only work if the files reference mode allows for
        /// updating and will always fail in the case of a fixed embedded reference.
        /// </summary>
        public void update()
        {
            // Runs within Modify, so a failing update leaves the stored object untouched.
            Modify(efo => efo.FileReference.Update());
        }

        public long calculate_checksum()
        {
            return EFO.FileReference.GetChecksum();
        }

        public byte[] get_data()
        {
            return EFO.FileReference.GetPhysicalData();
        }

        /// <summary>
        /// Writes the whole data at the stream's current position; the stream is neither flushed
        /// nor closed.
        /// </summary>
        public void get_data(Stream stream)
        {
            var asBytes = get_data();
            stream.Write(asBytes, 0, asBytes.Length);
        }

        public void get_data(string file_path)
        {
            var asBytes = get_data();
            AuthFile.WriteAllBytes(file_path, asBytes);
        }

        public string create_edit_path()
        {
            return EFO.FileReference.GetEditPath();
        }
    }
}
