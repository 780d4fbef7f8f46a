using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary> Baseclass for all IScriptObjects that are not set transient </summary>
    internal abstract class ScriptCommonBaseObject: IEquatable<ScriptCommonBaseObject>
    {
        /// <summary>Clients can access the entire API</summary>
        internal readonly IScriptObject BaseObject;

        /// <summary>
        /// Hash matches equality by using only the wrapped script object.
        /// </summary>
        public override int GetHashCode()
        {
            return BaseObject.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ScriptCommonBaseObject);
        }

        public bool Equals(ScriptCommonBaseObject other)
        {
            if (other == null)
                return false;
            // Equality needs both the same wrapper type and an equal wrapped object, so two
            // different wrappers around one object are not equal.
            return GetType().Equals(other.GetType()) && ((IEquatable<IScriptObject>)this.BaseObject).Equals(other.BaseObject);
        }

        protected ScriptCommonBaseObject(IScriptObject baseObject)
        {
            this.BaseObject = baseObject;
        }
    }

    /// <summary>
    /// Typed access to the wrapped project object, either read-only or through a committed writable
    /// copy.
    /// </summary>
    internal abstract class ScriptCommonBaseGeneric<T>: ScriptCommonBaseObject where T : class, IObject
    {
        protected ScriptCommonBaseGeneric(IScriptObject baseObject) : base(baseObject)
        {
        }

        /// <summary>
        /// This method using for object to read
        /// </summary>
        /// <returns>Returns a IObject to access Informations.</returns>
        internal T GetReadable()
        {
            // The wrapped object must be a tree object, since its handle is needed to locate the
            // project object.
            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(((IScriptTreeObject)this.BaseObject).handle, BaseObject.guid);
            return (T)metaObj.Object;
        }

        /// <summary>
        /// This method using for duplicated object to write.
        /// </summary>
        /// <returns>Returns a IObject to access Informations.</returns>
        protected Modifyable GetModifyable()
        {
            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToModify(((IScriptTreeObject)this.BaseObject).handle, BaseObject.guid);
            return new Modifyable(metaObj);
        }

        /// <summary>Call the provided action.
        /// All changes will be done on the given object.
        /// Changes are set back and settings are finally commited when the block is quitted.
        /// </summary>
        internal void PerformWithWriteableCopy(Action<T> action)
        {
            using (Modifyable m = GetModifyable())
            {
                action(m.RealObject);
                m.Commit();
            }
        }

        /// <summary>
        /// Releases the checked-out object exactly once: whichever of Commit or Dispose runs first
        /// clears the reference, so the other does nothing.
        /// </summary>
        protected struct Modifyable : IDisposable
        {
            private IMetaObject _metaObject;
            internal readonly T RealObject;
            internal Modifyable(IMetaObject meta)
            {
                this._metaObject = meta;
                this.RealObject = (T)meta.Object;
            }
            public void Dispose()
            {
                if (this._metaObject != null)
                {
                    // False discards changes, which is what happens when Commit was never reached.
                    APEnvironment.ObjectMgr.SetObject(this._metaObject, false, null);
                    this._metaObject = null;
                }
            }
            internal void Commit()
            {
                if (this._metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(this._metaObject, true, null);
                    this._metaObject = null;
                }
            }
        }
    }


}
