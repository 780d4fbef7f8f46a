/*
 * Identifies an object by its GUID and project handle with value equality; the exclude-from-build
 * cache uses it as its key.
 */
using System;

namespace ELREVIA.ProjectLanguageModelProvider
{
    public class ObjectIdentification
    {
        public Guid _guidObject = Guid.Empty;
        public int _projectHandle = -1;

        public ObjectIdentification(Guid guidObject, int projectHandle)
        {
            _guidObject = guidObject;
            _projectHandle = projectHandle;
        }

        public ObjectIdentification()
        {
        }

        /// <summary>
        /// Combines both parts with XOR, so equal instances hash equally. The fields are public and
        /// writable, so an instance must not change while it is a dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            return _guidObject.GetHashCode() ^ _projectHandle.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is ObjectIdentification)
            {
                ObjectIdentification lhs = obj as ObjectIdentification;
                return lhs._guidObject == this._guidObject && lhs._projectHandle == this._projectHandle;
            }

            return false;
        }
    }
}
